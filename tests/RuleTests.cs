/*
 * Exercises the game's rules through a scripted harness: each test first resets a session with
 * Play.Start or Play.Run, which later calls rely on for Play.World and scene objects. Tests then
 * act through direct calls or scripted input commands given to Play.Do. They read results back
 * from objects, saved data, or the text dump from Play.Show. String assertions match that dump's
 * format of object path, position and quoted text.
 */
using System.Linq;
using UnityEngine;
using W1;
using Xunit;

namespace Tests {
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests {
        [Fact]
        public void RecordsPadCutAndFillMissingKeys() {
            // Fix pads short input with trailing spaces to the given width and cuts longer input,
            // so each result is exactly that long.
            Assert.Equal("ab   ", UniversalRecord.Fix("ab", 5));
            Assert.Equal("abc", UniversalRecord.Fix("abcdef", 3));
            // Null still yields a full-width field of spaces.
            Assert.Equal("  ", UniversalRecord.Fix(null, 2));
            Play.Start();
            // After Play.Start no key named Other exists, so Open has to create it from the
            // current field values.
            Assert.False(PlayerPrefs.HasKey("Other"));
            var d = new W1GlobalData { SavePoints = 9 };
            // Opening the missing key stores SavePoints of 9, which Read later restores over the
            // change to 1.
            d.Open("Other");
            Assert.True(PlayerPrefs.HasKey("Other"));
            d.SavePoints = 1;
            d.Read();
            Assert.Equal(9, d.SavePoints);
        }

        [Fact]
        public void TextsTurnDashesEmptyAndBackslashNIntoNewLines() {
            Play.Start();
            // Entry 2 reads back empty, entry 43 gets a real newline between its sentences, and
            // entry 26 keeps its trailing space.
            Assert.Equal("", Language.Text(2));
            Assert.Equal("Each shot uses a round.\nRounds refill once you stop firing for a second.", Language.Text(43));
            Assert.Equal("Level ", Language.Text(26));
        }

        [Fact]
        public void PoolsGiveNullWhenAllInUseAndPickOnlyAvailableOnes() {
            Play.Start();
            var hits = Play.World.Hits;
            // The Hit pool holds 30 objects; after 29 are taken, GetRandom must pick the one left,
            // Hit29, and then both calls return null.
            for (int i = 0; i < 29; i++) Assert.NotNull(hits.Get(Vector3.zero, Quaternion.identity));
            var last = hits.GetRandom();
            Assert.Equal("Hit29", last.name);
            Assert.Null(hits.GetRandom());
            Assert.Null(hits.Get(Vector3.zero, Quaternion.identity));
            // Clear frees every hit, so Get starts again at Hit0 and can parent it under the given
            // transform.
            hits.Clear();
            var world = Play.Find("World").transform;
            var first = hits.Get(Vector3.one, Quaternion.identity, true, world);
            Assert.Equal("Hit0", first.name);
            Assert.Same(world, first.transform.parent);
            // Sixteen random picks use up every free obstacle, each a Rock or BigRock, so the next
            // pick returns null.
            var names = Enumerable.Range(0, 16).Select(i => Play.World.Obstacles.GetRandom()).Select(o => o.name).ToList();
            Assert.All(names, n => Assert.Matches("^(Rock|BigRock)", n));
            Assert.Null(Play.World.Obstacles.GetRandom());
            // A pool with two prefabs of budget one hands them out in element order: Hit0, then
            // Rock0.
            var mixed = ScriptableObject.CreateInstance<PoolManager>();
            mixed.Element = new[] { new PoolElement { Prefab = Play.Find("Prefabs/Hit"), Budget = 1 },
                new PoolElement { Prefab = Play.Find("Prefabs/Rock"), Budget = 1 } };
            mixed.Build();
            Assert.Equal("Hit0", mixed.Get(Vector3.zero, Quaternion.identity).name);
            Assert.Equal("Rock0", mixed.Get(Vector3.zero, Quaternion.identity).name);
        }

        [Fact]
        public void DamageCountsOncePerAcceptanceUpToMaxDamage() {
            Play.Run(d => d.Plays = 1);
            Play.Wait(0.1f);
            var ob = Play.Next();
            ob.MaxDamage = 3;
            // Only hits after an AcceptDamage count, at most once per acceptance: this sequence
            // counts 2 of the 3 allowed, so the obstacle stays active.
            ob.TakeDamage();
            ob.AcceptDamage();
            ob.TakeDamage();
            ob.TakeDamage();
            ob.AcceptDamage();
            ob.TakeDamage();
            Assert.True(ob.gameObject.activeSelf);
            // With IsEnemy false an accepted hit adds nothing, leaving the count at 2.
            ob.IsEnemy = false;
            ob.AcceptDamage();
            ob.TakeDamage();
            Assert.True(ob.gameObject.activeSelf);
            ob.IsEnemy = true;
            // The third counted hit reaches MaxDamage, deactivates the obstacle and adds its
            // Points to the seven-digit score.
            ob.AcceptDamage();
            ob.TakeDamage();
            Assert.False(ob.gameObject.activeSelf);
            Assert.Contains(ob.Points.ToString("0000000"), Play.Show("UI/PlayMode/Score"));
        }

        [Fact]
        public void StatsAvoidZeroDivisionsAndShowOnePanel() {
            Play.Start();
            // With all counts zero both percentages show 0% rather than dividing by zero, and
            // 125.9 seconds shows as 02:05.
            W1UI.UpdateStats(50, 40, false, 0, 0, 0, 0, 0, 0, 1, 3, 125.9f, true);
            var stats = Play.Show("UI/GameOver");
            Assert.Contains("EfficacyValue (0.00, 0.00, 0.00) text=\"0%\"", stats);
            Assert.Contains("EfficiencyValue (0.00, 0.00, 0.00) text=\"0%\"", stats);
            Assert.Contains("TimeValue (0.00, 0.00, 0.00) text=\"02:05\"", stats);
            Assert.Contains("NewAchievement", stats);
            Assert.DoesNotContain("SaveMeWindow", stats);
            // This call first shows only the SaveMeWindow with cost 2; after the 2.6 second wait
            // the stats panel replaces it.
            W1UI.UpdateStats(50, 40, false, 0, 3, 1, 9, 7, 2, 2, 3, 0, false);
            stats = Play.Show("UI/GameOver");
            Assert.Contains("SaveMeWindow/CostValue (0.00, 0.00, 0.00) text=\"2\"", stats);
            Assert.DoesNotContain("Stats", stats);
            Play.Wait(2.6f);
            stats = Play.Show("UI/GameOver");
            Assert.Contains("EfficacyValue (0.00, 0.00, 0.00) text=\"75%\"", stats);
            Assert.Contains("EfficiencyValue (0.00, 0.00, 0.00) text=\"77%\"", stats);
            Assert.DoesNotContain("SaveMeWindow", stats);
            // The score 60 goes to BestScore padded to 0000060, while the stats stay hidden.
            W1UI.UpdateStats(60, 60, true, 0, 3, 1, 9, 7, 2, 2, 3, 0, false);
            Assert.Contains("text=\"0000060\"", Play.Show("UI/BestScore"));
            Assert.DoesNotContain("Stats", Play.Show("UI/GameOver"));
        }

        [Fact]
        public void HighLevelsAreCappedInSizeAndSpacing() {
            // At level 200 every obstacle has scale 0.5 and neighbours sit 16 units apart.
            Play.Run(d => { d.Plays = 1; d.GameLevel = 200; });
            var obstacles = Play.Find("Obstacles pool").GetComponentsInChildren<W1Obstacle>().OrderBy(o => o.transform.position.z).ToList();
            Assert.All(obstacles, o => Assert.Equal(0.5f, o.transform.localScale.x));
            Assert.Equal(16, obstacles[1].transform.position.z - obstacles[0].transform.position.z);
            var rock = obstacles.First(o => o.name.StartsWith("Rock"));
            // After this call the rock's W1Graviton reports a Mass of 2.
            rock.Place(500, 2, 0, 1);
            Assert.Equal(2, rock.GetComponent<W1Graviton>().Mass);
            Assert.Contains("text=\"0m\\nLevel 200\"", Play.Show("LandMarks pool"));
        }

        [Fact]
        public void CombosAddABonusUntilAMissAndCountAchievements() {
            Play.Run(d => d.Plays = 1);
            Play.Wait(0.1f);
            // Seven chained explosions worth 20 each reach 350, above 7 × 20, because of the combo
            // bonus.
            for (int i = 0; i < 7; i++) W1World.Explode(new Vector3(0, 50, 500), 0.1f, 20, 1, 7);
            Assert.Contains("text=\"0000350\"", Play.Show("UI/PlayMode/Score"));
            Assert.Contains("text=\"+20\\n+60\"", Play.Show("LandMarks pool"));
            // The miss ends the combo, so the next explosion adds only its 20, giving 370.
            W1World.ObstacleMissed();
            W1World.Explode(new Vector3(0, 50, 500), 0.1f, 20, 1, 4);
            Assert.Contains("text=\"0000370\"", Play.Show("UI/PlayMode/Score"));
            // GameOver saves the run with Destroyer 1 and a longest chain of 7.
            Play.World.GameOver();
            var saved = Play.Saved();
            Assert.Equal((1, 7), (saved.Destroyer, saved.MaxConsecutiveKills));
        }

        [Fact]
        public void TheLevelRisesWithKillsAfterLongEnough() {
            Play.Run(d => d.Plays = 1);
            // Holding Vertical and jumping every 4 seconds keeps the player alive for 64 seconds
            // before any kill.
            Play.Do("axis Vertical 1");
            for (int i = 0; i < 16; i++) Play.Do("key Jump", "wait 4");
            Assert.False(W1World.IsGameOver);
            // Ten kills leave the level at 0; the eleventh raises it to 1 and puts Level 1 on a
            // landmark.
            for (int i = 0; i < 10; i++) W1World.Explode(Play.Player - Vector3.forward * 40, 0.1f, 20, 1, 0);
            Assert.Equal(0, W1World.GameLevel);
            W1World.Explode(Play.Player - Vector3.forward * 40, 0.1f, 20, 1, 0);
            Assert.Equal(1, W1World.GameLevel);
            Assert.Contains("text=\"Level 1\"", Play.Show("LandMarks pool"));
        }

        [Fact]
        public void TheStickReturnsAndTiltIsCalibratedAtTheStart() {
            Play.Run(d => d.Plays = 1, touch: true);
            // The drag toward x 400 leaves the stick at 260, and while it is held the player moves
            // to x of about 5.
            Play.Do("drag UI/PlayMode/DrivePad/DriveStick 400 160", "wait 0.6");
            Assert.Equal(new Vector3(260, 160, 0), Play.Pos("UI/PlayMode/DrivePad/DriveStick"));
            Assert.Equal(5, Play.Player.x, 1);
            // On release the stick eases back: 210 after 0.02 seconds, 160 after 0.2 more, and the
            // player then stops moving.
            Play.Do("release UI/PlayMode/DrivePad/DriveStick", "wait 0.02");
            Assert.Equal(210, Play.Pos("UI/PlayMode/DrivePad/DriveStick").x);
            Play.Do("wait 0.2");
            Assert.Equal(160, Play.Pos("UI/PlayMode/DrivePad/DriveStick").x);
            var x = Play.Player.x;
            Play.Wait(0.5f);
            Assert.Equal(x, Play.Player.x);
            // The second run starts with acceleration at zero, so the later tilt moves the player
            // up. The third run starts without that reset, and the player stays near y 0, so the
            // tilt present at start counts as neutral.
            Input.acceleration = Vector3.zero;
            Play.Run(d => { d.Plays = 1; d.InputMode = 1; }, touch: true);
            Play.Do("tilt 0 0.4 0", "wait 0.5");
            Assert.True(Play.Player.y > 1);
            Play.Run(d => { d.Plays = 1; d.InputMode = 1; }, touch: true);
            Play.Do("wait 0.5");
            Assert.Equal(0, Play.Player.y, 1);
        }

        [Fact]
        public void TheFireButtonFiresOnce() {
            Play.Run(d => d.Plays = 1, touch: true);
            // One click leaves 19 in the bullet count over half a second, so the button fires a
            // single shot.
            Play.Do("click AlternativeFire", "wait 0.5");
            Assert.Contains("text=\"19\"", Play.Show("Player(Clone)/Canvas/BulletCount"));
        }
    }
}
