/*
 * Full-screen and pop-up menu screens built around a MenuItemContainer. MenuScreen pops itself
 * when the menu is cancelled, forwards Update to the container, and draws a band-framed backdrop,
 * the menu and a title. PopUpMenuScreen instead draws a centred translucent box with the title at
 * the top and repositions the menu below the title on each Draw.
 */
namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    public class MenuScreen : GameMode
    {
        protected MenuItemContainer MyMenu;
        protected PrettyString MyHelpText;
        protected string MyMenuTitle;
        
        public string Title
        {
            get
            {
                return MyMenuTitle;
            }
            set
            {
                MyMenuTitle = value;
            }
        }
        
        public MenuScreen(string MenuTitle)
        {
            MyHelpText = new PrettyString("[B] Back");
            MyMenuTitle = MenuTitle;
            MyMenu = new MenuItemContainer();
            MyMenu.OnMenuCancelled = new MenuItemContainer.MenuEvent((MenuItemContainer c) =>
            {
                GameModeManager.PopMenu();
            });
        }
        
        public MenuItemContainer Menu
        {
            get
            {
                return MyMenu;
            }
        }
        
        public override void Update(GameTime gameTime)
        {
            MyMenu.Update(gameTime);
        }
        
        public override void UpdateInput(GameTime gameTime)
        {
        }
        
        protected virtual void DrawBackground(float nx, float ny, float nw, float nh, float time)
        {
        }
        
        public override void Draw(GameTime gameTime)
        {
            // Draw background
            float offsetX = 0f;
            float totalW = SharedGlobals.ScreenWidth;
            float offsetY = (0.125f 
                        * SharedGlobals.ScreenHeight);
            float totalH = (0.75f 
                        * SharedGlobals.ScreenHeight);
            float BandSize = 16f;
            Color color = ColorEx.MenuBandColor;
            // The hook receives this frame's elapsed seconds, not total time, along with the band
            // region.
            DrawBackground(offsetX, offsetY, totalW, totalH, ((float)(gameTime.ElapsedGameTime.TotalSeconds)));
            UIHelper.Begin();
            // Draws two 16-pixel bands centred on the top and bottom edges of the middle 75% of
            // the screen. On a 720-high screen they cover y 82 to 98 and 622 to 638.
            UIHelper.DrawBox(offsetX, (offsetY - (BandSize * 0.5f)), totalW, BandSize, color);
            UIHelper.DrawBox(offsetX, (offsetY 
                            + (totalH - (BandSize * 0.5f))), totalW, BandSize, color);
            UIHelper.End();
            MyMenu.Draw(gameTime);
            offsetX = (0.10f 
                        * SharedGlobals.ScreenWidth);
            totalW = SharedGlobals.ScreenWidth;
            offsetY = (0.125f 
                        * SharedGlobals.ScreenHeight);
            totalH = (0.750f * SharedGlobals.ScreenHeight);
            UIHelper.Begin();
            // The title is drawn after the menu, 10% in from the left at the top edge of the band
            // region, so it sits over anything the menu draws there.
            UIHelper.Batch.DrawString(SharedGlobals.LargeMenuFont, MyMenuTitle, new Vector2(offsetX, offsetY), Color.White);
            UIHelper.End();
        }
    }
    
    public class PopUpMenuScreen : MenuScreen
    {
        protected float MyX;
        protected float MyY;
        protected float MyW;
        protected float MyH;
        protected float MyPadding;
        
        public PopUpMenuScreen(string title) : 
                base(title)
        {
            MyX = (SharedGlobals.ScreenWidth * 0.2f);
            MyY = (SharedGlobals.ScreenHeight * 0.2f);
            MyW = (SharedGlobals.ScreenWidth * 0.6f);
            MyH = (SharedGlobals.ScreenHeight * 0.6f);
            MyPadding = 15f;
            // Menu width is the box width minus padding on both sides: 768 - 30 = 738 on a
            // 1280-wide screen.
            MyMenu.DisplayWidth = (MyW - (2 * MyPadding));
        }
        
        public override void Draw(GameTime gameTime)
        {
            UIHelper.Begin();
            UIHelper.DrawFilledBox(MyX, MyY, MyW, MyH, ColorEx.TransparentBlack80, Color.White);
            float posY = (MyY + MyPadding);
            Vector2 titleSize = SharedGlobals.LargeMenuFont.MeasureString(MyMenuTitle);
            UIHelper.DrawStringBoxed(SharedGlobals.LargeMenuFont, MyMenuTitle, MyX, posY, MyW, titleSize.Y, Color.White);
            UIHelper.End();
            // The menu starts one padding below the measured title height. This is recomputed each
            // Draw so the menu follows the title text.
            posY = (posY + (titleSize.Y + MyPadding));
            MyMenu.DisplayX = (MyX + MyPadding);
            MyMenu.DisplayY = posY;
            MyMenu.Draw(gameTime);
        }
        
        public override bool IsExclusive()
        {
            return false;
        }
    }
}
