/*
 * Holds a falling obstacle still until the climber enters this trigger, then restores its saved
 * fall speed and sets the rigidbody's gravity scale.
 */
using UnityEngine;

public class ZoneActivate : MonoBehaviour
{
    [SerializeField] private FallingObstacle obst;
    [SerializeField] private Rigidbody2D rg;
    [SerializeField] private float gravitySet = 1f;
    private float startSpeed;

    private void Awake()
    {
        startSpeed = obst.fallSpeed;
        obst.fallSpeed = 0f;
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any collider on the climber or its children counts.
        if (!other.GetComponentInParent<TwoHandsClimb>())
        {
            return;
        }
        
        rg.gravityScale = gravitySet;
        obst.fallSpeed = startSpeed;
    }
    
}
