/*
 * Shows the help screen: a background, a horizontally centred title image at y 30, and a boxed
 * markup message of control instructions. A menu select or cancel input pops the screen.
 */
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ExplodingSlimePainter
{
    public class InstructionsScreen : GameMode
    {
        public InstructionsScreen()
        {
            // The message starts with a font tag and one [BREAK]. The lines are then joined with
            // [BREAK] so each becomes its own line, and the empty entries give blank lines.
            MyMessage = new PrettyString(@"[SmallFont][BREAK]");
            string[] NewStrings = new string[]
            {
                @"Use [Blue]wasd[/Blue] or [Red]arrow keys[/Red] to move.",
                @"Press [Blue]space[/Blue] or [Red]right control[/Red] to kick.",
                @"Power up and aim by holding down your kick key.",
                @"",
                @"",
                @"Try to paint [Red]eve[/Red][Green]ryth[/Green][Blue]ing[/Blue]"
            };
            MyMessage.Text += string.Join("[BREAK]", NewStrings);
        }
        protected PrettyString MyMessage;

        public override void Update(GameTime gameTime)
        {
            if (SharedGlobals.IM.IsMenuSelect() || SharedGlobals.IM.IsMenuCancel())
                IxsaTix.GameModeManager.PopMenu();
        }

        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();

            UIHelper.Batch.Draw(Globals.HelpBackground, Vector2.Zero, Color.White);
            UIHelper.Batch.Draw(Globals.HowToPlay, new Vector2((SharedGlobals.ScreenWidth / 2.0f) - (Globals.HowToPlay.Width / 2), 30), Color.White);

            // The text box covers 55% by 85% of the screen and is centred. On a 1280x720 screen it
            // is 704x612 at (288, 54).
            float Width = SharedGlobals.ScreenWidth * 0.55f;
            float Height = SharedGlobals.ScreenHeight * 0.85f;
            float X = (SharedGlobals.ScreenWidth - Width) * 0.5f;
            float Y = (SharedGlobals.ScreenHeight - Height) * 0.5f;
            MyMessage.DrawBoxed(X, Y, Width, Height);
            UIHelper.End();
        }
    }
}
