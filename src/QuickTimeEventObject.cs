/*
 * Gives each TwoHandsClimb hit on this object's collider a 1-in-chance roll to start the quick
 * time event; chance 5 means a 20% chance per hit.
 */
using UnityEngine;

public class QuickTimeEventObject : MonoBehaviour
{
    [SerializeField] [Tooltip("1/num chance")] private float chance = 5;

    private void OnEnable()
    {
        TwoHandsClimb.OnHit += OnHit;
    }

    private void OnDisable()
    {
        TwoHandsClimb.OnHit -= OnHit;
    }

    private void OnHit(RaycastHit2D hit)
    {
        if (hit.collider == null)
        {
            return;
        }

        if (hit.collider.gameObject != gameObject)
        {
            return;
        }

        if(Random.Range(0f, 1f) < 1 / chance)
        {
            QuickTimeEvent.Instance.StartEvent();
        }
    }
}
