/*
 * Entering this trigger calls W1World.SlowDownTime with TargetScale and Speed.
 */
using System;
using UnityEngine;

namespace W1
{
	public class W1SlowMotion : MonoBehaviour
	{
		[Range(0.01f,0.99f)]
		public float TargetScale;
		public float Speed;

		void OnTriggerEnter()
		{
			W1World.SlowDownTime(TargetScale,Speed);
		}
	}
}
