/*
 * Destroys the GameObject it is attached to as soon as Start runs.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
