/*
 * Replays a list of commands on an entity at a fixed step. Fill loads the list and the step, Play
 * resets to the first frame and starts, and each AdvanceInSequence call, from FixedUpdate when
 * autoAdvance is on or from other code, runs as many commands as whole steps have built up.
 * Reaching the end of the list stops playback and raises onStop.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Player
{
    public class Playback : MonoBehaviour
    {
        List<Command> m_sequence;
        Entity m_entity;

        bool m_isPlaying = false;
        int m_frame = 0;
        float m_fixedStep;
        float m_restStep;

        public bool autoAdvance = false;
        public bool isPlaying { get { return m_isPlaying; } }
        public bool isEmpty { get { return m_sequence == null || m_sequence.Count == 0; } }
        public float fixedStep { get { return m_fixedStep; } }
        public System.Collections.Generic.List<Command> sequence { get { return m_sequence; } }


        public System.Action onPlay = () => { };
        public System.Action onStop = () => { };



        void FixedUpdate()
        {
            if (autoAdvance)
                AdvanceInSequence(Time.fixedDeltaTime);
        }

        public void AdvanceInSequence(float step)
        {
            if (isPlaying)
            {
                // Leftover time carries between calls: with fixedStep 0.5 and calls of 1.25, the
                // first call runs 2 commands and keeps 0.25, and the next has 1.5 and runs 3.
                m_restStep += step;
                int nbSteps = (int)(m_restStep / fixedStep);

                for (int i = 0; i < nbSteps; i++)
                {
                    if (m_frame < m_sequence.Count)
                    {
                        m_sequence[m_frame](m_entity);
                        m_frame++;
                        m_restStep -= fixedStep;
                    }
                    else
                    {
                        Stop();
                        break;
                    }
                }
            }
        }

        public void Fill(System.Collections.Generic.List<Command> sequence, float fixedStep)
        {
            m_sequence = sequence;
            m_fixedStep = fixedStep;
        }

        public void Play(Entity entity)
        {
            // Ignored while already playing or before any Fill; onPlay runs before the frame and
            // carried time are reset.
            if (isPlaying || m_sequence == null)
                return;

            onPlay();

            m_isPlaying = true;
            m_entity = entity;
            m_frame = 0;
            m_restStep = 0;
        }

        public void Stop()
        {
            if (!isPlaying)
                return;

            onStop();

            m_isPlaying = false;
        }
    }
}
