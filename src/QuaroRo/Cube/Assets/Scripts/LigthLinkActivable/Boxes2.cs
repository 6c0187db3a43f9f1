/*
 * Box moved by hand rather than by forces: FixedUpdate sums a displacement from the pull set by
 * SetOffset, its own gravity and the velocity of a rigidbody it rests on, then applies it with
 * MovePosition. A box resting on another Boxes2 instead copies that box's per-frame movement,
 * measured in Update and applied in LateUpdate. Pulling lasts only while isPushed is true, and
 * isPushed is cleared whenever the box is not grounded.
 */
using UnityEngine;

public class Boxes2 : MonoBehaviour, IInteractable
{
    private Rigidbody m_rb;
    private BoxCollider m_box;
    private Vector3 m_gVelocity;
    public bool isPushed = false;
    public bool isPushable = false;

    private bool isPull = false;
    private Vector3 pullVelocity;

    private Vector3 lastPosition;
    private Vector3 updatePosition;
    private Vector3 m_offset;

    private GameObject m_parent;

    private int m_originLayer;
    private int m_ignoreColliderLayer;

    [Header("Sound")]
    [SerializeField]
    private AudioClip m_pushBoxClip;
    private AudioSource m_audioSource;
    [SerializeField]
    private AudioClip m_landBoxClip;

    private Coroutine m_coroutine;
    private bool m_isPlaying = false;
    private void Awake()
    {
        m_rb = GetComponent<Rigidbody>();
        m_box = GetComponent<BoxCollider>();
        m_originLayer = gameObject.layer;
        m_ignoreColliderLayer = LayerMask.NameToLayer("ignoreCollider");
    }
    private void Start()
    {
        m_audioSource = TheSounds.AddSource(m_pushBoxClip, "Action/Secondary");
        m_audioSource.loop = true;
        lastPosition = transform.position;
        m_offset = Vector3.zero;
        updatePosition = transform.position;
    }

    private void FixedUpdate()
    {
        Vector3 delta = Vector3.zero;
        if (m_rb.IsSleeping())
        {
            m_rb.WakeUp();
        }

        if(ToolBox.gameIsPaused)
        {
            return;
        }
        if (!isPushed)
        {
            isPull = false;
        }

        GameObject nearObj = null;
        float distance = Mathf.Infinity;
        // The nearest hit under the box becomes m_parent, the surface it rides; with nothing
        // below, m_parent becomes null.
        RaycastHit[] raycastHits = Physics.BoxCastAll(transform.position, new Vector3(0.5f, 1.0f ,0.5f),-Vector3.up, Quaternion.identity, 0.1f,
            0xFFFFFF, QueryTriggerInteraction.Ignore);
        foreach (var hit in raycastHits)
        {
            if (hit.collider == GetComponent<BoxCollider>())
                continue;
            if ((transform.position - hit.point).sqrMagnitude < distance)
            {
                nearObj = hit.collider.gameObject;
                distance = (transform.position - hit.point).sqrMagnitude;
            }
        }
        if (m_parent != nearObj)
        {
            
            m_parent = nearObj;
        }


        if (isPull)
        {

            if(!ToolBox.gameIsInCutScene)
            {
                delta += pullVelocity * Time.fixedDeltaTime;
            }


            // The looping sound follows actual motion: a pulled box that is blocked in place stops
            // it, and it restarts once the position changes.
            if (lastPosition == transform.position)
            {
                m_audioSource.Stop();
                m_isPlaying = false;
            }
            else if(!m_isPlaying)
            {
                m_audioSource.Play();
                m_isPlaying = true;
            }
            lastPosition = transform.position;
        }
        else
        {
            m_audioSource.Stop();
            m_isPlaying = false;
        }

        
        // Gravity is integrated by hand: at a fixedDeltaTime of 0.02 the first step gives a speed
        // of 0.196 downward and a move of about 0.0039.
        if (!IsGrounded())
        {
            isPushed = false;
            m_gVelocity += Vector3.down * 9.8f *Time.fixedDeltaTime;
            delta += m_gVelocity * Time.fixedDeltaTime;
        }
        else
        {
            m_gVelocity = Vector3.zero;
        }

        // A rigidbody parent that is not a Boxes2 carries the box by its velocity over the step;
        // Boxes2 parents are handled in LateUpdate.
        if (m_parent != null && m_parent.GetComponent<Rigidbody>() != null &&
            m_parent.GetComponent<Boxes2>() == null)
        {
            delta += m_parent.GetComponent<Rigidbody>().velocity * Time.fixedDeltaTime;
        }
        if (delta.magnitude > 0.001f)
        {
            m_rb.MovePosition(transform.position + delta);
        }
    }

    // Update is called once per frame

    private void Update()
    {
        m_offset = transform.position - updatePosition;
        updatePosition = transform.position;
    }

    /// <summary>
    /// Every Update finishes before any LateUpdate, so a parent box's m_offset already holds this
    /// frame's move. A box moved here reports that move only in its next Update, so each stacking
    /// level follows one frame later.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 moveDelta = Vector3.zero;
        if (m_parent != null && m_parent.GetComponent<Rigidbody>() != null&&
            m_parent.GetComponent<Boxes2>() != null)
        {

            moveDelta += m_parent.GetComponent<Boxes2>().m_offset;
        }
        if(moveDelta.magnitude > 0.000001f)
        { 
            transform.position += moveDelta;
        }
    }

    void OnDestroy()
    {
        Destroy(m_audioSource);
    }
    /// <summary>
    /// Sets the pull velocity in units per second, applied each physics step; FixedUpdate drops the
    /// pull whenever isPushed is false.
    /// </summary>
    public void SetOffset(Vector3 offset)
    {
        isPull = true;
        pullVelocity = offset;
    }
    public void SetPull(bool b)
    {
        isPull = b;
    }

    public void Activate()
    {
        gameObject.layer = m_originLayer;
    }
    public void Deactivate()
    {
        gameObject.layer = m_ignoreColliderLayer;
    }

    bool IsGrounded()
    {
        // The cast box starts 1 unit up with a half height of 0.5, so its bottom sweeps from 0.5
        // above the position to 0.05 below it. Hits with a zero point, which Unity reports for
        // colliders already overlapping at the start, and the collider named "PlayerEntity" do not
        // count. A landing at a squared speed above 0.2 plays the landing clip, and any ground
        // contact clears the fall speed.
        RaycastHit[] raycastHits = Physics.BoxCastAll(transform.position + Vector3.up, new Vector3(0.99f, 0.5f, 0.99f), -Vector3.up, Quaternion.identity, 0.55f,
            0xFFFFFF, QueryTriggerInteraction.Ignore);
        int i = 0;
        foreach (var hit in raycastHits)
        {
            if (hit.point != Vector3.zero)
            {
                if (hit.collider.name != "PlayerEntity")
                {
                    i++;
                }
            }
        }
        if (i > 0)
        {
            if(m_gVelocity.sqrMagnitude > 0.2f)
            {
                TheSounds.PlayClip(m_landBoxClip, "Action/Secondary");
            }
            m_gVelocity = Vector3.zero;
        }
        return i > 0;
    }

    public bool IsInteractable()
    {
        return isPushable;
    }
    public string GetAction()
    {
        if (!isPushed)
            return "Press E or X Button to Grab";
        return "Press E or X Button to Release";
    }
    /// <summary>
    /// Pushes the box out of a neighbour by half the first contact's separation: a separation of
    /// -0.04 with normal (0, 1, 0) moves it up 0.02. Contacts with a pushed Boxes2, "PlayerEntity"
    /// or layer 13 are ignored.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        Boxes2 otherBox = collision.collider.GetComponent<Boxes2>();
        if (otherBox != null && otherBox.isPushed)
        {
            return;
        }
        if (collision.collider.name != "PlayerEntity" &&
            collision.collider.gameObject.layer != 13)
        {
            if (Mathf.Abs(collision.contacts[0].separation) > 1e-6)
            {
                transform.position -= collision.contacts[0].separation * collision.contacts[0].normal / 2.0f;
            }
                
        }
    }
}
