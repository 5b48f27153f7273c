/*
 * Destroys its game object when the linked timer ends; it subscribes only while enabled, so a
 * disabled object ignores the timer.
 */
using UnityEngine;

public class DestroyByTime : MonoBehaviour
{
    [SerializeField] private Timer timer;

    public void OnEnable()
    {
        timer.OnTimerEnd += OnTimerEnd;
    }
    
    public void OnDisable()
    {
        timer.OnTimerEnd -= OnTimerEnd;
    }
    
    private void OnTimerEnd()
    {
        Destroy(gameObject);
    }
}
