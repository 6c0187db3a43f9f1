/*
 * Physics box that can be grabbed, worn down under a laser and teleported. Update reads
 * m_isGrounded, which BoxesGroundCollider sets each frame, so an airborne box falls straight down,
 * and it shrinks the collider slightly while pushed; OnLaser counts down a destroyable box's
 * lifetime while flashing it, and Teleport hands off to a BoxTeleport component added in Awake.
 */
using UnityEngine;

public class Boxes : MonoBehaviour, ILaserable , IInteractable
{
    [SerializeField]
    private BoxesType m_type;

    private BoxCollider m_boxCollide;
    private Vector3 m_bounds;
    [SerializeField]
    private float m_destroyingTime = 1.0f;
    private float m_degatTime = 1.0f;

    public bool m_isGrounded = false;
    public bool isPushed = false;
    public bool isPushable = false;
    private Rigidbody m_rb;
    private float m_destroyTime;

    private BoxTeleport m_tp;

    [Header("Sound")]
    [SerializeField]
    private AudioClip m_moveBoxeClip;
    private AudioSource m_audioSource;
    private void Awake()
    {
        m_boxCollide = GetComponent<BoxCollider>();
        m_rb = GetComponent<Rigidbody>();

        m_tp = gameObject.AddComponent<BoxTeleport>();
        m_tp.time = 0.5f;
        m_tp.speed = 1.0f;
    }
    void Start()
    {
        m_destroyTime = m_destroyingTime;
        m_bounds = m_boxCollide.size;
    }
    private void Update()
    {
        // Waking the body every frame keeps it from sleeping, so it keeps simulating.
        if (m_rb.IsSleeping())
        {
            m_rb.WakeUp();
        }

        if (!m_isGrounded)
        {
            m_rb.isKinematic = false;

            // While airborne, isPushed acts as a one-frame pass: this frame's horizontal velocity
            // is kept and the flag is cleared; otherwise x and z velocity are zeroed so the box
            // drops straight.
            if (isPushed)
            {
                isPushed = false;
            }
            else
            {
                m_rb.velocity = new Vector3(0, m_rb.velocity.y, 0);
            }

        }
        else
        {
           
            m_rb.mass = 1.0f;
            if (isPushed)
            {
                m_rb.mass = 1.0f;
            }
            else if (transform.parent != null)
            {
                if (transform.parent.GetComponent<Boxes>())
                    m_rb.mass = 1.0f;
            }
        }

        // While pushed, each side shrinks by 0.02, so a size of (1, 1, 1) becomes (0.98, 0.98,
        // 0.98); the size cached in Start is restored afterwards.
        if (isPushed)
        {
            m_boxCollide.size = m_bounds - new Vector3(0.02f, 0.02f, 0.02f);
        }
        else
        {
            m_boxCollide.size = m_bounds;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if(!isPushed)
        {
            foreach (ContactPoint contact in collision.contacts)
            {
                if (!collision.gameObject.transform.GetComponent<Rigidbody>() ||
                    collision.gameObject.transform.GetComponent<Boxes>())
                {
                    if (contact.normal == Vector3.up)
                    {
                        m_rb.isKinematic = false;
                    }
                }
            }
        }
        

    }

    public bool IsOnLaser()
    {
        return false;
    }

    /// <summary>
    /// Flash spacing tracks the remaining life: a flash happens once m_degatTime falls below 1
    /// minus the remaining fraction, then m_degatTime resets to 1, so with 50% of life left flashes
    /// come about every 0.5 s and with 10% about every 0.1 s. m_destroyTime is never restored, so
    /// exposure adds up across hits.
    /// </summary>
    public void OnLaser()
    {
        if (m_type == BoxesType.Destroyable)
        {
            float time = (m_destroyTime / m_destroyingTime);
            m_degatTime -= Time.deltaTime;
            if (m_degatTime < (1.0f - time))
            {
                if (GetComponent<Renderer>().material.color == Color.red)
                    GetComponent<Renderer>().material.color = Color.white;
                else
                    GetComponent<Renderer>().material.color = Color.red;
                m_degatTime = 1.0f;
            }
            

            m_destroyTime -= Time.deltaTime;

            

            if (m_destroyTime < 0.0f)
            {
                Destroy(gameObject);
            }
        }
    }

    public void OutLaser()
    {
        GetComponent<Renderer>().material.color = Color.white;
    }

    public bool IsInteractable()
    {
        return isPushable;
    }
    public string GetAction()
    {
        if (!isPushed)
            return "Press E or X Button for Grab";
        return "Press E or X Button for Release";
    }

    public void Teleport(Vector3 worldPos)
    {
        m_tp.Teleport(worldPos);
    }
}
