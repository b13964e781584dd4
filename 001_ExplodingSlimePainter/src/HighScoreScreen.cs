/*
 * Shows the high-score table as a game mode. It draws a header row, then one row per stored score
 * with its rank and a thousands-separated value, and marks the row whose index equals
 * HighScoreJustScoredIndex as new. LockoutTimer is public, so other code can set it, and it counts
 * down on each update. Until it reaches zero, select and cancel are ignored and the back prompt
 * stays hidden. After that, either input clears the just-scored index and pops back to the title
 * screen.
 */
#region using statements

using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace ExplodingSlimePainter
{
    public class HighScoreScreen : GameMode
    {
        public float LockoutTimer;
        private PrettyString PressAMessage = new PrettyString( "[SmallFont][B] Back" );

        private Color LightBlue = new Color( 86, 177, 251 );
        private Color DarkBlue = new Color( 0, 21, 102 );

        public override void Update( GameTime gameTime )
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Clamped at 0 so the exact == 0 checks stay true once the lockout runs out; for
            // example, 0.5 after a 0.016 s frame becomes 0.484.
            LockoutTimer = System.Math.Max( LockoutTimer - elapsed, 0 );
            if( LockoutTimer == 0 )
            {
                if( SharedGlobals.IM.IsMenuSelect() || SharedGlobals.IM.IsMenuCancel() )
                {
                    // Cleared before leaving, so a later visit shows no NEW! marker until another
                    // score is inserted.
                    HighScoreSystem.HighScoreJustScoredIndex = -1;
                    GameModeManager.PopToMenu( Globals.TitleScreen );
                }
            }
        }

        public override void Draw( GameTime gameTime )
        {
            UIHelper.Begin();
            UIHelper.Batch.Draw( Globals.ScoreScreenBackdrop, Vector2.Zero, Color.White );

            float colX = SharedGlobals.ScreenWidth * 0.45f;
            // left sits at 55% of the screen width; the NEW!, rank and score columns are fixed
            // pixel offsets from it.
            float left = SharedGlobals.ScreenWidth - colX;
            float ypos = SharedGlobals.ScreenHeight * 0.65f;
            // Rows start 35% of the way down the screen: a 720-pixel screen gives 720 - 468 = 252.
            float height = SharedGlobals.ScreenHeight - ypos;

            UIHelper.DrawShadowedStringCentered(SharedGlobals.MenuFont, "Rank", left - 60, height, Color.LightGreen, Color.DarkGreen);
            UIHelper.DrawShadowedStringCentered(SharedGlobals.MenuFont, "Score", left + 150, height, LightBlue, DarkBlue);
            height += 60;

            for( int i = 0; i < HighScoreSystem.HighScores.Count; ++i )
            {
                if( i == HighScoreSystem.HighScoreJustScoredIndex )
                {
                    UIHelper.DrawShadowedStringCentered(SharedGlobals.MenuFont, "NEW!", left - 160, height, Color.White, Color.DarkGray);                    
                }
                var rank = "#" + (i + 1);
                UIHelper.DrawShadowedStringCentered(SharedGlobals.MenuFont, rank, left - 60, height, Color.LightGreen, Color.DarkGreen);
                UIHelper.DrawShadowedStringCentered(SharedGlobals.MenuFont, string.Format("{0:N0}", HighScoreSystem.HighScores[i]), left + 150, height, LightBlue, DarkBlue);
                height += 40;
            }

            if( LockoutTimer == 0 )
            {
                PressAMessage.DrawBoxed(SharedGlobals.ScreenWidth - 180, SharedGlobals.ScreenHeight - 80, 170, 70);
            }

            UIHelper.End();
        }
    }
}
