/*
 * Bundles a Transform with position and rotation weights for inverse kinematics.
 */
using UnityEngine;


namespace Player
{
    struct IK
    {
        public Transform transform;
        public float positionWeight;
        public float rotationWeight;
    }
}
