/*
 * Keeps one camera controller and, each frame, sets ToolBox.gameIsInCutScene unless the
 * Cinemachine brain rests with no blend on the virtual camera named PlayerFSMCamera. After each
 * scene load it re-reads the brain's active camera for WarpCamera. It also gives the camera's
 * forward and right directions flattened onto the ground plane.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;


public class CameraController : MonoBehaviour
{
    CinemachineBrain m_brain = null;
    ICinemachineCamera m_current = null;
    private static CameraController m_instance = null;
    
    void Awake()
    {
        if (!m_instance)
        {
            m_instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Also runs for a duplicate, whose Destroy is deferred, so ToolBox.camera still names the
        // first instance.
        ToolBox.camera = m_instance;
    }

    void Start()
    {
        SceneManager.sceneLoaded += ResetActiveVirtualCamera;
        m_brain = GetComponent<CinemachineBrain>();
    }


    bool HasReachedFSM(){ 

        if (m_brain.ActiveVirtualCamera != null) {
            if (m_brain.ActiveVirtualCamera.Name == "PlayerFSMCamera")
            {
                if (m_brain.ActiveBlend != null)
                {
                    return false;
                }
                else {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }


    void Update()
    {
        if (HasReachedFSM())
        {
            ToolBox.gameIsInCutScene = false;
        }
        else
        {
            ToolBox.gameIsInCutScene = true;
        }
    }

    void OnDestroy() {
        SceneManager.sceneLoaded -= ResetActiveVirtualCamera;
    }

    void ResetActiveVirtualCamera(Scene scene, LoadSceneMode mode) {
        m_brain = GetComponent<CinemachineBrain>();
        m_current = m_brain.ActiveVirtualCamera;
    }

    public Vector3 GetForward()
    {
        // Dropping Y before normalizing keeps the direction level; for a forward of (0.6, -0.8, 0)
        // it returns (1, 0, 0).
        Vector3 forward = Vector3.Scale(ToolBox.camera.transform.forward, new Vector3(1, 0, 1));

        return forward.normalized;
    }

    public Vector3 GetRight()
    {
        Vector3 right = Vector3.Scale(ToolBox.camera.transform.right, new Vector3(1, 0, 1));
        return right.normalized;
    }

    public void WarpCamera(Transform target, Vector3 positionDelta) {
        // m_current is assigned only in the sceneLoaded handler, so a scene load after Start must
        // come before this call.
        m_current.OnTargetObjectWarped(target, positionDelta);
    }
}
