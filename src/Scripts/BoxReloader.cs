/*
 * Returns a set of boxes to the positions they held at Start when the player presses the action
 * button inside this trigger. If a virtual camera is assigned and the cut-scene is still allowed,
 * Reload raises that camera's priority and flags a cut-scene. Update then waits until the main
 * camera sits on the virtual camera, teleports the boxes once, holds for m_cameraTime seconds and
 * drops the priority again. Without the cut-scene the boxes are teleported straight away.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class BoxReloader : MonoBehaviour, IInteractable
{
    bool isInRange = false;
    [SerializeField]
    bool m_oneTime = true;
    [SerializeField]
    bool m_everyTime = false;
    [SerializeField]
    float m_cameraTime = 2f;
    [Header("Camera")]
    [SerializeField]
    CinemachineVirtualCamera m_virtualCamera;
    bool m_isCutScene;
    float m_cameraCurrentTime;
    bool m_camHasReached;

    [SerializeField]
    List<GameObject> m_toReload = new List<GameObject>();
    /// <summary>
    /// Filled in Start and index-aligned with m_toReload, so entry i is where box i returns to;
    /// each box needs a BoxTeleport component.
    /// </summary>
    List<Vector3> m_spawns = new List<Vector3>();

    void Start()
    {
        m_spawns.Clear();
        foreach (GameObject obj in m_toReload)
        {
            m_spawns.Add(obj.transform.position);
        }
    }
    
    void Update()
    {
        if (TheInput.ActionDown() && isInRange)
        {
            ToolBox.playerController.PressAButton();
            Reload();
        }
        if(m_isCutScene && m_virtualCamera)
        {
            // A squared distance under 1e-3 means the camera is within about 0.03 units of the
            // virtual camera, which is taken as the blend having finished.
            if((ToolBox.camera.transform.position - m_virtualCamera.transform.position).sqrMagnitude < 1e-3f)
            {
                if(m_camHasReached)
                {
                    if(m_cameraCurrentTime > m_cameraTime)
                    {
                        m_virtualCamera.Priority = 0;

                        ToolBox.gameIsInCutScene = false;

                        m_isCutScene = false;
                    }
                    else
                    {
                        m_cameraCurrentTime += Time.deltaTime;
                    }
                }
                else
                {
                    // On the first frame the camera is in place the boxes teleport once, so the
                    // move happens in view; only after that does the hold timer start counting.
                    for (int i = 0; i < m_toReload.Count; i++)
                    {
                        m_toReload[i].GetComponent<BoxTeleport>().Teleport(m_spawns[i]);
                    }
                    m_camHasReached = true;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player_Interact")
        {
            isInRange = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Player_Interact")
        {
            isInRange = false;
        }
    }
	
    public string GetAction()
    {
        return "Press E or X Button";
    }

    public bool IsInteractable()
    {
        return isInRange;
    }

    public void Reload()
    {
        if(m_virtualCamera)
        {
            // m_oneTime is cleared below, so unless m_everyTime is set only the first reload gets
            // the cut-scene and later ones fall through to the instant teleport.
            if(m_oneTime || m_everyTime)
            {
                ToolBox.gameIsInCutScene = true;
                m_isCutScene = true;
                m_camHasReached = false;
                m_cameraCurrentTime = 0f;
                m_virtualCamera.Priority = 50;
                m_oneTime = false;
                return;
            }
        }
        for(int i = 0; i < m_toReload.Count; i++)
        {
            m_toReload[i].GetComponent<BoxTeleport>().Teleport(m_spawns[i]);
        }
    }
}
