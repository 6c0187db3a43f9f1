/*
 * Runs the ghost, a copy of the player body that replays a recorded command sequence through the
 * Playback component. SetPlayback loads the sequence and start position, Launch plays it on the
 * ghost Entity, and Vanish stops it. Playback's onPlay moves the ghost to the start position and
 * spawns launch and trail effects; onStop spawns the vanish effect, removes the trail and parks
 * the ghost far outside the map between replays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Data passed from the player's recorder to the ghost: the commands, the time each command
    /// lasts, and where the replay begins.
    /// </summary>
    public class PlaybackSettings
    {
        public System.Collections.Generic.List<Command> sequence;
        public float fixedStep;
        public Vector3 startPos = Vector3.zero;
    }
    public class GhostController : MonoBehaviour
    {
        public Vector3 startPos { get { return m_startPos; } }
        public bool isLaunched { get { return m_playback.isPlaying; } }

        [SerializeField] private GameObject p_ghostLaunchEffect;
        [SerializeField] private GameObject p_ghostVanishEffect;
        [SerializeField] private GameObject p_ghostTrailEffect;
        [SerializeField] private AudioClip m_replay_end;
        [SerializeField] private AudioClip m_replay_start;

        GlobalMaterial m_globalMat;
        Playback m_playback;
        Vector3 m_startPos;
        GameObject m_trailEffect;

        void Awake()
        {
            ToolBox.ghostController = this;

            m_globalMat = GetComponent<GlobalMaterial>();

            m_playback = GetComponent<Playback>();
            m_playback.onStop += OnPlaybackStop;
            m_playback.onPlay += OnPlaybackPlay;
        }

        public bool GhostIsPlaying() { return m_playback.isPlaying; }

        void SetLayerRecursive(GameObject go)
        {
            int ghostLayer = LayerMask.NameToLayer("Ghost");
            go.layer = ghostLayer;

            foreach (Transform t in go.transform)
                SetLayerRecursive(t.gameObject);
        }

        void Start()
        {
            ToolBox.ghost = GetComponentInChildren<Entity>();
            ToolBox.ghost.gameObject.tag = "PlayerGhost";
            ToolBox.ghost.rb.isKinematic = true; // The ghost is not captured by the physic engine

            // Every descendant is moved to the Ghost layer, not just the direct children.
            SetLayerRecursive(gameObject);

            TeleportOutOfMap();
        }

        void Update()
        {}

        public void TeleportOutOfMap()
        {
            // The ghost is parked rather than disabled, so its components keep running while it is
            // out of sight.
            ToolBox.ghost.transform.position = new Vector3(1e9f, 1e9f, 1e9f);
        }

        void OnPlaybackPlay()
        {
            ToolBox.ghost.transform.position = m_startPos;
            TheSounds.PlayClip(m_replay_start, "Action");
            // Spawns at the stored start position lifted one unit along the controller's up axis.
            Instantiate(p_ghostLaunchEffect, ToolBox.ghostController.startPos + ToolBox.ghostController.transform.up, p_ghostLaunchEffect.transform.rotation);
            m_trailEffect = Instantiate(p_ghostTrailEffect, ToolBox.ghost.transform);
        }

        void OnPlaybackStop()
        {
            TheSounds.PlayClip(m_replay_end, "Action");
            Instantiate(p_ghostVanishEffect, ToolBox.ghost.transform.position + ToolBox.ghost.transform.up, p_ghostVanishEffect.transform.rotation);
            Destroy(m_trailEffect);
            TeleportOutOfMap();
        }



        public void SetPlayback(PlaybackSettings settings)
        {
            m_playback.Fill(settings.sequence, settings.fixedStep);
            m_startPos = settings.startPos;
        }

        public void Launch()
        {
            // Play returns without effect if the ghost is already playing or if no sequence was
            // loaded.
            m_playback.Play(ToolBox.ghost);
            ToolBox.ghost.animController.UnlockAnim();
        }

        public void Vanish() { m_playback.Stop(); }
    }
}
