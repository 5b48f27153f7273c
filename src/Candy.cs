using UnityEngine;
using TMPro;

public class Candy : MonoBehaviour
{
    private void Awake()
    {
        // Forced to a trigger so the player passes through instead of bumping into it.
        GetComponent<Collider2D>().isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"Столкновение с: {other.name}");

        if (other.attachedRigidbody == null)
        {
            return;
        }

        // The tag is checked on the rigidbody's object, so child colliders of the player also
        // collect.
        if (other.attachedRigidbody.CompareTag("Player"))
        {
            Debug.Log("Конфета собрана!");

            // Requires a CandyCounter in the scene, since Instance is otherwise null.
            CandyCounter.Instance.AddCandy();

            Destroy(gameObject);
        }
    }
}
public class CandyCounter : MonoBehaviour
{
    public static CandyCounter Instance;

    [Header("Settings")]
    public int targetAmount = 30;

    [Header("UI")]
    public TMP_Text counterText;

    private int currentAmount = 0;

    /// <summary>
    /// The first instance wins, and later ones destroy their whole GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        UpdateUI();
    }

    public void AddCandy()
    {
        currentAmount++;

        UpdateUI();

        // Counting continues past targetAmount; reaching it only logs.
        if (currentAmount >= targetAmount)
        {
            Debug.Log("Все конфеты собраны!");
        }
    }

    private void UpdateUI()
    {
        if (counterText != null)
        {
            counterText.text = $"{currentAmount} / {targetAmount}";
        }
    }
}
