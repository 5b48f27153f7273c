/*
 * Tests for the menu and UI flow: MainMenuController panels and intro, MusicHandler volume,
 * UIHandler pause, the ending-video and scene-load triggers, and the screen fade. Scene changes
 * are checked through SceneManager's active scene, using build index 0 for the menu and 1 for the
 * game. The constructor builds the menu panels and background player, and Controller wires them
 * into a MainMenuController that each test activates itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, and the base constructor's Host.Reset runs before
    /// this one. Each test therefore gets fresh panels, created after the reset.
    /// </summary>
    private readonly GameObject menu, settings, intro;
    private readonly VideoPlayer background;
    /// <summary>
    /// Not readonly because Controller sets it, and it stays null when the intro is left out.
    /// </summary>
    private VideoPlayer introVideo;

    public MenuTests()
    {
        menu = new GameObject("Menu");
        settings = new GameObject("Settings");
        intro = new GameObject("Intro");
        background = new GameObject("Background").AddComponent<VideoPlayer>();
    }

    private MainMenuController Controller(bool withIntro = true)
    {
        if (withIntro)
        {
            introVideo = intro.AddComponent<VideoPlayer>();
            // The two-second length sets when the game loads: between 1.9 and 2.1 seconds after
            // Play in the timing test.
            Host.Set(introVideo, "length", 2.0);
        }

        // The controller is returned inactive, so each test can activate it once all fields are
        // set.
        return Add<MainMenuController>(Inactive("Controller"), ("mainMenuUI", menu), ("settingsUI", settings),
            ("introVideoUI", intro), ("menuBackgroundVideo", background), ("introVideo", introVideo));
    }

    [Fact]
    public void MenuWakesWithBackgroundVideoAndSwapsPanels()
    {
        MainMenuController controller = Controller();
        controller.gameObject.SetActive(true);
        Assert.True(menu.activeSelf && !settings.activeSelf && !intro.activeSelf);
        // On waking, only the menu panel shows, and the background video loops.
        Assert.True(background.isPlaying && background.isLooping);

        controller.OpenSettings();
        Assert.True(!menu.activeSelf && settings.activeSelf);
        controller.OpenMainMenu();
        Assert.True(menu.activeSelf && !settings.activeSelf);

        bool quit = false;
        // ExitGame is checked through the Application.quitting event, which is hooked before the
        // call.
        Application.quitting += () => quit = true;
        controller.ExitGame();
        Assert.True(quit);
    }

    [Fact]
    public void PlayShowsTheIntroThenLoadsTheGame()
    {
        MainMenuController controller = Controller();
        controller.gameObject.SetActive(true);
        controller.Play();
        Assert.True(!menu.activeSelf && !settings.activeSelf && intro.activeSelf);
        Assert.True(!background.isPlaying && introVideo.isPlaying);

        Run(1.9f);
        // After 1.9 s the two-second intro is still playing, so the menu scene stays. By 2.1 s the
        // game scene at index 1 has loaded.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EscapeSkipsOnlyTheShownIntro()
    {
        MainMenuController controller = Controller();
        controller.gameObject.SetActive(true);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // Escape does nothing before Play, because no intro is showing yet.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        controller.Play();
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PlayWithoutIntroLoadsTheGameAtOnce()
    {
        // With no intro video, Play passes null for introVideo and must load the game at once.
        MainMenuController controller = Controller(false);
        controller.gameObject.SetActive(true);
        controller.Play();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MusicPlaysAtTheSavedVolumeAndSavesTheSlider()
    {
        GameObject music = Inactive("Music");
        AudioSource source = Add<AudioSource>(music);
        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        Add<MusicHandler>(music, ("volume", slider));
        music.SetActive(true);
        Assert.True(source.isPlaying);
        Assert.Equal(1, source.volume);
        // With nothing saved yet, the music starts at full volume and the slider shows 1.
        Assert.Equal(1, slider.value);

        slider.value = 0.4f;
        Assert.Equal(0.4f, source.volume);

        GameObject nextScene = Inactive("Music");
        AudioSource nextSource = Add<AudioSource>(nextScene);
        Slider nextSlider = new GameObject("Slider").AddComponent<Slider>();
        Add<MusicHandler>(nextScene, ("volume", nextSlider));
        nextScene.SetActive(true);
        // A second handler picks up the 0.4 set through the first slider, so the volume is kept
        // across scenes.
        Assert.Equal(0.4f, nextSource.volume);
        Assert.Equal(0.4f, nextSlider.value);
    }

    [Fact]
    public void MusicWithoutSliderStaysSilent()
    {
        GameObject music = Inactive("Music");
        AudioSource source = Add<AudioSource>(music);
        // No slider is given, and the music then does not start at all.
        Add<MusicHandler>(music);
        music.SetActive(true);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        GameObject pause = new GameObject("Pause");
        GameObject game = new GameObject("Game");
        // The player's object stays inactive, yet its enabled flag still records the pause.
        TwoHandsClimb player = Inactive("Player").AddComponent<TwoHandsClimb>();
        Add<UIHandler>(new GameObject("UI"), ("pauseUI", pause), ("gameUI", game), ("player", player));

        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // The first Escape freezes time, disables climbing, and swaps the game UI for the pause
        // UI. The second Escape undoes all of it.
        Assert.Equal(0, Time.timeScale);
        Assert.True(!player.enabled && pause.activeSelf && !game.activeSelf);

        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.True(player.enabled && !pause.activeSelf && game.activeSelf);
    }

    [Fact]
    public void PauseMenuRestartsOrLeaves()
    {
        UIHandler ui = Add<UIHandler>(new GameObject("UI"), ("pauseUI", new GameObject()), ("gameUI", new GameObject()),
            ("player", Inactive("Player").AddComponent<TwoHandsClimb>()));
        ui.Pause();
        // Restarting from a paused state must also set the time scale back to 1, or the reloaded
        // level would stay frozen.
        ui.RestartGame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);

        ui.Pause();
        ui.ToMainMenu();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EndingVideoFreezesTimeThenLoadsTheMenu()
    {
        GameObject screen = Inactive("EndVideo");
        VideoPlayer video = screen.AddComponent<VideoPlayer>();
        // A one-second video, so it has ended within the Run(1) that follows.
        Host.Set(video, "length", 1.0);
        Trigger<EndVideoTrigger>(0, 0, ("videoPlayer", video));
        Rigidbody2D player = Body("Player", 5, 0);
        // This body, named Player and carrying a disabled TwoHandsClimb, sets off the trigger,
        // while a plain Box does not, as the next test shows.
        player.gameObject.AddComponent<TwoHandsClimb>().enabled = false;

        player.position = Vector2.zero;
        Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(screen.activeSelf && video.isPlaying);

        // Run counts real-time frames, so the video finishes even while the time scale is 0.
        Run(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        player.position = new Vector2(5, 0);
        Run(0.1f);
        player.position = Vector2.zero;
        Run(0.1f);
        // Leaving and re-entering the trigger does not freeze time or replay the video, so the
        // trigger fires only once.
        Assert.Equal(1, Time.timeScale);
        Assert.False(video.isPlaying);
    }

    [Fact]
    public void EndingVideoIgnoresOtherBodies()
    {
        GameObject screen = Inactive("EndVideo");
        Trigger<EndVideoTrigger>(0, 0, ("videoPlayer", screen.AddComponent<VideoPlayer>()));
        Body("Box", 0, 0);
        Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(screen.activeSelf);
    }

    [Fact]
    public void PortalLoadsItsSceneForAnyBody()
    {
        // Any body entering loads the named scene; the box here has no tag or player component.
        Trigger<SceneLoadTrigger>(0, 0, ("scene", "Level2"));
        Body("Box", 0, 0);
        Run(0.1f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FadeCoversTheScreenOnceThenClears()
    {
        GameObject fadeObject = Inactive("Fade");
        Image image = Add<Image>(fadeObject);
        image.color = new Color(0, 0, 0, 0);
        Fade fade = Add<Fade>(fadeObject, ("image", image));
        fadeObject.SetActive(true);
        int ends = 0;
        fade.OnFadeEnd = () => ends++;

        fade.StartFade();
        Run(1.5f);
        // By 1.5 s the fade has ended exactly once and the image is already clearing. At 3 s it is
        // fully clear, with no second end.
        Assert.Equal(1, ends);
        Assert.True(image.color.a < 1);
        Run(1.5f);
        Assert.Equal(1, ends);
        Assert.Equal(0, image.color.a);
    }
}
