/*
 * Fills the screen with its texture and calls the start callback on a select press. Nothing here
 * pops the screen, so the callback decides what follows.
 */
namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    /// <summary>
    /// Shows its texture over the whole screen; a select press, or a call of OnPressStart, raises
    /// the start event.
    /// </summary>
    public class TitleScreenThingy : GameMode
    {
        protected Texture2D MyTexture;
        
        protected GameModeEvent MyOnStart;
        
        public TitleScreenThingy(Texture2D texture, GameModeEvent onStart)
        {
            MyTexture = texture;
            MyOnStart = onStart;
        }
        
        /// <summary>
        /// Has the GameModeEvent signature, so it can be passed wherever one is expected; with a
        /// null callback it does nothing.
        /// </summary>
        public void OnPressStart(GameMode mode)
        {
            if (MyOnStart != null)
            {
                MyOnStart(mode);
            }
        }
        
        public override void Update(GameTime gameTime)
        {
            // Null accepts any pad or the keyboard, and a held button fires only on the frame it
            // went down.
            if (SharedGlobals.IM.IsMenuSelect(null))
            {
                OnPressStart(this);
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            UIHelper.Batch.Draw(MyTexture, new Rectangle(0, 0, ((int)(SharedGlobals.ScreenWidth)), ((int)(SharedGlobals.ScreenHeight))), Color.White);
            UIHelper.End();
        }
    }
}
