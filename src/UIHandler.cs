/*
 * Escape toggles pause, which freezes time, disables the climbing script and swaps the game and
 * pause panels. The restart and menu actions restore normal time before loading scenes by build
 * index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIHandler : MonoBehaviour
{
    [SerializeField] private GameObject pauseUI;
    [SerializeField] private GameObject gameUI;
    [SerializeField] private TwoHandsClimb player;
    private bool isPaused;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused) Resume();
            else Pause();
        }
    }

    public void Pause()
    {
        isPaused = true;
        Time.timeScale = 0f;
        // Disabling the climber stops its Update and FixedUpdate, so grips stay but input and
        // forces stop.
        player.enabled = false;
        gameUI.SetActive(false);
        pauseUI.SetActive(true);
    }

    public void Resume()
    {
        isPaused = false;
        Time.timeScale = 1f;
        player.enabled = true;
        gameUI.SetActive(true);
        pauseUI.SetActive(false);
    }

    public void RestartGame()
    {
        // Time scale is global and lasts across scene loads, so it is reset before loading.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
    }

    public void ToMainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
}
