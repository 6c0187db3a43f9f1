/*
 * Slides a door's Model child between its starting local position and m_openOffset, driven by
 * ChangeState through IActivable. Each toggle flips m_isActivated and arms a one-shot particle
 * effect. It then either plays a looping sound faded out over the travel time, or, when a virtual
 * camera is assigned and allowed, starts a cut-scene. During a cut-scene Update keeps the door
 * still until the main camera reaches the virtual camera, then moves it, and on arrival lowers the
 * camera priority and clears the cut-scene flags. Otherwise the door moves toward its destination
 * on every unpaused frame.
 */
using Cinemachine;
using UnityEngine;

public class Door : MonoBehaviour, IActivable
{
    [SerializeField]
    private bool m_defaultActivation;
    [SerializeField]
    private bool m_stayOpen;
    [Header("Fx")]
    [SerializeField]
    private ParticleSystem m_fx;
    [SerializeField]
    private ParticleSystem m_fxTop;
    [Header("Camera")]
    [SerializeField]
    CinemachineVirtualCamera m_virtualCamera;
    [SerializeField]
    bool m_everyTime;
    bool m_isCutScene;
    [Header("Sound")]
    [SerializeField]
    private AudioClip m_openDoorClip;
    private AudioSource m_audioSource;
    private Coroutine m_coroutine;

    [Header("Door")]
    [SerializeField]
    private float m_speed = 1f;
    [SerializeField]
    Vector3 m_openOffset = new Vector3(0f, 4f, 0f);
    [SerializeField]
    private bool m_oneTime = true;

    [Header("Debug")]
    Transform m_model;         //Model
    public bool m_isActivated;
    Vector3 m_destination;
    Vector3 m_origin;
    private bool m_hasPlayFx = true;

    void Awake()
    {
        m_model = transform.Find("Model");
    }

    void Start()
    {
        if (m_model == null)
            Debug.Log(name);
        
        // The top effect is shifted by the open offset so it sits where the door ends up once
        // open.
        m_fxTop.transform.localPosition += m_openOffset;

        m_origin = m_model.transform.localPosition;
        m_isActivated = m_defaultActivation;
        
        // A door active by default starts in the open position with no slide.
        if (m_isActivated)
            m_model.transform.localPosition = m_openOffset;
        
        m_audioSource = TheSounds.AddSource(m_openDoorClip, "Action/Secondary");
        m_audioSource.loop = true;
    }

    void Update()
    {
        if (ToolBox.gameIsPaused)
            return;
        
        bool hasReach = false;
        bool canMove = false;
        Vector3 vect = Vector3.zero;

        m_destination = GetDestination();

        if (m_isCutScene)
        {
            if ((ToolBox.camera.transform.position - m_virtualCamera.transform.position).sqrMagnitude < 1e-3f)
            {
                // In a cut-scene the sound starts here, once the camera is in place, instead of in
                // ChangeState; the isPlaying check keeps it from restarting every frame.
                if(!m_audioSource.isPlaying)
                {
                    PlaySound(m_destination);
                }
                vect = m_destination - m_model.transform.localPosition;

                // Within 0.1 units counts as arrived, which also ends any running cut-scene below.
                hasReach = vect.magnitude < 0.1f;
                canMove = true;
            }
        }
        else
        {
            vect = m_destination - m_model.transform.localPosition;
            hasReach = vect.magnitude < 0.1f;
            canMove = true;
        }

        if (!hasReach)
        {
            // m_hasPlayFx is cleared by ChangeState, so the effect plays once per toggle.
            if(!m_hasPlayFx)
            {
                // A negative y offset means the door opens downward and the lower effect m_fx
                // plays, otherwise m_fxTop does; in a cut-scene either one waits until canMove
                // shows the camera is in place.
                if (m_openOffset.y < 0f)
                {
                    if(m_isCutScene)
                    {
                        if(canMove)
                        {
                            m_fx.Play();
                            m_hasPlayFx = true;
                        }
                    }
                    else
                    {
                        m_fx.Play();
                        m_hasPlayFx = true;
                    }
                }
                else
                {
                    if(m_isCutScene)
                    {
                        if(canMove)
                        {
                            m_fxTop.Play();
                            m_hasPlayFx = true;
                        }
                    }
                    else
                    {
                        m_fxTop.Play();
                        m_hasPlayFx = true;
                    }
                }
            }
            if(canMove)
                m_model.localPosition = Vector3.MoveTowards(m_model.localPosition, m_destination, m_speed * Time.deltaTime);
        }
        else
        {
            if(m_isCutScene)
            {
                m_virtualCamera.Priority = 0;
                m_isCutScene = false;
                ToolBox.gameIsInCutScene = false;
            }
        }
    }

    void OnDestroy()
    {
        Destroy(m_audioSource);
    }

    /// <summary>
    /// The open position is m_openOffset itself as a local position, not m_origin plus the offset.
    /// </summary>
    private Vector3 GetDestination()
    {
        if (m_isActivated)
        {
            return m_openOffset;
        }
        else
        {
            return m_origin;
        }
    }

    private void PlaySound(Vector3 destination)
    {
        // An earlier fade still running is stopped and the volume reset, so only one fade
        // coroutine acts on this source at a time.
        if (m_audioSource.isPlaying)
        {
            m_audioSource.Stop();
            m_audioSource.volume = 1f;
            StopCoroutine(m_coroutine);
        }
        m_audioSource.Play();
        // Fade time is the remaining distance over speed: 4 units at speed 1 fades over 4 seconds,
        // roughly matching the slide.
        float time = (destination - m_model.transform.localPosition).magnitude/ m_speed;
        m_coroutine = StartCoroutine(TheSounds.FadeOut(m_audioSource, time));
    }

    //Interface
    public bool IsActivated()
    {
        return m_isActivated;
    }

    public void ChangeState()
    {
        // A door with m_stayOpen ignores every toggle once it is open.
        if (m_isActivated && m_stayOpen)
            return;
        
        m_hasPlayFx = false;
        m_isActivated = !m_isActivated;
        m_destination = GetDestination();

        if(m_virtualCamera)
        {
            // m_oneTime is cleared, so without m_everyTime later toggles skip the cut-scene and
            // just play the sound.
            if(m_oneTime || m_everyTime)
            {
                ToolBox.gameIsInCutScene = true;
                m_isCutScene = true;

                m_virtualCamera.Priority = 50;
                m_oneTime = false;
            }
            else
            {
                PlaySound(m_destination);
            }
        }
        else
        {
            PlaySound(m_destination);
        }
    }
}
