/*
 * Drives the title's main menu with key presses and checks where each item leads. Open returns to
 * the menu, presses Down the given number of times and then Enter. It returns the screen left on
 * top and fails if the main menu is still there. The tests rely on the menu's order: items 2, 3
 * and 4 open instructions, high scores and credits, and item 5 quits.
 */
using System;
using System.IO;
using System.Threading;
using ExplodingSlimePainter;
using IxsaTix;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        private readonly TestGame Game;

        public MenuTests(GameFixture fixture)
        {
            Game = fixture.Game;
        }

        private GameMode Open(int menuItem)
        {
            Game.ToMainMenu();
            for (int i = 0; i < menuItem; i++)
            {
                Game.Press(Keys.Down);
            }
            Game.Press(Keys.Enter);
            GameMode screen = GameModeManager.TopMenu();
            Assert.NotSame(GameplayScreen.MainMenu, screen);
            return screen;
        }

        [Fact]
        public void HowToPlayHighScoresAndCreditsOpenFromTheMenuAndCloseBackToIt()
        {
            Assert.IsType<InstructionsScreen>(Open(2));
            Game.Press(Keys.Escape);
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());

            Assert.Same(Globals.HighScoreDisplayScreen, Open(3));
            // LockoutTimer is run as a number of seconds before Enter is pressed on the high-score
            // screen.
            Game.Run(Globals.HighScoreDisplayScreen.LockoutTimer);
            Game.Press(Keys.Enter);
            // One more frame after the press is needed before the main menu is back on top.
            Game.Step();
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());

            Assert.IsType<CreditsScreen>(Open(4));
            Game.Press(Keys.Escape);
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());
        }

        [Fact]
        public void EnterOnTheCreditsHandsTheLinkToTheDesktopsOpener()
        {
            // A temporary folder with a script named xdg-open; the script writes its first
            // argument to a file named after itself with ".args" added.
            string folder = Directory.CreateTempSubdirectory().FullName;
            string opener = Path.Combine(folder, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"$0.args\"\n");
            // The script needs execute permission before the shell can run it; SetUnixFileMode
            // works only on Unix-like systems.
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            // Placing the folder first on PATH finds this script before any system opener; PATH is
            // restored in finally because other tests share the process.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                Open(4);
                Game.Press(Keys.Enter);
                // Enter on the credits closes them back to the menu and starts the opener.
                Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());
                // The opener runs as a separate process, so the file is checked up to 50 times,
                // 100 ms apart, five seconds in all.
                for (int i = 0; i < 50 && !File.Exists(opener + ".args"); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal("http://www.trianglegamejam.com/", File.ReadAllText(opener + ".args").Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void QuitGameAndEscapeOnTheMenuEndTheProgram()
        {
            Game.ToMainMenu();
            // Six Downs from index 0 stop at 5, the last item, so Down does not wrap on this menu.
            for (int i = 0; i < 6; i++)
            {
                Game.Press(Keys.Down);
            }
            Assert.Equal(5, GameplayScreen.MainMenu.Menu.MenuItemIndex);
            Game.Press(Keys.Enter);
            Assert.True(SharedGlobals.GameQuitRequested);
            Game.ToMainMenu();
            // Escape on the main menu also sets the quit request.
            Game.Press(Keys.Escape);
            Assert.True(SharedGlobals.GameQuitRequested);
            // Cleared so the request does not carry over into other tests on the shared game.
            SharedGlobals.GameQuitRequested = false;
        }
    }
}
