/*
 * Plays this object's AudioSource at the volume stored in PlayerPrefs, defaulting to 1, and saves
 * each slider change.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicHandler : MonoBehaviour
{
    [SerializeField] private Slider volume;
    private AudioSource audioSource;

    public void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if(audioSource == null || volume == null)
        {
            return;
        }

        float value = PlayerPrefs.GetFloat("Volume", 1);
        audioSource.volume = value;
        volume.value = value;
        // Added after the slider is set, so loading the saved value does not write it straight
        // back.
        volume.onValueChanged.AddListener(SetVolume);
        audioSource.Play();
    }

    public void SetVolume(float volume)
    {
        audioSource.volume = volume;
        PlayerPrefs.SetFloat("Volume", volume);
        PlayerPrefs.Save();
    }
}
