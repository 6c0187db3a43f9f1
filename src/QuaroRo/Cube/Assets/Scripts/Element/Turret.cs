/*
 * Cycles a laser on and off by timers. Start spawns the laser prefab as a child and passes it the
 * beam width and height, then Update counts down the current phase and, when it ends, toggles the
 * Laser and resets the just-finished phase's timer. With the defaults the laser is on about 2
 * seconds, then off about 0.5 seconds.
 */
using UnityEngine;

public class Turret : MonoBehaviour, IActivable
{
    [Header("Turret References")]
    [SerializeField] private Renderer eyesRenderer;
    [SerializeField] private GameObject prefabLaser;
    private GameObject laser = null;

    [Header("Turret Properties")]
    [SerializeField] private bool m_defaultActive = true;
    [SerializeField] private float m_unshootingTimeDelay = 0.5f;
    [SerializeField] private float m_shootingTimeDelay = 2;

    
    [Header("Laser Properties")]
    [SerializeField] private float m_defaultBeamHeight = 40.0f;
    [SerializeField] private float m_beamWidth = 0.5f;

    private float m_unshootTimer = 0.0f;
    private float m_shootTimer =  0.0f;
    private bool m_isActive = true;

    /// <summary>
    /// True whenever the current phase differs from m_defaultActive; with the default of true, this
    /// reports activated during the off phase.
    /// </summary>
    public bool IsActivated()
    {
        return (m_isActive != m_defaultActive);
    }

    /// <summary>
    /// Only the flag flips: the Laser is not told and the timers are not reset, so the beam keeps
    /// its state until the new phase's countdown ends.
    /// </summary>
    public void ChangeState()
    {
        m_isActive = !m_isActive;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_unshootTimer = m_unshootingTimeDelay;
        m_shootTimer = m_shootingTimeDelay;
        m_isActive = m_defaultActive;
        laser = Instantiate(prefabLaser,transform.position, transform.rotation, transform);
        laser.GetComponent<Laser>().Init(m_beamWidth, m_defaultBeamHeight);
    }

    // Update is called once per frame
    void Update()
    {
        //Turret is shooting
        if(m_isActive)
        {
            //Delay Timer
            if(m_shootTimer > 0)
            {
                m_shootTimer -= Time.deltaTime;
            }
            else 
            {
                //Setup Next Switch
                if(m_unshootingTimeDelay > 0)
                {
                    m_shootTimer = m_shootingTimeDelay;
                    laser.GetComponent<Laser>().Desactivate();
                    m_isActive = false;
                }
            }
        }
        // Turret is not shooting
        else
        {
            //Delay Timer
            if(m_unshootTimer > 0)
            {
                m_unshootTimer -= Time.deltaTime;
            }
            else 
            {
                //Setup Next Switch
                if(m_shootingTimeDelay > 0)
                {
                    m_unshootTimer = m_unshootingTimeDelay;
                    laser.GetComponent<Laser>().Activate();
                    m_isActive = true;
                }
            }
        }
    }
}
