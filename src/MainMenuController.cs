/*
 * Drives the main menu: Awake shows the menu panel, hides the settings and intro panels and loops
 * the background video. Play hides the menus, stops the background and plays the intro. Scene 1 is
 * loaded when the intro ends, when Escape is pressed during it, or at once if there is no intro
 * video.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private GameObject mainMenuUI;
    [SerializeField] private GameObject settingsUI;
    [SerializeField] private GameObject introVideoUI;

    [SerializeField] private VideoPlayer menuBackgroundVideo;
    [SerializeField] private VideoPlayer introVideo;

    private void Awake()
    {
        mainMenuUI.SetActive(true);
        settingsUI.SetActive(false);
        introVideoUI.SetActive(false);

        if (menuBackgroundVideo != null)
        {
            menuBackgroundVideo.isLooping = true;
            menuBackgroundVideo.Play();
        }

        if (introVideo != null)
        {
            // Subscribed once in Awake, so the handler is in place before Play can start the
            // intro.
            introVideo.loopPointReached += OnIntroFinished;
        }
    }

    public void OpenMainMenu()
    {
        mainMenuUI.SetActive(true);
        settingsUI.SetActive(false);
    }

    public void OpenSettings()
    {
        mainMenuUI.SetActive(false);
        settingsUI.SetActive(true);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void Play()
    {
        mainMenuUI.SetActive(false);
        settingsUI.SetActive(false);

        introVideoUI.SetActive(true);

        if (menuBackgroundVideo != null)
        {
            menuBackgroundVideo.Stop();
        }

        if (introVideo != null)
        {
            introVideo.Play();
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }

    private void OnIntroFinished(VideoPlayer vp)
    {
        SceneManager.LoadScene(1);
    }

    private void Update()
    {
        // An active intro panel stands for the intro playing, so Escape skips it.
        if (introVideoUI.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(1);
        }
    }
}
