/*
 * Screens that wait on an IAsyncResult by polling it in each Update. When the result reports
 * completion, the base screen pops itself, runs the DoOperationCompleted hook and drops the
 * result. One subclass turns that hook into an OnOperationCompleted callback, and its subclass
 * draws a message box while waiting.
 */
namespace IxsaTix
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    // This thing returns you back the the previous menu ie pops itself off the stack once the async operation completes
    public class AsyncOperationScreenBase : GameMode
    {
        protected IAsyncResult MyAsyncResult;
        
        public IAsyncResult AsyncResult
        {
            get
            {
                return MyAsyncResult;
            }
        }
        
        public AsyncOperationScreenBase(IAsyncResult asyncResult)
        {
            MyAsyncResult = asyncResult;
        }
        
        protected virtual void DoOperationCompleted()
        {        }
        
        public override void Update(GameTime gameTime)
        {
            if (MyAsyncResult 
                        != null 
                        && MyAsyncResult.IsCompleted)
            {
                // Popping before the hook means anything the handler pushes goes on after this
                // screen has already left the stack.
                GameModeManager.PopMenu();
                DoOperationCompleted();
                // Clearing the result stops the completed branch from running again on later
                // frames.
                MyAsyncResult = null;
            }
        }
    }
    
    public class AnimatedWaitForAsyncOperationScreen : AsyncOperationScreenBase
    {
        public GameModeEvent OnOperationCompleted;
        
        public AnimatedWaitForAsyncOperationScreen(IAsyncResult asyncResult) : 
                base(asyncResult)
        {
        }
        
        protected override void DoOperationCompleted()
        {
            if (OnOperationCompleted != null)
            {
                OnOperationCompleted(this);
            }
        }
    }
    
    public class AnimatedWaitDialog : AnimatedWaitForAsyncOperationScreen
    {
        protected PrettyString MyCentralMessage;
        
        public AnimatedWaitDialog(IAsyncResult asyncResult, string CentralMessage) : 
                base(asyncResult)
        {
            MyCentralMessage = new PrettyString(CentralMessage);
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            float fPadding = 20f;
            float fOffsetPercentage = 0.18f;
            // The box is inset 18% on each side. On a 1280x720 screen it starts at (230.4, 129.6)
            // and measures 819.2 by 460.8, with the text a further 20 pixels inside.
            float offsetX = (fOffsetPercentage 
                        * SharedGlobals.ScreenWidth);
            float offsetY = (fOffsetPercentage 
                        * SharedGlobals.ScreenHeight);
            float totalW = (SharedGlobals.ScreenWidth - (2 * offsetX));
            float totalH = (SharedGlobals.ScreenHeight - (2 * offsetY));
            UIHelper.DrawFilledBox(offsetX, offsetY, totalW, totalH, ColorEx.TransparentBlack80, Color.White);
            MyCentralMessage.DrawBoxed(offsetX + fPadding, offsetY + fPadding, totalW - (2 * fPadding), totalH - (2 * fPadding));
            UIHelper.End();
        }
        
        public override bool IsExclusive()
        {
            return false;
        }
    }
}
