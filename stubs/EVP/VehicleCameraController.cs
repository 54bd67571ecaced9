// Stand-in for the vehicle-physics asset's camera (EVP.VehicleCameraController): rides at the fixed position, or the target.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public Transform targetFixedPosition;

		void LateUpdate()
		{
			Transform at = targetFixedPosition ? targetFixedPosition : target;
			if (at) {
				transform.position = at.position;
				transform.rotation = at.rotation;
			}
		}
	}
}
