/*
 * Holds climb data: a Transform, start and end positions, a normal vector and an integer type.
 */
using UnityEngine;

namespace Player
{
    struct ParameterClimb
    {
        public Transform obj;

        public Vector3 posInit;
        public Vector3 posFinal;
        public Vector3 normal;
        public int type;
    }
}
