/*
 * Eases the camera toward the target's position plus offset in LateUpdate, adding a static shake
 * displacement that Shake sets and that decays toward zero every frame.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 offset;

    [Header("Settings")]
    [SerializeField] private float followSpeed = 5f;
    [SerializeField] private float shakeRestoreSpeed = 5f;

    private static Vector3 shakeDirection = Vector3.zero;

    public static void Shake(float power)
    {
        // Replaces any shake still decaying rather than adding to it; x and y each fall in
        // [-power, power].
        shakeDirection = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
    }

    private void LateUpdate()
    {
        if(!target)
        {
            return;
        }

        shakeDirection = Vector3.Lerp(shakeDirection, Vector3.zero, Time.deltaTime * shakeRestoreSpeed);

        Vector3 targetPos = target.position + offset + shakeDirection;

        transform.position = Vector3.Lerp(transform.position, targetPos, followSpeed * Time.deltaTime);
    }
}
