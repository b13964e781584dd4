namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    
    /// <summary>
    /// State shared by the library and the titles: screen size, fonts, input and the device.
    /// </summary>
    public static class SharedGlobals
    {
        /// <summary>
        /// The layouts are built for 1280 by 720.
        /// </summary>
        public static float ScreenWidth = 1280f;
        
        public static float ScreenHeight = 720f;
        
        public static bool StartInFullScreen = false;
        
        public static bool GameQuitRequested = false;
        
        public static Game Game;
        
        public static GraphicsDevice GraphicsDevice;
        
        public static InputManager IM = new InputManager();
        
        /// <summary>
        /// Null means any player may answer a prompt.
        /// </summary>
        public static PlayerIndex? ActivePlayerIndex;
        
        public static SpriteFont MenuFont;
        
        public static SpriteFont LargeMenuFont;
        
        public static SpriteFont SmallFont;
        
        /// <summary>
        /// XACT engine; stays null and not ready unless a title creates one.
        /// </summary>
        public static AudioEngine AudioEngine;
        
        public static bool AudioEngineReady = false;
        
        public static void Initialize(Game game)
        {
            Game = game;
            GraphicsDevice = game.GraphicsDevice;
        }
        
        /// <summary>
        /// What the loading screen itself draws with.
        /// </summary>
        public static void PreloadContent(ContentManager content, GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            MenuFont = content.Load<SpriteFont>("MenuFont");
            LargeMenuFont = content.Load<SpriteFont>("LargeMenuFont");
            UIHelper.LoadContent(graphicsDevice);
        }
        
        public static void LoadContentThatCouldWait(ContentManager content)
        {
            SmallFont = content.Load<SpriteFont>("SmallFont");
        }
        
        public static void UnloadContent(ContentManager content)
        {
            content.Unload();
        }
    }
}
