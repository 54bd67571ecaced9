/*
 * Two serializable groups of camera tuning values with inspector defaults. One is for a follow
 * mode set by distance, height and damping, and one is for an orbit mode with speeds, angle limits
 * and distance limits.
 */
using UnityEngine;

namespace EVP
{
    [System.Serializable]
    public class CameraSmoothFollowSettings
    {
        public float distance = 10.0f;
        public float height = 5.0f;
        public float viewHeightRatio = 0.5f;

        /// <summary>
        /// Space only adds a 5-pixel gap in the inspector and changes no value.
        /// </summary>
        [Space(5)]
        public float heightDamping = 2.0f;

        public float rotationDamping = 3.0f;

        [Space(5)]
        public bool followVelocity = true;

        public float velocityDamping = 5.0f;
    }

    [System.Serializable]
    public class CameraOrbitSettings
    {
        public float distance = 10.0f;

        [Space(5)]
        public float horizontalSpeed = 5.0f;

        public float verticalSpeed = 2.5f;

        public float distanceSpeed = 10.0f;

        [Space(5)]
        public float minVerticalAngle = -20;

        public float maxVerticalAngle = 80;

        public float minDistance = 5;

        public float maxDistance = 50;

        [Space(5)]
        public float orbitDamping = 4f;

        public float distanceDamping = 4f;

    }

}
