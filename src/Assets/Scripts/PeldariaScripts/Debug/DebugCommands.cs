/*
 * Declares DebugCommands, whose Update body is empty and does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugCommands : MonoBehaviour
{
    void Update()
    {
    }
}
