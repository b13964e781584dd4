/*
 * Tests the game's rules one part at a time: painting and holding objects in ScoreManager, pairing
 * by category in Collision, WorldManager's deferred lists and world bounds, movement against the
 * collision map, slime spawning and the edges of key presses in InputManager. Probe is a
 * BaseEntity whose category and harmlessness a test sets, and it records every entity it is told
 * it collided with. Burst builds a Slimesplosion at a point with a radius and a colour index and
 * hands it straight to a ScoreManager. That lets painting be tested without a round running.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExplodingSlimePainter;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An entity whose category, harmlessness and collisions a test sets and reads.
    /// </summary>
    public class Probe : BaseEntity
    {
        public Collision.CollisionCategories Category;
        public bool IsHarmless;
        public List<BaseEntity> Hits = new List<BaseEntity>();

        /// <summary>
        /// isColliding sets the base class's colliding flag; the idle avatar test creates a probe
        /// with it cleared.
        /// </summary>
        public Probe(Collision.CollisionCategories category, bool isColliding = true) : base(false)
        {
            Category = category;
            colliding = isColliding;
        }

        public override Collision.CollisionCategories CollisionCategories
        {
            get { return Category; }
        }

        public override bool Harmless
        {
            get { return IsHarmless; }
        }

        /// <summary>
        /// Hits are appended in the order Collision reports them, and the tests compare that order
        /// exactly.
        /// </summary>
        public override void OnCollide(BaseEntity e)
        {
            Hits.Add(e);
        }
    }

    [Collection("Game")]
    public class RulesTests
    {
        private readonly TestGame Game;

        public RulesTests(GameFixture fixture)
        {
            Game = fixture.Game;
        }

        private static void Burst(ScoreManager scores, float x, float y, float radius, int colour)
        {
            Slimesplosion burst = new Slimesplosion();
            burst.Init(x, y, Color.White, colour, 0.1f, 0, radius);
            scores.ScoreExplosion(burst);
        }

        [Fact]
        public void ScoreManager_PaintsObjectCellsOnlyAndHoldsThemPastTheThresholdWithTiesToTheLowerColour()
        {
            ScoreManager scores = new ScoreManager();
            ScoreManager.ObjectRecord rock = scores.ObjectIDToBucketMap[32];
            // Rock1 covers nine cells of the score grid.
            Assert.Equal(9, rock.BucketList.Count);

            // Rock1's cells are centred on x 210, 230, 250 and y 130, 150, 170; four of nine hold it.
            Burst(scores, 100, 400, 60, 0);
            ScoreManager.ScoreBucket[,] buckets = (ScoreManager.ScoreBucket[,])typeof(ScoreManager).GetField("Buckets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scores);
            // The grid is private and is read by reflection; cell [3, 18] still reads -2 after the
            // burst.
            Assert.Equal(-2, buckets[3, 18].ColorType);
            foreach (Vector2 cell in new[] { new Vector2(210, 130), new Vector2(230, 130), new Vector2(250, 130) })
            {
                // Each radius-12 burst paints one cell, so colour 2 holds three of the rock's nine
                // cells, one short of four.
                Burst(scores, cell.X, cell.Y, 12, 2);
            }
            // Three cells leave the rock at -1, the same value Reset gives, and colour 2 holds no
            // points.
            Assert.Equal(-1, rock.QuorumColorIndex);
            Assert.Equal(0, scores.GetHeldScoreAmount(2));
            // The fourth cell reaches the threshold: colour 2 now holds the rock, worth 1000.
            Burst(scores, 210, 150, 12, 2);
            Assert.Equal(2, rock.QuorumColorIndex);
            Assert.Equal(1000, scores.GetHeldScoreAmount(2));

            foreach (Vector2 cell in new[] { new Vector2(230, 150), new Vector2(250, 150), new Vector2(210, 170), new Vector2(230, 170) })
            {
                Burst(scores, cell.X, cell.Y, 12, 1);
            }
            // Colour 1 paints four new cells, so both colours have four; the tie goes to colour 1,
            // the lower index, even though colour 2 held the rock first.
            Assert.Equal(1, rock.QuorumColorIndex);
            Burst(scores, 250, 170, 12, 2);
            // The ninth cell gives colour 2 five cells against four, and it takes the rock back.
            Assert.Equal(2, rock.QuorumColorIndex);

            // After Reset the rock's quorum is -1 again.
            scores.Reset();
            Assert.Equal(-1, scores.ObjectIDToBucketMap[32].QuorumColorIndex);
        }

        [Fact]
        public void Collision_PairsCategoriesButNeverTheSameOneAndSparesIdleAvatarsFromHarm()
        {
            Collision collision = new Collision();
            Probe primary = new Probe(Collision.CollisionCategories.ePrimaryEntity);
            Probe other = new Probe(Collision.CollisionCategories.ePrimaryEntity);
            Probe secondary = new Probe(Collision.CollisionCategories.eSecondaryEntity);
            Probe particle = new Probe(Collision.CollisionCategories.eParticleEntity);
            Probe avatar = new Probe(Collision.CollisionCategories.eAvatarEntity);
            Probe never = new Probe(Collision.CollisionCategories.eNeverCollides);
            Probe far = new Probe(Collision.CollisionCategories.eSecondaryEntity);
            // 500 units away from the others, which all keep the default position, so it touches
            // none of them.
            far.Position = new Vector2(500, 0);
            foreach (Probe probe in new[] { primary, other, secondary, particle, avatar, never, far })
            {
                collision.RegisterEntity(probe);
            }
            collision.Update(new GameTime());
            // Primary meets secondary, particle and avatar but not the other primary, so a
            // category does not collide with itself.
            Assert.Equal(new BaseEntity[] { secondary, particle, avatar }, primary.Hits);
            // Secondary meets both primaries and the avatar but not the particle.
            Assert.Equal(new BaseEntity[] { primary, other, avatar }, secondary.Hits);
            // Avatar meets every other category except eNeverCollides.
            Assert.Equal(new BaseEntity[] { primary, other, secondary, particle }, avatar.Hits);
            Assert.Empty(never.Hits);
            Assert.Empty(far.Hits);

            // An avatar with its colliding flag cleared that is still allowed to collide with
            // harmless entities.
            Probe idle = new Probe(Collision.CollisionCategories.eAvatarEntity, false) { CollidesWithHarmless = true };
            Probe harmless = new Probe(Collision.CollisionCategories.ePrimaryEntity) { IsHarmless = true };
            Probe harmful = new Probe(Collision.CollisionCategories.ePrimaryEntity);
            Probe spark = new Probe(Collision.CollisionCategories.eParticleEntity);
            collision = new Collision();
            foreach (Probe probe in new[] { idle, harmless, harmful, spark })
            {
                collision.RegisterEntity(probe);
            }
            // Removed before the update, so harmful takes part in no pair.
            collision.UnregisterEntity(harmful);
            collision.Update(new GameTime());
            // The idle avatar is hit only by the harmless probe, not by the particle or by the
            // removed harmful probe.
            Assert.Equal(new BaseEntity[] { harmless }, idle.Hits);
            Assert.Empty(harmful.Hits);
        }

        [Fact]
        public void WorldManager_LoadsTheLevelDefersAddsAndRemovalsAndKeepsEntitiesInside()
        {
            // Reset loads the level, which gives a world 1280 by 720.
            WorldManager.Reset();
            Assert.Equal(1280, WorldManager.WorldWidth);
            Assert.Equal(720, WorldManager.WorldHeight);

            Probe added = new Probe(Collision.CollisionCategories.eSecondaryEntity) { Position = new Vector2(-50, 800) };
            WorldManager.RegisterNewEntityDeferred(added);
            // A deferred add is not listed until the next Update.
            Assert.Empty(WorldManager.GetAllEntitiesOfType<Probe>());
            WorldManager.Update(new GameTime());
            Assert.Same(added, WorldManager.GetAllEntitiesOfType<Probe>().Single());
            // The probe was outside the world at -50,800 and is pulled in to 10,710, ten units
            // inside the left and bottom edges.
            Assert.Equal(new Vector2(10, 710), added.Position);

            // Unregistering is deferred as well: the probe can still be found until the next
            // Update.
            WorldManager.UnregisterEntity(added);
            Assert.Single(WorldManager.GetEntitiesNear<Probe>(new Vector2(10, 720), 10.5f));
            // The probe is exactly 10 units from 10,720, so a radius of 10.5 finds it and a radius
            // of 10 does not; the distance must be strictly less than the radius.
            Assert.Empty(WorldManager.GetEntitiesNear<Probe>(new Vector2(10, 720), 10f));
            WorldManager.Update(new GameTime());
            Assert.Empty(WorldManager.GetAllEntitiesOfType<Probe>());
        }

        [Fact]
        public void Movement_CoversExactlyItsSpeedAndStopsAtSolidGroundUnlessItStartedInside()
        {
            GameTime frame = new GameTime(new System.TimeSpan(0), System.TimeSpan.FromSeconds(1.0 / 60));
            Probe walker = new Probe(Collision.CollisionCategories.eSecondaryEntity) { Position = new Vector2(600, 360), Velocity = new Vector2(200, 0) };
            // 60 frames at 200 units a second move exactly 200, from 600 to 800.
            for (int i = 0; i < 60; i++)
            {
                walker.Tick(frame);
            }
            Assert.Equal(800, walker.Position.X, 0.01);

            // Rock1 spans x 200..260 at y 150.
            walker.Position = new Vector2(180, 150);
            // 6000 units a second is 100 units in a 1/60 s frame, enough to cross the rock in one
            // tick.
            walker.Velocity = new Vector2(6000, 0);
            walker.Tick(frame);
            // The probe stops at 199, one unit short of x 200, where walking is not allowed.
            Assert.Equal(199, walker.Position.X, 0.01);
            Assert.False(Globals.CanWalkAtLocation(200, 150));

            walker.Position = new Vector2(230, 150);
            walker.Tick(frame);
            // Starting inside the rock, the probe covers the full 100 units, from 230 to 330.
            Assert.Equal(330, walker.Position.X, 0.01);

            SimpleSlime slime = RoundTests.MakeSlime(0, new Vector2(150, 130));
            slime.Velocity = new Vector2(6000, 0);
            slime.Tick(frame);
            // Sent into the rock unkicked, the slime stays colliding; marked as kicked, the same
            // push leaves it not colliding.
            Assert.True(slime.Colliding);
            slime.wasKicked = true;
            slime.Velocity = new Vector2(6000, 0);
            slime.Tick(frame);
            Assert.False(slime.Colliding);
        }

        [Fact]
        public void Spawning_TheSlimeCountStartsAfreshEachRoundAndAFailedSpawnLeavesIt()
        {
            // A leftover count of 30, as an earlier round might leave.
            WorldManager.CurrentAliveSlimes = 30;
            Game.ToMainMenu();
            Game.SetKeysDown(Keys.Enter);
            Game.Step();
            Game.SetKeysDown();
            // Enter on the first item starts a round, and the count starts again at 12.
            Assert.Equal(12, WorldManager.CurrentAliveSlimes);

            bool[] map = Globals.CollisionMap;
            // With every collision-map entry set to true, the F2 spawn fails and must leave the
            // count unchanged.
            Globals.CollisionMap = Enumerable.Repeat(true, map.Length).ToArray();
            // The cooldown stops timed spawning, so only the F2 presses can change the count.
            Globals.GameplayScreen.EnemySpawnCooldownTimer = 1000;
            Game.Press(Keys.F2);
            // The map is restored before the second F2, which then adds one slime.
            Globals.CollisionMap = map;
            Assert.Equal(12, WorldManager.CurrentAliveSlimes);
            Game.Press(Keys.F2);
            Assert.Equal(13, WorldManager.CurrentAliveSlimes);
        }

        [Fact]
        public void InputManager_CountsANewPressOnceWhileTheKeyStaysDown()
        {
            InputManager input = SharedGlobals.IM;
            Game.SetKeysDown();
            // An update with nothing down comes first, so Enter on the next update counts as a new
            // press.
            input.Update();
            Game.SetKeysDown(Keys.Enter);
            input.Update();
            Assert.True(input.IsNewKeyPress(Keys.Enter));
            Assert.True(input.IsMenuSelect(null));
            // A third update with Enter still down: the key is held but is no longer a menu
            // select.
            input.Update();
            Assert.True(input.IsKeyDown(Keys.Enter, PlayerIndex.One));
            Assert.False(input.IsMenuSelect());
            Game.SetKeysDown(Keys.Escape, Keys.Up);
            input.Update();
            // With Escape and Up held together, cancel and up are both reported and none of the
            // other menu actions are.
            Assert.True(input.IsMenuCancel(SharedGlobals.ActivePlayerIndex));
            Assert.True(input.IsMenuUp());
            Assert.False(input.IsMenuDown() || input.IsMenuLeft() || input.IsMenuRight() || input.IsMenuSelect());
            Game.SetKeysDown();
            input.Update();
            // Once every key is released, Escape no longer reads as down.
            Assert.False(input.IsKeyDown(Keys.Escape));
        }
    }
}
