/*
 * Runs a demo that pushes a menu of the library's screens once initial loading is done, with an
 * avatar panel beside it. LoadContentInBackground hands the shared Avatar the graphics device.
 * DoneWithInitialLoading installs console sound events and pushes the menu from BuildMenu, and
 * menu items push a message box, a wait dialog or a timed notification over it. AvatarMenuScreen
 * reaches the same Avatar through the game, advancing it in Update and drawing its render target
 * in DrawBackground. The value items rebuild their labels through callbacks, and one item reads
 * the switch's value to decide whether it shows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace IxsaTixExample
{
    /// <summary>
    /// Shows the library's screens that the game does not use: a full-width menu whose items open
    /// each of them, with an avatar drawn beside it.
    /// </summary>
    public class ExampleGame : SharedGameBase
    {
        /// <summary>
        /// Shared state: the game loads it and queues animations from the menu, while
        /// AvatarMenuScreen updates and draws it each frame through its game reference.
        /// </summary>
        public AvatarRender Avatar = new AvatarRender();

        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }

        protected override void LoadContentInBackground(GameMode mode)
        {
            base.LoadContentInBackground(mode);
            // Runs after the base load, so the avatar gets its device only once the library's own
            // background content has been handled.
            Avatar.LoadContent(GraphicsDevice);
        }

        protected override void DoneWithInitialLoading(GameMode mode)
        {
            base.DoneWithInitialLoading(mode);
            // Menu sound events now go to ConsoleSoundEvents, which prints them instead of playing
            // audio.
            MenuEventManager.Handler = new ConsoleSoundEvents();
            // The built menu becomes the top of GameModeManager's stack, and only the top mode is
            // updated.
            GameModeManager.PushMenu(BuildMenu());
        }

        private static void Notify(string message)
        {
            // Pushed over the current top mode, so the menu receives no updates while the
            // notification is on top.
            GameModeManager.PushMenu(new FullScreenTimedNotify(message, 2f, null));
        }

        public MenuScreen BuildMenu()
        {
            AvatarMenuScreen screen = new AvatarMenuScreen(this);
            MenuItemContainer menu = screen.Menu;
            menu.DisplayY = 160;
            menu.DisplayItemHeight = 44;
            menu.DisplayItemPad = 8;
            // Cancelling this top-level menu quits the game through the shared flag, the same as
            // the Quit item.
            menu.OnMenuCancelled = (MenuItemContainer c) => SharedGlobals.GameQuitRequested = true;

            menu.Add("Message box", (m) =>
            {
                // The text carries the [Green] colour markup that PrettyString understands.
                MessageBoxScreen box = new MessageBoxScreen(DialogType.YesNo, "Do you like [Green]menus[/Green]?");
                box.OnMessageAccepted = (GameMode g) => Notify("You said [Green]yes[/Green].");
                box.OnMessageCancelled = (GameMode g) => Notify("You said [Red]no[/Red].");
                GameModeManager.PushMenu(box);
            });
            menu.Add("Wait two seconds", (m) =>
            {
                // Task.Delay(2000) gives a task that completes after two seconds.
                AnimatedWaitDialog wait = new AnimatedWaitDialog(Task.Delay(2000), "Waiting for a task...");
                wait.OnOperationCompleted = (GameMode g) => Notify("The task has ended.");
                GameModeManager.PushMenu(wait);
            });

            UpdateIntegerMenuItem number = new UpdateIntegerMenuItem(5, 0, 10, 1, (MenuItem mi) => mi.Text = "Number: " + ((UpdateIntegerMenuItem)mi).Value);
            // The label callback is run once by hand, so the item shows its starting value before
            // any change.
            number.OnValueChanged(number);
            menu.Add(number);

            // Value is compared to 1, so the label reads on for 1 and off for anything else.
            UpdateBooleanMenuItem toggle = new UpdateBooleanMenuItem("Switch", false, (MenuItem mi) => mi.Text = "Switch: " + (((UpdateBooleanMenuItem)mi).Value == 1 ? "on" : "off"));
            menu.Add(toggle);

            // The choice callback captures this list and indexes it by Value, e.g. Value 2 gives
            // "Choice: Blue".
            List<string> colours = new List<string> { "Red", "Green", "Blue" };
            UpdateEnumerationMenuItem choice = new UpdateEnumerationMenuItem(colours, 0, (MenuItem mi) => mi.Text = "Choice: " + colours[((UpdateEnumerationMenuItem)mi).Value]);
            choice.OnValueChanged(choice);
            menu.Add(choice);

            // Add returns the new item so a visibility test can be attached to it.
            MenuItem hidden = menu.Add("Shown while the switch is on", (m) => Notify("This item shows while the switch is on."));
            // The lambda captures toggle and reads its Value each time it is asked, so the item
            // follows the switch.
            hidden.OnIsItemVisible = (MenuItem mi) => toggle.Value == 1;

            menu.Add("Avatar: laugh once", (m) => Avatar.AddAnimation(AvatarAnimationPreset.FemaleLaugh, false));
            menu.Add("Quit", (m) => SharedGlobals.GameQuitRequested = true);
            return screen;
        }
    }

    /// <summary>
    /// The menu with the avatar's render target drawn beside it.
    /// </summary>
    public class AvatarMenuScreen : MenuScreen
    {
        /// <summary>
        /// The game whose Avatar this screen advances and draws.
        /// </summary>
        private ExampleGame MyGame;

        public AvatarMenuScreen(ExampleGame game) : base("IxsaTix example")
        {
            MyGame = game;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The avatar advances only while this screen is the top mode, since GameModeManager
            // updates only the top.
            MyGame.Avatar.Update(gameTime);
        }

        protected override void DrawBackground(float nx, float ny, float nw, float nh, float time)
        {
            // Rendered before the batch begins, so the render target holds this frame's image when
            // it is drawn below.
            MyGame.Avatar.Render();
            UIHelper.Begin();
            // The panel sits at x 820 and is 336 wide; its height 576 * 0.75 = 432 matches the
            // avatar image, and both start 20 below the menu's ny.
            UIHelper.DrawFilledBox(820, ny + 20, 336, 576 * 0.75f, ColorEx.TransparentBlack80, Color.White);
            UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, "Avatar", 820, ny + 20, 336, 40, Color.White);
            UIHelper.Batch.Draw(MyGame.Avatar.RenderTarget, new Rectangle(820, (int)ny + 20, 336, 432), Color.White);
            UIHelper.End();
        }
    }

    /// <summary>
    /// Writes each menu sound event to the console in place of a sound.
    /// </summary>
    public class ConsoleSoundEvents : MenuSoundEvents
    {
        public override void TriggerMenuSelect()
        {
            Console.WriteLine("menu sound: select");
        }

        public override void TriggerMenuCancel()
        {
            Console.WriteLine("menu sound: cancel");
        }

        public override void TriggerMenuUp(int OldIndex, int NewIndex, int NumIndices)
        {
            // Prints the old and new selection index, e.g. "menu sound: up from 2 to 1".
            Console.WriteLine("menu sound: up from " + OldIndex + " to " + NewIndex);
        }

        public override void TriggerMenuDown(int OldIndex, int NewIndex, int NumIndices)
        {
            Console.WriteLine("menu sound: down from " + OldIndex + " to " + NewIndex);
        }
    }
}
