/*
 * Pressure plate that drives a list of Link objects as non-trigger, non-static colliders enter or
 * leave its trigger. Each entering collider is added to a list, and the slab type decides what the
 * entry does: activate, toggle, count toward a threshold, or start a timed activation. For
 * Constant and Counter slabs, a collider leaving schedules a delayed recheck that Update runs.
 * Activating calls Decrement on each link and deactivating calls Increment, after Start has called
 * AddLink on each. When a virtual camera is assigned, the first activation (or every one, with
 * m_everyTime) makes that camera live and holds the decrements until the main camera has reached
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class Slab : MonoBehaviour
{
    /// <summary>
    /// No switch handles Any, so a slab of that type records colliders but never changes state.
    /// </summary>
    enum SlabType
    {
        Any      = 0,
        ultimate = 1,
        State    = 2,
        Constant = 3,
        Counter  = 4,
        Sync     = 5
    }

    [Header("Camera")]
    [SerializeField] CinemachineVirtualCamera m_virtualCamera;
    /// <summary>
    /// The first camera activation clears this, so without m_everyTime the cutscene plays once and
    /// later activations decrement the links at once.
    /// </summary>
    [SerializeField] bool m_oneTime = true;
    [SerializeField] bool m_everyTime;
    [SerializeField] float m_cameraTime = 2.0f;
    bool m_isCutScene;
    /// <summary>
    /// Seconds spent at the virtual camera after arrival; the cutscene ends once this exceeds
    /// m_cameraTime.
    /// </summary>
    float m_cameraCurrentTime;

    [Header("Sounds")]
    [SerializeField] UnityEngine.AudioClip m_clipDown;
    [SerializeField] UnityEngine.AudioClip m_clipUp;

    [Header("Mechanics")]
    [SerializeField] SlabType m_type;
    [ConditionalHide("m_type", (int)SlabType.Sync, true)]
    [SerializeField] Slab linkedSlab;

    [Header("Childs")]
    [SerializeField] MeshRenderer m_slabButton;

    [Header("Visible")]
    [SerializeField] float m_pushedDistance = 0.1f;
    [SerializeField] float m_pushSpeed = 0.01f;

    [Space(10.0f)]
    [SerializeField] bool m_isActivated;
    [ConditionalHide("m_type", (int)SlabType.Counter, true)]
    [SerializeField] int m_ObjCount = 3;
    [ConditionalHide("m_type", (int)SlabType.Sync, true)]
    [SerializeField] float timerSync = 2.0f;
    /// <summary>
    /// Holds one entry per accepted OnTriggerEnter, so an object with several colliders is added
    /// several times and Count counts entries, not distinct objects.
    /// </summary>
    private List<GameObject> m_goList;
    private Vector3 m_origin;
    private bool m_isPushed;
    private bool m_camHasReached;
    /// <summary>
    /// Delay before a Constant or Counter recheck. A positive value counts down in Update, and any
    /// non-positive value means no recheck is pending.
    /// </summary>
    private float checkDes = -0.25f;

    [Header("Activable Object"), SerializeField]
    private List<Link> m_listLink = new List<Link>();

    void Awake()
    {
        m_isActivated = false;
        m_isPushed = false;
        m_origin = default(Vector3);
        m_goList = new List<GameObject>();
    }

    public bool IsActivated()
    {
        return m_isActivated;
    }

    public List<Link> links
    {
        get => m_listLink;
    }

    void ResetPushablePos()
    {
    }

    /// <summary>
    /// Sync slabs activate, then after timerSync seconds deactivate unless linkedSlab is active by
    /// then, so this slab stays on only if the linked one is pressed within that window.
    /// </summary>
    IEnumerator ActiveCountDown()
    {
        Activate();
        yield return new WaitForSeconds(timerSync);
        if (!linkedSlab.IsActivated())
        {
            Desactivate();
        }
    }

    void Activate()
	{
        // Sound, cutscene and link decrements happen only on the off-to-on transition; repeated
        // calls while active just re-enable the emission keyword.
        if (!m_isActivated)
        {
            if(m_clipDown != null)
                TheSounds.PlayClip(m_clipDown, "Action");

            // With a cutscene the decrements are not done here but in Update, once the main camera
            // reaches the virtual camera.
            if (m_virtualCamera && (m_oneTime || m_everyTime))
            {
                m_camHasReached = false;
                m_cameraCurrentTime = 0.0f;
                ToolBox.gameIsInCutScene = true;
                m_isCutScene = true;
                // Cinemachine makes the highest-priority virtual camera live; Update drops this
                // one back to 0 when the cutscene ends.
                m_virtualCamera.Priority = 50;
                m_oneTime = false;
            }
            else
            {
                for (int i = 0; i < m_listLink.Count; i++)
                {
                    if (m_listLink[i] != null)
                    {
                        m_listLink[i].Decrement();
                    }
                }
            }
        }

        m_slabButton.material.EnableKeyword("_EMISSION");
        m_isActivated = true;
	}

	void Desactivate()
	{
        // Increments only on the on-to-off transition, so calls while already inactive do not
        // increment the links again.
        if (m_isActivated)
        {
            if (m_clipUp != null)
                TheSounds.PlayClip(m_clipUp, "Action");

            for (int i = 0; i < m_listLink.Count; i++)
			{
				if (m_listLink[i] != null)
				{
                    m_listLink[i].Increment();
				}
			}
        }

        m_slabButton.material.DisableKeyword("_EMISSION");
        m_isActivated = false;
    }

    void Start()
    {
        // Registers this slab with every non-null link.
        for (int i = 0; i < m_listLink.Count; i++)
        {
            if (m_listLink[i] != null)
            {
                m_listLink[i].AddLink();
            }
        }
    }

    void Update()
    {
        if (m_isCutScene && m_virtualCamera)
        {
            // Arrival test: a squared distance under 0.001 puts the main camera within about 0.032
            // units of the virtual camera.
            if ((ToolBox.camera.transform.position - m_virtualCamera.transform.position).sqrMagnitude < 0.001f)
            {
                if (m_camHasReached)
                {
                    if (m_cameraCurrentTime > m_cameraTime)
                    {
                        m_virtualCamera.Priority = 0;
                        m_isCutScene = false;
                    }
                    else
					{
                        m_cameraCurrentTime += Time.deltaTime;
                    }
                }
                else
                {
                    // First frame at the camera: applies the decrements Activate held back, once
                    // per cutscene.
                    for (int i = 0; i < m_listLink.Count; i++)
                    {
                        if (m_listLink[i] != null)
                        {
                            m_listLink[i].Decrement();
                        }
                    }

                    m_camHasReached = true;
                }
            }
        }
        else
        {
            // Runs only outside a cutscene, so a recheck scheduled during one waits until it ends.
            // Example: an exit sets 0.25, and once 0.25 s of frame time has passed the value is
            // zero or below and CheckObject runs once.
            if (checkDes > 0.0f)
            {
                checkDes -= Time.deltaTime;
                if (checkDes <= 0.0f)
                    CheckObject();
            }
        }
    }

    void OnTriggerEnter( Collider other)
	{
        // Triggers and static colliders neither press the slab nor release it.
        if (other.isTrigger || other.gameObject.isStatic)
            return;

        // A new entry cancels any recheck still pending from an earlier exit.
        checkDes = -0.25f;

        m_goList.Add(other.gameObject);

        switch (m_type)
        {
            case SlabType.ultimate:
                Activate();
                break;
            case SlabType.State:
                {
                    // State toggles only when the list goes from empty to one entry, so more
                    // objects stepping on do nothing until it empties again.
                    if (m_goList.Count == 1)
                        if (!m_isActivated)
                            Activate();
                        else
                            Desactivate();
                }
                break;
            case SlabType.Counter:
                {
                    // Example with m_ObjCount 3: the third entry makes Count 3 and activates; a
                    // later exit that leaves 2 deactivates after the recheck delay.
                    if (m_goList.Count >= m_ObjCount)
                        Activate();
                }
                break;
            case SlabType.Constant:
                {
                    // Always true after the Add above, so any entry activates a Constant slab.
                    if (m_goList.Count > 0)
                        Activate();
                }
                break;
            case SlabType.Sync:
                StartCoroutine(ActiveCountDown());
                break;
        }
	}

    void OnTriggerExit(Collider other)
    {
        if (other.isTrigger || other.gameObject.isStatic)
            return;

        // Remove takes out one entry for this object, matching one Add from its enter.
        if (m_goList.Contains(other.gameObject))
            m_goList.Remove(other.gameObject);

        switch (m_type)
        {
            case SlabType.ultimate:
                break;
            case SlabType.State:
                break;
            case SlabType.Sync:
                break;
            case SlabType.Constant:
            case SlabType.Counter:
                // Deactivation is delayed 0.25 s, so an object that leaves and quickly re-enters
                // keeps the slab on, because its new entry resets checkDes.
                checkDes = 0.25f;
                break;
        }
    }

    /// <summary>
    /// Runs when the exit delay expires. It deactivates Counter slabs below their threshold and
    /// Constant slabs with no entries; other types keep their state.
    /// </summary>
    void CheckObject()
	{
        switch (m_type)
        {
            //ultimate
            case SlabType.ultimate:
                break;
            // State
            case SlabType.State:
                break;
            // Sync
            case SlabType.Sync:
                break;
            // Counter
            case SlabType.Counter:
                {
                    if (m_goList.Count < m_ObjCount)
                        Desactivate();
                }
                break;
            // Constant
            case SlabType.Constant:
                {
                    if (m_goList.Count == 0)
                        Desactivate();
                }
                break;
        }
    }
}
