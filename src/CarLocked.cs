using UnityEngine;

/// <summary>
/// Vehicle locked.
/// </summary>

public class CarLocked : MonoBehaviour
{
	/// <summary>
	/// Data only. Nothing in this class changes carLocked.
	/// </summary>
	public bool carLocked;
	
	public int carPrice;
	public int carIndex;
}
