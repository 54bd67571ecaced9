using UnityEngine;

/// <summary>
/// On every pooled traffic car; TrafficCars reuses a car by switching it off and on.
/// </summary>
public class TrafficCar : MonoBehaviour
{

    //этот класс находится на всех машинах трафика

    [HideInInspector]
    public bool changeColor = true;
    public Color[] color;
    public Transform[] colorableParts; //части машины которым можно поменять цвет.
    public float speed;

    Transform myTransform;
    Quaternion initRotation;
    int direction;
    float initSpeed;
    RoadLine roadLine;
    float carDirection;


    float posX ;
    TrafficCars trafficCars;

    public RoadLine roadLane;

    void Awake()
    {
        myTransform = transform;
        initRotation = myTransform.rotation;
        // This is picked once per instance. For example, speed 10 gives 9 to 13, and OnEnable
        // restores it on every reuse.
        initSpeed = Random.Range(speed -1, speed + 3);

        // This needs an object tagged MAIN with a GameController, and the direction is read only
        // once.
        bool reversed = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().trackReversed;
        direction = reversed ? -1 : 1;
       

    }

    void Start()
    {

        trafficCars = FindObjectOfType<TrafficCars>();

    }

    void Update()
    {
        Vector3 pos = myTransform.position;
        // carDirection is 0 until SetRoadLine runs, so the car stands still until then. A value of
        // -1 moves it toward -z.
        pos += Vector3.forward * (carDirection * speed * Time.deltaTime);
        myTransform.position = pos;

        // Resetting this every frame keeps collisions from tipping or spinning the car.
        myTransform.rotation = initRotation;

        // Leaving the band from -2 to 2 in height sends the car back to the pool.
        if (myTransform.position.y < -2f || myTransform.position.y > 2f)
        {
            DisableCar();
        }

        // Holds the lane x taken in SetRoadLine against sideways pushes.
        if (myTransform.position.x != posX)
        {
            Vector3 pos2 = myTransform.position;
            pos2.x = posX;
            myTransform.position = pos2;
        }
    }


    void OnEnable()
    {
        speed = initSpeed;

        if (changeColor)
        {
            //changing color of the car

            Color carColor = color[Random.Range(0, color.Length)];

            foreach (Transform part in colorableParts)
            {
                try
                {
                    // Renderer.material gives this renderer its own material copy, so the colour
                    // affects only this car. A part without a Renderer throws and is skipped.
                    part.GetComponent<Renderer>().material.SetColor("_MainColor", carColor);
                }
                catch { }
            }
        }
    }

    //при столкновении двух машин трафика - отключим одну из них
    void OnCollisionEnter(Collision other)
    {

        if (other.gameObject.CompareTag("TrafficCar"))
        {
            DisableCar();
        }
    }

    void DisableCar()
    {
        gameObject.SetActive(false);

        //otключим машину и вернем ее в неиспользованные машины в пулуле машин
        if (trafficCars == null) trafficCars = FindObjectOfType<TrafficCars>();

        trafficCars.unusedCars.Add(gameObject);
    }


    //устанвливаем машине полосу и направление в соответствии с направление игрового трека
    public void SetRoadLine(RoadLine _roadLine)
    {

        // Call this after placing the car, because posX is taken from the current x. On a reversed
        // track, Left and Right swap headings.
        roadLine = _roadLine;

        if (direction == 1)

        {

            if (roadLine == RoadLine.Right)
            {
                initRotation = Quaternion.Euler(0, 180, 0);
                carDirection = 1;
            }

            else if (roadLine == RoadLine.Left)
            {
                initRotation = Quaternion.identity;
                carDirection = -1;
            }



        }
        else if (direction == -1)
        {
            if (roadLine == RoadLine.Left)
            {
                initRotation = Quaternion.Euler(0, 180, 0);
                carDirection = 1;
            }

            else if (roadLine == RoadLine.Right)
            {
                initRotation = Quaternion.identity;
                carDirection = -1;
            }

        }
        myTransform.rotation = initRotation;
        posX = myTransform.position.x;
    }

    void SetSpeed(float _speed)
    {
        speed = _speed;
    }


}
