/*
 * Base XNA game that wires the shared systems into the game loop. It sizes the back buffer from
 * SharedGlobals and loads shared content synchronously in LoadContent. It then pushes a
 * LoadingScreen that runs the deferred loading and logs the total time. Each frame it updates
 * input, the game mode stack and audio, then draws the modes.
 */
namespace IxsaTix
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    
    public class SharedGameBase : Game
    {
        public GraphicsDeviceManager graphics;
        
        DateTime FirstLoad_StartTime;
        
        DateTime FirstLoad_EndTime;
        
        ContentManager SharedXNAContent;
        
        protected bool bWantGamerServices = true;
        
        public SharedGameBase()
        {
            this.graphics = new GraphicsDeviceManager(this);
            this.graphics.PreferredBackBufferWidth = ((int)(SharedGlobals.ScreenWidth));
            this.graphics.PreferredBackBufferHeight = ((int)(SharedGlobals.ScreenHeight));
            this.graphics.IsFullScreen = SharedGlobals.StartInFullScreen;
            this.Content.RootDirectory = "Content";
            // A second content manager, rooted at SharedXNAContent and separate from Content. It
            // holds the shared assets that SharedGlobals preloads, loads later and unloads.
            SharedXNAContent = new ContentManager(Services, "SharedXNAContent");
        }
        
        protected virtual void LoadContentInBackground(GameMode mode)
        {
            SharedGlobals.LoadContentThatCouldWait(SharedXNAContent);
        }
        
        protected virtual void DoneWithInitialLoading(GameMode mode)
        {
            FirstLoad_EndTime = DateTime.Now;
            Console.WriteLine(("Total loading time was " 
                            + (FirstLoad_EndTime - FirstLoad_StartTime)));
        }
        
        protected override void Initialize()
        {
            // SharedGlobals is initialised before base.Initialize, which in XNA calls LoadContent,
            // so the globals exist when PreloadContent runs.
            SharedGlobals.Initialize(this);
            base.Initialize();
            if (bWantGamerServices)
            {
                GamerServicesComponent gamerService = new GamerServicesComponent(this);
                this.Components.Add(gamerService);
                gamerService.Initialize();
            }
            Activated += OnScreenActivated;
            Deactivated += OnScreenDeactivated;
        }
        
        private void OnScreenActivated(object sender, EventArgs args)
        {
        }
        
        private void OnScreenDeactivated(object sender, EventArgs args)
        {
        }
        
        protected override void LoadContent()
        {
            FirstLoad_StartTime = DateTime.Now;
            // Shared Game stuff - do not unload
            SharedGlobals.PreloadContent(SharedXNAContent, GraphicsDevice);
            // Both callbacks are handed to the loading screen. The time logged by
            // DoneWithInitialLoading is measured from the start recorded above, so it covers the
            // preload as well.
            GameModeManager.PushMenu(new LoadingScreen(LoadContentInBackground, DoneWithInitialLoading));
        }
        
        protected override void UnloadContent()
        {
            SharedGlobals.UnloadContent(SharedXNAContent);
        }
        
        protected override void Update(GameTime gameTime)
        {
            if (SharedGlobals.GameQuitRequested)
            {
                // Exit ends the loop after this frame, so the rest of this Update still runs.
                this.Exit();
            }
            // Input is polled before the modes update, so they see this frame's state.
            SharedGlobals.IM.Update();
            GameModeManager.Update(gameTime);
            if (SharedGlobals.AudioEngineReady)
            {
                SharedGlobals.AudioEngine.Update();
            }
            base.Update(gameTime);
        }
        
        protected override void Draw(GameTime gameTime)
        {
            if ((!SharedGlobals.GameQuitRequested))
            {
                GraphicsDevice.Clear(ColorEx.ClearScreenColor);
                GameModeManager.Draw(gameTime);
                base.Draw(gameTime);
            }
            else
            {
                // Once quitting, only a black clear is drawn and the modes are skipped.
                GraphicsDevice.Clear(Color.Black);
            }
        }
    }
}
