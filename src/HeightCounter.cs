/*
 * Shows the player's height above baseHeight as a rounded integer each frame; for example, y 12.6
 * with baseHeight 2 shows 11.
 */
using UnityEngine;
using TMPro;

public class HeightCounter : MonoBehaviour
{
    [Header("References")]
    public Transform player;
    public TMP_Text heightText;

    [Header("Settings")]
    public float baseHeight; // высота, считаемая нулевой

    private void Update()
    {
        if (player == null || heightText == null)
        {
            return;
        }

        int height = Mathf.RoundToInt(player.position.y - baseHeight);

        heightText.text = $"{height}";
    }
}
