// The scenes, built in code as the engine's scene files would hold them: Game, Intro and Lab.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using W1;

namespace Example {
    public static class Scenes {
        /// <summary>
        /// Creates the object with its components in the order given. A null parent leaves it at
        /// the root of the scene; otherwise it is attached under parent.
        /// </summary>
        static GameObject Obj(string name, Transform parent, params Type[] types) {
            var go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent);
            return go;
        }

        /// <summary>
        /// Puts RectTransform first so that the object gets a RectTransform as its transform before
        /// any UI component is added. Other types keep their order after it: Ui("Slider", volume,
        /// typeof(Slider)) asks Obj for [RectTransform, Slider].
        /// </summary>
        static GameObject Ui(string name, Transform parent, params Type[] types) {
            var all = new Type[types.Length + 1];
            all[0] = typeof(RectTransform);
            types.CopyTo(all, 1);
            return Obj(name, parent, all);
        }

        /// <summary>
        /// Builds a UI object with a Text and returns that Text rather than the object, so callers
        /// can set or keep the label directly.
        /// </summary>
        static Text Label(string name, Transform parent) => Ui(name, parent, typeof(Text)).GetComponent<Text>();

        /// <summary>
        /// Deactivates and returns the same object, so calls can nest, as in
        /// Off(Ui(...)).transform. Children added afterwards are inactive in the hierarchy through
        /// it.
        /// </summary>
        static GameObject Off(GameObject go) {
            go.SetActive(false);
            return go;
        }

        public static void Game() {
            // Only the follow component drives the camera here; the displacement component is
            // added but switched off two lines down.
            var cam = Obj("Main Camera", null, typeof(Camera), typeof(W1CameraFollow), typeof(AnimatedDisplacement));
            cam.tag = "MainCamera";
            cam.GetComponent<AnimatedDisplacement>().enabled = false;
            var front = Obj("FrontObject", null, typeof(SphereCollider));
            front.tag = "Finish";
            front.GetComponent<SphereCollider>().radius = 10;
            var follow = cam.GetComponent<W1CameraFollow>();
            // The follow component is given the front object's transform. Its fields below are
            // fixed numbers: Height 2, Distance 8, FollowTime 5, AngleTime 5, TransitionSpeed 1.
            follow.FrontObject = front.transform;
            follow.Height = 2;
            follow.Distance = 8;
            follow.FollowTime = 5;
            follow.AngleTime = 5;
            follow.TransitionSpeed = 1;

            // One root object carries the world, its audio source, a wormhole graviton of radius 5
            // and the universal gravity component.
            var worldObj = Obj("World", null, typeof(W1World), typeof(AudioSource), typeof(W1Graviton), typeof(W1UniversalGravity));
            var tunnel = worldObj.GetComponent<W1Graviton>();
            tunnel.Type = W1GravitonType.Wormhole;
            tunnel.Radius = 5;
            var world = worldObj.GetComponent<W1World>();
            world.Mixer = new AudioMixer();
            world.ViewDistance = 300;
            world.FirstObstacle = 100;
            // Interface builds the whole UI, and the score label is then looked up by path.
            // "PlayMode/Score" must match the names given in Interface. If either name is changed,
            // Find returns null and the GetComponent call throws.
            world.ScoreText = Interface().transform.Find("PlayMode/Score").GetComponent<Text>();

            // Every template below is parented under this deactivated object. The templates keep
            // activeSelf true but are inactive in the hierarchy, so none of them runs in the
            // scene. A copy made at the root is active.
            var prefabs = Off(Obj("Prefabs", null)).transform;
            world.PlayerPrefab = Player(prefabs);
            // Each tuple pairs a template with its Budget, for example 20 for Bullet and 10 for
            // AntiBullet. Pool keeps the tuples in the order they are given.
            world.Bullets = Pool("Bullets", (Bullet("Bullet", prefabs, true), 20));
            world.AntiBullets = Pool("AntiBullets", (Bullet("AntiBullet", prefabs, false), 10));
            world.Explosions = Pool("Explosions", (Blast("Explosion", prefabs, 1f), 6));
            world.Hits = Pool("Hits", (Blast("Hit", prefabs, 0.4f), 30));
            // The land mark template has an Animator and a child Text named "Label".
            var mark = Obj("LandMark", prefabs, typeof(W1LandMark), typeof(Animator));
            Label("Label", mark.transform);
            world.LandMarks = Pool("LandMarks", (mark, 20));
            // Four obstacle kinds share one pool. The Rock arguments are id, minLevel, maxDamage,
            // zSize and graviton type. For Comet these are 4, 6, 1, 1 and Free, and motor is true,
            // so its InitialDirection becomes Vector3.back.
            world.Obstacles = Pool("Obstacles",
                (Rock<W1Obstacle>("Rock", prefabs, 7, 0, 1, 1, W1GravitonType.Free), 10),
                (Rock<W1Obstacle>("BigRock", prefabs, 8, 0, 3, 2, W1GravitonType.Free), 6),
                (Rock<W1Obstacle>("Barrier", prefabs, 6, 3, 2, 1, W1GravitonType.Barrier), 4),
                (Rock<W1Obstacle>("Comet", prefabs, 4, 6, 1, 1, W1GravitonType.Free, true), 4));
            // Enemies are placed at scale 1, which keeps the speed, points and length that they carry;
            // they steer by themselves, so gravity does not push them.
            var enemy = Rock<W1Enemy>("Enemy", prefabs, 9, 0, 2, 2, W1GravitonType.Free, true, 0.8f);
            // The enemy is built by the same Rock helper as the obstacles, so its graviton is Free
            // with Motor on, and Volume and Mass both equal its zSize of 2.
            enemy.GetComponent<W1Graviton>().ApplyForce = false;
            enemy.GetComponent<W1Graviton>().Velocity = 4;
            // This replaces the (0, 0, -1) that Rock set because motor was true. The new vector
            // points the same way, and its length of 4 equals the Velocity set above.
            enemy.GetComponent<W1Graviton>().InitialDirection = new Vector3(0, 0, -4);
            enemy.GetComponent<W1Enemy>().Points = 60;
            enemy.GetComponent<W1Enemy>().Length = 2;
            enemy.GetComponent<W1Enemy>().ExplosionRadius = 1;
            world.Enemies = Pool("Enemies", (enemy, 4));
            // The tutorial point is a single trigger sphere of radius 2 given to the world
            // directly, not through a pool.
            var point = Obj("TutorialPoint", prefabs, typeof(SphereCollider), typeof(W1TutorialRecyclable), typeof(MeshRenderer));
            point.GetComponent<SphereCollider>().isTrigger = true;
            point.GetComponent<SphereCollider>().radius = 2;
            world.TutorialPoint = point;
        }

        /// <summary>The UI that W1UI finds by path, with its controls wired as the scene wires them.</summary>
        static GameObject Interface() {
            // The canvas scaler's reference resolution is 1280 by 720.
            var ui = Ui("UI", null, typeof(CanvasScaler), typeof(W1UI));
            ui.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1280, 720);
            var w1ui = ui.GetComponent<W1UI>();
            var t = ui.transform;
            Ui("Splash", t, typeof(Image), typeof(Disabler));
            // Panels that start hidden are wrapped in Off. Their children are built while the
            // panel is already inactive.
            var best = Off(Ui("BestScore", t)).transform;
            Label("ScoreValue", best);
            Ui("CloseBestScore", best, typeof(Image));
            var menu = Ui("Menu", t).transform;
            var volume = Ui("Volume", menu).transform;
            var slider = Ui("Slider", volume, typeof(Slider)).GetComponent<Slider>();
            // The slider runs from -80 to 0.
            slider.minValue = -80;
            slider.maxValue = 0;
            // The lambda drops the new value v, so SetVolumeLevel is called with no argument on
            // every change.
            slider.onValueChanged += v => w1ui.SetVolumeLevel();
            // The volume label gets a TranslateMe with StringId 1.
            Ui("Label", volume, typeof(Text), typeof(TranslateMe)).GetComponent<TranslateMe>().StringId = 1;
            // The menu buttons are plain Image objects. Only their names tie them to W1UI, which
            // finds them by path.
            foreach (var n in new[] { "PlayGame", "Credits", "Achievements", "Exit", "Camera", "Input" })
                Ui(n, menu, typeof(Image));

            var over = Off(Ui("GameOver", t)).transform;
            var stats = Ui("Stats", over).transform;
            // Each statistic is a Text directly under GameOver/Stats, named for the value it
            // shows.
            foreach (var n in new[] { "BestScoreValue", "YourScoreValue", "SaveValue", "DistanceValue", "DestroyedValue",
                "MissedValue", "BulletsValue", "EfficacyValue", "EfficiencyValue", "TimeValue", "LevelValue" })
                Label(n, stats);
            Ui("NewAchievement", stats, typeof(Image));
            // The save window sits inside GameOver and is hidden separately, so showing GameOver
            // alone leaves it off.
            var save = Off(Ui("SaveMeWindow", over)).transform;
            Label("CostValue", save);
            Ui("SavePlayer", save, typeof(Image));
            // The time bar's W1TimeSlider gets a FillTime of 2.5.
            Ui("Time", save, typeof(Image), typeof(W1TimeSlider)).GetComponent<W1TimeSlider>().FillTime = 2.5f;

            // This root "Credits" page is a different object from the "Credits" button under Menu.
            // Their paths differ: "Credits" here and "Menu/Credits" for the button.
            var page = Off(Ui("Credits", t)).transform;
            Ui("CloseCredits", page, typeof(Image));
            var credits = Ui("Text", page, typeof(Text), typeof(W1UIScroller));
            credits.GetComponent<Text>().text = "Credits";
            var scroll = credits.GetComponent<W1UIScroller>();
            // The scroller gets StartPoint -1, EndPoint 1 and Speed 0.1.
            scroll.StartPoint = -1;
            scroll.EndPoint = 1;
            scroll.Speed = 0.1f;

            // The play mode panel holds W1PlayModeUI and the Score label that Game looks up.
            var play = Off(Ui("PlayMode", t, typeof(W1PlayModeUI))).transform;
            Label("Score", play);
            // The stick is a child of the pad. Its position of (160, 160, 0) is set in world space
            // after parenting, and its DriveStick Range is 100.
            var stick = Ui("DriveStick", Ui("DrivePad", play, typeof(Image)).transform, typeof(Image), typeof(DriveStick));
            stick.transform.position = new Vector3(160, 160, 0);
            stick.GetComponent<DriveStick>().Range = 100;
            Ui("TiltControl", play, typeof(TiltInput)).GetComponent<TiltInput>().Multiplier = 2;
            Ui("FireButton", play, typeof(Image));
            Ui("Pause", play, typeof(Image));

            // Method groups such as w1ui.CameraFollow become Actions bound to this W1UI instance.
            // Choosing a toggle therefore calls that method on the UI built here.
            Choice(t, "CameraSelect", ("Follow", w1ui.CameraFollow), ("OnBoard", w1ui.CameraOnBoard));
            Choice(t, "InputSelect", ("Joystick", w1ui.Joystick), ("Accelerometer", w1ui.Accelerometer));

            var missions = Off(Ui("Achievements", t)).transform;
            Ui("CloseAchievements", missions, typeof(Image));
            // The mission entries sit under "Scroll View/Viewport/Content".
            var content = Ui("Content", Ui("Viewport", Ui("Scroll View", missions).transform).transform).transform;
            // Every mission gets a child named "Value". The name repeats, so it can only be told
            // apart through its mission's name in the path.
            foreach (var n in new[] { "Eraser", "MasterPilot", "Survivor", "Destroyer", "Destroyer2", "Destroyer3", "Smart", "Nerves" })
                Label("Value", Ui(n, content).transform);

            var tutorial = Off(Ui("Tutorial", t)).transform;
            // Both tutorial variants start hidden, each with an Animator and a child label named
            // "Else".
            foreach (var n in new[] { "OnScreen", "Keyboard" })
                Label("Else", Off(Ui(n, tutorial, typeof(Animator))).transform);
            return ui;
        }

        /// <summary>A menu of toggles in one group, all off at first.</summary>
        static void Choice(Transform ui, string name, params (string, Action)[] options) {
            // The outer object named by name is hidden. Under it, "Menu" holds the ToggleGroup,
            // and each option becomes an object named for it with a child "Toggle".
            var menu = Ui("Menu", Off(Ui(name, ui)).transform, typeof(ToggleGroup));
            foreach (var (n, act) in options) {
                var toggle = Ui("Toggle", Ui(n, menu.transform).transform, typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = menu.GetComponent<ToggleGroup>();
                // The lambda ignores on, so act runs on every change of the toggle, when it turns
                // off as well as on.
                toggle.onValueChanged += on => act();
            }
        }

        /// <summary>
        /// The PoolManager is created as an in-memory instance, not loaded as an asset. Elements
        /// are built from the tuples in order: Item1 becomes Prefab and Item2 becomes Budget.
        /// </summary>
        static PoolManager Pool(string name, params (GameObject, int)[] elements) {
            var pool = ScriptableObject.CreateInstance<PoolManager>();
            pool.Name = name;
            pool.Element = Array.ConvertAll(elements, e => new PoolElement { Prefab = e.Item1, Budget = e.Item2 });
            return pool;
        }

        static GameObject Player(Transform prefabs) {
            var p = Obj("Player", prefabs, typeof(Rigidbody), typeof(SphereCollider), typeof(W1Player));
            p.tag = "Player";
            var player = p.GetComponent<W1Player>();
            // Two separate AudioSources are added to the player. The first goes to FireSound and
            // the second to EngineSound, so the two sounds never share a source.
            player.FireSound = p.AddComponent<AudioSource>();
            player.EngineSound = p.AddComponent<AudioSource>();
            // The player carries its own child canvas with the aim image and the BulletCount
            // label.
            var canvas = Ui("Canvas", p.transform).transform;
            Ui("Aim", canvas, typeof(Image));
            Label("BulletCount", canvas);
            // The SlowMotion child is a trigger sphere of radius 1.5, with TargetScale 0.3 and
            // Speed 0.5.
            var slow = Obj("SlowMotion", p.transform, typeof(SphereCollider), typeof(W1SlowMotion));
            slow.GetComponent<SphereCollider>().isTrigger = true;
            slow.GetComponent<SphereCollider>().radius = 1.5f;
            slow.GetComponent<W1SlowMotion>().TargetScale = 0.3f;
            slow.GetComponent<W1SlowMotion>().Speed = 0.5f;
            return p;
        }

        /// <summary>The player's rounds are Harmful and damage once; the enemy's anti-bullets are not.</summary>
        static GameObject Bullet(string name, Transform prefabs, bool harmful) {
            var b = Obj(name, prefabs, typeof(Rigidbody), typeof(SphereCollider), typeof(W1Bullet));
            b.GetComponent<SphereCollider>().radius = 0.2f;
            var bullet = b.GetComponent<W1Bullet>();
            bullet.Harmful = harmful;
            // Both bullet kinds share LifeTime 2, MaxDamageTime 1, ExplosionRadius 1 and a
            // collider radius of 0.2. Only Harmful differs between them.
            bullet.LifeTime = 2;
            bullet.MaxDamageTime = 1;
            bullet.ExplosionRadius = 1;
            return b;
        }

        static GameObject Blast(string name, Transform prefabs, float seconds) {
            var e = Obj(name, prefabs, typeof(Explosion), typeof(AudioSource), typeof(Light));
            var sound = ScriptableObject.CreateInstance<AudioEvent>();
            // The clip has 44100 samples a second on one channel, so its length equals seconds.
            // Explosion gets 44100 samples (1 s) and Hit gets 17640 (0.4 s).
            sound.Clips = new[] { AudioClip.Create(name, (int) (44100 * seconds), 1, 44100, false) };
            // The AudioEvent is given a pitch range of 0.9 to 1.1.
            sound.MinPitch = 0.9f;
            sound.MaxPitch = 1.1f;
            e.GetComponent<Explosion>().Explode = sound;
            var main = Obj("Particles", e.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>().main;
            // The particle duration is half the clip's length: 0.5 s for Explosion and 0.2 s for
            // Hit.
            main.duration = seconds / 2;
            return e;
        }

        /// <summary>
        /// T must derive from W1Obstacle, which lets W1Enemy be built here too. Every object made
        /// here is flagged IsEnemy.
        /// </summary>
        static GameObject Rock<T>(string name, Transform prefabs, int id, float minLevel, int maxDamage, float zSize,
                W1GravitonType type, bool motor = false, float radius = 0.5f) where T : W1Obstacle {
            var o = Obj(name, prefabs, typeof(T), typeof(W1Graviton), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
            var ob = o.GetComponent<T>();
            ob.IsEnemy = true;
            ob.Id = id;
            ob.MinLevel = minLevel;
            ob.MaxDamage = maxDamage;
            // xSize and ySize are always 4; only zSize varies between kinds.
            ob.xSize = 4;
            ob.ySize = 4;
            ob.zSize = zSize;
            var g = o.GetComponent<W1Graviton>();
            g.Type = type;
            g.Motor = motor;
            // zSize also sets the graviton's Volume and Mass. BigRock's zSize of 2 gives Volume 2
            // and Mass 2.
            g.Volume = zSize;
            g.Mass = zSize;
            // Only motor objects get a starting direction, which is Vector3.back.
            if (motor) g.InitialDirection = Vector3.back;
            o.GetComponent<SphereCollider>().radius = radius;
            return o;
        }

        /// <summary>
        /// Builds the intro scene. The camera's follow and displacement components both start
        /// disabled.
        /// </summary>
        public static void Intro() {
            var cam = Obj("Main Camera", null, typeof(Camera), typeof(W1CameraFollow), typeof(AnimatedDisplacement));
            cam.tag = "MainCamera";
            var follow = cam.GetComponent<W1CameraFollow>();
            follow.Height = 1;
            follow.Distance = 6;
            follow.FollowTime = 1;
            follow.AngleTime = 1;
            follow.enabled = false;
            cam.GetComponent<AnimatedDisplacement>().enabled = false;
            var earth = Obj("Earth", null, typeof(MeshRenderer));
            // Earth is scaled to 20 in every axis.
            earth.transform.localScale = new Vector3(20, 20, 20);
            var introObj = Obj("Intro", null, typeof(W1Intro));
            // The ship and the wormhole start inactive. The ship's orbit component is also
            // disabled in addition to the ship being off.
            var ship = Off(Obj("Ship", null, typeof(Rigidbody), typeof(W1IntroShipGuide), typeof(W1IntroShipOrbit), typeof(W1IntroShipProgram)));
            ship.transform.position = new Vector3(0, 14, -20);
            ship.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            ship.GetComponent<W1IntroShipOrbit>().earth = earth.transform;
            ship.GetComponent<W1IntroShipOrbit>().enabled = false;
            var wormhole = Off(Obj("Wormhole", null, typeof(W1Spinner)));
            wormhole.transform.position = new Vector3(0, 30, 60);
            // The wormhole's W1Spinner gets a Speed of 45 about z only.
            wormhole.GetComponent<W1Spinner>().Speed = new Vector3(0, 0, 45);
            var program = ship.GetComponent<W1IntroShipProgram>();
            program.MainCam = cam.GetComponent<Camera>();
            program.Wormhole = wormhole;
            var intro = introObj.GetComponent<W1Intro>();
            intro.Earth = earth.transform;
            intro.Longitude = 230;
            intro.Speed = 0.1f;
            intro.Cam = cam.transform;
            // W1Intro gets an Origin of (0, 0, -80), a Destiny of (0, 12, -40), a DestRot of (10,
            // 0, 0) and a CamSpeed of 0.2.
            intro.Origin = new Vector3(0, 0, -80);
            intro.Destiny = new Vector3(0, 12, -40);
            intro.DestRot = new Vector3(10, 0, 0);
            intro.CamSpeed = 0.2f;
            intro.Ship = ship;
        }

        /// <summary>
        /// Builds the lab scene. The camera is fixed at z = -60 with no follow component, and one
        /// universal gravity object is created.
        /// </summary>
        public static void Lab() {
            var cam = Obj("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -60);
            Obj("Gravity", null, typeof(W1UniversalGravity));
            // The planet has mass 10 and velocity 0, and it spins at 20 about y.
            var planet = Body("Planet", Vector3.zero, 10, 0);
            planet.AddComponent<W1Spinner>().Speed = new Vector3(0, 20, 0);
            // The moon is attached to the planet through W1FixedLink, at an offset of (0, 0, 8).
            var moon = Obj("Moon", null, typeof(W1FixedLink)).GetComponent<W1FixedLink>();
            moon.Center = planet.transform;
            moon.Distance = new Vector3(0, 0, 8);
            var probe = Body("Probe", new Vector3(-20, 0, 0), 1, 6);
            probe.GetComponent<W1Graviton>().InitialDirection = new Vector3(0, 6, 0);
            // The probe's graviton is disabled. The shoot component is given the same velocity,
            // (0, 6, 0), whose length equals the probe's Velocity of 6.
            probe.GetComponent<W1Graviton>().enabled = false;
            probe.AddComponent<shoot>().Vel = new Vector3(0, 6, 0);
            var ball = Body("Ball", new Vector3(20, 0, 0), 1, 5);
            var fire = Obj("Launcher", null, typeof(LabFire)).GetComponent<LabFire>();
            // The launcher is given the Ball object itself with a velocity of (0, -5, 0). Ball is
            // also created active in the scene.
            fire.bullet = ball;
            fire.vel = new Vector3(0, -5, 0);
            var spin = Obj("SpinFree", null, typeof(SpinFree)).GetComponent<SpinFree>();
            spin.spin = true;
            spin.speed = 30;
        }

        /// <summary>
        /// Creates a body at the root with a Rigidbody and a W1Graviton whose Mass and Velocity are
        /// set from the arguments.
        /// </summary>
        static GameObject Body(string name, Vector3 position, float mass, float velocity) {
            var b = Obj(name, null, typeof(Rigidbody), typeof(W1Graviton));
            b.transform.position = position;
            var g = b.GetComponent<W1Graviton>();
            g.Mass = mass;
            g.Velocity = velocity;
            return b;
        }
    }
}
