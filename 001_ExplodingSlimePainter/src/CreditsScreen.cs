/*
 * Shows a credits panel over whatever screen lies beneath it. The constructor builds two marked-up
 * strings once. Update pops the screen on select or cancel, and select also opens the jam web
 * page. Draw centres a dark box and lays the credits text inside it, with the link hint drawn
 * separately.
 */
using System.Linq;
using IxsaTix;
using Microsoft.Xna.Framework;

namespace ExplodingSlimePainter
{
    class CreditsScreen : GameMode
    {
        protected PrettyString MyMessage;
        protected PrettyString LinkMessage;


        public CreditsScreen()
        {
            MyMessage = new PrettyString("[LargeFont]Credits[SmallFont][BREAK]");
            string[] strs = new string[]
            {
                "Jammers:",
                "Jordan Reyes (jreyes.example)",
                "Casey Lind (caseylind.example)",
                "Morgan Price (mprice.example)",
                " ",
                "Additional content:",
                "pixelfriend (OpenGameArt.org)",
                "Robin Hale (robinhale.example)",
                "Taylor Quinn (OpenGameArt.org)",
                "Sam Everly",
                " ",
                "Music:",
                "Folk Round by Drew Marsh (drewmarsh.example)",
            };

            // Every entry is joined by a [BREAK] tag so each lands on its own line after the
            // heading; the single-space entries make the blank lines between groups.
            MyMessage.Text += string.Join("[BREAK]", strs);

            LinkMessage = new PrettyString("[SmallFont]LINKS: Enter - Triangle Game Jam");
        }



        public override void Update(GameTime gameTime)
        {
            if(SharedGlobals.IM.IsMenuSelect() || SharedGlobals.IM.IsMenuCancel())
            {
                GameModeManager.PopMenu();
            }
            // Select both pops the screen above and opens the page through the shell, so one key
            // press leaves the credits and launches the browser.
            if(SharedGlobals.IM.IsMenuSelect())
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.trianglegamejam.com/") { UseShellExecute = true });
            }
        }

        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            // The panel is 55% of the screen wide and 85% high, and centred: on a 1000×800 screen
            // that gives a 550×680 box at (225, 60).
            float w = SharedGlobals.ScreenWidth * 0.55f, h = SharedGlobals.ScreenHeight * 0.85f;
            float x = (SharedGlobals.ScreenWidth - w) * 0.5f, y = (SharedGlobals.ScreenHeight - h) * 0.5f;
            UIHelper.DrawFilledBox(x, y, w, h,
                ColorEx.ReplaceAlpha(ColorEx.TransparentBlack80, 0.95f),
                ColorEx.ReplaceAlpha(ColorEx.TransparentBlack80, 0.95f));

            MyMessage.DrawBoxed(x, y, w, h);
            LinkMessage.Draw(new Vector2(x, h + 30));

            UIHelper.End();
        }
    }
}
