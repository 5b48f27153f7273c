/*
 * Displays CurrentText each frame and eases its colour toward the fail, complete or default
 * colour, in that priority; the flags are only ever set.
 */
using TMPro;
using UnityEngine;

public class ActionElement : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private float colorChangeSpeed = 5;
    [SerializeField] private Color defaultColor;
    [SerializeField] private Color completeColor;
    [SerializeField] private Color failColor;

    public string CurrentText { get; set; } = string.Empty;

    private bool completed;
    private bool failed;

    public void Complete()
    {
        completed = true;
    }

    public void Fail()
    {
        failed = true;
    }

    private void Update()
    {
        text.text = CurrentText;

        // At speed 5 and 1/60 s, each frame closes about 8% of the gap.
        text.color = Color.Lerp(text.color, failed ? failColor : (completed ? completeColor : defaultColor), colorChangeSpeed * Time.deltaTime);
    }
}
