/*
 * Shows a message in a centred box for a fixed number of seconds, then pops itself and calls
 * OnTimeout.
 */
namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    public class FullScreenTimedNotify : GameMode
    {
        protected PrettyString MyMessage;
        
        public GameModeEvent OnTimeout;
        
        /// <summary>
        /// Seconds remaining, counted down each Update by the elapsed game time.
        /// </summary>
        private double MyTimeLeft;
        
        public FullScreenTimedNotify(string message, float durationInSec, GameModeEvent doAfter)
        {
            MyTimeLeft = durationInSec;
            MyMessage = new PrettyString(message);
            OnTimeout = doAfter;
        }
        
        public override void Update(GameTime gameTime)
        {
            MyTimeLeft = (MyTimeLeft - gameTime.ElapsedGameTime.TotalSeconds);
            // A duration of 0 or less ends on the first Update. The screen is popped before
            // OnTimeout runs.
            if ((MyTimeLeft <= 0))
            {
                GameModeManager.PopMenu();
                if (OnTimeout != null)
                {
                    OnTimeout(this);
                }
            }
        }
        
        public override bool IsExclusive()
        {
            return false;
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            // The box is 70% by 30% of the screen and centred. On 1280x720 that is 896 by 216 at
            // (192, 252), with the text padded 20 pixels inside.
            float totalW = (SharedGlobals.ScreenWidth * 0.7f);
            float totalH = (SharedGlobals.ScreenHeight * 0.3f);
            float offsetX = (((SharedGlobals.ScreenWidth - totalW) * 0.5f));
            float offsetY = (((SharedGlobals.ScreenHeight - totalH) * 0.5f));
            float fPadding = 20f;
            UIHelper.DrawFilledBox(offsetX, offsetY, totalW, totalH, ColorEx.TransparentBlack80, Color.White);
            MyMessage.DrawBoxed(offsetX + fPadding, offsetY + fPadding, totalW - (2 * fPadding), totalH - (2 * fPadding));
            UIHelper.End();
        }
    }
}
