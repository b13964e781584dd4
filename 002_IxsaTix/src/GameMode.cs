namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    
    /// <summary>
    /// Base of every screen that GameModeManager stacks; each hook does nothing by default.
    /// </summary>
    public class GameMode
    {
        public delegate void GameModeEvent(GameMode mode);
        
        public virtual void Update(GameTime gameTime)
        {
        }
        
        public virtual void Draw(GameTime gameTime)
        {
        }
        
        public virtual void UpdateInput(GameTime gameTime)
        {
        }
        
        /// <summary>
        /// Called when the mode is pushed onto the stack.
        /// </summary>
        public virtual void EnterState()
        {
        }
        
        /// <summary>
        /// An exclusive mode hides every mode beneath it; pop-ups return false.
        /// </summary>
        public virtual bool IsExclusive()
        {
            return true;
        }
    }
}
