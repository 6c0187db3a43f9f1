/*
 * Makes this object's transform the point from which the camera's post-process layer picks and
 * blends volumes, set once at Start.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessVolumeAssigner : MonoBehaviour
{
   	PostProcessLayer m_camLayer = null;
    
    void Start()
    {
        m_camLayer = ToolBox.camera.GetComponentInChildren<PostProcessLayer>();
        m_camLayer.volumeTrigger = this.transform;
    }

    void Update()
    {
        
    }
}
