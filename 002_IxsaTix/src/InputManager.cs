/*
 * Keeps two snapshots of each device so a new press can be told from a held one. Update moves the
 * current keyboard and pad states into the last ones and reads fresh states for all four pads. The
 * queries compare the two snapshots. The menu queries pair a key with two pad buttons through
 * IsNewPress. Keyboard checks ignore the player, while pad checks filter by it unless it is null.
 * Update must run once per frame before the queries: skipped, a held press keeps reporting as new,
 * and called twice, a press is lost.
 */
namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    
    /// <summary>
    /// Keyboard and pad state of this frame and the one before, read once a frame by
    /// SharedGameBase. The menu queries count new presses only. The keyboard answers for every
    /// player; a null player means any pad.
    /// </summary>
    public class InputManager
    {
        public KeyboardState CurrentKeyboardState;
        
        public KeyboardState LastKeyboardState;
        
        /// <summary>
        /// Indexed by PlayerIndex cast to int, 0 to 3.
        /// </summary>
        public GamePadState[] CurrentGamePadStates = new GamePadState[4];
        
        public GamePadState[] LastGamePadStates = new GamePadState[4];
        
        /// <summary>
        /// Set to true the first frame a pad is seen connected and never cleared here.
        /// </summary>
        public bool[] GamePadWasConnected = new bool[4];
        
        /// <summary>
        /// A desktop has no accelerometer.
        /// </summary>
        public bool HasAccelerometer = false;
        
        public Vector3 CurrentAccelerometerReading = Vector3.Zero;
        
        public void Update()
        {
            // On the first call Last receives the default state, in which nothing is down.
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();
            for (int index = 0; index < 4; index = index + 1)
            {
                LastGamePadStates[index] = CurrentGamePadStates[index];
                CurrentGamePadStates[index] = GamePad.GetState((PlayerIndex)index);
                if (CurrentGamePadStates[index].IsConnected)
                {
                    GamePadWasConnected[index] = true;
                }
            }
        }
        
        public bool IsKeyDown(Keys key, PlayerIndex? player = null)
        {
            return CurrentKeyboardState.IsKeyDown(key);
        }
        
        public bool IsNewKeyPress(Keys key, PlayerIndex? player = null)
        {
            // True only on the frame the key goes down; a held key is down in both snapshots and
            // returns false.
            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }
        
        public bool IsNewButtonPress(Buttons button, PlayerIndex? player = null)
        {
            for (int index = 0; index < 4; index = index + 1)
            {
                // A null player matches every pad, so any of the four can answer; otherwise only
                // that index is checked.
                if ((player == null || player == (PlayerIndex)index) 
                            && CurrentGamePadStates[index].IsButtonDown(button) 
                            && LastGamePadStates[index].IsButtonUp(button))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A new press of the key or of either button.
        /// </summary>
        private bool IsNewPress(Keys key, Buttons button, Buttons otherButton, PlayerIndex? player)
        {
            // The key is checked without the player, since the keyboard answers for every player.
            return IsNewKeyPress(key) || IsNewButtonPress(button, player) || IsNewButtonPress(otherButton, player);
        }
        
        public bool IsMenuSelect(PlayerIndex? player = null)
        {
            // Space is an extra select key with no pad pair, so it is checked on its own.
            return IsNewKeyPress(Keys.Space) || IsNewPress(Keys.Enter, Buttons.A, Buttons.Start, player);
        }
        
        public bool IsMenuCancel(PlayerIndex? player = null)
        {
            return IsNewPress(Keys.Escape, Buttons.B, Buttons.Back, player);
        }
        
        public bool IsMenuUp(PlayerIndex? player = null)
        {
            return IsNewPress(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, player);
        }
        
        public bool IsMenuDown(PlayerIndex? player = null)
        {
            return IsNewPress(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, player);
        }
        
        public bool IsMenuLeft(PlayerIndex? player = null)
        {
            return IsNewPress(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, player);
        }
        
        public bool IsMenuRight(PlayerIndex? player = null)
        {
            return IsNewPress(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, player);
        }
    }
}
