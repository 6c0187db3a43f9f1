/*
 * Handles the two kinds of elevator in a level. A Spawn elevator starts its child Platform moving
 * with a sound in Start, and each frame until the player enters a box near the platform's far end
 * it fades the sound once the platform is within 4 units of its target. An Exit elevator watches a
 * sphere for the player and requests m_nextLevelName the first time they enter. Awake records each
 * kind in a static field and publishes both to ToolBox.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public enum ElevatorFunction
    {
        Exit,
        Spawn
    }

    static Elevator m_spawnInstance = null;
    static Elevator m_exitInstance = null;

    private bool m_isExitElevatorClosed;
    private bool m_isSpawnElevatorClosed;
    /// <summary>
    /// Write-only setters so other code can close or reopen either elevator's check.
    /// </summary>
    public bool m_IsExitElevatorClosed {set=>m_isExitElevatorClosed=value; }
    public bool m_IsSpawnElevatorClosed {set=>m_isSpawnElevatorClosed=value; }

    Vector3 m_center;
    Vector3 m_sizeBox;
    float m_sizeSphere;

    Platform platform;
    public Platform Platform { get => platform; }

    [SerializeField]
    private ElevatorFunction m_fct;
    private ElevatorFunction m_fctBackup;
    public ElevatorFunction Fct { get => m_fct; }

    [SerializeField]
    private GameObject movingDoor;

    [ConditionalHide("m_fct", 1, true)]
    [SerializeField]
    private AudioClip m_platformElevatingClip;
    private AudioSource m_audioSource;
    private Coroutine m_coroutine;
    [SerializeField]
    private string m_nextLevelName;
    
    void Awake()
    {
        // Update copies this back into m_fct every frame, so m_fct always holds its Awake value
        // while Update runs.
        m_fctBackup = m_fct;
        m_isExitElevatorClosed = false;
        m_isSpawnElevatorClosed = false;
        if (m_fct == ElevatorFunction.Spawn)
        {
            m_spawnInstance = this;
            platform = GetComponentInChildren<Platform>();
        }
        else if (m_fct == ElevatorFunction.Exit)
        {
            // A static already set means another Exit elevator woke earlier; the newer one
            // replaces it in ToolBox but starts closed.
            bool hasSeveralElevator = (m_exitInstance == null) ? false : true;
            m_exitInstance = this;
            m_isExitElevatorClosed = hasSeveralElevator;
        }
        ToolBox.spawnElevator = m_spawnInstance;
        ToolBox.exitElevator = m_exitInstance;
    }

    void Start()
    {
        if (m_fct == ElevatorFunction.Spawn)
        {
            m_audioSource = TheSounds.AddSource(m_platformElevatingClip, "Action");
            m_audioSource.loop = false;

            platform.ChangeState();
            m_audioSource.Play();
            m_coroutine = StartCoroutine(TheSounds.FadeIn(m_audioSource, 0.1f));
        }
    }

    void Update()
    {
        m_fct = m_fctBackup;

        if (m_fct == ElevatorFunction.Spawn)
        {   //Player reached the end platform, close the elevator
            if (!m_isSpawnElevatorClosed)
            {
                // The box sits 21 units up and 13.8 forward in the elevator's frame; OverlapBox
                // takes half-extents, so it spans 16 by 12 by 4 units.
                m_center = transform.up * 21f + transform.forward * 13.8f;
                m_sizeBox = new Vector3(8f, 6f, 2f);
                Collider[] list = Physics.OverlapBox(transform.position + m_center, m_sizeBox, transform.rotation);
                foreach (Collider coll in list)
                {
                    if (coll.gameObject == ToolBox.player.gameObject)
                    {
                        m_isSpawnElevatorClosed = true;
                        return;
                    }
                }

                // This check repeats each frame while the platform is within 4 units and the
                // player has not yet reached the box.
                if (platform.GetDistance().magnitude < 4f)  //Platform almost arrived, audio reduced
                {
                    m_coroutine = StartCoroutine(TheSounds.FadeOut(m_audioSource, 30f));
                }
            }
        }
        else if (m_fct == ElevatorFunction.Exit)
        {
            if (!m_isExitElevatorClosed)
            {
                // Sphere of radius 3.5 centred 4 units above the elevator; the values are kept in
                // fields so OnDrawGizmos can draw the same sphere.
                m_center = transform.up * 4;
                m_sizeSphere = 3.5f;
                Collider[] list = Physics.OverlapSphere(transform.position + m_center, m_sizeSphere);
                foreach (Collider coll in list)
                {
                    if (coll.gameObject == ToolBox.player.gameObject)
                    {
                        // Load Next Level
                        TheLoading.ChangeLevel(m_nextLevelName);
                        // Setting the flag right after the request keeps the level change from
                        // being requested again on later frames.
                        m_isExitElevatorClosed = true;
                        return;
                    }
                }
            }
        }

        return;
    }

    void OnDrawGizmos()
    {
        if (m_fct == ElevatorFunction.Exit)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position + m_center, m_sizeSphere);
        }
        if (m_fct == ElevatorFunction.Spawn)
        {
            Gizmos.color = Color.yellow;
        }

    }
}
