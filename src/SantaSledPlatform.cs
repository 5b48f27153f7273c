/*
 * Carries the player on a sled between two points. When the assigned player rigidbody enters, it
 * is parented to the sled with zero velocity and no gravity, and the sled moves to pointB. The
 * public DetachPlayer unparents the player, restores gravity and the collider, gives an upward
 * impulse and sends the sled back to pointA. moveRoutine holds the running MoveTo so a new ride
 * first stops the old one.
 */
using System.Collections;
using UnityEngine;

public class SantaSledPlatform : MonoBehaviour
{
    [Header("Movement")]
    public Transform pointA;
    public Transform pointB;
    public float moveSpeed = 8f;

    [Header("Player")]
    public Rigidbody2D playerRb;
    public Collider2D playerCollider;

    [Header("VFX")]
    public ParticleSystem snowTrail;

    private bool playerAttached;
    private Coroutine moveRoutine;

    private void Start()
    {
        transform.position = pointA.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (playerAttached)
        {
            return;
        }

        if (other.attachedRigidbody != playerRb)
        {
            return;
        }

        AttachPlayer();
        if (moveRoutine != null)
        {
            // Stops the return ride when the player lands in the sled on its way back.
            StopCoroutine(moveRoutine);
        }

        moveRoutine = StartCoroutine(MoveTo(pointB.position));
    }

    private void AttachPlayer()
    {
        playerAttached = true;

        playerRb.linearVelocity = Vector2.zero; // линейная скорость
        playerRb.gravityScale = 0f;

        // Parenting makes the player follow the sled's transform as it moves, and with gravity off
        // the body does not drift off meanwhile.
        playerRb.transform.SetParent(transform);

        if (snowTrail != null)
        {
            snowTrail.Play();
        }
    }

    public void DetachPlayer()
    {
        if (!playerAttached)
        {
            return;
        }

        playerAttached = false;

        playerRb.transform.SetParent(null);
        playerRb.gravityScale = 1f;

        if (!playerCollider.enabled)
        {
            playerCollider.enabled = true;
        }

        // лёгкий толчок вверх
        playerRb.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);

        if (snowTrail != null)
        {
            snowTrail.Stop();
        }

        if (moveRoutine != null)
        {
            StopCoroutine(moveRoutine);
        }

        moveRoutine = StartCoroutine(MoveTo(pointA.position));
    }

    private IEnumerator MoveTo(Vector3 target)
    {
        // Ends within 0.01 units of the target; each frame moves moveSpeed times deltaTime, so at
        // speed 8 and 60 fps that is about 0.13 units.
        while (Vector2.Distance(transform.position, target) > 0.01f)
        {
            transform.position = Vector2.MoveTowards(
                transform.position,
                target,
                moveSpeed * Time.deltaTime
            );
            yield return null;
        }
    }

    public bool IsPlayerAttached()
    {
        return playerAttached;
    }
}
