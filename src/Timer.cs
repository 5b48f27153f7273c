/*
 * Counts down by deltaTime and calls OnTimerEnd once on reaching zero; a starting time at or below
 * zero never fires.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour
{
    [SerializeField] private float time = 1f;

    public Action OnTimerEnd { get; set; }

    private void Update()
    {
        if (time <= 0)
        {
            return;
        }

        time -= Time.deltaTime;
        if (time <= 0)
        {
            OnTimerEnd?.Invoke();
        }
    }
}
