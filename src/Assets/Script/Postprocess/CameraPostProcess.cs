/*
 * Applies a material-based record effect to the camera image and fades it in and out. Setting
 * showRecord starts a fade from 0 up to 1 or from 1 down to 0. Each pausable update moves the step
 * by recordFadeSpeed per second and passes it to the shader as _FadeStep, and OnRenderImage blits
 * through the material until the fade-out reaches Hidden.
 */
using UnityEngine;

public class CameraPostProcess : MonoBehaviourPausable
{
    [SerializeField] Material m_recordEffect;
    [SerializeField] public float recordFadeSpeed = 2;
    public bool showRecord {
        // True in every state but Hidden, so the effect keeps rendering during the fade-out.
        get { return !(m_recEffectState == RecordEffectState.Hidden); } set {
            if (value)
                StartFadeIn();
            else
                StartFadeOut();
        } }

    enum RecordEffectState { FadeIn, FadeOut, Static, Hidden }
    RecordEffectState m_recEffectState = RecordEffectState.Hidden;
    Camera m_cam;
    float m_recEffectStep;

	void Awake()
	{
        m_cam            = GetComponent<Camera>();
        ToolBox.postProcess = this;
	}

	void Start()
	{
    }

    void UpdateRecordEffect()
    {
        switch (m_recEffectState)
        {
            case RecordEffectState.FadeIn:
                // At the default speed of 2, a fade takes half a second.
                m_recEffectStep += Time.deltaTime * recordFadeSpeed;
                if (m_recEffectStep > 1)
                {
                    m_recEffectState = RecordEffectState.Static;
                    m_recEffectStep = 1;
                }
                break;
            case RecordEffectState.FadeOut:
                m_recEffectStep -= Time.deltaTime * recordFadeSpeed;
                if (m_recEffectStep < 0)
                {
                    m_recEffectState = RecordEffectState.Hidden;
                    m_recEffectStep = 0;
                }
                break;
            default:
                break;
        }

        // The value is sent only while fading; the clamped 1 or 0 set on reaching Static or Hidden
        // is not sent, so the shader keeps the last value from the fade.
        if (m_recEffectState == RecordEffectState.FadeIn || m_recEffectState == RecordEffectState.FadeOut)
            m_recordEffect.SetFloat("_FadeStep", m_recEffectStep);
    }

    void StartFadeIn()
    {
        m_recEffectState = RecordEffectState.FadeIn;
        m_recEffectStep  = 0;
    }

    void StartFadeOut()
    {
        m_recEffectState = RecordEffectState.FadeOut;
        m_recEffectStep  = 1;
    }

    protected override void UpdatePausable()
    {
        if (showRecord)
            UpdateRecordEffect();
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (showRecord)
            Graphics.Blit(source, destination, m_recordEffect);
        else
            Graphics.Blit(source, destination);
    }
}
