/*
 * Collects the game's tuning numbers in one class, almost all of them compile-time constants read
 * by the entity, scoring and world code. The player entity turns the bounce, wiggle, charge and
 * kick animation values into sprite motion on every tick. The world manager starts each round's
 * countdown from TotalTime. SlimeThinkTime and SlimeEyeTimer are static fields rather than const,
 * so they can be reassigned while the game runs. Changing a const means rebuilding every assembly
 * that reads it, because C# copies const values into the calling code.
 */
#region using statements

#endregion

namespace ExplodingSlimePainter
{
    /// <summary>
    /// Has only static and const members, so it is used through the class name and never needs an
    /// instance.
    /// </summary>
    class Constants
    {
        //all modifiable values in the game
        public const float PixelsPerSecond = 1.0f;
        public const float ScoreCheckInterval = 4.0f;

        public const float EnemySpawnMinimumDistance = 100.0f;
        public const float EnemySpawnMinimumInterval = 0.5f;
        public const float EnemySpawnMaximumInterval = 4.2f;

        public const float SlimesSpawnedInitally = 12.0f;
        public const float SlimeSpawnCap = 22.0f;

        public const float PointsPerSecondRock = 1000;
        public const float PointsPerSecondHouse = 6000;
        public const float PointsPerSecondWall = 4000;

        public const float SpawnDuration = 1.0f;

        public const float PlayerTurnRate = 2.5f;

        public const float PlayerExplodeDuration = 2.0f;
        public const float PlayerRespawnWaitDuration = 3.0f;

        public const float PlayerWalkSpeed = 200.0f;
        
        public const float PlayerRadius = 0.5f;
        public const float PlayerCollisionRadius = 10.0f;

        /// <summary>
        /// Seconds in one walking bounce cycle. The player also starts KickTime at minus this
        /// value, so at time 0 with no charge, kickAlpha is 0.2 / 0.2 = 1 and no kick animation
        /// plays.
        /// </summary>
        public const float PlayerBounceDuration = 0.2f;
        /// <summary>
        /// Peak of the walking bounce. The player sets z = 4 * 10 * (a - a²), which is 0 at the
        /// start and end of a cycle and 10 at a = 0.5.
        /// </summary>
        public const float PlayerBounceHeight = 10.0f;

        /// <summary>
        /// Amplitude of the sine wiggle while walking; the player shifts its sprite by up to 5
        /// either way along its facing direction.
        /// </summary>
        public const float PlayerWiggleSize = 5.0f;

        public const float PlayerKickForce = 2.0f;
        public const float PlayerReach = 48.0f;
        public const float KickImpactRadius = 70.0f;
       
        public const float PlayerKickForceArrowVerticalOffset = 16.0f;

        /// <summary>
        /// The player lerps between the Min and Max pairs by charge. No charge gives 0.2 s and
        /// offset 20, full charge gives 0.13 s and offset 30, so a fuller kick plays faster and
        /// reaches further.
        /// </summary>
        public const float KickAnimationMinDuration = 0.2f;
        public const float KickAnimationMinOffset = 20.0f;
        public const float KickAnimationMaxDuration = 0.13f;
        public const float KickAnimationMaxOffset = 30.0f;
        
        public const float KickedSuperchageTime    = 2.0f;
        public const float KickVelocityDecayRate   = 2.0f;
        public const float KickMinSpeed            = 200.0f;
        public const float KickMaxSpeed            = 800.0f;
        /// <summary>
        /// Time the kick input must be held for full charge. ChargeAlpha climbs from 0 to 1 over
        /// this time, so holding for 1 s gives 0.5.
        /// </summary>
        public const float KickChargeTime          = 2.0f;
        /// <summary>
        /// Largest random shake applied to the player sprite, reached at full charge.
        /// </summary>
        public const float ChargeMaxAmplitude      = 8.0f;
        public const float ChargeMinSpeed          = 100.0f;
        public const float ChargeMaxSpeed          = 50.0f;

        /// <summary>
        /// Static instead of const, so unlike its neighbours it can be changed at run time.
        /// </summary>
        public static float SlimeThinkTime         = 4.0f;
        public const float SlimeThinkTimeVariance  = 1.0f;
        public const float SlimeMoveSpeed          = 120.0f;
        public const float SlimeMoveTime           = 0.5f;
        public const float SlimeMoveTimeVariance   = 0.3f;
        public const float ReqSlimeSplatterSpeed   = 2.0f;

        public const float SlimeExplodeDuration    = 0.1f;
        public const float SlimeExplodeDurationVar = 0.5f;
        public const float SlimeExplodeRadius      = 32.0f;
        public const float SlimeExplodeRadiusVar   = 35.0f;
        public const float SlimeBallRadius         = 12.0f;
        public const float SlimeBallRadiusVar      = 12.0f;
        public const float SlimeExplodeHeight      = 80.0f;
        public const int   SlimeExplodeCount       = 10;

        public const int NumSlimeColors            = 3;
        public const int SlimeFadeFrames           = 8;

        public const double SlimeJiggleRate        = 12.0;
        public const double SlimeJiggleRateVar     = 2.0;
        public const double SlimeJiggleAmount      = 1.0;
        public const double SlimeJiggleAmountVar   = 0.2;
        public const float SlimeJiggleAmountYBias  = 2.0f;
        public const float SlimeBounceAmountMultiplier = 0.2f;
        public const float SlimeBounceRateMultiplier = 4.0f;
        public const float SlimeIdleAmountMultiplier = 0.05f;
        public const float SlimeIdleRateMultiplier   = 1.0f;
        public const float SlimeMovingAmountMultiplier = 0.15f;
        public const float SlimeMovingRateMultiplier = 1.5f;
        public const float SlimeKickedAmountMultiplier = 0.2f;
        public const float SlimeKickedRateMultiplier = 3.0f;
        /// <summary>
        /// Also a mutable static field rather than a const.
        /// </summary>
        public static float SlimeEyeTimer = 1.2f;

        public const float SimpleEnemyExplodeDuration = 0.1f;

        public const float SphereEnemyRadius = 0.5f;
        public const float SphereEnemyCollisionRadius = 32.0f;

        public const float BulletRadius = 0.5f;
        public const float BulletVel = 900.0f;
        public const float BulletCollisionRadius = 15.0f;
        public const float BulletOwnerInvincibilityDuration = 0.055555556f * 1;

        /// <summary>
        /// Evaluates to π/3 (60 degrees) at compile time, because Math.PI is itself a const.
        /// </summary>
        public const float BulletSpreadAngle = (float)System.Math.PI/3.0f;
        public const float BulletSpreadCount = 3.0f;

        /// <summary>
        /// Protected, so only classes deriving from Constants can see it; 64 / 14 is about 4.57.
        /// </summary>
        protected const float WorldDimsRatio = 64.0f / 14.0f;

        public const float Height = 25.0f;

        public const float BulletMedPowerThresh = 1.0f;
        public const float BulletHighPowerThresh = 2.0f;

        public const int Score_SlimeKilled = 100;
        public const int Score_SlimeKickedBonus = 50;
        public const float UpgradeSpriteRadius = 0.5f;
        public const float UpgradeSpeed = 50.0f;
        public const float UpgradeCollisionRadius = 30.0f;
        public const float UpgradeLifespan = 5.0f;
        public const float UpgradeProximity = 1000.0f;
        public const float UpgradeAttractionRadius = 150.0f;

        /// <summary>
        /// Round length, copied into WorldManager.TimeRemaining at startup and again whenever Reset
        /// runs.
        /// </summary>
        public const float TotalTime = 150.0f;
    }
}
