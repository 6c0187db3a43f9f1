/*
 * Keeps a depth-rendering camera aligned with a parent transform and exposes a depth texture. Each
 * frame the camera copies the parent's position and rotation. On each render it releases the
 * previous temporary depth texture, takes a new one at screen size, makes it the camera's target
 * and blits the image through the depth material.
 */
using UnityEngine;

public class DepthCamera : MonoBehaviour
{
    [SerializeField] Transform m_parent;
    public Transform parent { get { return m_parent;} set { m_parent = value; } }
    [SerializeField] Material m_depthMat;

    RenderTexture m_depthMap;
    public RenderTexture depthMap { get { return m_depthMap; } }
    Camera m_cam;
    public Camera camera { get { return m_cam; } }

    void Awake()
    {
        m_cam = GetComponent<Camera>();
        if (!m_cam)
        {
            Debug.LogError("Missing camera");
        }

        m_cam.depthTextureMode = DepthTextureMode.Depth;
    }

    void Start()
    {
    }

    void Update()
    {
        transform.SetPositionAndRotation(m_parent.position, m_parent.rotation);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_depthMap != null)
            RenderTexture.ReleaseTemporary(m_depthMap);

        m_depthMap = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.Depth);
        m_cam.targetTexture = m_depthMap;
        Graphics.Blit(source, destination, m_depthMat);
    }

    void OnDestroy()
    {
        if (m_depthMap != null)
            RenderTexture.ReleaseTemporary(m_depthMap);
    }
}
