/*
 * Briefly hands the view to a virtual camera: ChangeState raises its priority to 50 for timeSwap
 * seconds, then drops it back to 0, and IsActivated reports true during that window.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class ActiveTemporaryCamera : MonoBehaviour , IActivable
{
    private bool m_isActive = false;
    private Coroutine m_coroutine;

    [SerializeField]
    private CinemachineVirtualCamera Cam;
    [SerializeField]
    [Range(0.0f, 3.5f)]
    private float timeSwap = 2.0f;

    private void Start()
    {
        Cam.Priority = 0;
    }

    public void ChangeState()
    {
        // A call during the window stops the running coroutine and starts a new one, restarting
        // the full timeSwap wait.
        if(m_isActive && m_coroutine != null)
            StopCoroutine(m_coroutine);
        m_coroutine = StartCoroutine(LaunchActiveCam());
    }

    IEnumerator LaunchActiveCam()
    {
        Cam.Priority = 50;
        m_isActive = true;
        yield return new WaitForSeconds(timeSwap);
        m_isActive = false;
        Cam.Priority = 0;
    }

    public bool IsActivated()
    {
        return m_isActive;
    }
}
