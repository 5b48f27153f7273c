using UnityEngine;

public class FallingObstacle : MonoBehaviour
{
    public Vector2 fallDirection = Vector2.down; // выбирай в инспекторе
    public float fallSpeed = 12f;
    public float knockbackForce = 15f;
    public float destroyAfter = 5f;

    private Rigidbody2D rb;
    private bool activated;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();

        // Kinematic with no gravity, so only the Translate in Update moves it.
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.gravityScale = 0f;
        GetComponent<Collider2D>().isTrigger = true;
    }

    private void Start()
    {
        activated = true;
        // The lifetime timer uses destroyAfter as it is at Start, after a spawner has set it.
        Invoke(nameof(DestroySelf), destroyAfter);
    }

    private void Update()
    {
        if (!activated) return;

        // автоматически работает как снаряд
        transform.Translate(fallDirection * fallSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Rigidbody2D playerRb = other.attachedRigidbody;
        if (playerRb == null) return;

        TwoHandsClimb player =
            playerRb.GetComponentInParent<TwoHandsClimb>();

        if (player == null) return;

        // СБРОС СИЛ ПЕРЕД ОТБРОСОМ
        playerRb.linearVelocity = Vector2.zero;

        // отталкивание от центра предмета + падение
        Vector2 hitDir =
            (playerRb.position - (Vector2)transform.position).normalized;

        // Push away from the obstacle plus the fall direction. A hit from the right with a
        // downward fall gives (0.71, -0.71) * 15, about (10.6, -10.6).
        Vector2 finalKnockback =
            (hitDir + fallDirection).normalized * knockbackForce;

        playerRb.AddForce(finalKnockback, ForceMode2D.Impulse);

        player.UnlockControl();

        DestroySelf();
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
