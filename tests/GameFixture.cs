/*
 * Builds one game shared by every test in the "Game" collection and drives it by hand instead of
 * through a window loop. TestGame keeps a running total of time and passes a GameTime to Update,
 * and to Draw unless told not to. It sets the keyboard by invoking Keyboard's non-public static
 * SetKeys through reflection. GameFixture deletes scores.txt, builds the game, runs one frame,
 * marks the platform active and then runs half a second. Because xUnit gives all those classes
 * this one fixture, every test also shares the game's static state and its screen stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ExplodingSlimePainter;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game as Program.Main makes it, stepped frame by frame with a keyboard the tests set.
    /// </summary>
    public class TestGame : ExplodingSlimePainter.ExplodingSlimePainter
    {
        /// <summary>
        /// Each Step adds its elapsed span here, so total game time keeps growing across all the
        /// tests that share this game.
        /// </summary>
        public TimeSpan Total = TimeSpan.Zero;

        /// <summary>
        /// Looked up once and reused; each SetKeysDown call passes it a whole new list of held
        /// keys.
        /// </summary>
        private static readonly MethodInfo SetKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Advances one frame, 1/60 s by default; with draw false only Update runs, so long runs
        /// can skip rendering.
        /// </summary>
        public void Step(double seconds = 1.0 / 60, bool draw = true)
        {
            TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
            Total += elapsed;
            // For example, three default steps from zero give a total of 0.05 s with an elapsed
            // time of about 0.0167 s.
            GameTime time = new GameTime(Total, elapsed);
            Update(time);
            if (draw)
            {
                Draw(time);
            }
        }

        public void Run(double seconds, double step = 1.0 / 60, bool draw = true)
        {
            // The frame count is rounded, so Run(0.5) at 1/60 makes 30 steps and Run(0.9) makes
            // 54; a span shorter than half a step runs no frame.
            for (int frame = (int)Math.Round(seconds / step); frame > 0; frame--)
            {
                Step(step, draw);
            }
        }

        public void SetKeysDown(params Keys[] keys)
        {
            // The list replaces the keys held before, so a call with no keys releases them all.
            SetKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        /// <summary>Holds the keys for a frame, then lets go for a frame.</summary>
        public void Press(params Keys[] keys)
        {
            SetKeysDown(keys);
            Step();
            // The release frame lets input see the key go up, so the next press of the same key
            // counts as new.
            SetKeysDown();
            Step();
        }

        /// <summary>Back to the title with the main menu over it, on its first item, no key down.</summary>
        public void ToMainMenu()
        {
            // Clears a quit request an earlier test may have left and releases every key before
            // returning to the title.
            SharedGlobals.GameQuitRequested = false;
            SetKeysDown();
            GameModeManager.PopToMenu(Globals.TitleScreen);
            // Menu tests count their Down presses from this index.
            GameplayScreen.MainMenu.Menu.MenuItemIndex = 0;
            Step();
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());
        }
    }

    public class GameFixture : IDisposable
    {
        public TestGame Game;

        public GameFixture()
        {
            File.Delete("scores.txt");
            Game = new TestGame();
            Game.RunOneFrame();
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, true);
            Game.Run(0.5);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
