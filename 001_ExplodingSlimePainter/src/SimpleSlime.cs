/*
 * Runs a slime enemy. It drops in from a random height, wanders in timed think-and-move bursts,
 * jiggles by scaling its sprite, watches a nearby player with drawn eyes, and explodes on contact.
 * Tick calls base.Tick first for movement, then sets the jiggle scale, the fall, the gaze target
 * and the AI; Render reads the scale and gaze that Tick left. A kick (wasKicked and LastKickTime
 * are set outside this class) lasts KickedSuperchageTime. During it the colours flash, the jiggle
 * changes, velocity decays in place of the AI, and a wall hit is fatal.
 */
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace ExplodingSlimePainter
{
    class SimpleSlime : BaseEntity
    {
        /// <summary>
        /// Set once in OnCollide; deathTimer then counts down to removal.
        /// </summary>
        private bool dead;
        private double deathTimer;
        private AnimatedSprite MyBodySprite;

        private bool JustSpawned = true;

        private double ThinkTimer;
        private double MoveTimer;
        private double BobMagnitude = 1.0f;
        /// <summary>
        /// Negative until the first landing; afterwards it holds the TimeSpentAlive of the impact.
        /// </summary>
        private double TimeAtImpact = -1;
        /// <summary>
        /// Falling speed in units per second; it starts at 100 and grows by 750 each second in
        /// Tick.
        /// </summary>
        private float velocityDown = 100;
        private bool wasWoken;

        private int ColorType;

        private double BobRate;
        private double BobPhase;
        private double CurrentBob;
        public Vector2 LastLeftEyeballPosition;
        public Vector2 LastRightEyeballPosition;

        public override Collision.CollisionCategories CollisionCategories
        {
            get
            {
                return Collision.CollisionCategories.ePrimaryEntity;
            }
        }
        #region Events
        private bool SpawnedPickup;
        #endregion

        public SimpleSlime()
        {
            // Layer 0 is the body, tinted MyColor and holding the explode sheet. Layer 1 is the
            // overlay, drawn white and synced to layer 0 in Render.
            MakeSprite("idle");
            
            // The body's alright -- but the face!
            MySprite.AddSheet("idle", Globals.SlimeIdleSheet_Body);

            MySprite.AddSheet("explode", Globals.EnemyExplodeSheet);

           
            // Add a color spot overlay over the body
            MyBodySprite = new AnimatedSprite("idle");

            MyBodySprite.AddSheet("idle", Globals.SlimeIdleSheet_Overlay);

            MySpriteList.Add(MyBodySprite);

            Position = Vector2.Zero;
            // Spawns between 400 and 1000 above the ground so it falls in.
            z = (float)WorldManager.GetRangedRandom(400.0f, 1000.0);

            BobMagnitude = WorldManager.GetCenteredRandom(Constants.SlimeJiggleAmount, Constants.SlimeJiggleAmountVar);

            BobRate = WorldManager.GetCenteredRandom(Constants.SlimeJiggleRate, Constants.SlimeJiggleRateVar);
            // A random starting phase keeps slimes from jiggling in step.
            BobPhase = WorldManager.GetRangedRandom(0.0, Math.PI);
            CurrentBob = BobPhase;
            JustSpawned = true;

            SpriteRadius = Constants.SphereEnemyRadius;
            collisionRadius = Constants.SphereEnemyCollisionRadius;
            FootRadiusScale = 0.64f;

            Velocity = Vector2.Zero;

            // The index is kept as well as the colour because SpawnExplosion takes both.
            ColorType = WorldManager.Rnd.Next(Globals.SlimeColors.Count);
            MyColor = Globals.SlimeColors[ColorType];
        }
        public override bool IsInvulnerableTo(BaseEntity e)
        {
            // Explosions of other slimes do not kill this one.
            return base.IsInvulnerableTo(e) || e is Slimesplosion;
        }
        /// <summary>
        /// Runs at most once, since dead blocks repeats, so CurrentAliveSlimes drops by one per
        /// slime. e is null for a wall hit after a kick, which kills without score. A player
        /// touching a kicked slime earns score for the kicker, not for itself, with the kick bonus
        /// added.
        /// </summary>
        public override void OnCollide(BaseEntity e)
        {
            if (IsInvulnerableTo(e))
                return;

            if (dead)
                return;

            colliding = false;
            dead = true;
            WorldManager.CurrentAliveSlimes--;

            deathTimer = Constants.SimpleEnemyExplodeDuration;

           
            Globals.SlimeDeaths[WorldManager.Rnd.Next(Globals.SlimeDeaths.Count)].Play();

            if (e != null)
            {
                PlayerCharacterEntity e2 = e as PlayerCharacterEntity;
                if (e2 != null)
                {
                    if (wasKicked)
                    {
                        KickingCharacter.PlayerScore += Constants.Score_SlimeKilled;
                        KickingCharacter.PlayerScore += Constants.Score_SlimeKickedBonus;
                    }
                    else
                    {
                        e2.PlayerScore += Constants.Score_SlimeKilled;
                    }
                }
            }
            new Slimesplosion();
            Slimesplosion.SpawnExplosion(Position.X, Position.Y, MyColor, ColorType);
        }
        /// <summary>
        /// ThinkTimer -1 makes the next Tick start a new think cycle. wasWoken skips the random
        /// heading, so a velocity set by the caller is kept until MoveTimer runs out, which clears
        /// wasWoken.
        /// </summary>
        public void ForceEnableThink()
        {
            ThinkTimer = -1;
            wasWoken = true;
        }
        Vector2 LookAtTarget = new Vector2(0.0f, 0.0f);
        protected override Vector2 GetScreenSpacePosition()
        {
            Vector2 v = base.GetScreenSpacePosition();
            // Keeps the bottom planted when the jiggle shrinks Y. SpriteRadius 1 with a Y scale of
            // 0.9 lowers the sprite by 48 * 0.1 = 4.8 pixels.
            v.Y += 48.0f * SpriteRadius * (1.0f - SpriteScale2D.Y);
            return v;
        }
        public override Color GetSpriteColor(int Index)
        {
            Color c = Index == 0 ? MyColor : Color.White;

            if (wasKicked)
            {
                Color WhiteColor = Index == 0 ? Color.White : Color.Yellow;

                const double TimeOfKickAnimDecay = 2.0;
                // One second after a kick, KickAnimTimer is 0.5 and FlashRate is 20 - 0.354 * 10 ≈
                // 16.5, so the flash slows over time. The lerp amount (0.5 + sin) * 0.5 swings
                // between -0.25 and 0.75.
                double KickAnimTimer = (TimeSpentAlive - LastKickTime) / TimeOfKickAnimDecay;
                double FlashRate = (20.0) - (System.Math.Pow(KickAnimTimer, 1.5f) * 10.0);
                float Intensity = 0.5f;

                float InterpValue = (float)(0.5f + (Math.Sin(KickAnimTimer * FlashRate * Math.PI * 2.0)));
                c = Color.Lerp(c, WhiteColor, InterpValue * Intensity);
            }

            return c;
        }

        public override void Tick(GameTime gameTime)
        {
            double dt = gameTime.ElapsedGameTime.TotalSeconds;

            // base.Tick runs first, so position and TimeSpentAlive are current for the kick and
            // impact timings below.
            base.Tick(gameTime);

            float InterpOfBobSpeedoInfluence = 0.0f;

            if (wasKicked)
            {
                double d = TimeSpentAlive - LastKickTime;
                // Fraction of the kick period gone. Once it passes 1, wasKicked is cleared, ending
                // the flash, the kick jiggle, the velocity decay and the wall explosion; this same
                // tick already takes the non-kicked path.
                InterpOfBobSpeedoInfluence = (float)d / Constants.KickedSuperchageTime;
                if (InterpOfBobSpeedoInfluence > 1.0f)
                    wasKicked = false;
            }

            // Later cases override earlier ones: idle, then moving, then kicked, then a recent
            // landing.
            double squashX = Constants.SlimeIdleAmountMultiplier;
            double squashY = Constants.SlimeIdleAmountMultiplier;

            double NewBobRateTarget = BobRate * Constants.SlimeIdleRateMultiplier;
            if (IsMoving() == true)
            {
                // NormalizedDirection components are -1, 0 or 1. Moving straight sideways squashes
                // only X, while diagonal movement squashes both axes.
                squashX = Constants.SlimeMovingAmountMultiplier * Math.Min(Math.Abs(NormalizedDirection.X), 1.0f);
                squashY = Constants.SlimeMovingAmountMultiplier * Constants.SlimeJiggleAmountYBias * Math.Min(Math.Abs(NormalizedDirection.Y), 1.0f);

                NewBobRateTarget = BobRate * Constants.SlimeMovingRateMultiplier;
            }

            if(wasKicked)
            {
                squashX = MathHelper.Lerp(Constants.SlimeKickedAmountMultiplier, Constants.SlimeIdleAmountMultiplier, InterpOfBobSpeedoInfluence);
                squashY = Constants.SlimeJiggleAmountYBias * MathHelper.Lerp(Constants.SlimeKickedAmountMultiplier, Constants.SlimeIdleAmountMultiplier, InterpOfBobSpeedoInfluence);
                NewBobRateTarget = BobRate * MathHelper.Lerp(Constants.SlimeKickedRateMultiplier, Constants.SlimeIdleRateMultiplier, InterpOfBobSpeedoInfluence);
            }

            #region Ping once after impact from a fall
            if (TimeAtImpact >= 0)
            {
                double ElapsedTimeFromImpact = TimeSpentAlive - TimeAtImpact;
                const double TimeToReturnFromPing = 1.5;
                if (ElapsedTimeFromImpact < TimeToReturnFromPing)
                {
                    // PingAmount falls from 1 at landing to 0 after 1.5 seconds and is squared. At
                    // 0.75 seconds the bounce weight is 0.25.
                    double PingAmount = (TimeToReturnFromPing - ElapsedTimeFromImpact) / TimeToReturnFromPing;

                    squashX = MathHelper.Lerp(Constants.SlimeIdleAmountMultiplier, Constants.SlimeBounceAmountMultiplier, (float)(PingAmount*PingAmount));
                    squashY = MathHelper.Lerp(Constants.SlimeIdleAmountMultiplier, Constants.SlimeBounceAmountMultiplier, (float)(PingAmount * PingAmount));

                    NewBobRateTarget = BobRate * MathHelper.Lerp(Constants.SlimeIdleRateMultiplier, Constants.SlimeBounceRateMultiplier, (float)(PingAmount * PingAmount));
                }
            }
            #endregion

            // Accumulating the phase lets the rate change without the wobble jumping.
            CurrentBob += gameTime.ElapsedGameTime.TotalSeconds * NewBobRateTarget;
            // Sine on X and cosine on Y keep the two axes a quarter cycle apart.
            SpriteScale2D.X = (float)(1.0 + BobMagnitude *squashX * Math.Sin(CurrentBob));
            SpriteScale2D.Y = (float)(1.0 + BobMagnitude * squashY * Math.Cos(CurrentBob));

            const float AccelerationDown = 750.0f;
            velocityDown += (float)dt * AccelerationDown; 

            if (this.z > 0.0f)
            {
                // The first time z would go below zero it is clamped to 0, the landing time is
                // stored for the bounce, and a twang plays. After that z stays at 0, so this never
                // repeats.
                this.z = (float)(this.z - dt * velocityDown);
                if (this.z < 0.0f)
                {
                    this.z = 0.0f;
                    TimeAtImpact = TimeSpentAlive;

                    float Volume = (float)WorldManager.GetRangedRandom(0.1f, 0.6f);
                    float Pitch = (float)WorldManager.GetRangedRandom(-0.5, 0.4f);

                    // Pan from X: X 0 gives -1, X 640 gives 0 and X 1280 gives 1.
                    float RelativeX = (Position.X - 640) / 640;
                    Globals.WobbleTwang.Play(Volume, Pitch, RelativeX);
                }
            }

            #region Update Look at target 
            // Gaze priority is Knight1 within 280, then Knight2 if present and within 280, and
            // otherwise a random glance.
            const float LookAtRadius = 280.0f;
            PlayerCharacterEntity Knight1 = Globals.GameplayScreen.Knight1;
            PlayerCharacterEntity Knight2 = Globals.GameplayScreen.Knight2;
            if (WorldManager.GetDistance(Knight1, this) < LookAtRadius)
                DesiredLookAtTarget = Knight1.Position;
            else if(Knight2!=null && (WorldManager.GetDistance(Knight2, this) < LookAtRadius))
                DesiredLookAtTarget = Knight2.Position;
            else
            {
                EyeTimer -= dt;
                if (EyeTimer < 0.0)
                {
                    EyeTimer = Constants.SlimeEyeTimer;
                    // Each glance switches side. A target left of the slime moves to between X +
                    // 100 and 1400; otherwise it moves to between -200 and X - 100, with Y centred
                    // on the slime's.
                    if (DesiredLookAtTarget.X < this.Position.X)
                    {
                        DesiredLookAtTarget.X = (float)WorldManager.GetRangedRandom(this.Position.X + 100, 1400.0);
                    }
                    else
                    {
                        DesiredLookAtTarget.X = (float)WorldManager.GetRangedRandom(-200, this.Position.X - 100);
                    }
                    DesiredLookAtTarget.Y = (float)WorldManager.GetCenteredRandom(this.Position.Y, 100);
                }
            }
            // Moves a quarter of the remaining gap each tick, so the eyes ease toward the target.
            LookAtTarget = Vector2.Lerp(LookAtTarget, DesiredLookAtTarget, 0.25f);
            #endregion

            // Runs at the end of the first Tick and overwrites the timers. EyeTimer gets half the
            // usual wait, so the first wander glance comes sooner.
            if (JustSpawned)
            {
                ThinkTimer = Constants.SlimeThinkTime;
                JustSpawned = false;
                MoveTimer = 0;
                EyeTimer = Constants.SlimeEyeTimer / 2.0f;
            }
            if (dead == false)
            {
                if(wasKicked)
                {
                    // Velocity shrinks by KickVelocityDecayRate * dt of itself each tick; rate 2
                    // at dt 0.016 removes 3.2% per tick. Returning here skips the AI, so it cannot
                    // override the kick.
                    this.Velocity = this.Velocity - (Velocity * Constants.KickVelocityDecayRate * (float)dt);
                    return;
                }

                ThinkTimer -= dt;
                if (ThinkTimer < 0.0)
                {
                    // Each cycle gets a new think interval and move duration, each its base plus
                    // up to its variance.
                    ThinkTimer = Constants.SlimeThinkTime + WorldManager.Rnd.NextDouble() * Constants.SlimeThinkTimeVariance;
                    MoveTimer = Constants.SlimeMoveTime + WorldManager.Rnd.NextDouble() * Constants.SlimeMoveTimeVariance;

                    if (!wasWoken)
                    {
                        // Rnd.Next(-10, 10) excludes 10, so each axis runs from -1.0 to 0.9 in 0.1
                        // steps. The vector is not normalized, so speed varies and can be zero.
                        Vector2 velocityUnnormalized = new Vector2(WorldManager.Rnd.Next(-10, 10) * 0.1f, WorldManager.Rnd.Next(-10, 10) * 0.1f);
                        this.Velocity = velocityUnnormalized * Constants.SlimeMoveSpeed;
                    }
                }

                MoveTimer -= dt;
                // Once the move period is over, velocity is zeroed every tick until the next
                // think.
                if (MoveTimer <= 0.0)
                {
                    wasWoken = false;
                    this.Velocity = Vector2.Zero;
                    return;
                }
            }
            else
            {
                // A dead slime skips the AI but base.Tick still moves it. It is removed after
                // SimpleEnemyExplodeDuration.
                deathTimer -= dt;

                if (deathTimer <= 0.0)
                {
                    WorldManager.UnregisterEntity(this);
                }
            }
        }
        private Vector2 DesiredLookAtTarget = new Vector2(0.0f, 0.0f);
        private double EyeTimer = 0.0f;
        public override void Render(SpriteBatch SB)
        {
            if (Visible && (MySprite != null))
            {
                // The overlay copies the body's animation state so both layers show the same
                // frame.
                MySpriteList[1].MatchStateOf(MySpriteList[0]);
                base.Render(SB);

                Vector2 BaseCenter = GetScreenSpacePosition();

                // Eases 20% per frame toward the facing sign (-1, 0 or 1), sliding both eyes up to
                // 10 pixels toward the facing.
                SmoothedEyeDir = MathHelper.Lerp(SmoothedEyeDir, Math.Sign( NormalizedDirection.X), 0.2f);
                for (int IdxEyeball = 0; IdxEyeball < 2; IdxEyeball++)
                {
                    const float PixelsToLookAhead = 10f;
                    float EyeLookAhead = SmoothedEyeDir * PixelsToLookAhead;
                    const float sep = 15;
                    const float down = -10;
                    Vector2 EyeballPosition = BaseCenter;

                    EyeballPosition.X -= 7;
                    // Eye 0 gets -15 and eye 1 gets +15. With the -7 shift the eyes sit at -22 and
                    // +8 from the centre before look-ahead.
                    float offsetX = sep * ((IdxEyeball * 2) - 1);
                    EyeballPosition.X += (offsetX+EyeLookAhead);
                    EyeballPosition.Y += down;

                    if (IdxEyeball == 0)
                        LastLeftEyeballPosition = EyeballPosition;
                    else
                        LastRightEyeballPosition = EyeballPosition;

                    // A zero origin makes EyeballPosition the texture's top-left corner, drawn at
                    // quarter size.
                    Vector2 Origin = new Vector2(0.0f, 0.0f);
                    Vector2 EyeballScale = new Vector2(0.25f, 0.25f);
                    SB.Draw(Globals.SlimeEyeball, EyeballPosition, null, Color.White, 0.0f, Origin, EyeballScale, SpriteEffects.None, 0.0f);

                    Vector2 IrisPosition = EyeballPosition;
                    Vector2 DiffVector = LookAtTarget;
                    DiffVector.X -= IrisPosition.X;
                    DiffVector.Y -= IrisPosition.Y;
                    // The vector is normalized only when longer than 1, so the iris moves at most
                    // 2.5 pixels toward LookAtTarget, and less when the target is within a pixel.
                    if (DiffVector.Length() > 1.0f)
                        DiffVector.Normalize();
                    const float IrisProgressLimit = 2.5f;
                    IrisPosition += DiffVector * IrisProgressLimit;
                    SB.Draw(Globals.SlimeIris, IrisPosition, null, Color.White, 0.0f, Origin, EyeballScale, SpriteEffects.None, 0.0f);
                }
            }
        }
        /// <summary>
        /// Starts at 1, matching the initial +X facing.
        /// </summary>
        float SmoothedEyeDir = 1.0f;
    }
}
