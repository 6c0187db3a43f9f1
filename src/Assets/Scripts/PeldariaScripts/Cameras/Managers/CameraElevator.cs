/*
 * Registers itself in a static field and, on start, aims this virtual camera's LookAt at
 * ToolBox.exitElevator.
 */
using UnityEngine;
using Cinemachine;

public class CameraElevator : MonoBehaviour
{
    static CameraElevator m_instance = null;
    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        CinemachineVirtualCamera camera = GetComponent<CinemachineVirtualCamera>();
        camera.LookAt = ToolBox.exitElevator.transform;
    }
}
