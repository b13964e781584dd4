/*
 * Exercises the IxsaTix screen library inside the shared game: menus and value items, message
 * boxes, timed and waiting notices, sprites, the avatar renderer, the screen stack and tagged
 * text. For each test the constructor returns to the main menu and pushes Base. The test's own
 * screens then sit above Base, so closing them can be checked by finding Base on top again. Key
 * input goes through TestGame.Press, so each action takes one frame held and one frame released.
 * Text tests draw into an off-screen target with Ink and compare the size and colour of the inked
 * pixels, not strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's screens, pushed over an empty exclusive screen on top of the game's stack.
    /// </summary>
    [Collection("Game")]
    public class LibraryTests
    {
        private readonly TestGame Game;

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test pushes a Base of
        /// its own.
        /// </summary>
        private readonly GameMode Base = new GameMode();

        public LibraryTests(GameFixture fixture)
        {
            Game = fixture.Game;
            Game.ToMainMenu();
            GameModeManager.PushMenu(Base);
        }

        /// <summary>
        /// Turns each sound trigger into a string, so one assertion can check the order of selects,
        /// cancels and moves; a move records its old and new index.
        /// </summary>
        private class RecordingSounds : MenuSoundEvents
        {
            public List<string> Events = new List<string>();

            public override void TriggerMenuSelect()
            {
                Events.Add("select");
            }

            public override void TriggerMenuCancel()
            {
                Events.Add("cancel");
            }

            public override void TriggerMenuUp(int OldIndex, int NewIndex, int NumIndices)
            {
                Events.Add("up " + OldIndex + " " + NewIndex);
            }

            public override void TriggerMenuDown(int OldIndex, int NewIndex, int NumIndices)
            {
                Events.Add("down " + OldIndex + " " + NewIndex);
            }
        }

        [Fact]
        public void MenuScreen_MovesOverHiddenItemsSelectsAndCancelsWithSounds()
        {
            RecordingSounds sounds = new RecordingSounds();
            // This becomes the global handler, so the finally block must restore a plain one;
            // otherwise later tests would keep recording into it.
            MenuEventManager.Handler = sounds;
            MenuScreen screen = new MenuScreen("Test");
            string chosen = null;
            screen.Menu.Add("First", (m) => chosen = m.Text);
            // The middle item reports itself invisible, so moving up or down should pass over it.
            screen.Menu.Add("Hidden", (m) => chosen = m.Text).OnIsItemVisible = (m) => false;
            screen.Menu.Add("Third", (m) => chosen = m.Text);
            GameModeManager.PushMenu(screen);
            try
            {
                Game.Press(Keys.Down);
                // Only one move is recorded, so this second Down, made on the last item, raises no
                // sound.
                Game.Press(Keys.Down);
                Game.Press(Keys.Enter);
                Assert.Equal("Third", chosen);
                Game.Press(Keys.Up);
                // Up goes back over Hidden to First; Escape then closes the screen and leaves Base
                // on top.
                Game.Press(Keys.Escape);
                Assert.Same(Base, GameModeManager.TopMenu());
                Assert.Equal(new[] { "down 0 2", "select", "up 2 0", "cancel" }, sounds.Events);
            }
            finally
            {
                MenuEventManager.Handler = new MenuSoundEvents();
            }
        }

        [Fact]
        public void ValueItems_StepClampWrapAndReportTheirValue()
        {
            MenuScreen screen = new MenuScreen("Values");
            // The value starts at 9 with a range of 0 to 10 and a step of 1; the callback rebuilds
            // the text from Value.
            UpdateIntegerMenuItem number = new UpdateIntegerMenuItem(9, 0, 10, 1, (m) => m.Text = "N" + ((UpdateIntegerMenuItem)m).Value);
            List<string> colours = new List<string> { "Red", "Green", "Blue" };
            UpdateEnumerationMenuItem choice = new UpdateEnumerationMenuItem(colours, 0, (m) => m.Text = colours[((UpdateEnumerationMenuItem)m).Value]);
            int toggled = 0;
            UpdateBooleanMenuItem toggle = new UpdateBooleanMenuItem("Sw", true, (m) => toggled++);
            screen.Menu.Add(number);
            screen.Menu.Add(choice);
            screen.Menu.Add(toggle);
            GameModeManager.PushMenu(screen);
            Game.Press(Keys.Right);
            Game.Press(Keys.Right);
            // Two Rights from 9 stop at 10: the value clamps at its upper bound and does not wrap.
            Assert.Equal(10, number.Value);
            Assert.Equal("N10", number.Text);
            Game.Press(Keys.Left);
            Assert.Equal("N9", number.Text);

            Game.Press(Keys.Down);
            // Left from index 0 wraps to the last colour, Blue; Enter then steps forward and wraps
            // from Blue back to Red.
            Game.Press(Keys.Left);
            Assert.Equal("Blue", choice.Text);
            Game.Press(Keys.Enter);
            Assert.Equal("Red", choice.Text);

            Assert.Equal(1, toggle.Value);
            // The count is already 1 before this item has had focus or any key, so its callback
            // has run once without input.
            Assert.Equal(1, toggled);
            Game.Press(Keys.Down);
            Game.Press(Keys.Right);
            // Right flips the value from 1 to 0 and runs the callback a second time.
            Assert.Equal(0, toggle.Value);
            Assert.Equal(2, toggled);
            GameModeManager.PopMenu();
        }

        [Fact]
        public void MessageBox_AcceptsOrCancelsAsItsTypeAllows()
        {
            string answer = null;
            // Every box sets the same variable from its accept and cancel callbacks, so answer
            // shows which one fired.
            MessageBoxScreen Box(DialogType type)
            {
                MessageBoxScreen box = new MessageBoxScreen(type, "Sure?");
                box.OnMessageAccepted = (m) => answer = "yes";
                box.OnMessageCancelled = (m) => answer = "no";
                GameModeManager.PushMenu(box);
                return box;
            }
            Box(DialogType.YesNo);
            // Enter accepts a YesNo box, which then closes itself and leaves Base on top.
            Game.Press(Keys.Enter);
            Assert.Equal("yes", answer);
            Assert.Same(Base, GameModeManager.TopMenu());

            MessageBoxScreen ok = Box(DialogType.Ok);
            // An Ok box stays on top after Escape, so the test has to pop it by hand.
            Game.Press(Keys.Escape);
            Assert.Same(ok, GameModeManager.TopMenu());
            GameModeManager.PopMenu();

            Box(DialogType.OkHiddenCancel);
            // An OkHiddenCancel box does act on Escape: it runs the cancel callback and closes.
            Game.Press(Keys.Escape);
            Assert.Equal("no", answer);
            Assert.Same(Base, GameModeManager.TopMenu());
        }

        [Fact]
        public void TimedNotice_ClosesAfterItsTimeAndRaisesItsTimeout()
        {
            bool timedOut = false;
            FullScreenTimedNotify notice = new FullScreenTimedNotify("Hello", 1f, (m) => timedOut = true);
            GameModeManager.PushMenu(notice);
            // 0.9 s is 54 frames, still short of the one-second limit; 0.2 s more adds 12 frames,
            // which passes it.
            Game.Run(0.9);
            Assert.Same(notice, GameModeManager.TopMenu());
            Game.Run(0.2);
            Assert.True(timedOut);
            Assert.Same(Base, GameModeManager.TopMenu());
        }

        [Fact]
        public void WaitDialog_StaysUntilTheOperationCompletesThenPopsAndRaisesItsEvent()
        {
            // The test finishes this task itself, so it decides when the dialog's operation is
            // complete.
            TaskCompletionSource<bool> work = new TaskCompletionSource<bool>();
            AnimatedWaitDialog wait = new AnimatedWaitDialog(work.Task, "Wait");
            int completed = 0;
            wait.OnOperationCompleted = (m) => completed++;
            GameModeManager.PushMenu(wait);
            Game.Run(0.5);
            Assert.Same(wait, GameModeManager.TopMenu());
            work.SetResult(true);
            // Once the task has completed, a single frame is enough for the dialog to raise its
            // event and pop itself.
            Game.Step();
            Assert.Equal(1, completed);
            Assert.Same(Base, GameModeManager.TopMenu());
            // A direct Update after the dialog has popped leaves the count at 1, so the event is
            // not raised a second time.
            wait.Update(new GameTime());
            Assert.Equal(1, completed);
        }

        [Fact]
        public void AnimatedSprite_PlaysASheetThenRaisesPlayEndAndFallsBackToItsDefault()
        {
            SpriteSheet idle = new SpriteSheet();
            idle.AddPage(ExplodingSlimePainter.Globals.Splatter1, 1, 1, 1);
            AnimatedSprite sprite = new AnimatedSprite("idle");
            sprite.AddSheet("idle", idle);
            // The sprite starts on the one-page idle sheet, the default named in its constructor,
            // and also gets the explosion sheet.
            sprite.AddSheet("boom", ExplodingSlimePainter.Globals.GenericExplodeSheet);
            int ended = 0;
            sprite.PlayEnd += (s, e) => ended++;
            sprite.Play("boom");
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2));
            // Each update covers 0.2 s; after the first, the boom sheet is on cell 1 and reports a
            // width of 64.
            sprite.Update(frame, 1f);
            Assert.Equal(1, sprite.CellIndex);
            Assert.Equal(64, sprite.GetWidth());
            sprite.Update(frame, 1f);
            Assert.True(sprite.IsBusy);
            sprite.Update(frame, 1f);
            // The third 0.2 s update ends boom: the sprite stops being busy, PlayEnd fires once,
            // and the width returns to the idle sheet's 32.
            Assert.False(sprite.IsBusy);
            Assert.Equal(1, ended);
            Assert.Equal(32, sprite.GetWidth());
        }

        [Fact]
        public void AvatarRender_RunsThroughTheStandInAndDropsANonLoopingAnimationAtItsEnd()
        {
            AvatarRender avatar = new AvatarRender();
            avatar.LoadContent(SharedGlobals.GraphicsDevice);
            avatar.AddAnimation(AvatarAnimationPreset.FemaleLaugh, false);
            // ActiveAnimations is private, so the test reads it through reflection to count what
            // is playing.
            List<BoneMatrixSourceAnimation> active = (List<BoneMatrixSourceAnimation>)typeof(AvatarRender).GetField("ActiveAnimations", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(avatar);
            // The laugh just added is the second entry; one animation was already in the list
            // before it.
            Assert.Equal(2, active.Count);
            BuiltinAnimation laugh = (BuiltinAnimation)active[1];
            bool isMale = avatar.Description.BodyType == AvatarBodyType.Male;
            // The preset stored follows the description's body type, so a male body gets MaleLaugh
            // even though FemaleLaugh was requested.
            Assert.Equal(isMale ? AvatarAnimationPreset.MaleLaugh : AvatarAnimationPreset.FemaleLaugh, laugh.MyPreset);
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.5));
            // Each update covers 1.5 s; after the first the laugh is still listed, and after the
            // second, 3 s in all, the non-looping laugh has been removed.
            avatar.Update(frame);
            Assert.Equal(2, active.Count);
            avatar.Update(frame);
            Assert.Single(active);
            avatar.Render();
            // Render draws into a target 336 pixels wide.
            Assert.Equal(336, avatar.RenderTarget.Width);
            // With the second argument true, FemaleShocked becomes MaleSurprised; with it false,
            // MaleSurprised becomes FemaleShocked, so the pairing works in both directions.
            Assert.Equal(AvatarAnimationPreset.MaleSurprised, new BuiltinAnimation(AvatarAnimationPreset.FemaleShocked, true, true).MyPreset);
            Assert.Equal(AvatarAnimationPreset.FemaleShocked, new BuiltinAnimation(AvatarAnimationPreset.MaleSurprised, false, true).MyPreset);
        }

        /// <summary>
        /// Writes each call the screen manager makes on it, tagged with its name, into a list all
        /// recorders share, so the order across screens can be checked.
        /// </summary>
        private class Recorder : GameMode
        {
            public string Name;
            public bool Exclusive;
            public List<string> Log;

            public override void Update(GameTime gameTime)
            {
                Log.Add(Name + " update");
            }

            public override void UpdateInput(GameTime gameTime)
            {
                Log.Add(Name + " input");
            }

            public override void Draw(GameTime gameTime)
            {
                Log.Add(Name + " draw");
            }

            public override void EnterState()
            {
                Log.Add(Name + " enter");
            }

            public override bool IsExclusive()
            {
                return Exclusive;
            }
        }

        [Fact]
        public void ScreenStack_UpdatesTheTopOnlyAndDrawsFromTheHighestExclusiveUp()
        {
            List<string> log = new List<string>();
            Recorder a = new Recorder { Name = "a", Exclusive = true, Log = log };
            Recorder b = new Recorder { Name = "b", Exclusive = true, Log = log };
            Recorder c = new Recorder { Name = "c", Log = log };
            Recorder d = new Recorder { Name = "d", Log = log };
            foreach (Recorder mode in new[] { a, b, c, d })
            {
                // Pushing runs EnterState straight away, so the enter lines appear in push order.
                GameModeManager.PushMenu(mode);
            }
            GameModeManager.Update(new GameTime());
            GameModeManager.Draw(new GameTime());
            // Update reaches only the top screen, d, with input before update; Draw begins at b,
            // the highest exclusive screen, and works upward, so a and Base are not drawn.
            Assert.Equal(new[] { "a enter", "b enter", "c enter", "d enter", "d input", "d update", "b draw", "c draw", "d draw" }, log);
            // PopToMenu(b) removes c and d; one more pop then leaves a on top.
            GameModeManager.PopToMenu(b);
            Assert.Same(b, GameModeManager.TopMenu());
            GameModeManager.PopMenu();
            Assert.Same(a, GameModeManager.TopMenu());
        }

        /// <summary>
        /// The box around what the text draws, and whether any of it is the colour asked for.
        /// </summary>
        private static Rectangle Ink(string text, float boxWidth, Func<Color, bool> wanted, out bool found)
        {
            GraphicsDevice gd = SharedGlobals.GraphicsDevice;
            // The target is 800 by 300 pixels, and all the index arithmetic below depends on those
            // two sizes.
            RenderTarget2D target = new RenderTarget2D(gd, 800, 300);
            gd.SetRenderTarget(target);
            // Clearing to transparent means any pixel whose alpha is above 0 was drawn by the
            // text.
            gd.Clear(Color.Transparent);
            UIHelper.Begin();
            PrettyString pretty = new PrettyString(text);
            // A positive width draws the text inside a box of that width and 300 high; otherwise
            // it is drawn from the origin.
            if (boxWidth > 0)
            {
                pretty.DrawBoxed(0, 0, boxWidth, 300);
            }
            else
            {
                pretty.Draw(Vector2.Zero);
            }
            UIHelper.End();
            // The target is detached from the device before its pixels are read back.
            gd.SetRenderTarget(null);
            Color[] pixels = new Color[800 * 300];
            target.GetData(pixels);
            target.Dispose();
            // The bounds start inverted so the first inked pixel sets them; with no ink at all the
            // result stays inverted, at 800,300 with a width of -800 and a height of -300.
            int left = 800, top = 300, right = -1, bottom = -1;
            found = false;
            for (int i = 0; i < pixels.Length; i++)
            {
                if (pixels[i].A > 0)
                {
                    // Pixel i sits at column i % 800 and row i / 800; for example, i = 1605 is
                    // column 5, row 2.
                    left = Math.Min(left, i % 800);
                    right = Math.Max(right, i % 800);
                    top = Math.Min(top, i / 800);
                    bottom = Math.Max(bottom, i / 800);
                    found |= wanted(pixels[i]);
                }
            }
            // Width and height include both edge pixels, so ink from column 10 to column 19 gives
            // a width of 10.
            return new Rectangle(left, top, right - left + 1, bottom - top + 1);
        }

        [Fact]
        public void PrettyString_TagsColourBreakAndChangeFontWithoutBeingPrinted()
        {
            bool red, green, any;
            Func<Color, bool> isRed = (c) => c.R > 200 && c.G < 60 && c.B < 60;
            // Plain text gives the reference box, and it must contain no strong red.
            Rectangle plain = Ink("Slime", 0, isRed, out red);
            Assert.False(red);
            Rectangle tagged = Ink("[Red]Sli[/Red]me[DefaultColor]", 0, isRed, out red);
            Assert.True(red);
            // The tags colour part of the text but add no width, so they are not printed.
            Assert.Equal(plain.Width, tagged.Width);

            Rectangle broken = Ink("Sli[BREAK]me", 0, isRed, out any);
            // [BREAK] splits the word over two lines, so the ink is taller by more than half a
            // line of the menu font and narrower than the word on one line.
            Assert.True(broken.Height > plain.Height + SharedGlobals.MenuFont.LineSpacing / 2);
            Assert.True(broken.Width < plain.Width);
            // The font tags change the size: the large font draws wider and the small font
            // narrower.
            Assert.True(Ink("[LargeFont]Slime", 0, isRed, out any).Width > plain.Width);
            Assert.True(Ink("[SmallFont]Slime", 0, isRed, out any).Width < plain.Width);

            // On its own, [A] draws something green.
            Ink("[A]", 0, (c) => c.G > 100 && c.R < 60 && c.B < 60, out green);
            Assert.True(green);
            // [Purple] on its own leaves ink wider than the plain word, so it is drawn as text
            // rather than taken as a colour tag.
            Assert.True(Ink("[Purple]", 0, isRed, out any).Width > plain.Width);

            Rectangle wide = Ink("paint every rock and the fort", 760, isRed, out any);
            Rectangle narrow = Ink("paint every rock and the fort", 200, isRed, out any);
            // Wrapped in a box 200 wide, the sentence takes more than twice the height it takes at
            // 760.
            Assert.True(narrow.Height > wide.Height * 2);
            // Boxed text starts right of column 0 even though the box sits at the origin.
            Assert.True(wide.Left > 0);
        }
    }
}
