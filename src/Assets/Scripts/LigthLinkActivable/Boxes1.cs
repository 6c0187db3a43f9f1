/*
 * Keeps the box's rigidbody awake and swaps its floor collider's physic material by player
 * proximity: ice while a "Player"-tagged collider is in the trigger and ToolBox.player is
 * grounded, glue once it leaves the trigger.
 */
using UnityEngine;

public class Boxes1 : MonoBehaviour
{
    Rigidbody m_rb;

    [SerializeField]
    BoxCollider m_floorCollider;
    [SerializeField]
    BoxCollider m_ceilCollider;

    [SerializeField]
    PhysicMaterial m_glue;
    [SerializeField]
    PhysicMaterial m_ice;

    bool m_isNearPlayer = false;

    private void Awake()
    {
        m_rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (m_rb.IsSleeping())
        {
            m_rb.WakeUp();
        }

        // Ice stays set while the player remains inside, even when airborne; only OnTriggerExit
        // restores glue.
        if (m_isNearPlayer && ToolBox.player.physic.IsGrounded())
        {
            m_floorCollider.material = m_ice;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            m_isNearPlayer = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            m_isNearPlayer = false;
            m_floorCollider.material = m_glue;
        }
    }
}
