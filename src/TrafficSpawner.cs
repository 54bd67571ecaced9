/*
 * Keeps the spawner offsetZ along z from the player, with the sign flipped on a reversed track,
 * and places pooled traffic cars at four spawn points. Left-lane requests pick point 0 or 1 and
 * right-lane requests pick point 2 or 3. A spawn is dropped when another traffic car is near the
 * point or the pool is empty.
 */
using UnityEngine;

public class TrafficSpawner : MonoBehaviour
{

    public float offsetZ;

    //возможные точки спавнам машины в пределах дорожной полосы
    public Transform[] spawnPoint;

    Transform myTransform;
    Transform target;

    GameDirection gameDirection;
    TrafficCars trafficCars;


    /// <summary>
    /// This is 1 normally and -1 when the GameController on the MAIN object reports a reversed
    /// track. It is set once in Start.
    /// </summary>
    int direction;
    bool forwTrLeft;
    bool forwTrRight;

    int forwLeftPointCounter;
    int forwRightPointCounter;


    void Start()
    {
        myTransform = transform;
        target = GameObject.FindGameObjectWithTag("Player").transform;
        trafficCars = FindObjectOfType<TrafficCars>();

        bool reversed = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().trackReversed;
        direction = reversed ? -1 : 1;

       
    }

    /// <summary>
    /// Runs after every Update, so it reads the player's z for this frame. Example: with player z
    /// 100, offsetZ 50 and a reversed track, the spawner moves to z 50.
    /// </summary>
    void LateUpdate()
    {

        if (target)
        {
            Vector3 pos = myTransform.position;
            pos.z = target.position.z + (direction * offsetZ);
            myTransform.position = pos;
        }


    }

    //обновляем игровое направление
    public GameDirection GameDirection
    {
        set
        {
            gameDirection = value;
        }
    }

    //передаем спавнеру полосу дороги и он спавнит машину в соответствии с данными ему полосой
    public void Spawn(RoadLine _roadLine)
    {

        int counter = 0;


        if (_roadLine == RoadLine.Left)
        {
            // The counter skips one toggle per cycle. Starting from false and 0, left picks go
            // 0,1,0,0, then 1,0,1,1, and the pattern repeats. The right side, with limit 4,
            // repeats 2,3,2,3,3.
            forwLeftPointCounter++;
            if (forwLeftPointCounter > 3)
            {
                forwLeftPointCounter = 0;
            }
            else
            {
                forwTrLeft = !forwTrLeft;
            }

            if (forwTrLeft)
            {
                counter = 0;
            }
            else
            {
                counter = 1;
            }
        }
        else
        {
            forwRightPointCounter++;
            if (forwRightPointCounter > 4)
            {
                forwRightPointCounter = 0;
            }
            else
            {
                forwTrRight = !forwTrRight;
            }

            if (forwTrRight)
            {
                counter = 2;
            }
            else
            {
                counter = 3;
            }

        }

        // Spawn new car if no other cars near spawnPoint[counter])
        Collider[] cols = Physics.OverlapSphere(spawnPoint[counter].position, 2f);

        // A nearby TrafficCar collider cancels the call, but the counters have already advanced.
        foreach (var col in cols)
        {
            if (col.CompareTag("TrafficCar")) return;//если рядом есть машина - прерываем спавн и выходим

        }


        // GetCar already activates the car, so its OnEnable resets its speed. Null means the pool
        // is empty.
        GameObject _car = trafficCars.GetCar();
        if (_car != null)
        {
            // The position is set before SetRoadLine, because SetRoadLine stores the car's current
            // x as the x it keeps.
            _car.transform.position = spawnPoint[counter].position;

            //get traffic car from speccal class and set road line and direction in accordence to current game direction
            TrafficCar carParams = _car.GetComponent<TrafficCar>();

            // FF makes every car Right and RR makes every car Left. RF gives points 0 and 1 Left,
            // and FR gives them Right. If the setter was never used, gameDirection defaults to FF.
            switch (gameDirection)
            {
                case GameDirection.FF:
                    carParams.SetRoadLine(RoadLine.Right);
                    break;
                case GameDirection.RF:
                    if (counter == 0 || counter == 1)
                    {
                        carParams.SetRoadLine(RoadLine.Left);
                    }
                    else
                    {
                        carParams.SetRoadLine(RoadLine.Right);
                    }
                    break;
                case GameDirection.RR:
                    carParams.SetRoadLine(RoadLine.Left);
                    break;
                case GameDirection.FR:
                    if (counter == 0 || counter == 1)
                    {
                        carParams.SetRoadLine(RoadLine.Right);
                    }
                    else
                    {
                        carParams.SetRoadLine(RoadLine.Left);
                    }

                    break;
            }

        }


    }

}
