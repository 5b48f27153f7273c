/*
 * Checks that bootstrapping loads the Menu scene. Bootstrap adds a BootstrapSceneChanger and a
 * SceneContext that, on Awake, runs BindingsInstaller and injects every live behaviour. With a
 * Fade present, the load waits for the fade to turn opaque; without one, a single step loads Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class BootstrapTests : SceneTest
{
    private static void Bootstrap()
    {
        new GameObject("Bootstrap").AddComponent<BootstrapSceneChanger>();
        var context = new GameObject("SceneContext");
        context.AddComponent<BindingsInstaller>();
        context.AddComponent<SceneContext>();
    }

    [Fact]
    public void StartLoadsMenuOnceTheFadeCoversTheScreen()
    {
        GameObject fadeObject = Inactive("Fade");
        Image image = Add<Image>(fadeObject);
        image.color = new Color(0, 0, 0, 0);
        Add<Fade>(fadeObject, ("image", image));
        fadeObject.SetActive(true);
        Bootstrap();

        // The alpha stays below 1 on every step before Menu and is exactly 1 after, which puts the
        // load on the step the fade turns opaque; Time.time < 5 caps the wait.
        while (SceneManager.GetActiveScene().name != "Menu" && Time.time < 5)
        {
            Assert.True(image.color.a < 1);
            Host.Step();
        }

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, image.color.a);
    }

    [Fact]
    public void StartWithoutFadeLoadsMenuAtOnce()
    {
        Bootstrap();
        Host.Step();

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
