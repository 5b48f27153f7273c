/*
 * Loads the named scene as soon as any collider enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadTrigger : MonoBehaviour
{
    [SerializeField] string scene;
    private void OnTriggerEnter2D(Collider2D other)
    {
        SceneManager.LoadScene(scene);
    }
}
