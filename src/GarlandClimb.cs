/*
 * Carries the player along the garland: when the assigned player rigidbody enters the trigger,
 * gravity is switched off and Update sets its velocity to climbDirection at climbSpeed every
 * frame. The ride ends when the player leaves the trigger, after maxClimbTime seconds, or on a
 * mouse click, which also adds a small impulse along the climb.
 */
using UnityEngine;

public class GarlandClimb : MonoBehaviour
{
    [Header("Movement")]
    public Vector2 climbDirection = Vector2.up;
    public float climbSpeed = 12f;
    public float maxClimbTime = 2f;

    [Header("Player")]
    public Rigidbody2D playerRb;

    [Header("VFX")]
    public ParticleSystem lightsVFX;

    private bool isClimbing;
    private float climbTimer;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isClimbing)
        {
            return;
        }

        if (other.attachedRigidbody != playerRb)
        {
            return;
        }

        StartClimb();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.attachedRigidbody != playerRb)
        {
            return;
        }

        StopClimb();
    }

    private void Update()
    {
        if(!isClimbing)
        {
            return;
        }

        climbTimer += Time.deltaTime;

        Vector2 force = climbDirection.normalized * climbSpeed;
        // Velocity is overwritten each frame, so other forces on the player have no lasting effect
        // while climbing.
        playerRb.linearVelocity = force;

        // отмена подъёма по ЛКМ или ПКМ
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            StopClimb();

            // небольшой импульс (буст)
            playerRb.AddForce(climbDirection.normalized * 6f, ForceMode2D.Impulse);
        }

        // Also runs after a click; StopClimb returns early when already stopped, so its work is
        // not done twice.
        if (climbTimer >= maxClimbTime)
        {
            StopClimb();
        }
    }

    private void StartClimb()
    {
        isClimbing = true;
        climbTimer = 0f;

        playerRb.gravityScale = 0f;

        if (lightsVFX != null)
        {
            lightsVFX.Play();
        }
    }

    private void StopClimb()
    {
        if (!isClimbing)
        {
            return;
        }

        isClimbing = false;
        playerRb.gravityScale = 1f;

        if (lightsVFX != null)
        {
            lightsVFX.Stop();
        }
    }
}
