/*
 * Drives the single player character: it registers itself and its Entity in ToolBox, starts and
 * stops the Recorder on input, and turns each finished recording into playback settings for the
 * ghost. The Recorder events are hooked in Awake: onRec stores the start position and shows the
 * record effect, and onStop copies the recorded sequence into the cached PlaybackSettings. On a
 * playback press, LaunchGhost pushes that cache to the GhostController and then toggles the ghost
 * between launched and vanished. Actions such as pressing a button go through the Recorder, so
 * they run now and are also recorded.
 */
using UnityEngine;

namespace Player
{
    public class Controller : MonoBehaviour
    {
        Animator m_stateMachine;
        public GhostSlab ghostSlab { get; set; }
        public bool FromAction { get; set; }
        private Vector3 m_lastStartRecPos;
        [SerializeField] private AudioClip m_recStartClip;
        [SerializeField] private AudioClip m_recEndClip;
        Entity s_entity;
        PlaybackSettings m_playbackSettings = new PlaybackSettings();
        bool m_isPlaybackSettingsUpdate = false;
        GameObject m_pushCollider;
        GameObject m_pushBox;
        Animator m_anim;
        Recorder m_rec;
        public Boxes2 m_pushableBox;
        [SerializeField] Vector3 m_pushOverlapOffset = new Vector3(0, 0, 0.3f);
        [SerializeField] Vector3 m_pushOverlapHalfLength = new Vector3(.1f, .1f, .1f);
        static Controller m_instance;

        void Awake()
        {
            // A second Controller destroys its own object and returns, so only the first keeps the
            // ToolBox references and Recorder handlers.
            if (!m_instance) m_instance = this;
            else
            {
                Destroy(gameObject);
                return;
            }

            ToolBox.playerController = this;

            m_rec = GetComponent<Recorder>();
            s_entity = GetComponentInChildren<Entity>();
            s_entity.tag = "Player";
            ToolBox.player = s_entity;

            foreach (Transform child in transform)
                child.gameObject.layer = LayerMask.NameToLayer("Player");

            m_stateMachine = GetComponent<Animator>();

            // An empty child of the entity placed at the push offset; CanPush centers its overlap
            // box here and OnDrawGizmos draws it.
            m_pushCollider = new GameObject("pushOverlap");
            m_pushCollider.transform.parent = s_entity.transform;
            m_pushCollider.transform.localPosition = m_pushOverlapOffset;

            m_anim = s_entity.GetComponentInChildren<Animator>();

            // OnRecord calls ghostSlab.PlayFX, so a recording must only start while ghostSlab is
            // set, which CommonInput checks before Restart.
            m_rec.onRec += OnRecord;
            m_rec.onStop += OnStopRecord;
        }

        public Animator stateMachine { get { return m_stateMachine; } }


        void CommonInput()
        {
            if (TheInput.GhostRecDown())
            {
                // A fresh recording starts only on a ghost slab when none is running; any other
                // press stops recording, and Stop does nothing if none is running.
                if (ghostSlab != null && !m_rec.isRecording)
                {
                    ToolBox.ghost.animController.UnlockAnim();
                    m_rec.Restart();
                }
                else
                {
                    m_rec.Stop();
                }
            }

            if (TheInput.GhostPlaybackDown())
                LaunchGhost();
        }

        void FixedUpdate()
        {
            // FromAction stays true only while the action input stays held or pressed; once false
            // it stays false until something sets it again.
            FromAction = FromAction ? TheInput.ActionActive() || TheInput.ActionDown() : false;
        }

        void Update()
        {
            // Input is read only when the game is neither paused nor in a cutscene.
            if (s_entity.physic.CanBeUpdate())
            {
                CommonInput();
                m_anim.enabled = true;
            }
            else
            {
                Vector3 position = s_entity.transform.position;

                if (ToolBox.gameIsInCutScene)
                {
                    // During a cutscene, each frame records a command that holds the entity at its
                    // current position with zero motion and runs it at once, so a replay stays
                    // still here too.
                    m_rec.ToRec(new Command((Entity en) => {
                        en.rb.MovePosition(position);

                        en.animController.UnlockAnim();
                        en.animController.SetMotion(0);
                    }), s_entity
                    );

                }
                else if (ToolBox.gameIsPaused)
                {
                    m_anim.enabled = false;
                }

            }
        }

        public bool CanPush()
        {
            // The pushable box is chosen again on every call: the previous one is unflagged first,
            // then the first collider in the box that has a Boxes2 becomes the pushable box.
            Collider[] grabCollider = Physics.OverlapBox(m_pushCollider.transform.position,
                                                         m_pushOverlapHalfLength);

            if (m_pushableBox != null)
                m_pushableBox.isPushable = false;

            m_pushableBox = null;

            foreach (Collider col in grabCollider)
            {
                Boxes2 box = col.GetComponent<Boxes2>();
                if (box)
                {
                    m_pushableBox = box;
                    m_pushableBox.isPushable = true;
                    return true;
                }
            }

            return false;
        }



        public void PressAButton()
        {
            m_rec.ToRec(new Command((Entity en) => {
                en.animController.ActiveButton();
            }), s_entity
            );
        }

        void OnRecord()
        {
            m_lastStartRecPos = s_entity.transform.position;
            TheSounds.PlayClip(m_recStartClip);
            ghostSlab.PlayFX();
            ToolBox.postProcess.showRecord = true;
        }

        void FetchPlaybackCache()
        {
            ToolBox.ghostController.SetPlayback(m_playbackSettings);
            m_isPlaybackSettingsUpdate = true;
        }

        void UpdatePlaybackCache()
        {
            m_playbackSettings.startPos = m_lastStartRecPos;
            // A copy is taken so that clearing or extending the recorder later leaves what the
            // ghost plays unchanged.
            m_playbackSettings.sequence = m_rec.sequenceCopy;
            m_playbackSettings.fixedStep = m_rec.fixedStep;

            m_isPlaybackSettingsUpdate = false;
        }

        void LaunchGhost()
        {
            // The sequence goes to the ghost once per recording: OnStopRecord clears this flag
            // after filling the cache, and the first launch afterwards sets it.
            if (!m_isPlaybackSettingsUpdate)
                FetchPlaybackCache();

            ToolBox.ghost.animController.UnlockAnim();

            // Pressing playback while the ghost runs stops it; otherwise it starts from the cached
            // start position.
            if (ToolBox.ghostController.isLaunched)
                ToolBox.ghostController.Vanish();
            else
                ToolBox.ghostController.Launch();
        }

        void OnStopRecord()
        {
            UpdatePlaybackCache();
            TheSounds.PlayClip(m_recEndClip);
            ToolBox.postProcess.showRecord = false;
        }



        void OnDrawGizmos()
        {
            if (m_pushCollider)
            {
                Gizmos.color = Color.red;
                Gizmos.matrix = m_pushCollider.transform.localToWorldMatrix;
                // The size is twice the half extents, so the cube matches the area OverlapBox
                // tests.
                Gizmos.DrawCube(Vector3.zero, m_pushOverlapHalfLength * 2.0f);
            }
        }
    }
}
