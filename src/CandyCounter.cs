/*
 * Keeps one static candy count, shown as "current / target" on an optional text; every add at or
 * past the target logs, e.g. the 30th and 31st of 30.
 */
using TMPro;
using UnityEngine;

public class CandyCounter : MonoBehaviour
{
    public static CandyCounter Instance;

    [Header("Settings")]
    public int targetAmount = 30;

    [Header("UI")]
    public TMP_Text counterText;

    private int currentAmount = 0;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A duplicate removes its whole object, so Instance stays the first.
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
