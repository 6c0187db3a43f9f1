/*
 * An animator state behaviour with no overrides, adding nothing.
 */
using UnityEngine;

using EX;

public class PlayerHitBehaviour : StateMachineBehaviour {
}
