/*
 * Runs the title screen. Draw lets the base class draw first, then draws the game logo centred at
 * the top. Once more than 0.4 seconds of total game time have passed, Draw calls the press-start
 * handler on every frame in which the main menu is not the top menu. Update lets Escape raise the
 * global quit flag. The starry-sky helper scrolls a wrapping texture by Counter.
 */
#region using statements

using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace ExplodingSlimePainter
{
    public class ExplodingSlimePainterTitleScreen : TitleScreenThingy
    {
        private const float scalex = 130;
        private const float scaley = 120;
        private const float hackzx = 1.0f;
        private const float hackzy = 0.5625f;


        private float Counter;
        public ExplodingSlimePainterTitleScreen( Texture2D Tex, GameMode.GameModeEvent Evt )
            : base( Tex, Evt )
        {
        }

        private void DrawStarrySky()
        {
            // LinearWrap sampling lets the source rectangle run past the texture edge and tile, so
            // growing U and V scroll the sky without end.
            UIHelper.Batch.Begin( SpriteSortMode.Immediate, default(BlendState), SamplerState.LinearWrap, default(DepthStencilState), default(RasterizerState) );
            int X = 0;
            int Y = 0;
            int W = (int)SharedGlobals.ScreenWidth;
            int H = (int)SharedGlobals.ScreenHeight;
            // The two offsets grow at different rates, 23.3 and 5.2 per unit of Counter, which
            // makes the sky drift diagonally.
            int U = (int)( Counter*23.3f );
            int V = (int)( Counter*5.2f );

            UIHelper.Batch.Draw( Globals.StarrySky, new Rectangle( X, Y, W, H ), new Rectangle( U, V, W, H ), Color.White );

            UIHelper.Batch.End();
        }

        public override void Draw( GameTime gameTime )
        {
            base.Draw( gameTime );

            UIHelper.Begin();
            UIHelper.Batch.Draw(Globals.GameLogo, new Vector2(SharedGlobals.ScreenWidth / 2 - Globals.GameLogo.Width / 2, 0), Color.White);
            // Checked inside the open batch on every frame. The 0.4 s threshold counts total game
            // time, not time spent on this screen.
            if ( gameTime.TotalGameTime.TotalSeconds > 0.4 && GameModeManager.TopMenu() != GameplayScreen.MainMenu )
            {
                OnPressStart( this );
            }

            UIHelper.End();
        }
	    public override void Update( GameTime gameTime )
	    {
            base.Update(gameTime);
		    if( SharedGlobals.IM.IsNewKeyPress( Keys.Escape ) )
		    {
                SharedGlobals.GameQuitRequested = true;
		    }
	    }
    }
}
