/*
 * Collectible: a Player-tagged rigidbody entering it adds one candy to the counter and destroys
 * the object.
 */
using UnityEngine;

public class Candy : MonoBehaviour
{
    private void Awake()
    {
        // Forced to be a trigger so the player passes through and OnTriggerEnter2D fires.
        GetComponent<Collider2D>().isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"Столкновение с: {other.name}");

        if (other.attachedRigidbody == null)
        {
            return;
        }

        if (other.attachedRigidbody.CompareTag("Player"))
        {
            Debug.Log("Конфета собрана!");

            CandyCounter.Instance.AddCandy();

            Destroy(gameObject);
        }
    }
}
