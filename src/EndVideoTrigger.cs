/*
 * When anything under a TwoHandsClimb enters, it sets time scale to zero, shows and plays the end
 * video once, then restores time scale and loads the menu scene when the video reaches its end.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class EndVideoTrigger : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private string menuSceneName = "MainMenu";

    /// <summary>
    /// Latches on the first entry so repeated overlaps cannot restart the video or subscribe the
    /// finish handler twice.
    /// </summary>
    private bool started = false;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (started) return;

        TwoHandsClimb player = other.GetComponentInParent<TwoHandsClimb>();
        if (player != null)
        {
            started = true;
            PlayVideo();
        }
    }

    private void PlayVideo()
    {
        Debug.Log("START VIDEO");
        Time.timeScale = 0f;
        videoPlayer.gameObject.SetActive(true);

        videoPlayer.loopPointReached += OnVideoFinished;
        videoPlayer.Play();
    }

    private void OnVideoFinished(VideoPlayer vp)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(menuSceneName);
    }
}
