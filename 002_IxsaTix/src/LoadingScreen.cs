namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    
    /// <summary>
    /// Says that the game loads; once that has been drawn it runs the load on the game thread,
    /// since the load creates graphics resources, then pops itself and raises done.
    /// </summary>
    public class LoadingScreen : GameMode
    {
        private GameModeEvent MyLoad;
        
        private GameModeEvent MyDone;
        
        private bool MyHasDrawn;
        
        public LoadingScreen(GameModeEvent loadInBackground, GameModeEvent done)
        {
            MyLoad = loadInBackground;
            MyDone = done;
        }
        
        public override void Update(GameTime gameTime)
        {
            if (MyHasDrawn)
            {
                MyLoad(this);
                GameModeManager.PopMenu();
                MyDone(this);
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, "Loading...", 0, 0, SharedGlobals.ScreenWidth, SharedGlobals.ScreenHeight, Color.White);
            UIHelper.End();
            MyHasDrawn = true;
        }
    }
}
