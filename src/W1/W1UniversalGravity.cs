/*
 * Each frame copies registered gravitons' positions into static arrays, sums pairwise forces, then
 * sets each rigidbody's velocity. Ordinary pairs attract by gForce times the mass product over
 * squared distance; pairs involving a Wormhole use the squared planar distance as strength, and
 * only outside the wormhole radius. Register and UnRegister flag a cache rebuild for the next
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace W1
{
	/// <summary>
	/// Pairwise gravity between registered gravitons. The static caches are shared by every
	/// instance and sized by the CacheSize of the last one to wake; only that many entries take part.
	/// </summary>
	public class W1UniversalGravity : MonoBehaviour
	{
		static List<W1Graviton>	Attractors;
		static bool	Rebuild=false;
		static int Count;

		public float	C=30f;
		public float	gForce = 10f;
		public int		CacheSize = 100;
		public float	Inertia = 4;

		/// <summary>
		/// Parallel caches indexed like Attractors; force is summed afresh every Update.
		/// </summary>
		static Vector3[]	force,pos;
		static Transform[]	trans;
		static W1Graviton[]	grav;

		void Awake()
		{
			if(Attractors == null)
				Attractors = new List<W1Graviton>();
			force = new Vector3[CacheSize];
			pos = new Vector3[CacheSize];
			grav = new W1Graviton[CacheSize];
			trans = new Transform[CacheSize];
			// The new arrays are empty, so the next Update must refill them.
			Rebuild = true;
		}

		void Update ()
		{
			Vector3		r,acc = Vector3.zero;
			W1Graviton	s,d;
			Rigidbody	rb;
			float	drad,agg;

			if(Rebuild) {
				Count = Attractors.Count;
				// Returning leaves Rebuild set, so the caches fill on the first frame with
				// gravitons.
				if(Count == 0)
					return;
				if(Count > force.Length)
					Count = force.Length;
				for(int i=0 ; i<Count ; i++) {	//Rebuild caches
					force[i] = Vector3.zero;
					grav[i] = Attractors[i];
					trans[i] = grav[i].Trans;
					pos[i] = trans[i].position;
				}
				Rebuild = false;
			} else {
				for(int i=0 ; i<Count ; i++) {	//Quick cache
					force[i] = Vector3.zero;
					pos[i] = trans[i].position;
				}
			}
			for(int i=0 ; i<Count ; i++) {
				s = grav[i];			//Source (1st)
				bool barrier = s.Type==W1GravitonType.Wormhole;

				// Each pair is visited once; j receives the opposite of the force on i.
				for(int j=i+1 ; j<Count ; j++) {
					d = grav[j];		//Destination (2nd)
					if(barrier || d.Type==W1GravitonType.Wormhole) {
						// Outside the wormhole's squared radius the strength is the squared planar
						// distance, e.g. 3 units apart gives 9, applied fully to both.
						drad = barrier ? s.sqrRadius : d.sqrRadius;
						r = new Vector3(pos[j].x-pos[i].x, pos[j].y-pos[i].y, 0);
						float mag = r.sqrMagnitude;
						if(mag > drad) {
							agg = mag;
							r = r.normalized;
							acc = Vector3.one;
						} else
							agg = 0f;
					} else {
						// E.g. masses 1 and 3 at distance 2 with gForce 10: agg = 10*3/4 = 7.5, i
						// takes 3/4 of it and j 1/4.
						float massProd = s.Mass * d.Mass;
						r = pos[j]-pos[i];
						float	divider = massProd / r.sqrMagnitude;
						agg = (gForce*divider);
						r = r.normalized;
						float	tot = s.Mass+d.Mass;
						acc = new Vector3(d.Mass/tot, s.Mass/tot, 0);
					}
					if(agg != 0) {
						// A graviton is pushed only if it applies force and has a fixed speed, or
						// if its partner is a wormhole.
						if((s.ApplyForce && s.Velocity!=0) || d.Type==W1GravitonType.Wormhole) {
							Vector3 f = r*agg*acc.x;
							force[i] += f;
						}
						if((d.ApplyForce && d.Velocity!=0) || barrier) {
							Vector3	f = r*agg*acc.y;
							force[j] -= f;
						}
					}
				}
			}
			for(int i=0 ; i<Count ; i++) {
				s = grav[i];
				// Forces of magnitude 0.1 or less count as none.
				if(force[i].sqrMagnitude > 0.01f) {
					rb = s.Body;
					r = force[i];
					if(s.Type == W1GravitonType.Barrier)
						r.z = 0;
					Vector3	vel;
					if(s.Motor)
						vel = s.InitialDirection;
					else
						vel = rb.velocity;
					// Force divided by Inertia is added to the current or motor velocity; a zero
					// sum falls back to the raw force.
					Vector3	newVel = vel + r/Inertia;
					if(newVel.sqrMagnitude == 0)
						newVel = r;
					// Velocity 0 means free speed capped at C; otherwise only the direction
					// changes.
					if(s.Velocity == 0)
						rb.velocity = newVel.normalized*Mathf.Min(newVel.magnitude,C);
					else
						rb.velocity = newVel.normalized*s.Velocity;
				} else {
					// Wormholes are never moved here.
					if(s.Type != W1GravitonType.Wormhole) {
						rb = s.Body;
						Vector3	vel = rb.velocity;
						switch(s.Type) {
						case W1GravitonType.Barrier:
							// Barriers keep their fixed speed in the x-y plane; if that direction
							// vanishes they reverse their last stored velocity.
							vel = new Vector3(vel.x,vel.y,0).normalized*s.Velocity;
							if(vel.sqrMagnitude == 0)
								vel = -s.PrevousVel;
							else
								s.PrevousVel = vel;
							rb.velocity = vel;
							break;
						default:
							if(s.Motor)
								rb.velocity = s.InitialDirection;
							else
								rb.velocity = vel.normalized*s.Velocity;
							break;
						}
					}
				}
			}
		}

		public static void Register(W1Graviton grav)
		{
			// Registration can precede any instance's Awake, so the list is created here too.
			if(Attractors == null)
				Attractors = new List<W1Graviton>();
			Attractors.Add(grav);
			Rebuild = true;
		}

		public static void UnRegister(W1Graviton grav)
		{
			Attractors.Remove(grav);
			Rebuild = true;
		}
	}
}
