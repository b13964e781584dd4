/*
 * A message dialog. The constructor appends a button-hint line to the message according to
 * DialogType and decides whether cancelling is allowed. Update polls the active player's menu
 * select and cancel inputs, pops the screen, and then calls OnMessageAccepted or
 * OnMessageCancelled.
 */
namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    public class MessageBoxScreen : GameMode
    {
        protected PrettyString MyMessage;
        
        /// <summary>
        /// True when the cancel input may close the dialog. It stays false for DialogType.Ok and
        /// for any type not handled in the constructor.
        /// </summary>
        protected bool CanCancel;
        
        protected DialogType MyType;
        
        public GameModeEvent OnMessageAccepted;
        
        public GameModeEvent OnMessageCancelled;
        
        public MessageBoxScreen(DialogType type, string defaultMessage)
        {
            MyType = type;
            switch (MyType)
            {
                case DialogType.YesNo:
                    // The Yes and No labels come from CommonMessages, and both inputs close the
                    // dialog.
                    defaultMessage = (defaultMessage 
                                + ("[DefaultColor][BREAK][A] " 
                                + (CommonMessages.DialogYes + ("   [B]" + CommonMessages.DialogNo))));
                    CanCancel = true;
                    break;
                case DialogType.YesCancel:
                    defaultMessage = (defaultMessage 
                                + ("[DefaultColor][BREAK][A] " 
                                + (CommonMessages.DialogYes + ("   [B]" + CommonMessages.DialogCancel))));
                    CanCancel = true;
                    break;
                case DialogType.Ok:
                    defaultMessage = (defaultMessage 
                                + ("[DefaultColor][BREAK][A] " + CommonMessages.DialogOK));
                    CanCancel = false;
                    break;
                // Shows only the OK hint, yet still lets the cancel input close the dialog.
                case DialogType.OkHiddenCancel:
                    defaultMessage = (defaultMessage 
                                + ("[DefaultColor][BREAK][A] " + CommonMessages.DialogOK));
                    CanCancel = true;
                    break;
                case DialogType.OkCancel:
                    defaultMessage = (defaultMessage 
                                + ("[DefaultColor][BREAK][A] " 
                                + (CommonMessages.DialogOK + ("   [B]" + CommonMessages.DialogCancel))));
                    CanCancel = true;
                    break;
            }
            MyMessage = new PrettyString(defaultMessage);
        }
        
        /// <summary>
        /// Replaces the whole text, so the button hint added by the constructor is not kept.
        /// </summary>
        public void SetMessage(string message)
        {
            MyMessage.Text = message;
        }
        
        public override void Update(GameTime gameTime)
        {
            // Select wins when select and cancel register in the same frame.
            if (SharedGlobals.IM.IsMenuSelect(SharedGlobals.ActivePlayerIndex))
            {
                // In both branches the screen is popped before the callback runs.
                GameModeManager.PopMenu();
                if (OnMessageAccepted != null)
                {
                    OnMessageAccepted(this);
                }
            }
            else if (CanCancel)
            {
                if (SharedGlobals.IM.IsMenuCancel(SharedGlobals.ActivePlayerIndex))
                {
                    GameModeManager.PopMenu();
                    if (OnMessageCancelled != null)
                    {
                        OnMessageCancelled(this);
                    }
                }
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            float fPadding = 20f;
            float fOffsetPercentage = 0.18f;
            // Uses the same 18% inset as AnimatedWaitDialog: 819.2 by 460.8 at (230.4, 129.6) on
            // 1280x720, with the text padded 20 pixels inside.
            float offsetX = (fOffsetPercentage 
                        * SharedGlobals.ScreenWidth);
            float offsetY = (fOffsetPercentage 
                        * SharedGlobals.ScreenHeight);
            float totalW = (SharedGlobals.ScreenWidth - (2 * offsetX));
            float totalH = (SharedGlobals.ScreenHeight - (2 * offsetY));
            UIHelper.DrawFilledBox(offsetX, offsetY, totalW, totalH, ColorEx.TransparentBlack80, Color.White);
            MyMessage.DrawBoxed(offsetX + fPadding, offsetY + fPadding, totalW - (2 * fPadding), totalH - (2 * fPadding));
            UIHelper.End();
        }
        
        public override bool IsExclusive()
        {
            return false;
        }
    }
}
