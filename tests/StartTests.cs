/*
 * Checks the menu stack after loading: one step leaves the main menu over the title screen, and
 * after the menu is popped, another step puts it back on top.
 */
using ExplodingSlimePainter;
using IxsaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so their steps do not interleave.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        private readonly TestGame Game;

        public StartTests(GameFixture fixture)
        {
            Game = fixture.Game;
        }

        [Fact]
        public void LoadingEndsOnTheTitleWithTheMainMenuOverIt()
        {
            Game.Step();
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());
            GameModeManager.PopMenu();
            Assert.Same(Globals.TitleScreen, GameModeManager.TopMenu());
            Game.Step();
            Assert.Same(GameplayScreen.MainMenu, GameModeManager.TopMenu());
        }
    }
}
