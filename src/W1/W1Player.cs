/*
 * Drives the player ship: each frame an input delegate fills Horizontal, Vertical and Fired,
 * Update tilts the ship, fires pooled bullets, refills ammo and places the aim canvas, and
 * FixedUpdate moves the ship forward and reports its z to World. Input does nothing until
 * SetAternativeInput installs keyboard or alternative input, and Pause and Resume swap that
 * delegate with Paused and back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace W1
{
	public class W1Player : MonoBehaviour
	{
		public AudioSource FireSound;
		public AudioSource EngineSound;
		public W1World World;
		public int Speed=10;
		public int MoveSpeed = 10;
		public int MaxBullets = 20;
		public float ActionRadius;
		internal PoolManager Bullets;
		internal PoolManager AntiBullets;

		private delegate void InputMonitor();
		private Transform Trans, Canvas;
		private Image Aim;
		private Text BulletCount;
		private Color Red, Yellow, Green;
		private float Horizontal,Vertical;
		private bool Fired;
		private AlternativeInput aInput;
		/// <summary>
		/// GetInput is the active input source; BkInput holds it while paused so Resume can restore
		/// it.
		/// </summary>
		private InputMonitor GetInput, BkInput;
		private Vector3 DefaultCanvasPos;
		private int AvailableBullets;
		/// <summary>
		/// Real time of the last shot or refill; a refill waits one second after either.
		/// </summary>
		private float LastBulletAdd;

		/// <summary>
		/// A null argument selects keyboard input; otherwise alt is kept for Calibrate and read by
		/// Alternative.
		/// </summary>
		public void SetAternativeInput(AlternativeInput alt)
		{
			if(alt == null)
				GetInput = Keyboard;
			else {
				aInput = alt;
				GetInput = Alternative;
			}
		}

		public void Calibrate()
		{
			if(aInput != null) {
				aInput.Calibrate();
			}
		}

		void Awake()
		{
			Trans = transform;
			GetInput = DoNothing;
			Canvas = Trans.Find("Canvas");
			Aim = Canvas.Find("Aim").GetComponent<Image>();
			BulletCount = Canvas.Find("BulletCount").GetComponent<Text>();
			DefaultCanvasPos = new Vector3(0,0,30);
			Red = new Color(1,0,0,0.75f);
			Green = new Color(0,1,0,0.75f);
			Yellow = new Color(1,1,0,0.75f);
		}

		void OnEnable()
		{
			// While the game is over, re-enabling keeps the current ammo count instead of
			// refilling it.
			if(!W1World.IsGameOver) {
				AvailableBullets = MaxBullets;
				BulletCount.text = MaxBullets.ToString();
			}
			BulletCount.color = Green;
		}

		void OnCollisionEnter(Collision col)
		{
			Collider	other;

			other = col.collider;
			// Contacts without a rigidbody, and every contact during the tutorial, are ignored.
			if(other.attachedRigidbody==null || W1World.PlayingTutorial)
				return;
			W1Bullet b = other.GetComponent<W1Bullet>();
			// Anything but a harmful W1Bullet whose CanDestroy is false ends the game and destroys
			// the ship.
			if(b == null || b.CanDestroy || !b.Harmful) {
				World.GameOver();
				gameObject.SetActive(false);
				W1World.Explode(transform.position,1,1,0,0);
			}
		}

		void Alternative()
		{
			Horizontal = aInput.Horz;
			Vertical = aInput.Vert;
			Fired = aInput.Fired;
		}

		void Keyboard()
		{
			Horizontal = Input.GetAxis("Horizontal");
			Vertical = Input.GetAxis("Vertical");
			Fired = Input.GetButtonDown("Jump");
			if(Input.GetKeyDown(KeyCode.Escape))
				W1World.Pause();
		}

		void DoNothing()
		{
		}

		void Paused()
		{
			Horizontal = Vertical = 0;
			Fired = false;
			if(Input.GetKeyDown(KeyCode.Escape))
				W1UI.Resume();
		}

		void Update()
		{
			GetInput();
			// Input values become units per second for FixedUpdate.
			Horizontal *= MoveSpeed;
			Vertical *= MoveSpeed;
			// The ship banks toward 60 degrees about z while steering sideways, and levels out at
			// twice that rate with no horizontal input.
			if(Horizontal != 0) {
				if(Horizontal > 0)
					Trans.rotation = Quaternion.Lerp(Trans.rotation,
						Quaternion.Euler(0,0,-60), Time.deltaTime/2);
				else
					Trans.rotation = Quaternion.Lerp(Trans.rotation,
						Quaternion.Euler(0,0,60), Time.deltaTime/2);
			} else
				Trans.rotation = Quaternion.Lerp(Trans.rotation,
						Quaternion.Euler(0,0,0), Time.deltaTime);
			if(Fired && AvailableBullets>0) {
				// Spawned 1.9 units ahead and sent along world z at three times the ship's Speed.
				Vector3 pos = Trans.position+(Vector3.forward*1.9f);
				GameObject g = Bullets.Get(pos,Quaternion.identity,false);
				if(g) {
					Rigidbody rigidb = g.GetComponent<Rigidbody>();
					rigidb.velocity = Vector3.forward*Speed*3;
					rigidb.angularVelocity = Vector3.zero;
					W1World.BulletFired(Trans,pos);
					FireSound.Play();
					AvailableBullets--;
					BulletCount.text = AvailableBullets.ToString();
					// Counter turns red below 6 rounds and yellow below 11; the refill branch
					// turns it back.
					if(AvailableBullets < 6)
						BulletCount.color = Red;
					else if(AvailableBullets < 11)
						BulletCount.color = Yellow;
					LastBulletAdd = Time.realtimeSinceStartup;
				}
			}
			RaycastHit	hit;
			if(Physics.SphereCast(Trans.position+Trans.forward,0.2f,Trans.forward,out hit,100)) {
				float	delta = hit.point.z - Trans.position.z;
				// Hits beyond 30 units pin the canvas at 30, green up to 44 and yellow beyond,
				// e.g. a hit 50 ahead gives a yellow marker at 30; nearer hits sit at the hit
				// distance, at least 2.
				if(delta > 30) {
					if(delta < 44)
						Aim.color = Green;
					else
						Aim.color = Yellow;
					delta = 30;
				} else {
					if(delta < 2)
						delta = 2;
					Aim.color = Green;
				}
				Canvas.localPosition = new Vector3(0,0,delta);
			} else {
				// No hit within 100 units: red marker at the default depth.
				Aim.color = Red;
				Canvas.localPosition = DefaultCanvasPos;
			}
			// Real time is unaffected by time scale, so refilling continues at one round per
			// second during slow motion.
			if(AvailableBullets<MaxBullets && Time.realtimeSinceStartup-LastBulletAdd>1) {
				AvailableBullets++;
				BulletCount.text = AvailableBullets.ToString();
				if(AvailableBullets > 10)
					BulletCount.color = Green;
				else if(AvailableBullets > 5)
					BulletCount.color = Yellow;
				LastBulletAdd = Time.realtimeSinceStartup;
			}
		}

		void FixedUpdate()
		{
			Vector3 v = Trans.position;
			float	dt = Time.fixedDeltaTime;
			// Sideways position is clamped to ActionRadius around the x-y origin; forward motion
			// is Speed per second regardless of input.
			Vector2 n = Vector2.ClampMagnitude(new Vector2(
				v.x+Horizontal*dt,
				v.y+Vertical*dt),ActionRadius);
			float z = v.z + Speed * dt;
			Trans.position = new Vector3(n.x,n.y,z);
			World.Move(z);
		}

		public void Pause()
		{
			// Paused zeroes movement and only watches Escape until Resume.
			BkInput = GetInput;
			GetInput = Paused;
			EngineSound.Stop();
		}

		public void Resume()
		{
			GetInput = BkInput;
			EngineSound.Play();
		}
	}
}
