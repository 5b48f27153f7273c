/*
 * Raises an image's alpha to full after StartFade, invokes OnFadeEnd once, then lets the alpha
 * fall back to zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private float speed = 0.7f;
    private float opacityTarget;

    public Action OnFadeEnd { get; set; }
    
    public void StartFade()
    {
        opacityTarget = 1;
    }

    private void Update()
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, 
            Mathf.MoveTowards(image.color.a, opacityTarget, speed * Time.deltaTime));

        // At speed 0.7, a rise from 0 to 1 takes about 1.4 seconds.
        if (image.color.a >= 1 && opacityTarget == 1)
        {
            opacityTarget = 0;
            OnFadeEnd?.Invoke();
        }
    }
}
