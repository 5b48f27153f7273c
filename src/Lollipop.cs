/*
 * Slows time while grabbed: OnGrab lowers the time scale and adds linear damping to the given
 * rigidbody, and OnRelease undoes both. The active flag turns repeated calls of either one into
 * no-ops.
 */
using UnityEngine;

public class Lollipop : MonoBehaviour
{
    [Header("Time Effect")]
    [Range(0.05f, 1f)]
    public float slowTimeScale = 0.25f;
    public float timeLerpSpeed = 6f;

    [Header("Stickiness")]
    public float extraDrag = 8f;

    private float originalTimeScale = 1f;
    private Rigidbody2D playerRb;
    private bool active;

    private void Awake()
    {
        originalTimeScale = Time.timeScale;
    }

    public void OnGrab(Rigidbody2D rb)
    {
        if (active)
        {
            return;
        }

        active = true;
        playerRb = rb;

        Time.timeScale = slowTimeScale;
        // Shrinks the physics step along with the time scale, so physics steps stay as frequent
        // relative to the slowed game; at 0.25 the step becomes 0.005 seconds.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        playerRb.linearDamping += extraDrag;
    }

    public void OnRelease()
    {
        if (!active)
        {
            return;
        }

        active = false;
        Time.timeScale = originalTimeScale;
        Time.fixedDeltaTime = 0.02f;

        if (playerRb != null)
        {
            playerRb.linearDamping -= extraDrag;
        }

        playerRb = null;
    }
}
