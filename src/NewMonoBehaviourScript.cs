/*
 * An empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class NewMonoBehaviourScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
