/*
 * Spawns a wave of falling obstacles, one per spawn point, when the player enters its trigger or
 * SpawnAll is called. Each point runs its own coroutine: an optional warning object sits at the
 * point for warningTime seconds, then the obstacle prefab appears there. Its FallingObstacle
 * receives the spawner's direction, speed, knockback and lifetime in the same frame it is created.
 */
using System.Collections;
using UnityEngine;

public class FallingObstacleSpawner : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject warningPrefab;
    public GameObject obstaclePrefab;

    [Header("Spawn Settings")]
    public Transform[] spawnPoints;

    /// <summary>
    /// Matched to spawnPoints by index; points beyond this array's length fall straight down.
    /// </summary>
    public Vector2[] fallDirections;

    public float warningTime = 2f;
    public float fallSpeed = 12f;
    public float knockbackForce = 15f;
    public float destroyAfter = 5f;

    [Header("Trigger Settings")]
    public bool spawnOnTrigger = true;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!spawnOnTrigger)
        {
            return;
        }

        var player = other.attachedRigidbody?.GetComponentInParent<TwoHandsClimb>();
        if (player != null)
        {
            SpawnAll();
        }
    }

    public void SpawnAll()
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            Vector2 dir =
                fallDirections.Length > i ?
                fallDirections[i].normalized :
                Vector2.down;

            // The coroutines run side by side, so every point's warning and obstacle appear
            // together.
            StartCoroutine(
                SpawnWithWarning(
                    spawnPoints[i].position,
                    dir
                )
            );
        }
    }

    private IEnumerator SpawnWithWarning(
        Vector3 pos,
        Vector2 direction
    )
    {
        // предупреждение
        if (warningPrefab != null)
        {
            GameObject warning =
                Instantiate(
                    warningPrefab,
                    pos,
                    Quaternion.identity
                );

            yield return new WaitForSeconds(warningTime);

            Destroy(warning);
        }
        else
        {
            // Waits the same delay without a warning, so obstacle timing does not change when
            // warningPrefab is unset.
            yield return new WaitForSeconds(warningTime);
        }

        // спавн препятствия
        if (obstaclePrefab != null)
        {
            GameObject obj =
                Instantiate(
                    obstaclePrefab,
                    pos,
                    Quaternion.identity
                );

            // Prefabs without a FallingObstacle still spawn but keep their own settings.
            FallingObstacle fall =
                obj.GetComponent<FallingObstacle>();

            if (fall != null)
            {
                fall.fallDirection = direction;
                fall.fallSpeed = fallSpeed;
                fall.knockbackForce = knockbackForce;
                fall.destroyAfter = destroyAfter;
            }
        }
    }
}
