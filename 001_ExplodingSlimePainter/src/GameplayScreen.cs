/*
 * Runs one round of the slime game and builds the main menu that starts it. NewGame resets the
 * world, places one or two knights, seeds slimes and pushes this screen. Each Update then moves
 * the knights from keys or gamepads, keeps slimes off the borders and spawns more on a random
 * cooldown. It also adds held-paint score every interval, and when time runs out it pushes the
 * high-score screen. Draw layers the paint, the aim arrows and the world, then the timer and score
 * overlays. KickSlimes and the spawn search share the reach-offset blast point and the knight
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxsaTix;

namespace ExplodingSlimePainter
{
    public class GameplayScreen : GameMode
    {
        /// <summary>
        /// Static so the menu built in BuildMainMenu can be reached without an instance; the menu
        /// items call back through Globals.GameplayScreen.
        /// </summary>
        public static PopUpMenuScreen MainMenu;
        public PlayerCharacterEntity Knight1;
        public PlayerCharacterEntity Knight2;
        public bool IsSpreadfire = false;
        float K1ArrowAngle;
        float K2ArrowAngle;
        bool IsTwoPlayer = false;
        public float EnemySpawnCooldownTimer;
        /// <summary>
        /// Phase in radians for the selected menu item's bobbing slimes; it keeps advancing across
        /// draws so the wobble is continuous.
        /// </summary>
        double CurrentBob = 0;

        /// <summary>
        /// Seconds until held paint is next turned into score; NewGame sets it to the full
        /// interval.
        /// </summary>
        double ScoreCheckTimer = 0;

        public GameplayScreen()
        {
            // Both managers are created here but only get their content in LoadContent, so
            // LoadContent must run before a game starts.
            Globals.PaintMgr = new SlimePaintManager();
            Globals.ScoreMgr = new ScoreManager();
        }

        public void LoadContent(ContentManager Content)
        {
            BuildMainMenu();
            Globals.PaintMgr.LoadContent(Content);
            Globals.ScoreMgr.LoadContent();
        }


        /// <summary>
        /// Draws one main-menu row: the text is inset by a 70-pixel margin each side, and a
        /// selected row gets a bobbing slime at each end in the row's colour.
        /// </summary>
        private void DrawMenuItem(MenuItemContainer sourceMenu, MenuItem Item, bool IsSelected, int MenuItemIndex, float x, float y, float w, float h)
        {
            float xMargin = 70f;
            w -= xMargin * 2;
            // Colours cycle by item index, so with four slime colours the fifth item reuses the
            // first colour.
            Color c = Globals.SlimeColors[MenuItemIndex % Globals.SlimeColors.Count];

            if (IsSelected)
            {
                float RangeX = 0.05f, RangeY = 0.05f;
                float speed = 12f;

                Color BodyColor = c;
                Vector2 BodyPos;
                Vector2 BodyScale;

                float BaseScale, TimeDelta;
                // First slime
                BodyPos.X = x + 16;
                BodyPos.Y = y;
                BodyScale.X = BodyScale.Y = 0.35f;

                BaseScale = 0.35f;
                TimeDelta = 1.0f / 60.0f;

                // Advances 12/60 = 0.2 radians per draw of the selected row, whatever the real
                // frame time is.
                CurrentBob += TimeDelta * speed;

                // Scale swings by 0.35 × 0.05 = 0.0175 around 0.35, so from 0.3325 to 0.3675, with
                // X and Y a quarter turn out of phase.
                BodyScale.X = (float)(0.35f + BaseScale * RangeX * Math.Sin(CurrentBob));
                BodyScale.Y = (float)(0.35f + BaseScale * RangeY * Math.Cos(CurrentBob));
                // Shifting by 80 × (0.35 − scale) moves the sprite by at most about 1.4 pixels,
                // against the change in size.
                BodyPos.Y += (80 * (0.35f - BodyScale.Y));
                BodyPos.X += (80 * (0.35f - BodyScale.X));
                BodyPos.X += 30.0f;

                UIHelper.Batch.Draw(Globals.SlimeBody, BodyPos, null, BodyColor, 0, Vector2.Zero, BodyScale, 0, 0);
                UIHelper.Batch.Draw(Globals.SlimeOverlay, BodyPos, null, Color.White, 0, Vector2.Zero, BodyScale, 0, 0);

                // Second slime                
                BodyPos.X += ((-60 + w) + xMargin) - 10.0f;

                UIHelper.Batch.Draw(Globals.SlimeBody, BodyPos, null, BodyColor, 0, Vector2.Zero, BodyScale, 0, 0);
                UIHelper.Batch.Draw(Globals.SlimeOverlay, BodyPos, null, Color.White, 0, Vector2.Zero, BodyScale, 0, 0);
            }

            x += xMargin;
            
            float padX = 0, padY = 0;
            UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, Item.Text,
                x - (padX * 0.5f), y - (padY * 0.5f), w + padX, h + padY,
                (IsSelected ? c : ColorEx.MenuFgNotSelected)
                );
        }


        /// <summary>
        /// A main-menu panel 35% of the screen wide and 55% high, centred horizontally and starting
        /// 40% down. Escape here requests quitting the game.
        /// </summary>
        class MyPopUpMenuScreen : PopUpMenuScreen
        {
            public MyPopUpMenuScreen() : base("Main Menu")
            {
                MyW = SharedGlobals.ScreenWidth * 0.35f;
                MyH = SharedGlobals.ScreenHeight * 0.55f;
                MyX = (SharedGlobals.ScreenWidth - MyW) * 0.5f;
                MyY = SharedGlobals.ScreenHeight * 0.4f;
                MyPadding = 15;

                // The menu width excludes padding on both sides so item text fits inside the
                // border.
                MyMenu.DisplayWidth = MyW - 2 * MyPadding;
                
            }

            public override void Draw(GameTime gameTime)
            {
                UIHelper.Begin();
                UIHelper.DrawFilledBox(MyX, MyY, MyW, MyH,
                   ColorEx.TransparentBlack80, Color.White);

                UIHelper.End();

                // The menu position is set every draw from the panel fields, so changing MyX or
                // MyY moves the items too.
                MyMenu.DisplayX = MyX + MyPadding;
                MyMenu.DisplayY = MyY + MyPadding;
                MyMenu.Draw(gameTime);

            }

            public override void Update(GameTime gameTime)
            {

                base.Update(gameTime);
                if (SharedGlobals.IM.IsNewKeyPress(Keys.Escape))
                    SharedGlobals.GameQuitRequested = true;
            }

        }

        public void BuildMainMenu()
        {
            MainMenu = new MyPopUpMenuScreen();

            MenuItemContainer Menu = MainMenu.Menu; 
            Menu.OnDrawItem = new MenuItemContainer.DrawEvent(DrawMenuItem);


            // Each start option sets the player count before NewGame, because CreateKnights reads
            // IsTwoPlayer.
            Menu.Add("One Player", (m) =>
                {
                    Globals.GameplayScreen.IsTwoPlayer = false;
                    Globals.GameplayScreen.NewGame();
                });
            
            Menu.Add("Two Players", (m) =>
                {
                    Globals.GameplayScreen.IsTwoPlayer = true;
                    Globals.GameplayScreen.NewGame();
                });

            Menu.Add("How To Play", (m) => GameModeManager.PushMenu(new InstructionsScreen()));
            Menu.Add("High Scores", (m) => GameModeManager.PushMenu(Globals.HighScoreDisplayScreen));
            Menu.Add("Credits", (m) => GameModeManager.PushMenu(new CreditsScreen()));
            Menu.Add("Quit Game", (m) => SharedGlobals.GameQuitRequested = true);
        }

        /// <summary>
        /// The order matters: the world is reset before the knights are made, and knights exist
        /// before slimes spawn, since CreateSlime measures distance to Knight1.
        /// </summary>
        public void NewGame()
        {
            WorldManager.Reset();
            WorldManager.ViewX = 0;
            WorldManager.ViewY = 0;

            ScoreCheckTimer = Constants.ScoreCheckInterval;

            CreateKnights();

            Globals.ScoreMgr.Reset();

            MediaPlayer.Play(Globals.BackgroundMusic1);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = 0.5f;

            IsSpreadfire = false;

            // The constant is cast to int, so a fractional value is truncated.
            for (int i = 0; i < (int)Constants.SlimesSpawnedInitally; ++i)
            {
                SpawnEnemy();
            }

            // A zero cooldown lets the first Update that finds room under the cap spawn a batch at
            // once.
            EnemySpawnCooldownTimer = 0;

            GameModeManager.PushMenu(this);
            Globals.PaintMgr.ClearPaint();
        }


        private void CreateKnights()
        {

            // Knight 1 starts at the world centre; knight 2 at 0.75 of that, so in a 1000×800
            // world they stand at (500, 400) and (375, 300).
            Vector2 pos = new Vector2(WorldManager.WorldWidth * 0.5f, WorldManager.WorldHeight * 0.5f);
            Knight1 = new PlayerCharacterEntity(pos);
            Knight1.slimeControlIndex = Globals.RedIndex;
            // Cleared for one-player games so the null checks in CreateSlime and at game end skip
            // it.
            Knight2 = null;
            if (IsTwoPlayer)
            {
                pos *= 0.75f;
                Knight2 = new PlayerCharacterEntity(pos);
                // Knight 2 gets kick and pull on Space and Left Shift, the second slime colour,
                // another sprite and the second gamepad index.
                Knight2.kickKey = Keys.Space;
                Knight2.pullKey = Keys.LeftShift;
                Knight2.slimeControlIndex = Globals.BlueIndex;
                Knight2.AltStaticSprite = true;
                Knight2.Index = PlayerIndex.Two;
            }
        }

        public override void EnterState()
        {
            base.EnterState();
        }
        

        public override void Draw(GameTime gameTime)
        {
            // Paint pre-rendering runs before the base draw and before the sprite batch opens.
            Globals.PaintMgr.PreEnvRender();
            base.Draw(gameTime);

            Globals.SpriteBatch.Begin();
            // Background first, then the paint layer, then the arrows, then the world entities, so
            // the arrows sit beneath the slimes and knights.
            Globals.SpriteBatch.Draw(Globals.SimplePlains, new Vector2(0, 0), Color.White);
            Globals.PaintMgr.PostEnvRender(Globals.SpriteBatch);

            RenderKnightArrows();

            WorldManager.Render(Globals.SpriteBatch);
            Globals.SpriteBatch.End();

            Globals.ScoreMgr.Render();
            
            // Seconds left are rounded to a whole number for display.
            string timeSpeechText = String.Format("Time: {0}", Math.Round(WorldManager.TimeRemaining));
            float strX = SharedGlobals.ScreenWidth * 0.85f;
            float strY = 0;
            float strW = SharedGlobals.ScreenWidth * 0.30f;
            float strH = SharedGlobals.ScreenHeight * 0.1f;
            UIHelper.Begin();
            UIHelper.DrawOutlinedString(SharedGlobals.MenuFont, timeSpeechText,
                strX, strY, strW, strH, Color.Wheat, Color.Black);

            string score1Str = String.Format("{0:N0}", Knight1.PlayerScore);
            float pad = 16;
            float sizeX = pad + 32;
            // The score text box starts one score-oval height plus padding above the bottom edge,
            // lining it up with the oval icon drawn at bottom-left.
            float sizeY = SharedGlobals.ScreenHeight - Globals.ScoreOval.Height - pad;
            float scoreBoxH = 150;
            float scoreWPad = Globals.ScoreOval.Width;

            UIHelper.DrawIcon(Globals.ScoreOval, 0, 0, SharedGlobals.ScreenWidth, SharedGlobals.ScreenHeight, 
                pad, HAlign.Left, VAlign.Bottom, Color.White);

            UIHelper.DrawIcon(Globals.Player1Icon, 0, 0, SharedGlobals.ScreenWidth, SharedGlobals.ScreenHeight,
                pad, HAlign.Left, VAlign.Bottom, Color.White);

            // Each score is drawn twice: first offset 2 pixels in translucent black as a shadow,
            // then in the knight's slime colour on top.
            UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, score1Str, sizeX + 2, sizeY + 2, scoreWPad, scoreBoxH,
            ColorEx.TransparentBlack80);
            UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, score1Str, sizeX, sizeY, scoreWPad, scoreBoxH,
                Globals.SlimeColors[Knight1.slimeControlIndex]);


            if (IsTwoPlayer)
            {
                string score2Str = String.Format("{0:N0}", Knight2.PlayerScore);
                
                UIHelper.DrawIcon(Globals.ScoreOval, 0, 0, SharedGlobals.ScreenWidth, SharedGlobals.ScreenHeight,
                    pad, HAlign.Right, VAlign.Bottom, Color.White);

                UIHelper.DrawIcon(Globals.Player2Icon, 0, 0, SharedGlobals.ScreenWidth, SharedGlobals.ScreenHeight,
                    pad, HAlign.Right, VAlign.Bottom, Color.White);

                sizeX = 899;

                UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, score2Str, sizeX + 2, sizeY + 2, scoreWPad, scoreBoxH,
                    ColorEx.TransparentBlack80);
                UIHelper.DrawStringBoxed(SharedGlobals.MenuFont, score2Str, sizeX, sizeY, scoreWPad, scoreBoxH,
                    Globals.SlimeColors[Knight2.slimeControlIndex]);
            }

            UIHelper.End();
        }

        private void RenderKnightArrows()
        {
            // Scales the aimer so it is drawn 140 pixels wide, whatever the texture size.
            float arrowS = 140 / (float)Globals.Aimer.Width;
            Vector2 arrowOrigin = new Vector2(Globals.Aimer.Width / 2, Globals.Aimer.Height / 2);
            // The arrow sits at the same point KickSlimes uses as its blast centre: reach along
            // the facing direction, raised by the vertical offset.
            Vector2 pos = Knight1.Position + (Knight1.NormalizedDirection * Constants.PlayerReach);
            pos.Y -= Constants.PlayerKickForceArrowVerticalOffset;
            // The sprite is rotated an extra quarter turn onto the atan2 angle taken in Update,
            // with rotation about the texture centre.
            Globals.SpriteBatch.Draw(Globals.Aimer, pos, null, Globals.SlimeColors[Knight1.slimeControlIndex],
                K1ArrowAngle + MathHelper.PiOver2, arrowOrigin, arrowS, SpriteEffects.None, 1);

            if (IsTwoPlayer)
            {

                Vector2 pos2 = Knight2.Position + (Knight2.NormalizedDirection * Constants.PlayerReach);
                pos2.Y -= Constants.PlayerKickForceArrowVerticalOffset;
                Globals.SpriteBatch.Draw(Globals.Aimer, pos2, null, Globals.SlimeColors[Knight2.slimeControlIndex],
                    K2ArrowAngle + MathHelper.PiOver2, arrowOrigin, arrowS, SpriteEffects.None, 1);
            }
        }


        public void SpawnEnemy()
        {
            CreateSlime();
        }

        public override void Update(GameTime gameTime)
        {
            // Elapsed time drives the round timer, the spawn cooldown and the score interval
            // below.
            float ElapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime);
            MoveSlimeFromBorders();

            if (SharedGlobals.IM.IsKeyDown(Keys.Escape))
            {
                GameModeManager.PopMenu();
            }

            // Player Movement
            int numPlayerInputsFound = 0;
            Vector2 playerMove = Vector2.Zero;
            if (SharedGlobals.IM.HasAccelerometer)
            {
                playerMove.X = -SharedGlobals.IM.CurrentAccelerometerReading.Y;
                numPlayerInputsFound++;
            }
            for (int i = 0; i < 4; i++)
            {
                if (SharedGlobals.IM.GamePadWasConnected[i])
                {
                    Vector2 leftStick = SharedGlobals.IM.CurrentGamePadStates[i].ThumbSticks.Left;
                    playerMove += leftStick;
                    numPlayerInputsFound++;
                }
            }

            K1ArrowAngle = (float)Math.Atan2(Knight1.NormalizedDirection.Y, Knight1.NormalizedDirection.X);
            // Knight 1 uses the arrow keys and knight 2 uses WASD; gamepad movement runs
            // afterwards and replaces the key velocity whenever that knight's pad is connected.
            MovePlayerByKeys(Knight1, Keys.Left, Keys.Right, Keys.Up, Keys.Down);
            if(IsTwoPlayer)
            {
                K2ArrowAngle = (float)Math.Atan2(Knight2.NormalizedDirection.Y, Knight2.NormalizedDirection.X);
                MovePlayerByKeys(Knight2, Keys.A, Keys.D, Keys.W, Keys.S);
            }

            MovePlayerByGamepad(Knight1);
            if (IsTwoPlayer)
            {
                MovePlayerByGamepad(Knight2);
            }

            // F2 spawns an extra slime immediately, bypassing the cooldown and the cap.
            if (SharedGlobals.IM.IsNewKeyPress(Keys.F2))
            {
                CreateSlime();
            }

            WorldManager.TimeRemaining -= ElapsedSeconds;
            EnemySpawnCooldownTimer -= ElapsedSeconds;

            if (EnemySpawnCooldownTimer < 0 && WorldManager.CurrentAliveSlimes < Constants.SlimeSpawnCap)
            {
                // The next cooldown is between 0.5 and 4.2 seconds; Next(3) yields 0 to 2 and the
                // loop runs one more time than that, so each batch is one to three slimes.
                EnemySpawnCooldownTimer = (float)(WorldManager.Rnd.NextDouble() * 3.7f + .5f);
                int NumToSpawn = WorldManager.Rnd.Next(3);
                for(int i = 0; i <= NumToSpawn; ++i)
                {
                    SpawnEnemy();
                }
            }

            ScoreCheckTimer -= ElapsedSeconds;
            if (ScoreCheckTimer <= 0)
            {
                // Adding the interval instead of resetting keeps any overshoot, so lag does not
                // drift the scoring rate.
                ScoreCheckTimer += Constants.ScoreCheckInterval;
                Knight1.PlayerScore += Globals.ScoreMgr.GetHeldScoreAmount(Knight1.slimeControlIndex);
                if (IsTwoPlayer)
                {
                    Knight2.PlayerScore += Globals.ScoreMgr.GetHeldScoreAmount(Knight2.slimeControlIndex);
                }
            }

            if (WorldManager.TimeRemaining <= 0)
            {
                // The better knight's score is the one entered, truncated to int; the lockout
                // keeps the high-score screen up for two units of its timer before input is taken.
                float PlayerScore = 0;
                if(Knight1 != null)
                {
                    PlayerScore = Knight1.PlayerScore;
                }
                if(Knight2 != null)
                {
                    if(Knight2.PlayerScore > PlayerScore)
                    {
                        PlayerScore = Knight2.PlayerScore;
                    }
                }
                HighScoreSystem.HighScoreJustScoredIndex = HighScoreSystem.InsertScore((int)PlayerScore);
                Globals.HighScoreDisplayScreen.LockoutTimer = 2;
                GameModeManager.PushMenu(Globals.HighScoreDisplayScreen);
            }

            WorldManager.Update(gameTime);
        }

        /// <summary>
        /// Pushes slimes back inside a 5% border. In a world 1000 wide a slime at x = 30 is moved
        /// to 51 and sent right at slime speed, with its vertical direction kept.
        /// </summary>
        private void MoveSlimeFromBorders()
        {
            List<SimpleSlime> allSlimes = WorldManager.GetAllEntitiesOfType<SimpleSlime>();
            foreach(SimpleSlime slime in allSlimes)
            {
                if(slime.Position.X < WorldManager.WorldWidth * 0.05f)
                {
                    slime.Position.X = WorldManager.WorldWidth * 0.05f + 1;
                    slime.Velocity = new Vector2(Math.Abs(slime.NormalizedDirection.X), slime.NormalizedDirection.Y) * Constants.SlimeMoveSpeed;
                    // Thinking is forced on so the slime reacts to its new velocity.
                    slime.ForceEnableThink();
                }
                else if (slime.Position.X > WorldManager.WorldWidth * 0.95f)
                {
                    slime.Position.X = WorldManager.WorldWidth * 0.95f - 1;
                    slime.Velocity = new Vector2(-Math.Abs(slime.NormalizedDirection.X), slime.NormalizedDirection.Y) * Constants.SlimeMoveSpeed;
                    slime.ForceEnableThink();
                }

                if (slime.Position.Y < WorldManager.WorldHeight * 0.05f)
                {
                    slime.Position.Y = WorldManager.WorldHeight * 0.05f + 1;
                    slime.Velocity = new Vector2(slime.NormalizedDirection.X, Math.Abs(slime.NormalizedDirection.Y)) * Constants.SlimeMoveSpeed;
                    slime.ForceEnableThink();
                }
                else if (slime.Position.Y > WorldManager.WorldHeight * 0.95f)
                {
                    slime.Position.Y = WorldManager.WorldHeight * 0.95f - 1;
                    slime.Velocity = new Vector2(slime.NormalizedDirection.X, -Math.Abs(slime.NormalizedDirection.Y)) * Constants.SlimeMoveSpeed;
                    slime.ForceEnableThink();
                }
            }
        }

        public void KickSlimes(PlayerCharacterEntity knight)
        {
            // The blast centre matches the drawn aim arrow, so what the arrow touches within the
            // impact radius is what gets kicked.
            Vector2 CenterOfBlast = knight.Position + (knight.NormalizedDirection * Constants.PlayerReach);
            CenterOfBlast.Y -= Constants.PlayerKickForceArrowVerticalOffset;
            List<SimpleSlime> slimesNearPlayer = WorldManager.GetEntitiesNear<SimpleSlime>(CenterOfBlast, Constants.KickImpactRadius);
            foreach(SimpleSlime item in slimesNearPlayer)
            {
                // Only visible slimes are kicked; each records its kicker and the time it was
                // kicked.
                if (item.Visible)
                {
                    item.KickingCharacter = knight;
                    item.wasKicked = true;
                    item.LastKickTime = item.TimeSpentAlive;
                    // Kick speed runs from KickMinSpeed at no charge to KickMaxSpeed at full
                    // charge, by ChargeAlpha from 0 to 1.
                    item.Velocity = knight.NormalizedDirection * MathHelper.Lerp(Constants.KickMinSpeed, Constants.KickMaxSpeed, knight.ChargeAlpha);
                    item.ForceEnableThink();
                }
            }
        }


        private void CreateSlime()
        {
            // Up to 50 random spots are tried; each must be far enough from every knight and on a
            // walkable colour at the slime's offset foot position.
            int maxAttempts = 50;
            SimpleSlime slime = new SimpleSlime();
            // The counter goes up before placement; an unplaced slime is unregistered and taken off
            // it again.
            WorldManager.CurrentAliveSlimes++;
            int numAttempts = 0;
            bool isOk = false;
            do
            {
                ++numAttempts;
                slime.Position = new Vector2(
                    (float)WorldManager.Rnd.NextDouble() * WorldManager.WorldWidth,
                    (float)WorldManager.Rnd.NextDouble() * WorldManager.WorldHeight);

                bool farEnoughAway = (WorldManager.GetDistance(slime, Knight1) >= Constants.EnemySpawnMinimumDistance);
                if (Knight2 != null)
                {
                    farEnoughAway &= (WorldManager.GetDistance(slime, Knight2) >= Constants.EnemySpawnMinimumDistance);
                }
                bool isWalkableColor = Globals.CanWalkAtLocation(slime.Position.X, slime.Position.Y + slime.GetOffsetY());

                isOk = farEnoughAway && isWalkableColor;
            } while (!isOk && numAttempts < maxAttempts);

            if (!isOk)
            {
                WorldManager.UnregisterEntity(slime);
                WorldManager.CurrentAliveSlimes--;
            }
        }

        private void MovePlayerByKeys(PlayerCharacterEntity knight, Keys left, Keys right, Keys up, Keys down)
        {
            Vector2 move = Vector2.Zero;
            // Left beats right and up beats down when both keys are held, so opposing keys never
            // cancel.
            if (SharedGlobals.IM.IsKeyDown(left))
            {
                move.X -= 1;
            }
            else if (SharedGlobals.IM.IsKeyDown(right))
            {
                move.X += 1;
            }
            if (SharedGlobals.IM.IsKeyDown(up))
            {
                move.Y -= 1;
            }
            else if (SharedGlobals.IM.IsKeyDown(down))
            {
                move.Y += 1;
            }

            // Diagonals are normalised so, for example, left plus up gives (−0.707, −0.707) and
            // moves no faster than one key.
            if (move.Length() > 0.01f)
            {
                move.Normalize();
            }

            // A charging knight moves at a speed between the charge limits chosen by its charge
            // level; otherwise it moves at walking speed.
            if (!knight.Charging)
            {
                knight.Velocity = Constants.PlayerWalkSpeed * move;
            }
            else
            {
                knight.Velocity = move * MathHelper.Lerp(Constants.ChargeMinSpeed, Constants.ChargeMaxSpeed, knight.ChargeAlpha);
            }
        }
        
        private void MovePlayerByGamepad(PlayerCharacterEntity knight)
        {
            GamePadState state = GamePad.GetState(knight.Index);
            if (state.IsConnected)
            {
                // With the stick centred, the knight keeps its current direction at the speed for
                // its mode, so it keeps moving.
                Vector2 move = knight.Velocity;

                if (move.LengthSquared() > 0)
                {
                    move.Normalize();
                }

                Vector2 newMove = state.ThumbSticks.Left;
                if (newMove.LengthSquared() > 0)
                {
                    move = newMove;
                    // Stick Y is positive upward while screen Y grows downward, hence the flip.
                    move.Y = -move.Y;
                }

                if (move.Length() > 0.01f)
                {
                    move.Normalize();
                }

                if (!knight.Charging)
                {
                    knight.Velocity = Constants.PlayerWalkSpeed * move;
                }
                else
                {
                    knight.Velocity = move * MathHelper.Lerp(Constants.ChargeMinSpeed, Constants.ChargeMaxSpeed, knight.ChargeAlpha);
                }

                // Make a normal 'hold still' mode.
                // Holding either trigger stops the knight, for example to aim a kick.
                if ((state.Triggers.Left > 0) || (state.Triggers.Right > 0))
                {
                    knight.Velocity = Vector2.Zero;
                }
            }
        }

        public void OnPlayerDead()
        {
        }

    }
}
