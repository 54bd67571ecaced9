/*
 * Keeps a pool of city blocks under this object and lays them end to end along the z axis. Awake
 * loads each named block from Resources and leaves it inactive. Start reads the track direction
 * and places three blocks. Each later Build moves the next pooled block to the running offset,
 * reusing the blocks in a cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityBuilder : MonoBehaviour
{
	public float CityBlockLength {
		get {
			return cityBlockLength;
		}
		set {
			cityBlockLength = value;
		}
	}

	public string[] cityBlockName;
	public int flowDensity;
	public float cityBlockLength;

	[HideInInspector]
	public List<GameObject> cityBlock = new List<GameObject>();
	private int curIndexBlock;
	private Vector3 curOffsetV3;
	private int direction;

	private void Awake()
	{
		InstantiateCityBlocks();
	}

	void Start()
	{
		var gameController = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>();
		direction = gameController.trackReversed?-1:1;
		
		// With fewer than three block names, the same block is moved again; for example, two names
		// put block 0 at offsets 0 and then 2 × length.
		for (int i = 0; i < 3; i++) {
			Build();
		}
	}
	
	void InstantiateCityBlocks()
	{
		for (int i = 0; i < cityBlockName.Length; i++) {
			GameObject go = (GameObject) Instantiate(Resources.Load("Levels/" + cityBlockName[i]), Vector3.zero, Quaternion.identity);
			go.transform.SetParent(this.transform);
			cityBlock.Add(go);
			go.SetActive(false);
		}
	}

	public void Build()
	{
		BuildCity();
		curIndexBlock += 1;

		if (curIndexBlock == cityBlock.Count) {
			curIndexBlock = 0;
		}
	}

	
	void BuildCity()
	{
		Transform go = cityBlock[curIndexBlock].transform;
		go.position = curOffsetV3;
		go.gameObject.SetActive(true);
		// The offset moves one block length along z, backward when reversed; a length of 100 on a
		// reversed track places blocks at 0, -100 and -200.
		curOffsetV3 += direction * new Vector3(0, 0, cityBlockLength);
	}
}
