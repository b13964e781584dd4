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

        private readonly GameMode Base = new GameMode();

        public LibraryTests(GameFixture fixture)
        {
            Game = fixture.Game;
            Game.ToMainMenu();
            GameModeManager.PushMenu(Base);
        }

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
            MenuEventManager.Handler = sounds;
            MenuScreen screen = new MenuScreen("Test");
            string chosen = null;
            screen.Menu.Add("First", (m) => chosen = m.Text);
            screen.Menu.Add("Hidden", (m) => chosen = m.Text).OnIsItemVisible = (m) => false;
            screen.Menu.Add("Third", (m) => chosen = m.Text);
            GameModeManager.PushMenu(screen);
            try
            {
                Game.Press(Keys.Down);
                Game.Press(Keys.Down);
                Game.Press(Keys.Enter);
                Assert.Equal("Third", chosen);
                Game.Press(Keys.Up);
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
            Assert.Equal(10, number.Value);
            Assert.Equal("N10", number.Text);
            Game.Press(Keys.Left);
            Assert.Equal("N9", number.Text);

            Game.Press(Keys.Down);
            Game.Press(Keys.Left);
            Assert.Equal("Blue", choice.Text);
            Game.Press(Keys.Enter);
            Assert.Equal("Red", choice.Text);

            Assert.Equal(1, toggle.Value);
            Assert.Equal(1, toggled);
            Game.Press(Keys.Down);
            Game.Press(Keys.Right);
            Assert.Equal(0, toggle.Value);
            Assert.Equal(2, toggled);
            GameModeManager.PopMenu();
        }

        [Fact]
        public void MessageBox_AcceptsOrCancelsAsItsTypeAllows()
        {
            string answer = null;
            MessageBoxScreen Box(DialogType type)
            {
                MessageBoxScreen box = new MessageBoxScreen(type, "Sure?");
                box.OnMessageAccepted = (m) => answer = "yes";
                box.OnMessageCancelled = (m) => answer = "no";
                GameModeManager.PushMenu(box);
                return box;
            }
            Box(DialogType.YesNo);
            Game.Press(Keys.Enter);
            Assert.Equal("yes", answer);
            Assert.Same(Base, GameModeManager.TopMenu());

            MessageBoxScreen ok = Box(DialogType.Ok);
            Game.Press(Keys.Escape);
            Assert.Same(ok, GameModeManager.TopMenu());
            GameModeManager.PopMenu();

            Box(DialogType.OkHiddenCancel);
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
            Game.Run(0.9);
            Assert.Same(notice, GameModeManager.TopMenu());
            Game.Run(0.2);
            Assert.True(timedOut);
            Assert.Same(Base, GameModeManager.TopMenu());
        }

        [Fact]
        public void WaitDialog_StaysUntilTheOperationCompletesThenPopsAndRaisesItsEvent()
        {
            TaskCompletionSource<bool> work = new TaskCompletionSource<bool>();
            AnimatedWaitDialog wait = new AnimatedWaitDialog(work.Task, "Wait");
            int completed = 0;
            wait.OnOperationCompleted = (m) => completed++;
            GameModeManager.PushMenu(wait);
            Game.Run(0.5);
            Assert.Same(wait, GameModeManager.TopMenu());
            work.SetResult(true);
            Game.Step();
            Assert.Equal(1, completed);
            Assert.Same(Base, GameModeManager.TopMenu());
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
            sprite.AddSheet("boom", ExplodingSlimePainter.Globals.GenericExplodeSheet);
            int ended = 0;
            sprite.PlayEnd += (s, e) => ended++;
            sprite.Play("boom");
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2));
            sprite.Update(frame, 1f);
            Assert.Equal(1, sprite.CellIndex);
            Assert.Equal(64, sprite.GetWidth());
            sprite.Update(frame, 1f);
            Assert.True(sprite.IsBusy);
            sprite.Update(frame, 1f);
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
            List<BoneMatrixSourceAnimation> active = (List<BoneMatrixSourceAnimation>)typeof(AvatarRender).GetField("ActiveAnimations", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(avatar);
            Assert.Equal(2, active.Count);
            BuiltinAnimation laugh = (BuiltinAnimation)active[1];
            bool isMale = avatar.Description.BodyType == AvatarBodyType.Male;
            Assert.Equal(isMale ? AvatarAnimationPreset.MaleLaugh : AvatarAnimationPreset.FemaleLaugh, laugh.MyPreset);
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.5));
            avatar.Update(frame);
            Assert.Equal(2, active.Count);
            avatar.Update(frame);
            Assert.Single(active);
            avatar.Render();
            Assert.Equal(336, avatar.RenderTarget.Width);
            Assert.Equal(AvatarAnimationPreset.MaleSurprised, new BuiltinAnimation(AvatarAnimationPreset.FemaleShocked, true, true).MyPreset);
            Assert.Equal(AvatarAnimationPreset.FemaleShocked, new BuiltinAnimation(AvatarAnimationPreset.MaleSurprised, false, true).MyPreset);
        }
    }
}
