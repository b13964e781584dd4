namespace IxsaTix
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    
    /// <summary>
    /// The stack of screens: only the top one is updated, and drawing starts at the highest
    /// exclusive one and goes up through the non-exclusive ones above it.
    /// </summary>
    public static class GameModeManager
    {
        private static List<GameMode> MyModes = new List<GameMode>();
        
        public static void PushMenu(GameMode mode)
        {
            MyModes.Add(mode);
            mode.EnterState();
        }
        
        public static void PopMenu()
        {
            if (MyModes.Count > 0)
            {
                MyModes.RemoveAt(MyModes.Count - 1);
            }
        }
        
        /// <summary>
        /// Pops until the given mode is on top; a mode that is not on the stack empties it.
        /// </summary>
        public static void PopToMenu(GameMode mode)
        {
            while (MyModes.Count > 0 && TopMenu() != mode)
            {
                PopMenu();
            }
        }
        
        public static GameMode TopMenu()
        {
            return MyModes.Count > 0 ? MyModes[MyModes.Count - 1] : null;
        }
        
        public static bool IsGameActive()
        {
            return SharedGlobals.Game.IsActive;
        }
        
        public static void Update(GameTime gameTime)
        {
            GameMode top = TopMenu();
            if (top != null)
            {
                top.UpdateInput(gameTime);
                top.Update(gameTime);
            }
        }
        
        public static void Draw(GameTime gameTime)
        {
            // A copy, since a mode may push or pop while it draws.
            GameMode[] modes = MyModes.ToArray();
            int first = modes.Length - 1;
            while (first > 0 && !modes[first].IsExclusive())
            {
                first = first - 1;
            }
            for (int index = System.Math.Max(first, 0); index < modes.Length; index = index + 1)
            {
                modes[index].Draw(gameTime);
            }
        }
    }
}
