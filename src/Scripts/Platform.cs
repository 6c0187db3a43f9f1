/*
 * Moves a Rigidbody platform between its start position and the position of a CheckPoint child,
 * toward the end while activated and back otherwise. FixedUpdate steps it at m_speed units per
 * second, snaps it and stops the sound within 0.1 units, and halts it while a sweep finds a
 * non-static Platforme-tagged collider in the way. ChangeState flips the direction and restarts
 * the sound, and ChangeOrigin rebases both ends on the current position.
 */
using UnityEngine;

public class Platform : MonoBehaviour, IActivable
{
    [Header("Reference")]
    [SerializeField]
    private bool m_defaultActivation;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private float m_speed = 10f;
    private Rigidbody m_rb;

    private Vector3 m_start;
    private Vector3 m_offset;
    private Vector3 m_end;

    private Vector3 m_distance;

    [Header("Debug")]
    public bool m_isActivated;
    private bool m_isMovable = true;

    public Vector3 GetDistance()
    {
        return m_distance;
    }

    void Awake()
    {
        if (audioSource == null)
            audioSource = transform.Find("PlatformEmitter 1").GetComponent<AudioSource>();
        
        audioSource.Stop();
        m_rb = GetComponent<Rigidbody>();
    }

    //Interface
    public bool IsActivated()
    {
        return m_isActivated;
    }

    public void ChangeState()
    {
        m_isActivated = !m_isActivated;
        
        if(!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    void Start()
    {
        m_isActivated = m_defaultActivation;
        m_start = transform.position;

        foreach (Transform child in transform)
        {
            if (child.name == "CheckPoint")
            {
                // Only the offset is kept and the marker child is destroyed; without a CheckPoint
                // child m_offset stays zero and the platform never leaves its start.
                m_offset = child.position - m_start;
                Destroy(child.gameObject);
            }
        }

        m_end = m_start + m_offset;
    }

    void FixedUpdate()
    {
        // The remaining vector to the current target, recomputed each physics step and exposed
        // through GetDistance.
        m_distance = m_start - transform.position;

        if (m_isActivated)
        {
            m_distance = m_end - transform.position;
        }

        m_isMovable = true;

        RaycastHit hit;
        // The sweep looks 0.1 units ahead along m_distance and ignores triggers; a static or
        // differently tagged collider does not stop the platform.
        if (m_rb.SweepTest(m_distance, out hit, 0.1f, QueryTriggerInteraction.Ignore))
        {
            if (!hit.collider.gameObject.isStatic && hit.collider.tag == "Platforme")
            {
                m_isMovable = false;
            }
        }

        if (m_isMovable)
        {
            if (m_distance.magnitude > 0.1f)
            {
                // With speed 10 and a 0.02 s physics step the platform moves 0.2 units per step.
                m_rb.MovePosition(transform.position + m_distance.normalized * m_speed * Time.deltaTime);
            }
            else
            {
                m_rb.MovePosition(transform.position + m_distance);
                audioSource.Stop();
            }
        }
    }

    public void ChangeOrigin()
    {
        m_start = transform.position;
        m_end = m_start + m_offset;
    }
}
