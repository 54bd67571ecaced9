/*
 * Moves the player's car along the track's z axis. Controls runs each frame and turns steer,
 * throttle and brake input into speed, position and three lean rates. FixedUpdate then turns those
 * rates into chassis, wheel and steering-wheel rotations and passes speed and position to Stats
 * for the HUD and scoring. The first collision with a traffic car reports a single loss to the
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCar : MonoBehaviour {
    /// <summary>
    /// Passed to Stats.CalcHighSpeed and Stats.CalcScores as a multiplier on the score earned per
    /// second.
    /// </summary>
    public float tier;

    /// <summary>
    /// Forward speed in units per second; Stats() multiplies it by 3.6 for the km/h readout, so 25
    /// shows as 90.
    /// </summary>
    public float speed = 0;
    public float carSpeedHor;
    public float maxPos;
    public float speedUp;
    public float carBraking;
    public float veryLowSpeed;
    public float maxSpeed;

    public Transform wheelsTransform;
    public Transform FL_Wheel;
    public Transform FR_Wheel;
    public Transform steeringWheel;
    public Transform driverPos;
    public Transform chassis;

    float horizontalLean;
    float verticalLean;
    float turnLean;
    float verticalLeanRate;
    float horizontalLeanRate;
    float turnLeanRate;
    float turnLeanFrontWheel;

    public float chassisVerticalLean = 6;
    public float chassisHorizontalLean = 3;
    public float chassisTurnLean = 21;
    public float steeringWheelLean = 7;

    Transform m_transform;
    /// <summary>
    /// +1 or -1 from GameController.trackReversed; it signs forward motion, steering and wheel
    /// spin, so on a reversed track the car runs toward -z.
    /// </summary>
    int direction = 1;
    public float startZPosition;
    bool crashed;
    InputController inputCtrl;
    GameController gameCtrl;
    Stats stats;
    Quaternion initChassisRotation;
    Quaternion initSteeringWheelRotation;
    void Start () {
        // An object tagged MAIN with InputController and GameController, a Stats in the scene and
        // a MainCamera with EVP.VehicleCameraController must all exist before this runs.
        var main = GameObject.FindGameObjectWithTag ("MAIN");

        inputCtrl = main.GetComponent<InputController> ();
        gameCtrl = main.GetComponent<GameController> ();
        stats = FindObjectOfType<Stats> ();

        direction = gameCtrl.trackReversed ? -1 : 1;

        m_transform = transform;
        var vehicleCam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<EVP.VehicleCameraController> ();
        vehicleCam.target = m_transform;
        vehicleCam.targetFixedPosition = driverPos;

        // Rest references taken before any movement: distance is measured from this z, and the
        // chassis and steering-wheel leans are applied on top of these rotations.
        startZPosition = m_transform.position.z;
        initChassisRotation = chassis.localRotation;
        initSteeringWheelRotation = steeringWheel.localRotation;
    }
    void Update () {
        Controls ();
    }

    void FixedUpdate () {
        if (chassis) Chassis ();
        Wheels ();
        SteeringWheel ();
        Stats ();
    }

    void Controls () {
        var pos = m_transform.position;
        float steer = inputCtrl.SteerValue;
        float accel = inputCtrl.AccelValue;
        float brake = inputCtrl.BrakeValue;
        float dt = Time.deltaTime;

        // Throttle adds speedUp per second up to maxSpeed; without throttle the car coasts down at
        // 0.2 per second, but only while above veryLowSpeed.
        if (accel > 0.1f) {
            if (speed < maxSpeed)
                speed += dt * speedUp;
        } else if (speed > veryLowSpeed) {
            speed -= dt * 0.2f;
        }
        if (brake < -0.1f && speed > veryLowSpeed)
            speed -= dt * carBraking;

        // Keeps speed in [veryLowSpeed, maxSpeed], so the car never stops and one step's increment
        // cannot overshoot maxSpeed.
        speed = Mathf.Clamp (speed, veryLowSpeed, maxSpeed);

        pos += Vector3.forward * (direction * speed * dt);
        // On a reversed track the same steer input moves x the opposite way; x is then held within
        // ±maxPos.
        pos.x += direction * steer * carSpeedHor * dt;
        pos.x = Mathf.Clamp (pos.x, -maxPos, maxPos);

        //CHASSIS LEAN UP/DOWN
        if (accel > 0.1f) {
            // Pitch rate ramps at 1 per second toward ±1 while accelerating or braking, and snaps
            // to 0 otherwise.
            verticalLeanRate += dt;
        } else if (brake < -0.1f && speed > veryLowSpeed) {
            verticalLeanRate-= dt;
        } else {
            verticalLeanRate = 0;
        }
        verticalLeanRate = Mathf.Clamp (verticalLeanRate, -1, 1);

        //CHASSIS LEAN SIDES

        if (steer > 0.1f && pos.x != maxPos * direction) {
            horizontalLeanRate += dt;
            turnLeanRate += dt * 5;
        } else if (steer < -0.1f && pos.x != (-maxPos * direction)) {
            horizontalLeanRate -= dt;
            turnLeanRate -= dt * 5;
        } else {
            horizontalLeanRate = 0;
            // Without steering, the turn lean returns at 10 per second and is held at zero, so it
            // does not swing to the other side.
            if (turnLeanRate > 0) {
                turnLeanRate -= dt * 10;
                turnLeanRate = turnLeanRate < 0 ? 0 : turnLeanRate;
            } else if (turnLeanRate < 0) {
                turnLeanRate += dt * 10;
                turnLeanRate = turnLeanRate > 0 ? 0 : turnLeanRate;
            }
        }
        horizontalLeanRate = Mathf.Clamp (horizontalLeanRate, -1, 1);
        turnLeanRate = Mathf.Clamp (turnLeanRate, -1, 1);

        m_transform.position = pos;
    }
    /// <summary>
    /// Each step moves each lean a dt*5 fraction toward rate times its maximum, then clamps it;
    /// full braking aims at -1 * 6 = -6 degrees of pitch, but the ±3 clamp holds it at -3.
    /// </summary>
    void Chassis () {
        float dt = Time.deltaTime;
        verticalLean = Mathf.Clamp (Mathf.Lerp (verticalLean, verticalLeanRate * chassisVerticalLean, dt * 5), -3, 3);
        horizontalLean = Mathf.Clamp (Mathf.Lerp (horizontalLean, horizontalLeanRate * chassisHorizontalLean, dt * 5), -5, 5);
        turnLean = Mathf.Clamp (Mathf.Lerp (turnLean, turnLeanRate * chassisTurnLean, dt * 5), -5, 5);

        //apply the roation changes, rotate in original rotation
        Quaternion targetRotation = Quaternion.Euler (verticalLean, turnLean, horizontalLean) * initChassisRotation;
        // Multiplying onto the rotation saved in Start makes the lean an offset from the rest
        // pose, so it does not accumulate from step to step.
        chassis.localRotation = targetRotation;
    }

    /// <summary>
    /// The steering wheel follows turnLeanRate at the faster dt*10 lerp, clamped to ±5; the Euler
    /// rotation is applied twice, so -5 becomes -50 degrees twice, 100 degrees about x.
    /// </summary>
    void Wheels () {
        //FRONT WHEEL
        wheelsTransform.localRotation = Quaternion.Euler (wheelsTransform.localRotation.eulerAngles.x, turnLean, wheelsTransform.localRotation.eulerAngles.z);
        turnLeanFrontWheel = Mathf.Clamp (Mathf.Lerp (turnLeanFrontWheel, turnLeanRate * steeringWheelLean, Time.deltaTime * 10), -5, 5);
        Quaternion targetRotation = Quaternion.Euler (-turnLeanFrontWheel * 10, 0, 0);
        steeringWheel.localRotation = targetRotation * targetRotation * initSteeringWheelRotation;

        //ROTATE WHEELS AROUND X AS WD MOVES
        float adj = Time.deltaTime * speed;
        // Each direct child of wheelsTransform spins about its own right axis, in proportion to
        // speed times step time, reversed with direction.
        foreach (Transform wheel in wheelsTransform)
            wheel.RotateAround (wheel.right, direction * adj);
    }
    void SteeringWheel () {
    }
    void Stats () {
        //CALC DISTANCE
        float distance = Mathf.Abs (startZPosition - m_transform.position.z);
        gameCtrl.Distance = distance;
        // Shown in thousandths, so 1500 units reads 1.500.
        stats.distanceTxt.text = (distance * 0.001f).ToString ("0.000");

        //DISPLAY SPEED
        float speedKm = speed * 3.6f;
        stats.speedTxt.text = speedKm.ToString ("0.");

        stats.CalcHighSpeed (speedKm, tier);

        stats.CalcOpposingLane (speedKm, m_transform.position.x);

        stats.CalcScores (speedKm, tier);
    }
    void OnCollisionEnter (Collision other) {
        // The crashed flag lets only the first traffic-car hit disable that car's TrafficCar
        // script and send PlayerLose with "Crashed".
        if (other.gameObject.CompareTag ("TrafficCar") && !crashed) {
            crashed = true;
            other.gameObject.GetComponent<TrafficCar> ().enabled = false;
            gameCtrl.SendMessage ("PlayerLose", "Crashed");
        }
    }
}
