/*
 * Plays idle animations on a menu character on a timed loop: a clock runs up to timeReset seconds
 * and wraps to zero, each AnimData entry fires its trigger when the clock crosses its start time,
 * and after its duration the Base trigger returns the character to rest. Only one entry counts as
 * current; entries whose start falls while another is current are skipped for that loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    [Serializable]
    public class AnimData
    {
        public NameAnim name;
        Comparer<AnimData> comparer;
        public float duration = 2;
        public float timesStart = 30;
    }
    public class HomeController : MonoBehaviour
    {
        private Animator s_animator;
        public List<AnimData> List_Anim = new List<AnimData>();

        [SerializeField]
        private float timeReset = 300f;
        float time;
        AnimData current;

        void Awake()
        {
            s_animator = GetComponent<Animator>();
        }

        void Update()
        {
            time += Time.deltaTime;
            if (current == null)
            {
                foreach (AnimData anim in List_Anim)
                {
                    // An entry fires on the one frame the clock crosses timesStart minus 0.01:
                    // with timesStart 30 and 0.02 s frames, a step from 29.98 to 30.00 passes
                    // 29.99 and fires. If two entries cross in the same frame, both triggers are
                    // set and the later one becomes current.
                    if (time - Time.deltaTime < anim.timesStart - 0.01f && time >= anim.timesStart - 0.01f)
                    {
                        current = anim;
                        switch (anim.name)
                        {
                            case NameAnim.Annoyed:
                                s_animator.SetTrigger("Annoyed");
                                break;
                            case NameAnim.Base:
                                s_animator.SetTrigger("Base");
                                break;
                            case NameAnim.Dance:
                                s_animator.SetTrigger("Dance");
                                break;
                            case NameAnim.FightIdle:
                                s_animator.SetTrigger("FightIdle");
                                break;
                            case NameAnim.Focus:
                                s_animator.SetTrigger("Focus");
                                break;
                            case NameAnim.LookingArround:
                                s_animator.SetTrigger("LookingArround");
                                break;
                            case NameAnim.Pointing:
                                s_animator.SetTrigger("Pointing");
                                break;
                            case NameAnim.Snatch:
                                s_animator.SetTrigger("Snatch");
                                break;
                            case NameAnim.Succes:
                                s_animator.SetTrigger("Succes");
                                break;
                            case NameAnim.Taunt:
                                s_animator.SetTrigger("Taunt");
                                break;
                            case NameAnim.Uprock:
                                s_animator.SetTrigger("Uprock");
                                break;
                        }
                    }
                }
            }
            else if (time >= current.duration + current.timesStart - 0.01f)
            {
                // With the defaults, an entry starting at 30 s for 2 s is reset to Base once the
                // clock reaches 31.99 s.
                s_animator.SetTrigger("Base");
                current = null;
            }
            // The wrap comes after the checks, so an entry still current at the wrap stays current
            // until the clock again passes its end in the next loop.
            time = time >= timeReset ? 0f : time;
        }
    }
}
