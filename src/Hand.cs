/*
 * Bends and stretches a hand toward target: the first joint aims at the target, further joints
 * bend more as the target gets closer, and the x scale grows with distance.
 */
using UnityEngine;

public class Hand : MonoBehaviour
{
    public Transform target;
    [SerializeField] Transform firstOrigin;
    [SerializeField] Transform[] origins;
    [SerializeField] float maxDistance;
    [SerializeField] float maxScale = 10;
    [SerializeField] float additionalAngle;
    [SerializeField] bool invertAngle;
    float startScale;

    private void Awake()
    {
        startScale = transform.localScale.x;
    }

    private void Update()
    {
        if(target == null)
        {
            return;
        }

        float distance = Vector3.Distance(firstOrigin.position, target.position);
        Vector2 dirNormal = (target.position - firstOrigin.position).normalized;
        float angle = Mathf.Atan2(dirNormal.y, dirNormal.x) * Mathf.Rad2Deg;
        // Bend is 90 degrees plus additionalAngle at zero distance, falling to additionalAngle at
        // maxDistance or beyond; at half maxDistance it is 45 plus additionalAngle.
        float newAngle = 90 * (1 - Mathf.Clamp(distance / maxDistance, 0, 1)) + additionalAngle;
        firstOrigin.eulerAngles = new Vector3(0, 0, (invertAngle ? -1 : 1) * newAngle + angle);
        
        for (int i = 0; i < origins.Length; i++)
        {
            // Joint i turns by (i + 2) times the bend, so with a bend of 45 the first two joints
            // get 90 and 135.
            origins[i].localEulerAngles = new Vector3(0, 0, (i + 2) * newAngle * (invertAngle ? 1 : -1));
        }

        transform.localScale = new Vector3(Mathf.Clamp(startScale * distance / maxDistance, startScale, maxScale), transform.localScale.y, transform.localScale.z);
    }
}
