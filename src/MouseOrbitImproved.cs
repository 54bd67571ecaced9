/*
 * Orbits a camera around its target. Yaw turns on its own when the player is idle. One-finger
 * drags rotate the camera, and a two-finger pinch changes the distance within limits. After any
 * touch input, the automatic turn stops for delay seconds. Every frame, pitch is clamped and the
 * camera is placed distance behind the target along its view.
 */
using UnityEngine;

    public class MouseOrbitImproved : MonoBehaviour
    {
        public bool useTouch;
        public Transform target;
        public float distance = 1.5f;
        public int cameraSpeed = 5; // 1-10
        public float xSpeed = 175f;
        public float ySpeed = 75f;
        public int yMinLimit = 10;
        public int yMaxLimit = 80;
        public float minDistance = .5f;
        public float maxDistance = 1.5f;
        public float pinchSpeed;

        private float lastDist;
        private float curDist;
        public int yStart;

        private float x;
        private float y;

        private Touch touch;

        private bool isManualRotate;
        private float startTime;
        private float endTime;
        private float delay = 5f;

        void Start()
        {
            var angles = transform.eulerAngles;
            x = angles.y;
            y = angles.x;

            // Freezes rotation so physics cannot turn a camera that has a rigidbody.
            if (GetComponent<Rigidbody>())
                GetComponent<Rigidbody>().freezeRotation = true;
        }

        void Update()
        {
            if (target && GetComponent<Camera>())
            {
                if (!isManualRotate) {
                    // This step is per frame, not per second: 175 × 0.002 = 0.35 degrees, about 21
                    // degrees a second at 60 frames.
                    x += xSpeed * 0.002f;
                } else {
                    // startTime starts at the input time and creeps up by frame time until it
                    // passes endTime, giving about delay seconds of manual control.
                    startTime += Time.deltaTime;
                    if (startTime > endTime) {
                        isManualRotate = false;
                    }
                }

                if ((Input.touchCount == 1) && (Input.GetTouch(0).phase == TouchPhase.Moved) && useTouch)
                {
                    // get the touch
                    touch = Input.GetTouch(0);
                    
                    // With the default speeds, each pixel of drag turns 3.5 degrees of yaw and 1.5
                    // degrees of pitch; upward drags lower the pitch.
                    x += touch.deltaPosition.x * xSpeed * 0.02f;
                    y -= touch.deltaPosition.y * ySpeed * 0.02f;
                    
                    ManualRotate();
                }

                if  (Input.touchCount > 1 && (Input.GetTouch(0).phase == TouchPhase.Moved || (Input.GetTouch(1).phase == TouchPhase.Moved)))
                {
                    if (useTouch)
                    {
                        // Store both touches.
                        Touch touchZero = Input.GetTouch(0);
                        Touch touchOne = Input.GetTouch(1);
                        
                        // Find the distance between the touches.
                        curDist = Vector2.Distance(touchZero.position, touchOne.position);
                        
                        // lastDist carries over between gestures and starts at 0, so the first
                        // pinch frame always counts as spreading the fingers.
                        if (curDist > lastDist)
                        {
                            // The step is the distance between the two fingers' frame movements,
                            // times pinchSpeed / 10, clamped to between minDistance and
                            // maxDistance just below.
                            distance = distance + Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed/10;
                        }
                        else
                        {
                            distance = distance - Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed/10;
                        }
                        distance = Mathf.Clamp(distance, minDistance, maxDistance);

                        lastDist = curDist;

                        ManualRotate();
                    }
                    
                }
                
                y = ClampAngle(y, yMinLimit, yMaxLimit);
                
                Quaternion rotation = Quaternion.Euler(y, x, 0);
                Vector3 v = new Vector3(0, 0, -distance);
                // Rotating (0, 0, -distance) puts the camera that far behind the target along its
                // own forward axis, so it faces the target.
                Vector3 position = rotation * v + target.position;
                
                transform.rotation = rotation;
                transform.position = position;
            }
        }

        void ManualRotate()
        {
            isManualRotate = true;
            // Each new touch pushes endTime delay seconds past the current time.
            startTime = Time.timeSinceLevelLoad;
            endTime = Time.timeSinceLevelLoad + delay;
        }
        
        static float ClampAngle(float angle, float min, float max)
        {
            // Wraps only once before clamping: -370 becomes -10, then clamps to 10 with the
            // default limits.
            if (angle < -360f)
                angle += 360f;
            if (angle > 360f)
                angle -= 360f;

            return Mathf.Clamp(angle, min, max);
        }
    }
