/*
 * Drives the example's jobs end to end through the Play helpers. Start or Run opens a scene,
 * optionally editing the saved record first. Do feeds text commands such as click, wait, axis,
 * key, toggle, slide and tap, and the checks read Show's text listing, Find, Pos, Player and
 * Saved. Show gives lines of path, position and fields such as text= or color=, or "is not
 * active". Every test begins with Start or Run, because the checks also read static state such as
 * Time.timeScale and W1World.IsGameOver. Exit and language are checked by starting the built
 * program as its own process through Run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using W1;
using Xunit;

namespace Tests {
    /// <summary>One test a job, each from its start on the example's scenes.</summary>
    public class JobTests {
        [Fact]
        public void StartShowsTheMenuAndAppliesTheSavedProgress() {
            // The record is edited before start, so each saved value must show up. The volume of
            // -30 appears on the slider and in the mixer's MasterVol, and camera mode 2 turns on
            // the OnBoard toggle, the mode the camera test saves for it. A StartCount of 5 is
            // raised to 6 by the start.
            Play.Start(saved: d => { d.Plays = 2; d.StartCount = 5; d.Camera = 2; d.SoundVolume = -30; d.Tutorial = true; });
            var menu = Play.Show("UI/Menu");
            Assert.Contains("UI/Menu/Volume/Slider (0.00, 0.00, 0.00) value=-30", menu);
            // The trailing space matches the object's own line, not only paths below it such as
            // UI/Menu/Camera/...; later checks use the same trick.
            Assert.Contains("UI/Menu/Camera ", menu);
            Assert.True(Play.Find("UI/CameraSelect/Menu/OnBoard/Toggle").GetComponent<Toggle>().isOn);
            Assert.True(Play.World.Mixer.GetFloat("MasterVol", out var vol) && vol == -30);
            Assert.Equal(6, Play.Saved().StartCount);
        }

        [Fact]
        public void FirstPlayRunsTheTutorialAndSavesItsFlag() {
            Play.Start();
            Play.Do("click PlayGame", "wait 2.1");
            Assert.Contains("text=\"Fly through!\"", Play.Show("LandMarks pool"));
            // The first point is missed on purpose: away points from the track's axis opposite to
            // the point, at length 5, so a point at x 3, y 4 sends the player toward (-3, -4).
            var first = Play.Pos("TutorialPoint(Clone)");
            var away = new Vector3(first.x, first.y, 0).normalized * -5;
            Play.Steer(away.x, away.y);
            var again = first;
            // Polls up to 100 times 0.1 s, 10 s in all, until the point's z changes, then requires
            // it to have moved further ahead.
            for (int i = 0; i < 100 && again.z == first.z; i++) {
                Play.Wait(0.1f);
                again = Play.Pos("TutorialPoint(Clone)");
            }
            Assert.True(again.z > first.z);
            Play.Steer(again.x, again.y);
            // Flies through the new point. The wait is its distance ahead over the 10 units a
            // second the pause test measures, plus 0.5 s, so a point 30 ahead gives 3.5 s.
            Play.Wait((again.z - Play.Player.z) / 10 + 0.5f);
            Assert.Contains("Well done!", Play.Show("UI/Tutorial/Keyboard/Else"));
            Play.Wait(15.5f);
            Assert.Contains("trigger=Shoot", Play.Show("UI/Tutorial/Keyboard"));
            Play.Wait(3);
            Assert.Contains("Each shot", Play.Show("UI/Tutorial/Keyboard/Else"));
            Play.Wait(7.5f);
            Assert.Contains("missed", Play.Show("UI/Tutorial/Keyboard/Else"));
            Play.Wait(7.5f);
            Assert.Contains("gravity", Play.Show("UI/Tutorial/Keyboard/Else"));
            Play.Wait(7.5f);
            Assert.Contains("Good luck", Play.Show("UI/Tutorial/Keyboard/Else"));
            // The Tutorial flag is saved only once the tutorial ends. It is still false while
            // "Good luck" shows, and true 8 s later when the Keyboard panel is inactive and
            // obstacles have appeared.
            Assert.False(Play.Saved().Tutorial);
            Play.Wait(8);
            Assert.Contains("is not active", Play.Show("UI/Tutorial/Keyboard"));
            Assert.True(Play.Saved().Tutorial);
            Assert.Contains("Obstacles pool/", Play.Show("Obstacles pool"));
        }

        [Fact]
        public void ARunFillsTheTrackAndMarksEvery500Metres() {
            Play.Run();
            // Half a second into the run the obstacle listing must have more than 5 lines, and the
            // first landmark must read 0m and Level 0.
            Play.Do("axis Vertical 1", "wait 0.5");
            Assert.True(Play.Show("Obstacles pool").Split('\n').Length > 5);
            Assert.Contains("text=\"0m\\nLevel 0\"", Play.Show("LandMarks pool"));
            Assert.Contains("text=\"0000000\"", Play.Show("UI/PlayMode/Score"));
            Assert.Equal(1, Play.Saved().Plays);
            // 18 rounds of a shot and 4 s make 72 s of flight, about 720 units at 10 a second,
            // past the 500 m mark. The run must still be going when that landmark is checked.
            for (int i = 0; i < 18; i++) Play.Do("key Jump", "wait 4");
            Assert.False(W1World.IsGameOver);
            Assert.Contains("text=\"500m\"", Play.Show("LandMarks pool"));
        }

        [Fact]
        public void SteeringBanksAndKeepsInsideTheActionRadius() {
            Play.Run();
            // eulerAngles wraps into 0 to 360, so a roll of -1 to -90 degrees reads 359 to 270.
            Play.Do("axis Horizontal 1", "wait 0.3");
            Assert.InRange(Play.Find("Player(Clone)").transform.eulerAngles.z, 270, 359);
            Play.Do("wait 1", "axis Vertical 1", "wait 1");
            var p = Play.Player;
            // Precision 2 rounds both sides to two decimals, so the distance from the axis must be
            // 5 within about 0.005. An x and y above 1 place the player up and to the right.
            Assert.Equal(5, new Vector2(p.x, p.y).magnitude, 2);
            Assert.True(p.x > 1 && p.y > 1);
            // Turns the wrapped roll into a positive bank, so 340 gives 20. Two seconds after
            // letting go, the bank must be at most a fifth of that, here 4.
            var bank = 360 - Play.Find("Player(Clone)").transform.eulerAngles.z;
            Play.Do("axis Horizontal 0", "axis Vertical 0", "wait 2");
            Assert.InRange(360 - Play.Find("Player(Clone)").transform.eulerAngles.z, 0, bank / 5);
        }

        [Fact]
        public void FiringSpendsRoundsThatRefillEachSecond() {
            Play.Run();
            Play.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
            // Colours are RGBA tuples at alpha 0.75: (1, 0, 0) red, (1, 1, 0) yellow and (0, 1, 0)
            // green.
            Assert.Contains("color=(1, 0, 0, 0.75)", Play.Show("Player(Clone)/Canvas/Aim"));
            Play.Do("key Jump", "wait 0.1");
            // One shot leaves 19 rounds in green, ten shots leave 10 in yellow, and fifteen leave
            // 5 in red. One round is back 1.05 s later, giving 6 in yellow.
            Assert.Contains("text=\"19\" color=(0, 1, 0, 0.75)", Play.Show("Player(Clone)/Canvas/BulletCount"));
            Assert.Contains("Bullets pool/Bullet0", Play.Show("Bullets pool"));
            for (int i = 0; i < 9; i++) Play.Do("key Jump", "wait 0.1");
            Assert.Contains("text=\"10\" color=(1, 1, 0, 0.75)", Play.Show("Player(Clone)/Canvas/BulletCount"));
            for (int i = 0; i < 5; i++) Play.Do("key Jump", "wait 0.1");
            Assert.Contains("text=\"5\" color=(1, 0, 0, 0.75)", Play.Show("Player(Clone)/Canvas/BulletCount"));
            Play.Wait(1.05f);
            Assert.Contains("text=\"6\" color=(1, 1, 0, 0.75)", Play.Show("Player(Clone)/Canvas/BulletCount"));
            // The shots must have hit something: Hits pool holds Explosion components, all more
            // than 20 units ahead of the player.
            var hits = Play.Find("Hits pool").GetComponentsInChildren<Explosion>();
            Assert.NotEmpty(hits);
            Assert.All(hits, h => Assert.True(h.transform.position.z > Play.Player.z + 20));
            var ob = Play.Next();
            // Lines up on the next obstacle and closes to 50 units. At 10 units a second the wait
            // is (distance - 50) / 10, so 120 ahead gives 7 s. The aim is yellow there and green
            // one second, 10 units, later.
            Play.Steer(ob.transform.position.x, ob.transform.position.y);
            Play.Wait((ob.transform.position.z - Play.Player.z - 50) / 10);
            Assert.Contains("color=(1, 1, 0, 0.75)", Play.Show("Player(Clone)/Canvas/Aim"));
            Play.Wait(1);
            Assert.Contains("color=(0, 1, 0, 0.75)", Play.Show("Player(Clone)/Canvas/Aim"));
        }

        [Fact]
        public void BulletsDestroyAnObstacleWithAPooledExplosion() {
            Play.Run();
            // Kill returns the destroyed obstacle. Its Points appear on the score in seven digits,
            // so 150 gives 0000150, and the pooled explosion's light is off within 0.3 s.
            var ob = Play.Kill();
            Assert.False(ob.gameObject.activeSelf);
            var blast = Play.Show("Explosions pool");
            Assert.Contains("Explosion0 ", blast);
            Assert.Contains("light=on", blast);
            Assert.True(Play.Find("Explosions pool/Explosion0").GetComponent<AudioSource>().isPlaying);
            Assert.Contains("Hits pool/Hit", Play.Show("Hits pool"));
            Assert.Contains(ob.Points.ToString("0000000"), Play.Show("UI/PlayMode/Score"));
            Play.Wait(0.3f);
            Assert.Contains("light=off", Play.Show("Explosions pool"));
        }

        [Fact]
        public void AnEnemyComesAfterIdleFramesAndShootsAtThePlayer() {
            Play.Run();
            // Holding one axis for 6.5 s with no other input must bring exactly one enemy.
            Play.Do("axis Vertical 1", "wait 6.5");
            Assert.Single(Play.Find("Enemies pool").GetComponentsInChildren<W1Enemy>());
            var seen = new Dictionary<W1Enemy, Vector3>();
            bool shot = false;
            // Polls every 0.05 s for up to 60 s, recording each enemy's first position (TryAdd
            // keeps the first). It stops at game over or once an anti-bullet moves toward falling
            // z, back at the player.
            for (int i = 0; i < 1200 && !W1World.IsGameOver && !shot; i++) {
                Play.Wait(0.05f);
                foreach (var e in Play.Find("Enemies pool").GetComponentsInChildren<W1Enemy>()) seen.TryAdd(e, e.transform.position);
                shot = Play.Find("AntiBullets pool").GetComponentsInChildren<Rigidbody>().Any(b => b.velocity.z < 0);
            }
            Assert.True(shot);
            // The shooter is taken as the enemy with the lowest z. Off is its distance from the
            // player's line in x and y, which half a second later must be more than 1 below where
            // it was first seen.
            var shooter = seen.Keys.OrderBy(e => e.transform.position.z).First();
            float Off(Vector3 p) => new Vector2(p.x - Play.Player.x, p.y - Play.Player.y).magnitude;
            Play.Wait(0.5f);
            Assert.True(Off(shooter.transform.position) < Off(seen[shooter]) - 1);
        }

        [Fact]
        public void GravityPullsBodiesAndTheTunnelPullsStraysBack() {
            Play.Start("Lab");
            // The object is built inactive because AddComponent wakes a component only on an
            // active object, so CacheSize and enabled are set before activation.
            var small = new GameObject("Small gravity");
            small.SetActive(false);
            var gravity = small.AddComponent<W1UniversalGravity>();
            gravity.CacheSize = 2;
            gravity.enabled = false;
            small.SetActive(true);
            Play.Wait(1);
            // Within a second the Ball's x must fall below 19, and its velocity must keep changing
            // over the next half second.
            Assert.True(Play.Pos("Ball").x < 19);
            var ball = Play.Find("Ball").GetComponent<Rigidbody>();
            var v = ball.velocity;
            Play.Wait(0.5f);
            Assert.NotEqual(v, ball.velocity);
            Play.Run();
            Play.Wait(0.5f);
            var rock = Play.Next();
            // A rock pushed out to x 9 must be back within -5 to 5 a second later.
            rock.transform.position = new Vector3(9, 0, rock.transform.position.z);
            Play.Wait(1);
            Assert.InRange(rock.transform.position.x, -5, 5);
        }

        [Fact]
        public void TargetsThatLeaveTheViewCountAsMissed() {
            Play.Run(d => d.Plays = 1);
            // After 14 s with one shot, the crash screen's missed count must not read 0.
            Play.Do("axis Vertical 1", "key Jump", "wait 14", "axis Vertical 0");
            Play.Crash();
            Assert.DoesNotContain("MissedValue (0.00, 0.00, 0.00) text=\"0\"", Play.Show("UI/GameOver"));
        }

        [Fact]
        public void GameOverShowsTheNewBestScoreThenTheStats() {
            // With Plays at 1, the only kill's Points become the best score, shown and saved.
            // After closing, the stats read 1 destroyed, 100% efficacy and a time from 00:00 to
            // 00:19.
            Play.Run(d => d.Plays = 1);
            var ob = Play.Kill();
            Play.Crash();
            var points = ob.Points.ToString("0000000");
            Assert.Contains("UI/BestScore/ScoreValue (0.00, 0.00, 0.00) text=\"" + points, Play.Show("UI/BestScore"));
            Assert.Equal(ob.Points, Play.Saved().BestScore);
            Play.Do("click CloseBestScore");
            var stats = Play.Show("UI/GameOver/Stats");
            Assert.Contains("DestroyedValue (0.00, 0.00, 0.00) text=\"1\"", stats);
            Assert.Contains("EfficacyValue (0.00, 0.00, 0.00) text=\"100%\"", stats);
            Assert.Matches("TimeValue .* text=\"00:[01][0-9]\"", stats);
            Assert.Contains("UI/Menu ", Play.Show("UI/Menu"));
        }

        [Fact]
        public void ContinueSpendsSavePointsAtARisingCost() {
            Play.Run();
            Play.Crash();
            // The first continue costs 1 and leaves 3 save points. The player and the play screen
            // come back, and the next crash asks 2.
            Assert.Contains("CostValue (0.00, 0.00, 0.00) text=\"1\"", Play.Show("UI/GameOver/SaveMeWindow"));
            Assert.Contains("fill=0.0", Play.Show("UI/GameOver/SaveMeWindow/Time"));
            Play.Do("click SavePlayer", "wait 0.5");
            Assert.Equal(3, Play.Saved().SavePoints);
            Assert.Contains("Player(Clone) ", Play.Show("Player(Clone)"));
            Assert.Contains("UI/PlayMode ", Play.Show("UI/PlayMode"));
            Play.Crash();
            Assert.Contains("CostValue (0.00, 0.00, 0.00) text=\"2\"", Play.Show("UI/GameOver/SaveMeWindow"));
        }

        [Fact]
        public void EscapeAndTheButtonsPauseAndResume() {
            Play.Run();
            // Escape pauses: z holds for a second, the menu shows and the play screen hides. The
            // 0.1 steer set just before is released during the pause.
            Play.Do("axis Horizontal 0.1", "key Escape", "wait 0.1", "axis Horizontal 0");
            var z = Play.Player.z;
            Play.Wait(1);
            Assert.Equal(z, Play.Player.z);
            Assert.Contains("UI/Menu ", Play.Show("UI/Menu"));
            Assert.Contains("is not active", Play.Show("UI/PlayMode"));
            Play.Do("key Escape", "wait 1");
            // After Escape resumes, one second covers more than 9 units and x stays within 0.1.
            Assert.True(Play.Player.z > z + 9);
            Assert.InRange(Play.Player.x, 0, 0.1f);
            Play.Do("click Pause", "wait 1");
            // Precision 0 rounds both sides to whole numbers, so the Pause button must have
            // stopped the player 10 units, one second, past the paused z.
            Assert.Equal(z + 10, Play.Player.z, 0);
            Play.Do("click PlayGame", "wait 1");
            Assert.True(Play.Player.z > z + 19);
        }

        [Fact]
        public void ANearMissSlowsTimeThenRestoresIt() {
            Play.Run();
            var ob = Play.Next().transform.position;
            // Aims 2.2 units off the obstacle's y toward the axis, so an obstacle at y 3 gives y
            // 0.8, to pass it close by.
            Play.Steer(ob.x, ob.y + (ob.y > 0 ? -2.2f : 2.2f));
            var scale = 1f;
            // Polls up to 200 times 0.05 s for Time.timeScale to leave 1. The slow-down must lie
            // between 0.3 and 0.5, pausing sets 0, and 3 s after resuming it is 1 again.
            for (int i = 0; i < 200 && scale == 1; i++) {
                Play.Wait(0.05f);
                scale = Time.timeScale;
            }
            Assert.InRange(scale, 0.3f, 0.5f);
            Play.Do("click Pause", "wait 1");
            Assert.Equal(0, Time.timeScale);
            Play.Do("click PlayGame", "wait 3");
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("text=\"Close call!\"", Play.Show("LandMarks pool"));
        }

        [Fact]
        public void CameraModesAreChosenSavedAndShakeOnExplosions() {
            Play.Run(d => { d.Plays = 1; d.Camera = 1; });
            var cam = Play.Find("Main Camera");
            // Camera mode 1 trails 8 units behind the player, while mode 2, OnBoard, sits 0.5
            // ahead, each within rounding to whole units.
            Assert.Equal(Play.Player.z - 8, cam.transform.position.z, 0);
            Play.Do("click Pause", "click Camera", "toggle UI/CameraSelect/Menu/OnBoard/Toggle");
            Assert.Equal(2, Play.Saved().Camera);
            Assert.Equal(0, Time.timeScale);
            Play.Do("wait 1.1", "click PlayGame", "wait 0.5");
            Assert.Equal(Play.Player.z + 0.5f, cam.transform.position.z, 0);
            Play.Do("click Pause", "click Camera", "toggle UI/CameraSelect/Menu/Follow/Toggle", "wait 1.1", "click PlayGame");
            Assert.Equal(1, Play.Saved().Camera);
            // A kill starts the camera's AnimatedDisplacement, and it stops within 0.5 s.
            Play.Kill();
            Assert.True(cam.GetComponent<AnimatedDisplacement>().enabled);
            Play.Wait(0.5f);
            Assert.False(cam.GetComponent<AnimatedDisplacement>().enabled);
        }

        [Fact]
        public void TouchDevicesChooseJoystickOrTiltAndSaveIt() {
            Play.Start(saved: d => { d.Plays = 1; d.Tutorial = true; }, touch: true);
            Assert.Contains("UI/Menu/Input ", Play.Show("UI/Menu"));
            // On a touch device the menu offers Input. Accelerometer closes the picker and saves
            // 1, Joystick saves 0, and the play screen shows TiltControl or DrivePad to match.
            Play.Do("click InputMenu", "toggle UI/InputSelect/Menu/Accelerometer/Toggle");
            Assert.Contains("is not active", Play.Show("UI/InputSelect"));
            Assert.Equal(1, Play.Saved().InputMode);
            Play.Do("click PlayGame", "wait 0.1");
            Assert.Contains("UI/PlayMode/TiltControl", Play.Show("UI/PlayMode"));
            Assert.DoesNotContain("DrivePad", Play.Show("UI/PlayMode"));
            Play.Do("click Pause", "click InputMenu", "toggle UI/InputSelect/Menu/Joystick/Toggle");
            Assert.Equal(0, Play.Saved().InputMode);
            Assert.True(Play.Find("UI/PlayMode/DrivePad").activeSelf);
        }

        [Fact]
        public void TheVolumeSliderSetsTheMixerAndIsSaved() {
            Play.Start();
            // The mixer takes -20.5 as given, while the record keeps a whole number, -20.
            Play.Do("slide UI/Menu/Volume/Slider -20.5");
            Assert.True(Play.World.Mixer.GetFloat("MasterVol", out var vol) && vol == -20.5f);
            Assert.Equal(-20, Play.Saved().SoundVolume);
        }

        [Fact]
        public void TheAchievementsScreenShowsTheSavedCounters() {
            // Each saved counter shows under its own label: Shooter 2 as Eraser, LevelUps 3 as
            // MasterPilot and Nerves 9 as Nerves.
            Play.Start(saved: d => { d.Shooter = 2; d.LevelUps = 3; d.Nerves = 9; });
            Play.Do("click Achievements");
            var screen = Play.Show("UI/Achievements");
            Assert.Contains("Eraser/Value (0.00, 0.00, 0.00) text=\"2\"", screen);
            Assert.Contains("MasterPilot/Value (0.00, 0.00, 0.00) text=\"3\"", screen);
            Assert.Contains("Nerves/Value (0.00, 0.00, 0.00) text=\"9\"", screen);
            Play.Do("click CloseAchievements");
            Assert.Contains("is not active", Play.Show("UI/Achievements"));
        }

        [Fact]
        public void TheCreditsScroll() {
            Play.Start();
            Play.Do("click Credits", "wait 2");
            Assert.Contains("anchors=(0.00, -0.60, 0.00)-(0.00, 0.40, 0.00)", Play.Show("UI/Credits"));
            Play.Do("wait 8.1");
            Assert.Contains("anchors=(0.00, -0.99, 0.00)", Play.Show("UI/Credits"));
            Play.Do("click CloseCredits");
            Assert.Contains("is not active", Play.Show("UI/Credits"));
        }

        [Fact]
        public void ExitSavesProgressAndEndsTheProgram() {
            // Exit ends the process, so it runs apart, and "show UI" after it must print nothing.
            // The saved line is a key, a tab and a Base64 value whose Int32 at byte 4 must be 1.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var output = Run(dir, "C.UTF-8", "click Exit\nwait 1\nshow UI\n");
            Assert.Equal("", output);
            var saved = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
            var bytes = Convert.FromBase64String(saved.Split('\t')[1].Trim());
            Assert.Equal(1, BitConverter.ToInt32(bytes, 4));
        }

        /// <summary>Runs the example as its own program in dir, with the given language.</summary>
        internal static string Run(string dir, string lang, string commands) {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " Game") {
                WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            start.Environment["LANG"] = lang;
            using var p = Process.Start(start);
            // Closing input after the commands gives the program end of input. Output is read to
            // its end before WaitForExit so a full pipe cannot stall the child, and a run longer
            // than 60 s fails.
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return output;
        }

        [Fact]
        public void SavedRecordsAreWrittenReadAndDeleted() {
            Play.Start();
            // Open and Close on d leave the values stored under Record, where another instance's
            // Open finds them. Write on one instance and Read on the other then pass a change
            // across.
            var d = new W1GlobalData { BestScore = 1234, MaxPlayTime = 99.5f, Tutorial = true, Mission20 = 7 };
            d.Open("Record");
            d.Close();
            var back = new W1GlobalData();
            back.Open("Record");
            Assert.Equal((1234, 99.5f, true, 7), (back.BestScore, back.MaxPlayTime, back.Tutorial, back.Mission20));
            back.BestScore = 5;
            back.Write();
            d.Read();
            Assert.Equal(5, d.BestScore);
            UniversalData.Delete("Record");
            Assert.False(PlayerPrefs.HasKey("Record"));
            var s = new MemoryStream();
            // A width of 8 takes 16 bytes, two per position, and ReadFix with the same width gives
            // back "pilot" without the three unused positions.
            UniversalRecord.WriteFix(new BinaryWriter(s), "pilot", 8);
            Assert.Equal(16, s.Length);
            s.Position = 0;
            Assert.Equal("pilot", UniversalRecord.ReadFix(new BinaryReader(s), 8));
        }

        [Fact]
        public void TextsFollowTheMachinesLanguage() {
            // In this process the text is English, while a second process with a Spanish LANG must
            // show the Spanish label and tutorial text.
            Play.Start();
            Assert.Contains("text=\"Volume\"", Play.Show("UI/Menu/Volume/Label"));
            var output = Run(Directory.CreateTempSubdirectory().FullName, "es_ES.UTF-8",
                "show UI/Menu/Volume/Label\nclick PlayGame\nwait 2.1\nshow LandMarks pool\n");
            Assert.Contains("text=\"Volumen\"", output);
            Assert.Contains("text=\"¡Atraviésalo!\"", output);
        }

        [Fact]
        public void ATapHidesTheSplash() {
            Play.Start();
            Assert.Contains("UI/Splash ", Play.Show("UI/Splash"));
            Play.Do("tap UI/Splash");
            Assert.Contains("is not active", Play.Show("UI/Splash"));
        }

        [Fact]
        public void TheIntroEndsWithTheWormholeOpen() {
            // By 5 s the camera is at z -42 to -40 with the ship hidden. By 15 s Earth has turned
            // to 305 to 306 degrees and the ship is at full scale, and the wormhole shows by 95 s.
            Play.Start("Intro");
            Play.Wait(5);
            Assert.InRange(Play.Pos("Main Camera").z, -42, -40);
            Assert.Contains("is not active", Play.Show("Ship"));
            Play.Wait(10);
            Assert.InRange(Play.Find("Earth").transform.eulerAngles.y, 305, 306);
            Assert.Equal(Vector3.one, Play.Find("Intro/Ship").transform.localScale);
            Assert.Contains("is not active", Play.Show("Wormhole"));
            Play.Wait(80);
            Assert.Contains("Wormhole ", Play.Show("Wormhole"));
        }

        [Fact]
        public void TheLabLaunchesBodiesIntoTheField() {
            // At 0.3 s Probe has risen past 1.5 and Ball has dropped below -1.2, and Probe's
            // Graviton switches on between 0.3 and 0.4 s.
            Play.Start("Lab");
            Play.Wait(0.3f);
            Assert.True(Play.Pos("Probe").y > 1.5f);
            Assert.True(Play.Pos("Ball").y < -1.2f);
            Assert.False(Play.Find("Probe").GetComponent<W1Graviton>().enabled);
            Play.Wait(0.1f);
            Assert.True(Play.Find("Probe").GetComponent<W1Graviton>().enabled);
        }

        [Fact]
        public void DecorSpinsAndFollows() {
            Play.Start("Lab");
            Play.Wait(1);
            // Precision 0 rounds both sides half to even, so 30.5 becomes 30 and any yaw from 29.5
            // to 30.5 passes, while 20.3 allows 19.5 to 20.5.
            Assert.Equal(30.5f, Play.Find("SpinFree").transform.eulerAngles.y, 0);
            Assert.Equal(20.3f, Play.Find("Planet").transform.eulerAngles.y, 0);
            var moon = Play.Pos("Moon");
            // The Moon must be 8 units from the origin to one decimal, with x above 2.5.
            Assert.Equal(8, moon.magnitude, 1);
            Assert.True(moon.x > 2.5f);
        }
    }
}
