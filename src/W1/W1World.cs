/*
 * Runs a game session through one instance whose static entry points let other scripts start play,
 * pause, revive the player, report explosions, shots and misses, and quit. Awake builds every
 * pool, spawns the player and loads saved settings. Move, called with a z position, spawns
 * obstacles ahead, places distance markers and spawns an enemy after idle stretches.
 * SetTensionLevel sets the difficulty values, and the level rises while the player keeps
 * destroying targets. A tutorial runs as timed steps chained through WaitResume before normal play
 * begins, and run results and achievement counters go to GlobalData.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Diagnostics;
using System;

namespace W1 {

	public class W1World : MonoBehaviour {

		public const float DistanceFromCenter = 5f;
		private const float LandMarkHeight	= 6.5f;
		/// <summary>
		/// Also caps how much SetTensionLevel can shrink the gap between obstacles.
		/// </summary>
		private const float LandMarkDistance = 25f;

		public static Camera MainCamera;
		public static GameObject GameOverUI;
		public static GameObject PlayModeUI;

		/// <summary>
		/// Holds the step to run when the Wait coroutine ends. Each tutorial step sets it before
		/// waiting.
		/// </summary>
		private delegate void WaitFinsh();
	
		public PoolManager Bullets;
		public PoolManager AntiBullets;
		public PoolManager Explosions;
		public PoolManager Hits;
		public PoolManager LandMarks;
		public PoolManager Obstacles;
		public PoolManager Enemies;
		public Text ScoreText;
		public GameObject PlayerPrefab;
		public GameObject TutorialPoint;
		public AudioMixer Mixer;
		public int ViewDistance;
		public int FirstObstacle;
		public static Transform PlayerTrans;
		public static bool IsQuiting;

		public static bool IsGameOver;
		public static int GameLevel;
		public static W1GlobalData GlobalData;
		public static bool		PlayingTutorial;

		static AudioSource 		Music;
		static W1World 			Instance;
		static int				DestroyCount;
		static int              BulletCount;
		static int				LastShot;
		static int				MissedCount;
        static float			TimeScaleStep;
        static float			TimeScaleStart;
        static bool				RestoringTime;

		static WaitForEndOfFrame 				FrameEndWait;
		static WaitForSeconds 					GameOverWait;
        /// <summary>
        /// Counts Move calls during play, not rendered frames. LastShot and idle enemy spawning
        /// compare against it.
        /// </summary>
        static int								FrameNo;
		/// <summary>
		/// Counts Move calls since the last level rise. A rise needs more than 3000.
		/// </summary>
		static int								LevelFrame;
		/// <summary>
		/// Rises with each scored explosion and falls with each miss. It drives enemy spawns and
		/// level rises.
		/// </summary>
		static int								PlayerPerformance;
		/// <summary>
		/// Scored explosions still to skip before the next performance-driven enemy spawn.
		/// </summary>
		static int								EnemySpawnWait;

		private GameObject      PlayerObj;
		/// <summary>
		/// Nesting depth of _Explode. Damage is applied only at depth 1, so an explosion started
		/// while another runs moves bodies but damages nothing.
		/// </summary>
		private int				ExplosionLevel;
		private W1Player		Player;
		private W1CameraFollow	FollowCam;
		private int				Score;
		private int				SavePoints;
		private int				LastHitMissedCount;
        private int             ConsecutiveKills;
		private int				Distance;
		private int				RequiredBullets;
		private bool			Paused;
		private int				DxMark;
		/// <summary>
		/// Save points that the next revive costs. It starts at 1 each run and grows by 1 after
		/// every revive.
		/// </summary>
		private int				SaveCost;
		private float			Separation;
		private float			Scale;
		private float			ObstacleVelocity;
		private float			EnemyVelocity;	
		private int				IdleTriggerRate;
        private int             ScoreMultiplier;
		private float			NextObstacle;
		private WaitFinsh 		WaitResume;
		private bool			TutorialReplace;
		private float			StartPauseTime;
		private float			PausedTime;
		private bool			Achievement;
		private int				Destroyer;
		private int				Destroyer2;
		private int				Destroyer3;
		private int				Smart;
		private int				Nerves;
        private float			PlayTime;
		private int				EnemyMaxWait;

// INTERNAL

		void OnApplicationQuit() {
			// Quitting is cancelled so that the coroutine can close GlobalData at a frame end
			// before the process is killed.
			IsQuiting = true;
			Application.CancelQuit();
			StartCoroutine (Quit ());
		}

		void _Quit() {
			if(GlobalData != null) {
				GlobalData.Close();
			}
		}

		IEnumerator Quit() {
			yield return null;
			yield return FrameEndWait;
			_Quit();
			Process.GetCurrentProcess ().Kill (); // Sledgehammer
		}

        static public void Exit()
        {
            // Needs Instance, which Awake sets.
            Instance.StartCoroutine(Instance.Quit());
        }

        void Awake() {
			FrameEndWait			= new WaitForEndOfFrame();
			GameOverWait			= new WaitForSeconds(1f);
			Music					= GetComponent<AudioSource>();
			Instance				= this;
			// The player is created once here, then only deactivated and reactivated.
			PlayerObj				= Instantiate(PlayerPrefab);
			PlayerTrans				= PlayerObj.transform;
			Player					= PlayerObj.GetComponent<W1Player>();
			Player.Bullets			= Bullets;
			Player.AntiBullets		= AntiBullets;
			Player.World			= this;
			W1Graviton gv			= Instance.GetComponent<W1Graviton>();
			Player.ActionRadius		= gv.Radius;
			W1Enemy.ActionRadius	= gv.Radius;
			W1Enemy.AntiBullets		= AntiBullets;

			// Pools must exist before anything calls Get. _Play clears them at each new run.
			Bullets.Build();
			AntiBullets.Build();
			Explosions.Build();
			Hits.Build();
			LandMarks.Build();
			Obstacles.Build();
			Enemies.Build();

			MainCamera = Camera.main;
			// The camera stays off until the first _Play.
			MainCamera.enabled = false;
			FollowCam = MainCamera.GetComponent<W1CameraFollow>();
			FollowCam.SetTarget(PlayerObj.transform);
			PlayerObj.SetActive(false);

			GlobalData = new W1GlobalData();
			GlobalData.Open("Config01");
            // Until a game has been played, each launch sets 4 save points and camera mode 1.
            if (GlobalData.Plays == 0)
            {
                GlobalData.SavePoints = 4;
                GlobalData.Camera = 1;
            }
            GlobalData.StartCount++;
            GlobalData.Write();
		}

		void Start() {
			W1UI.SetCameraMode(GlobalData.Camera);
			W1UI.SetInputMode(GlobalData.InputMode);
		}

		/// <summary>
		/// Derives difficulty from level, for example at level 10: Separation 37.5, Scale 2.3,
		/// IdleTriggerRate 280, ObstacleVelocity about 0.56, EnemyVelocity about 3.56, EnemyMaxWait
		/// 3, ScoreMultiplier 20. From level 100 Separation stays at 15, Scale at 0.5 and
		/// IdleTriggerRate at 100. EnemyVelocity reaches its cap of 10 above level 126, while
		/// ObstacleVelocity and ScoreMultiplier keep growing.
		/// </summary>
		void SetTensionLevel(int level) {
			GameLevel = level;
			float sep = level * 0.25f;
			if(sep > LandMarkDistance) {
				sep = LandMarkDistance;
			}
			Separation = 40 - sep;
			float sc = level * 0.02f;
			if(sc > 2) {
				sc = 2;
			}
			Scale = 2.5f - sc;
			int itr = GameLevel * 2;
			if(itr > 200) {
				itr = 200;
			}
			IdleTriggerRate	= 300 - itr;
            ObstacleVelocity = level / 18f;
            EnemyVelocity = ObstacleVelocity + 3;
			if(EnemyVelocity > 10f) {
				EnemyVelocity = 10;
			}
			if(level < 20) {
				EnemyMaxWait	= 3;
			} else if(level < 40) {
				EnemyMaxWait	= 2;
			}  else {
				EnemyMaxWait	= 1;
			}
            ScoreMultiplier = 10 + level;
        }

		void _Play() {
			// Resuming from a pause restarts time and adds the pause length to PausedTime. Nothing
			// else is reset.
			if(Paused) {
				Paused = false;
				Time.timeScale = 1;
				PausedTime += (Time.realtimeSinceStartup - StartPauseTime);
				Player.Resume();
			} else {
				MainCamera.enabled = true;
				Achievement 	= false;
				IsGameOver			= false;
				PausedTime		= 0;
				Score			= 0;
				SavePoints 		= 0;
				DestroyCount	= 0;
				MissedCount		= 0;
				LastHitMissedCount = 0;
                ConsecutiveKills = 0;
				BulletCount		= 0;
				Distance		= 0; 
				SaveCost		= 1;
				RequiredBullets = 0;
				Destroyer		= 0;
				Destroyer2		= 0;
				Destroyer3		= 0;
				Smart			= 0;
				Nerves			= 0;
				PlayerPerformance= 0;

				EnemySpawnWait	= 0;
				LevelFrame		= 0;

				// Each run starts at the level that the last GameOver saved.
				SetTensionLevel(GlobalData.GameLevel);
				
				Bullets.Clear();
				AntiBullets.Clear();
				Explosions.Clear();
				Hits.Clear();
				LandMarks.Clear();
				Obstacles.Clear();
				Enemies.Clear();

				Player.Calibrate();
				PlayerTrans.position = new Vector3(0, 0, 10);
				PlayerTrans.rotation = Quaternion.identity;
				PlayerObj.SetActive(true);
				GameOverUI.SetActive(false);

				FollowCam.Relocate();

				// Tutorial becomes true when the tutorial ends, so every run plays it until it has
				// been completed.
				if(!GlobalData.Tutorial) {
					PlayTutorial();
				} else {
					PlayGame(FirstObstacle);
				}
			}
			PlayModeUI.SetActive(true);
		}

		/// <summary>
		/// Spawns obstacles from fpos until NextObstacle passes ViewDistance beyond the player, and
		/// sets the first distance mark 500 units past fpos.
		/// </summary>
		void PlayGame(int fpos) {
			PlayTime			= 0;
			int fz				= ViewDistance + (int) PlayerTrans.position.z;
			FrameNo 			= 0;
			LastShot 			= 0;
			PlaceLandMark(fpos, "0m\n\r" + Language.Text(26) + GameLevel);
			ScoreText.text		= "0000000";
			GlobalData.Plays++;
			GlobalData.Write();
			NextObstacle		= fpos;
			// Each SpawnObstacle call moves NextObstacle on by Separation plus the obstacle
			// length, which ends the loop.
			while(NextObstacle < fz) {
				SpawnObstacle();
			}
			DxMark				= fpos + 500;
			if(GlobalData.Camera == 2) {
				FollowCam.SetMode(2, false);
			}
		}

		/// <summary>
		/// Revives the player in place. Colliders within 10 units are deactivated, streak and
		/// achievement counters are reset, and SaveCost is charged from the stored save points
		/// before it grows.
		/// </summary>
		void _SavePlayer() {
			Collider[] cols	= Physics.OverlapSphere(PlayerTrans.position, 10f);
			int ln 			= cols.Length;
			for(int i = 0; i < ln; i++) {
				PlayerPerformance--;
				cols[i].gameObject.SetActive(false);
			}
			GameOverUI.SetActive(false);
			PlayModeUI.SetActive(true);
			PlayerObj.SetActive(true);
			IsGameOver			= false;
            ConsecutiveKills	= 0;
			LastHitMissedCount = 0;
			Destroyer			= 0;
			Destroyer2			= 0;
			Destroyer3			= 0;
			Smart				= 0;
			Nerves				= 0;
            // A long stay at one level keeps half its progress toward the next rise, for example
            // 3400 becomes 1700.
            if(LevelFrame > 2999) {
                LevelFrame /= 2;
            }
			// The next performance-driven spawn is delayed by a full wait.
			EnemySpawnWait		= EnemyMaxWait;
			PlayerPerformance	= 0;
			LastShot			= FrameNo;
			GlobalData.SavePoints -= SaveCost;
			GlobalData.Write();
			SaveCost++;
		}

		static public void SavePlayer() {
			Instance._SavePlayer();
		}

		void PlaceLandMark(int z, string label) {
			// Puts a marker on the track axis at LandMarkHeight. The overload that takes a
			// position flashes the marker instead of resetting it.
			W1LandMark lm			= LandMarks.Get(new Vector3(0, LandMarkHeight, z), Quaternion.identity, false, null).GetComponent<W1LandMark>();
			lm.SetText(label);
			lm.Reset();
		}

		void PlaceLandMark(Vector3 pos, string label) {
			W1LandMark lm			= LandMarks.Get(pos, Quaternion.identity, false, null).GetComponent<W1LandMark>();
			lm.SetText(label);
			lm.Flash();
		}

		static public void Play() {
			Instance._Play();
		}

		public void Move(float z) {
			// Has no effect while the tutorial runs.
			if(PlayingTutorial) {
				return;
			}
			FrameNo++;
            PlayTime         += Time.deltaTime;
            LevelFrame ++;
			// Each time z passes DxMark, Distance and SavePoints rise by one, DxMark moves 500
			// further, and a marker is placed FirstObstacle + 60 ahead. Distance 2 is labelled
			// 1000m.
			if(z > DxMark) {
				Distance++;
				SavePoints++;
				DxMark += 500;
				int nz = (int)(z + FirstObstacle + 60);
				PlaceLandMark(nz, (Distance * 500).ToString() + "m");
			}
			// At most one obstacle per call, so spawning keeps pace with movement.
			if(z + ViewDistance > NextObstacle) {
				SpawnObstacle();
			}
			// No shot for more than IdleTriggerRate Move calls spawns an enemy and restarts the
			// count.
			if((FrameNo - LastShot) > IdleTriggerRate) {
				LastShot = FrameNo;
				SpawnEnemy();
			}
		}


		static public void Explode(Vector3 pos, float radius, int points = 0, int rb = 0, int id = 0) {
			Instance._Explode(pos, radius, points, rb, id);
		}

		void _Explode(Vector3 pos, float radius, int points, int rqb, int id) {
			ExplosionLevel++;
			// Only explosions worth points show an effect and shake the camera. After game over
			// they still do both but add no score.
			if(points > 0) {
				Explosions.Get(pos, Quaternion.identity, false, null);
				if(!IsGameOver) {
					DestroyCount++;
					PlayerPerformance++;
					// Above 3 performance, every (EnemyMaxWait + 1)th scored explosion spawns an
					// enemy: with a wait of 3, the counter runs 0, 3, 2, 1, 0. Above 10, and after
					// more than 3000 Move calls at this level, the level rises and a marker shows
					// it.
					if(PlayerPerformance > 3) {
						if(EnemySpawnWait == 0) {
							SpawnEnemy ();
							EnemySpawnWait = EnemyMaxWait;
						} else {
							EnemySpawnWait--;
						}
						if(PlayerPerformance > 10) {
                            if (LevelFrame > 3000)
                            {
                                SetTensionLevel(GameLevel + 1);
                                PlaceLandMark((int)(PlayerTrans.position.z + 30), Language.Text(26) + GameLevel);
                                LevelFrame = 0;
                            }
						}
					}
					RequiredBullets += rqb;
					Score += points;
					// A kill extends the streak only if no miss came since the last counted kill.
					// A streak count n above 1 adds ScoreMultiplier × (n − 1), so multiplier 20
					// with n = 3 adds 40. A kill after a miss sets the count to 0 and records the
					// new miss total.
					if(LastHitMissedCount == MissedCount) {
						ConsecutiveKills++;
						if(ConsecutiveKills > 1) {
							int ccp = ScoreMultiplier * (ConsecutiveKills - 1);
							PlaceLandMark(pos, "+" + points + "\n\r+" + ccp);
							Score += ccp;
							if(ConsecutiveKills > GlobalData.MaxConsecutiveKills) {
								GlobalData.MaxConsecutiveKills = ConsecutiveKills;
							}
							// Every 20th kill in one streak adds a Shooter achievement.
							if(ConsecutiveKills % 20 == 0) {
								GlobalData.Shooter++;
								Achievement = true;
							}
						}
					} else {
						LastHitMissedCount = MissedCount;
						ConsecutiveKills = 0;
						PlaceLandMark(pos, "+" + points);
					}
					// id chooses which per-type counter advances. On reaching its threshold, a
					// counter adds one to its stored total and starts again from zero.
					switch(id) {
						case 7:
							Destroyer++;
							if(Destroyer >= 7) {
								GlobalData.Destroyer++;
								Achievement = true;
								Destroyer = 0;
							}
						break;
						case 8:
							Destroyer2++;
							if(Destroyer2 >= 5) {
								GlobalData.Destroyer2++;
								Achievement = true;
								Destroyer2 = 0;
							}
						break;
						case 9:
							Destroyer3++;
							if(Destroyer3 >= 3) {
								GlobalData.Destroyer3++;
								Achievement = true;
								Destroyer3 = 0;
							}
						break;
						case 4:	
							Smart++;
							if(Smart >= 4) {
								GlobalData.Smart++;
								Achievement = true;
								Smart = 0;
							}
						break;
						case 6:	
							Nerves++;
							if(Nerves >= 3) {
								GlobalData.Nerves++;
								Nerves = 0;
								Achievement = true;
							}
						break;
					}
					ScoreText.text = Score.ToString("0000000");
				}
				FollowCam.Shake();
			}

			// Collects each rigidbody in the radius once, even if it has several colliders. Each
			// one's velocity is then turned toward the explosion center while its speed is kept,
			// so a body at rest stays at rest.
			Rigidbody rb;
			W1IDestructable id1;
			Collider[] cols 	= Physics.OverlapSphere(pos, radius);
			int ln1				= cols.Length;
			Rigidbody[] rbs		= new Rigidbody[ln1];
			int rcn				= 0;
			bool f;
			for(int i = 0; i < ln1; i++) {
				rb		= cols[i].attachedRigidbody;
				if(rb) {
					f	= true;
					for(int i1 = 0; i1 < rcn; i1++) {
						if(rb == rbs[i1]) {
							f = false;
							break;
						}
					}
					if(f) {
						rbs[rcn++] = rb;
					}
				}
			}
			for(int i = 0; i < rcn; i++) {
				rb			= rbs[i];
				if(rb) {
					Vector3 vel = rb.velocity;
					Vector3 v	= pos - rb.position;
					float magn = vel.magnitude;
					// A body exactly at the center gets a random direction so that it still has
					// one to blend.
					if(v.sqrMagnitude == 0) {
						v = UnityEngine.Random.insideUnitSphere;
					} else {
						v = v.normalized;
					}
					rb.velocity = (vel.normalized + v).normalized * magn;
					if(ExplosionLevel == 1) {
						id1 		= rb.GetComponent<W1IDestructable>();
						if(id1 != null) {
							id1.TakeDamage();
						}
					}
				}
			}
			ExplosionLevel--;
		}

		static public void Hit(Vector3 pos, bool sp, Transform tr = null) {
			Instance.Hits.Get(pos, Quaternion.identity, sp, tr);
		}

		/// <summary>
		/// Counts a shot, restarts the idle-enemy count, and shows a hit effect parented to tr.
		/// </summary>
		static public void BulletFired(Transform tr, Vector3 pos) {
			BulletCount++;
			LastShot = FrameNo;
			Hit(pos, true, tr);
		}

		/// <summary>
		/// Saves the run's results and level before the stats appear. The level saved here is where
		/// the next run starts.
		/// </summary>
		public void GameOver() {
            if (PlayTime > GlobalData.MaxPlayTime)
            {
                GlobalData.MaxPlayTime = PlayTime;
            }

            // Ending at least two levels above the starting level counts as a LevelUps
            // achievement.
            if (GameLevel - GlobalData.GameLevel >= 2)
            {
                GlobalData.LevelUps++;
                Achievement = true;
            }
            // PlayTime sums Move deltas, so more than 240 seconds of actual play counts as
            // Survivor.
            if (PlayTime > 240)
            {
                GlobalData.Survivor++;
                Achievement = true;
            }
            GlobalData.SavePoints += SavePoints;
            GlobalData.GameLevel = GameLevel;
            SavePoints = 0;
			bool f = Score > GlobalData.BestScore;
			if(f) {
				GlobalData.BestScore = Score;
			} 
            GlobalData.Write();
			// Distance covered past the first obstacle, never negative.
			int dx = (int) (PlayerTrans.position.z - FirstObstacle);
			if(dx <0) {
				dx = 0;
			}
			PlayModeUI.SetActive(false);
			IsGameOver = true;
			// SaveCost passed here is the price of the next revive.
			StartCoroutine(ShowGameOverUI(GlobalData.BestScore, Score, f, dx, DestroyCount, MissedCount, BulletCount, RequiredBullets, GlobalData.SavePoints, SaveCost, GameLevel, PlayTime, Achievement));
		}

		IEnumerator ShowGameOverUI(
			int best, int curr, bool hs, int dx, int des, int ms, int bf, int rq, int svp, int cost, 
			int lvl, float tm, bool ach
			) {
			// Shows the stats one scaled second after game over.
			yield return GameOverWait;
			W1UI.UpdateStats(best, curr, hs, dx, des, ms, bf, rq, svp, cost, lvl, tm, ach);
		}

		void _SetVolume(float vol) {
			// The slider value goes to the mixer's MasterVol parameter and is stored cut to an
			// int.
			Mixer.SetFloat("MasterVol", vol);
            GlobalData.SoundVolume = (int) vol;
            GlobalData.Write();
		}

		static public void SetVolume(float vol) {
			Instance._SetVolume(vol);
		}

		void _Pause() {
			// Repeated calls are ignored. Resuming goes through _Play.
			if(Paused) {
				return;
			}
			StartPauseTime		= Time.realtimeSinceStartup;
			Paused				= true;
			Time.timeScale		= 0;
			Player.Pause();
			FollowCam.Reset();
			PlayModeUI.SetActive(false);
			W1UI.Paused();
		}

		static public void Pause() {
			Instance._Pause();
		}

		void _SetCameraMode(int mode, bool tr) {
			FollowCam.SetMode(mode, tr);
			GlobalData.Camera = mode;
			GlobalData.Write();
		}

		static public void SetCameraMode(int mode, bool tr) {
			Instance._SetCameraMode(mode, tr);
		}

		static public void SetInputMode(int mode, AlternativeInput inp) {
			GlobalData.InputMode = mode;
			GlobalData.Write();
			Instance.Player.SetAternativeInput(inp);
		}

		static public bool IsVisible(MeshRenderer mrnd) {
			// Recomputes the main camera's frustum planes on each call.
			Plane[] ps 		= GeometryUtility.CalculateFrustumPlanes(MainCamera);
			return GeometryUtility.TestPlanesAABB(ps, mrnd.bounds);
		}		


		void SpawnEnemy() {
			if(IsGameOver) {
				return;
			}
			GameObject obj = Enemies.GetRandom();
			if(obj) {
				W1Obstacle ob		= obj.GetComponent<W1Obstacle>();
				// Enemies are placed at NextObstacle at scale 1, and they move NextObstacle on by
				// their length only, without Separation.
				ob.Place(NextObstacle, 1, EnemyVelocity, 2);
				NextObstacle        += ob.Length;
			}
		}

		void SpawnObstacle() {
			GameObject obj 			= Obstacles.GetRandom();
            if(obj != null) { 
			    W1Obstacle ob		= obj.GetComponent<W1Obstacle>();
			    ob.Place(NextObstacle, Scale, ObstacleVelocity, 1);
			    NextObstacle 	    += Separation + ob.Length;
            }
		}

		static public void ObstacleMissed() {
			// A miss lowers performance but never below zero here.
			if(PlayerPerformance > 0) {
				PlayerPerformance--;
			}
			MissedCount++;
		}

		void PlayTutorial() {
			// During the tutorial, the first Wait calls TutorialObjectMissed after 2 seconds,
			// which places the first target. Later misses and successes are reported through the
			// static entry points.
			FollowCam.SetMode(1, false);
			PlayingTutorial 		= true;
			W1UI.EnableTutorial();
			W1UI.TeachMove();
			WaitResume				= TutorialObjectMissed;
			TutorialReplace			= true;
			// The SlowMotion child is off during the tutorial, and EndTutorial turns it back on.
			GameObject slm = PlayerTrans.Find("SlowMotion").gameObject;
				slm.SetActive(false);
			StartCoroutine(Wait(2f));
		}

		void _TutorialObjectMissed() {
			// While TutorialReplace is set, each miss places a new target 50 units ahead with a
			// marker.
			if(TutorialReplace) {
				TutorialPlaceObj(50, true);
			}
		}

		void TutorialPlaceObj(int z, bool lm) {
			Vector3 pos 			= PlayerTrans.position;
			// Picks a random point within DistanceFromCenter of the track axis.
			Vector2 v				= UnityEngine.Random.insideUnitCircle * DistanceFromCenter;
			z						+= (int) pos.z;
			Instantiate(TutorialPoint, new Vector3(v.x, v.y, z), Quaternion.identity);
			if(lm) {
				PlaceLandMark(z, Language.Text(41));
			}
		}

		static public void TutorialObjectMissed() {
			Instance._TutorialObjectMissed();
		}

		void _TutorialObjectSuccess() {
			// Only the first success moves on, because TutorialPlaceObjs clears the flag and later
			// calls then do nothing.
			if(TutorialReplace) {
				W1UI.TeachElse(Language.Text(42));
				WaitResume			= TutorialPlaceObjs;
				StartCoroutine(Wait(7.5f));
			}
		}

		static public void TutorialObjectSuccess() {
			Instance._TutorialObjectSuccess();
		}

		/// <summary>
		/// Places three targets 50 units apart and stops replacing missed ones.
		/// </summary>
		void TutorialPlaceObjs() {
			TutorialReplace			= false;
			TutorialPlaceObj(50, false);
			TutorialPlaceObj(100, false);
			TutorialPlaceObj(150, false);
			WaitResume = TutorialFire;
			StartCoroutine(Wait(7.5f));
		}

		void TutorialFire() {
			W1UI.TeachShoot();
			WaitResume = TutorialFire2;
			StartCoroutine(Wait(3f));
		}

		void TutorialFire2() {
		 	W1UI.TeachElse(Language.Text(43));
			WaitResume = TutorialFire3;
			StartCoroutine(Wait(7.5f));
		}

		void TutorialFire3() {
		 	W1UI.TeachElse(Language.Text(47));
			WaitResume = TutorialGravity;
			StartCoroutine(Wait(7.5f));
		}
	
		void TutorialGravity() {
		 	W1UI.TeachElse(Language.Text(44));
			WaitResume 				= TutorialLast;
			StartCoroutine(Wait(7.5f));
		}
		
		void TutorialLast() {
			W1UI.TeachElse(Language.Text(45));
			WaitResume = EndTutorial;
			StartCoroutine(Wait(7.5f));
		}

		/// <summary>
		/// Marks the tutorial done so that later runs skip it, then starts play 100 units ahead of
		/// the player.
		/// </summary>
		void EndTutorial() {
			W1UI.HideTutorialTexts();
			PlayingTutorial			= false;
			GlobalData.Tutorial		= true;
			GameObject slm = PlayerTrans.Find("SlowMotion").gameObject;
				slm.SetActive(true);
			PlayGame((int)(PlayerTrans.position.z + 100));
		}

		/// <summary>
		/// WaitForSeconds runs on scaled time, so a pause stretches the wait.
		/// </summary>
		IEnumerator Wait(float s) {
			yield return new WaitForSeconds(s);
			WaitResume.Invoke();
		}

		void PlayerLandMark() {
			Vector3 pos 			= PlayerTrans.position;
			PlaceLandMark(
				new Vector3(pos.x, pos.y + 1, pos.z + 20), Language.Text(65)
			);
		}
		static public void SlowDownTime(float ts, float speed) {
		    // Ignored while a restore runs. Otherwise it sets timeScale, lowers the music pitch,
		    // and switches camera mode 2 to mode 1 until time is restored.
		    if(RestoringTime) {
				return;
			}
			Time.timeScale 	= ts;
			Music.pitch		= 0.9f;
			if(GlobalData.Camera == 2) {
				Instance.FollowCam.SetMode(1, true);
			}
			RestoringTime  	= true;
			Instance.StartCoroutine(DoRestoreScaleTime(speed));
		}

		/// <summary>
		/// Waits out the camera transition, then eases timeScale back to 1 over about 1/speed real
		/// seconds, scaling fixedDeltaTime and music pitch with it. For example, ts 0.2 with speed
		/// 0.5 takes 2 seconds, with pitch rising from 0.92 to 1.
		/// </summary>
		static IEnumerator DoRestoreScaleTime(float speed) {
			while(W1CameraFollow.InTransition) {
				yield return null;
			}
			Instance.PlayerLandMark();
			TimeScaleStart  = Time.timeScale;
			TimeScaleStep   = 0f;
			while(TimeScaleStep < 1f) {
				yield return FrameEndWait;
				// A pause holds the restore and keeps time stopped until the game resumes.
				if(Instance.Paused) {
					Time.timeScale = 0;
					continue;
				}
				TimeScaleStep	+= Time.unscaledDeltaTime * speed;
				float ts = Mathf.Lerp(TimeScaleStart, 1f, TimeScaleStep);
				Time.timeScale = ts;
				Time.fixedDeltaTime = 0.02F * ts;
				Music.pitch		= 0.9f + (ts * 0.1f);
			}
			RestoringTime  	= false;
			// Goes back to camera mode 2 unless the game ended during the slowdown.
			if(GlobalData.Camera == 2) {
			    if(!IsGameOver) {
				    Instance.FollowCam.SetMode(2, false);
				}
			}
		}

	}
}
