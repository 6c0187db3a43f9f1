/*
 * Animates a box to a new position: it spins up while shrinking to nothing, jumps to the
 * destination, then spins down while growing back to its original scale. The Boxes2 component is
 * deactivated for the whole sequence and reactivated at the end. Teleport starts it, and Update
 * advances m_step from 0 to 1 over `time` seconds in each of the two phases.
 */
using UnityEngine;

public class BoxTeleport : MonoBehaviour
{
    private enum State
    {
        Inactive,
        BeginTp,
        EndTp
    }
    State m_state;
    float m_step;

    Vector3 m_destination;
    Vector3 m_baseScale;

    Boxes2 m_box;

    public float time;
    public float speed;

    void Awake()
    {
        m_step = 0;
        m_state = State.Inactive;
        m_baseScale = transform.localScale;
        m_box = GetComponent<Boxes2>();
    }
    void Start()
    {
        
    }

    public void Teleport(Vector3 worldPos)
    {
        m_box.Deactivate();
        Begin(worldPos);
    }
    
    void Update()
    {
        if(m_state == State.Inactive)
        {
            return;
        }
        else if(m_state == State.BeginTp)
        {
            UpdateBegin();
        }
        else if(m_state == State.EndTp)
        {
            UpdateEnd();
        }
        // Divides by time, so time must be above zero; with time 2 each phase lasts two seconds.
        m_step += Time.deltaTime / time;
    }

    void Begin(Vector3 worldPos)
    {
        m_destination = worldPos;

        m_state = State.BeginTp;
        m_step = 0;
    }

    void UpdateBegin()
    {
        // The angle grows with the square of m_step: with speed 1 it is 90 degrees at step 0.5 and
        // 360 at step 1.
        float angle = speed * m_step * m_step * 360f;
        transform.rotation = Quaternion.AngleAxis(angle, transform.up);

        transform.localScale = m_baseScale * (1f - m_step);

        if(m_step >= 1)
        {
            End();
        }
    }

    void End()
    {
        transform.position = m_destination;

        m_state = State.EndTp;
        m_step = 0;
    }

    void UpdateEnd()
    {
        float angle = speed * (1f - m_step) * (1f - m_step) * 360f;
        transform.rotation = Quaternion.AngleAxis(angle, transform.up);

        transform.localScale = m_baseScale * m_step;

        if(m_step >= 1)
        {
            // m_step usually overshoots 1 slightly, so the scale is set back exactly to the one
            // recorded in Awake.
            transform.localScale = m_baseScale;
            Inactive();
        }
    }
    void Inactive()
    {
        m_state = State.Inactive;
        m_box.Activate();
    }
    

}
