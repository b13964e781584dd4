/*
 * Sets up the game on top of SharedGameBase. Background loading creates the gameplay screen, the
 * sprite batch, and the sprites, sounds and user interface held in Globals. When loading finishes,
 * it builds the title and high score screens and pushes the title menu. Picking a mode on the
 * title screen pushes the gameplay main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using IxsaTix;

namespace ExplodingSlimePainter
{
    public class ExplodingSlimePainter : SharedGameBase
    {
        public Texture2D TitleScreenImg;

        public ExplodingSlimePainter()
        {
            bWantGamerServices = false;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }

        protected override void LoadContentInBackground(GameMode mode)
        {
            // The gameplay screen is created first, but its LoadContent runs last, after the
            // sprites, sounds and interface have been loaded into Globals.
            Globals.GameplayScreen = new GameplayScreen();
            base.LoadContentInBackground(mode);
            TitleScreenImg = Content.Load<Texture2D>(@"Backgrounds\TitleScreen");

            Globals.SpriteBatch = new SpriteBatch(GraphicsDevice);
            Globals.LoadSprites(Content);
            Globals.LoadSounds(Content);
            Globals.LoadUserInterface(Content);
            Globals.GameplayScreen.LoadContent(Content);
        }

        protected override void DoneWithInitialLoading(GameMode mode)
        {
            base.DoneWithInitialLoading(mode);
            // TitleScreenImg must already be loaded by LoadContentInBackground. The callback
            // ignores newMode and always pushes GameplayScreen.MainMenu.
            Globals.TitleScreen = new ExplodingSlimePainterTitleScreen(TitleScreenImg, (GameMode newMode) =>
            {
                IxsaTix.GameModeManager.PushMenu(GameplayScreen.MainMenu);
                return;
            });
            Globals.HighScoreDisplayScreen = new HighScoreScreen();
            // The title screen is pushed after the high score screen is built, so it is the menu
            // shown when loading ends.
            GameModeManager.PushMenu(Globals.TitleScreen);
            return;
        }
    }
}
