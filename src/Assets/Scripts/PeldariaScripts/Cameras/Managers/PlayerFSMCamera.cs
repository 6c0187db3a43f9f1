/*
 * Keeps the first instance and publishes its Follow child's virtual camera to
 * ToolBox.followCamera, destroying later copies. On Start it drives the state-driven camera from
 * the player controller's Animator.
 */
using UnityEngine;
using Cinemachine;

public class PlayerFSMCamera : MonoBehaviour
{
    static PlayerFSMCamera m_instance = null;

    CinemachineStateDrivenCamera m_stateDrivenCamera = null;

    void Awake()
    {
        if (!m_instance)
        {
            m_instance = this;
            ToolBox.followCamera = m_instance.transform.Find("Follow").GetComponent<CinemachineVirtualCamera>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
	{
        m_stateDrivenCamera = GetComponent<CinemachineStateDrivenCamera>();
		m_stateDrivenCamera.m_AnimatedTarget = ToolBox.playerController.GetComponent<Animator>();
	}
}
