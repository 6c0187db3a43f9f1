/*
 * Records player actions as a list of per-step commands for later replay. Each LateUpdate while
 * recording turns elapsed time into whole fixedStep steps, appends the previous frame's pending
 * commands to the sequence, and opens one empty pending command per new step. ToRec adds to those
 * pending commands and also runs the command on the entity at once. Recording stops itself once
 * the stored time passes maxTimeSeconds.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace Player
{
    public class Recorder : MonoBehaviour
    {
        bool m_isRecording = false;
        public bool isRecording { get { return m_isRecording; } }

        float m_cumulation = 0;
        int m_nbSteps = 0;

        List<Command> m_sequence = new List<Command>();
        public List<Command> sequence { get { return m_sequence; } }
        /// <summary>
        /// Returns a new list holding the same commands, so later changes to the recorder's list
        /// leave the copy unchanged.
        /// </summary>
        public List<Command> sequenceCopy { get { Command[] copy = new Command[sequence.Count]; sequence.CopyTo(copy); return copy.ToList(); }}
        public float sequenceTime { get { return m_sequence.Count * fixedStep; } }

        List<Command> m_frameSequence = new List<Command>();

        public bool autoLand      = true;
        public float fixedStep    = 0.01f;
        public float maxTimeSeconds = 60f;

        public System.Action onRec = () => { };
        public System.Action onStop = () => { };

        
        public void Resume()
        {
            if (isRecording)
                return;

            m_isRecording = true;
        }

        public void Restart()
        {
            if (isRecording)
                Stop();

            // A running recording is stopped first, raising onStop, and onRec fires before the
            // sequence is cleared.
            onRec();
            Clear();
            Resume();
        }

        public void Stop()
        {
            if (!isRecording)
                return;

            onStop();
            m_isRecording = false;
        }

        void Clear()
        {
            m_sequence.Clear();
            m_frameSequence.Clear();
            m_cumulation = 0;
            m_nbSteps = 0;
        }


        public void ToRec(Command command, Entity entity = null)
        {
            // The command joins only the last pending step, and only if a step is pending; with no
            // step this frame it runs but is not recorded.
            if (isRecording && m_frameSequence.Count > 0)
                    m_frameSequence[m_frameSequence.Count - 1] += command;

            if (entity != null)
                command(entity);
        }

        void LateUpdate()
        {
            if (isRecording)
            {
                m_cumulation += Time.deltaTime;
                // With fixedStep 0.01 and a 0.025 s frame, 2 steps open and about 0.005 s carries
                // to the next frame.
                m_nbSteps     = (int)(m_cumulation / fixedStep);
                m_cumulation -= m_nbSteps * fixedStep;

                // Add frames to the normal sequence
                m_sequence = m_sequence.Concat(m_frameSequence).ToList();
                m_frameSequence.Clear();

                // The steps that pass the limit stay in the sequence; no new pending steps are
                // opened and recording stops.
                if (sequenceTime > maxTimeSeconds)
                {
                    m_nbSteps = 0;
                    Stop();
                }
                else
                {
                    // Initialise the new frames
                    for (int i = 0; i < m_nbSteps; i++)
                        m_frameSequence.Add(new Command((Entity en) => {}));
                }
            }
        }

        public void ToRec(CommandSequenced command, Entity entity = null)
        {
            if (isRecording)
            {
                for (int i = 0; i < m_nbSteps; i++)
                {
                    // We want to interpolate over the amount of frames we skipped.
                    float percent = (float)(i + 1) / m_nbSteps;

                    Command frameCommand = new Command((Entity en) => { command(en, percent); });
                    m_frameSequence[i] += frameCommand;


                    if (entity != null)
                        frameCommand(entity);
                }
            }

        }
    }
}
