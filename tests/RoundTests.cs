/*
 * Plays short rounds on the shared game with fixed randomness and an empty field. StartRound
 * reseeds WorldManager.Rnd and starts the round from the chosen menu item. It then sets a large
 * spawn cooldown and unregisters every SimpleSlime, so only the slimes a test creates take part.
 * MakeSlime keeps creating slimes until one has the wanted colour, unregistering each one it
 * rejects. The tests run frames until the round's clock runs out, then check the high-score screen
 * and the table.
 */
using System;
using System.Linq;
using ExplodingSlimePainter;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class RoundTests
    {
        private readonly TestGame Game;

        public RoundTests(GameFixture fixture)
        {
            Game = fixture.Game;
        }

        /// <summary>
        /// Starts a round from the main menu item and clears the field of its opening slimes.
        /// </summary>
        private GameplayScreen StartRound(int menuItem)
        {
            Game.ToMainMenu();
            // The seed is set before the round starts, so the round's random choices are the same
            // on every run.
            WorldManager.Rnd = new Random(7);
            for (int i = 0; i < menuItem; i++)
            {
                Game.Press(Keys.Down);
            }
            Game.Press(Keys.Enter);
            GameplayScreen screen = Globals.GameplayScreen;
            Assert.Same(screen, GameModeManager.TopMenu());
            // A cooldown of 1000 stops new slimes from spawning while the test runs.
            screen.EnemySpawnCooldownTimer = 1000;
            foreach (SimpleSlime slime in WorldManager.GetAllEntitiesOfType<SimpleSlime>())
            {
                WorldManager.UnregisterEntity(slime);
            }
            // Unregistering takes effect only on a world update, so this frame removes the opening
            // slimes before the test places its own.
            Game.Step();
            return screen;
        }

        /// <summary>
        /// A slime of the given colour standing still at the position.
        /// </summary>
        internal static SimpleSlime MakeSlime(int colorIndex, Vector2 position)
        {
            SimpleSlime slime = new SimpleSlime();
            // A new slime gets its colour when it is created, so each one with the wrong colour is
            // unregistered and another is made.
            while (slime.MyColor != Globals.SlimeColors[colorIndex])
            {
                WorldManager.UnregisterEntity(slime);
                slime = new SimpleSlime();
            }
            slime.Position = position;
            slime.z = 0;
            return slime;
        }

        [Fact]
        public void OnePlayerRound_KickedSlimePaintsARockThatEarnsPointsUntilTheTableShowsTheScore()
        {
            GameplayScreen screen = StartRound(0);
            // In a one-player round there is no second knight.
            Assert.Null(screen.Knight2);
            PlayerCharacterEntity knight = screen.Knight1;
            // Facing right, 60 units left of Rock1 (x 200..260, y 120..180).
            knight.Position = new Vector2(100, 146);
            // A slime in the knight's own colour, placed between the knight and the rock.
            MakeSlime(knight.slimeControlIndex, new Vector2(180, 130));
            Game.Step();
            // Right Control is the one-player key used here; one second later the rock's quorum is
            // the knight's colour.
            Game.Press(Keys.RightControl);
            Game.Run(1.0);

            // Object ID 32 is Rock1's record, the same rock RulesTests paints cell by cell.
            ScoreManager.ObjectRecord rock = Globals.ScoreMgr.ObjectIDToBucketMap[32];
            Assert.Equal(knight.slimeControlIndex, rock.QuorumColorIndex);
            float before = knight.PlayerScore;
            // Four seconds at 30 frames a second, without drawing, add exactly 1000 to the score
            // while the knight's colour holds the rock.
            Game.Run(4.0, 1.0 / 30, false);
            Assert.Equal(before + 1000, knight.PlayerScore);

            // Running half a second past the remaining round time ends the round on the high-score
            // screen.
            Game.Run(WorldManager.TimeRemaining + 0.5, 1.0 / 30, false);
            Assert.Same(Globals.HighScoreDisplayScreen, GameModeManager.TopMenu());
            int rank = HighScoreSystem.HighScoreJustScoredIndex;
            // The index of the score just entered points at the knight's score cut to a whole
            // number.
            Assert.Equal((int)knight.PlayerScore, HighScoreSystem.HighScores[rank]);
            Game.Step();
        }

        [Fact]
        public void TwoPlayerRound_SecondKnightAnswersItsOwnKeysAndTheHigherScoreIsKept()
        {
            GameplayScreen screen = StartRound(1);
            PlayerCharacterEntity first = screen.Knight1;
            PlayerCharacterEntity second = screen.Knight2;
            Vector2 firstStart = first.Position;
            Vector2 secondStart = second.Position;
            // Only the second knight answers D: in 0.5 s it moves 100 units right, 200 units a
            // second, and the first knight does not move.
            Game.SetKeysDown(Keys.D);
            Game.Run(0.5);
            Game.SetKeysDown();
            Assert.Equal(firstStart, first.Position);
            Assert.Equal(secondStart.X + 100, second.Position.X, 0.01);

            // Space makes only the second knight charge.
            Game.SetKeysDown(Keys.Space);
            Game.Step();
            Assert.True(second.Charging);
            Assert.False(first.Charging);
            Game.SetKeysDown();
            Game.Step();
            Assert.False(first.IsInvulnerableTo(second));

            // Both scores are far above the defaults; setting the clock to 0.01 s ends the round
            // on the next frame.
            first.PlayerScore = 5000000;
            second.PlayerScore = 9000000;
            WorldManager.TimeRemaining = 0.01f;
            Game.Step();
            Assert.Same(Globals.HighScoreDisplayScreen, GameModeManager.TopMenu());
            // The score at the index just entered is the higher one, 9000000.
            Assert.Equal(9000000, HighScoreSystem.HighScores[HighScoreSystem.HighScoreJustScoredIndex]);
        }
    }
}
