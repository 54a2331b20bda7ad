/*
 * Rotates the object every frame at Speed degrees per second per axis.
 */
using UnityEngine;

namespace W1
{
	public class W1Spinner : MonoBehaviour
	{
		public Vector3 Speed;
		private Transform Trans;

		void Awake()
		{
			Trans = transform;
		}

		void Update()
		{
			Trans.Rotate(Speed * Time.deltaTime);
		}
	}
}
