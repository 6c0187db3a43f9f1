/*
 * Stores the most recently awoken instance in a private static field.
 */
using UnityEngine;
public class ElevatorSpawn : MonoBehaviour
{
    private static ElevatorSpawn m_instance;

    void Awake()
    {
        m_instance = this;
    }
}
