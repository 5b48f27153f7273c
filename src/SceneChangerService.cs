using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangerService : ISceneChanger
{
    /// <summary>
    /// With a fade, the scene loads once the Fade in the scene has covered the screen.
    /// </summary>
    public void ChangeScene(string sceneName, SceneStartType startType, bool instant, bool fade)
    {
        Fade fader = fade && !instant ? Object.FindAnyObjectByType<Fade>() : null;
        if (fader == null)
        {
            SceneManager.LoadScene(sceneName);
            return;
        }

        fader.OnFadeEnd = () => SceneManager.LoadScene(sceneName);
        fader.StartFade();
    }
}
