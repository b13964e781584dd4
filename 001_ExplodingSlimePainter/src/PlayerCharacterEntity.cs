/*
 * Drives one player avatar. Each tick it watches the kick key or gamepad A to charge a kick; on
 * release it asks the gameplay screen to kick slimes and plays a punch sound that gets louder with
 * charge. Holding the pull key or X draws nearby slimes of the player's control colour toward it
 * and sets a flag, so the next Render draws a pulsing ring once. The tick then turns charge, kick
 * and walk timing into WiggleFactor and the bounce height z, and Render applies both as a sprite
 * offset.
 */
#region using statements

using System;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

#endregion

namespace ExplodingSlimePainter
{
    public class PlayerCharacterEntity : BaseEntity
    {
        public float PlayerScore;
        private bool WasMoving;
        private double MoveStartTime;
        private float WiggleFactor;
        private float timeTicks;

        public bool AltStaticSprite;
        private float SpriteOffsetY = -48f;

        public PlayerIndex Index;
        public int slimeControlIndex;

        /// <summary>
        /// Both start times lie in the past, so no kick animation or charge is in progress when the
        /// entity appears.
        /// </summary>
        public double KickTime = -Constants.PlayerBounceDuration;
        public Keys kickKey = Keys.RightControl;
        public Keys pullKey = Keys.RightShift;

        public float ChargeAlpha;
        public double ChargeTime = -Constants.KickChargeTime;
        public bool Charging;

      

        public PlayerCharacterEntity( Vector2 spawnPos )
        {
            Position = spawnPos;
            CollidesWithHarmless = true;
            FootRadiusScale = 0f;
            DrawingAngle = MathHelper.PiOver2;
        }

        public override void Tick( GameTime gameTime )
        {
            base.Tick( gameTime );
            timeTicks++;
                
            if( !Charging )
            {
                // The key is read for PlayerIndex.One whatever this player's Index is, while the
                // gamepad uses Index.
                if( SharedGlobals.IM.IsKeyDown( kickKey, PlayerIndex.One ) 
                    || GamePad.GetState( Index ).IsButtonDown(Buttons.A) )
                {
                    Charging = true;
                    ChargeTime = gameTime.TotalGameTime.TotalSeconds;
                }
            }else if( Charging && !SharedGlobals.IM.IsKeyDown( kickKey, PlayerIndex.One ) && GamePad.GetState( Index).IsButtonUp( Buttons.A ) )
            {
                // Release needs both the key and the A button up; the kick fires once on that
                // transition.
                Charging = false;
                KickTime = gameTime.TotalGameTime.TotalSeconds;
                Globals.GameplayScreen.KickSlimes( this );

                // Maps charge 0..1 to volume 0.25..1. ChargeAlpha 0.5 gives 0.5^0.8 ≈ 0.574, and
                // 0.574 * 0.75 + 0.25 ≈ 0.68.
                float volume = (float) Math.Pow(ChargeAlpha, 0.8f)*(1.0f - 0.25f)
                    + 0.25f;
                float pitch = (float)WorldManager.GetRangedRandom(-0.2f, 0.2f);
                Globals.PunchKick.Play(volume, pitch, 0.0f);
            }

			// Unlike the kick check, this uses the key overload without a player index.
			if (SharedGlobals.IM.IsKeyDown(pullKey) || GamePad.GetState(Index).IsButtonDown(Buttons.X))
			{
				this.PullSlimes( this.slimeControlIndex, 256 );
				this.isPullingSlimes = true;
			}

            //figure out whether or not the player is moving
            float totalVelocity = Velocity.Length();
            // MoveStartTime records when walking began, so the bounce phase below starts at 0.
            if( totalVelocity > 0 && !WasMoving )
            {
                WasMoving = true;
                MoveStartTime = gameTime.TotalGameTime.TotalSeconds;
            }
            if( totalVelocity <= 0 && WasMoving )
            {
                WasMoving = false;
            }

            if( Charging )
            {
                // Holding for 3 s with a 2 s charge time gives 1.5, which is clamped to 1. The
                // value stays at its last setting after release.
                ChargeAlpha = MathHelper.Clamp(
                    (float)( gameTime.TotalGameTime.TotalSeconds - ChargeTime ) / Constants.KickChargeTime,
                    0, 1 );
            }
            // Uses the ChargeAlpha left over from the last charge, because ChargeAlpha only
            // updates while charging.
            float kickAlpha = (float)( gameTime.TotalGameTime.TotalSeconds - KickTime ) / MathHelper.Lerp( Constants.KickAnimationMinDuration, Constants.KickAnimationMaxDuration, ChargeAlpha );
            if( Charging )
            {
                WiggleFactor = MathHelper.Lerp( 0, Constants.ChargeMaxAmplitude, ChargeAlpha );
            }
            else if( kickAlpha < 1 )
            {
                // factor runs from -0.5 to 1 as kickAlpha goes from 0 to 1. The cubic 2f³ - 3f² +
                // 1 gives 0 at f = -0.5, a peak of 1 at f = 0 and 0 again at f = 1, so the sprite
                // lunges out and back.
                float factor = 1.5f*kickAlpha - 0.5f;
                WiggleFactor = 2*factor*factor*factor - 3*factor*factor + 1.0f;
                WiggleFactor *= MathHelper.Lerp( Constants.KickAnimationMinOffset, Constants.KickAnimationMaxOffset,
                                                   ChargeAlpha );
            }
            else if( WasMoving )
            {
                // The modulo repeats the bounce every PlayerBounceDuration. After 0.25 s of
                // walking, alph is 0.05 / 0.2 = 0.25, giving z = 40 * 0.1875 = 7.5 and a wiggle of
                // -5 * sin(π/2) = -5.
                float alph = (float)( gameTime.TotalGameTime.TotalSeconds - MoveStartTime )%Constants.PlayerBounceDuration;
                alph /= Constants.PlayerBounceDuration;
                z = 4*Constants.PlayerBounceHeight*( alph - alph*alph );
                WiggleFactor = -Constants.PlayerWiggleSize*(float)Math.Sin( alph*(2.0f*MathHelper.Pi) );
            }
            else
            {
                z = 0;
                WiggleFactor = 0;
            }
            
        }

		private bool isPullingSlimes = false;
		/// <summary>
		/// Points each matching slime's velocity straight at the player, with a speed equal to its
		/// distance, so farther slimes start faster; slimes of other colours are left alone.
		/// </summary>
		private void PullSlimes( int slimeColorIndex, float radius )
		{
			foreach( SimpleSlime E in WorldManager.GetEntitiesNear<SimpleSlime>(Position, radius) )
			{
				if( E.MyColor == Globals.SlimeColors[slimeColorIndex] )
				{
					E.ForceEnableThink();
					E.Velocity = -( E.Position - Position );
				}
			}
		}

        public override Collision.CollisionCategories CollisionCategories
        {
            get { return Collision.CollisionCategories.eAvatarEntity; }
        }
        public override int ZOrder
        {
            get { return 1; }
        }
        public override void OnCollide( BaseEntity e )
        {
            // Upgrade pickups return early, so the base collision response never runs for them.
            if( e is UpgradeEntity )
            {
                return;
            }

            base.OnCollide( e );
        }

        public override bool IsInvulnerableTo( BaseEntity e )
        {
            // Defers to the other entity, passing this player; another player would defer back.
            return e is PlayerCharacterEntity ? base.IsInvulnerableTo(e) : e.IsInvulnerableTo(this);
        }

        public override void Render( SpriteBatch SB )
        {
            Vector2 v = GetScreenSpacePosition();
            v.Y += SpriteOffsetY;
	        // The flag is cleared here, so the ring shows only on frames that follow a tick that
	        // pulled.
	        if( isPullingSlimes )
	        {
                isPullingSlimes = false;
		        // The scale pulses between 0.9 and 1.1 with the tick count; the origin (256, 256)
		        // centres the ring on the drawing point.
		        float t = 1f + 0.1f * (float)Math.Sin( timeTicks/10 );
		        SB.Draw( Globals.Ringu, new Vector2( Position.X, Position.Y + this.z ), null, Globals.SlimeColors[this.slimeControlIndex], 0f, new Vector2( 256f, 256f ), Vector2.One * t, SpriteEffects.None, 0f );
	        }
            if( Charging )
            {
                // While charging, the offset is random in both axes on each frame, up to
                // WiggleFactor either way, so the sprite shakes rather than swings.
                v.X += WiggleFactor*((float)WorldManager.Rnd.NextDouble()*2 - 1);
                v.Y += WiggleFactor*((float)WorldManager.Rnd.NextDouble()*2 - 1);
            }else
            {
                // Otherwise the kick lunge or the walk wiggle moves the sprite along its facing
                // direction.
                v += NormalizedDirection*WiggleFactor;
            }
            // The origin always comes from the main sprite's size, even when the alternate sprite
            // is drawn.
            SB.Draw( AltStaticSprite ? Globals.AltBouncyPlayer : Globals.BouncyPlayer,
                v, null, MyColor, 0.0f, new Vector2( Globals.BouncyPlayer.Width/2.0f, Globals.BouncyPlayer.Height/2.0f ), 1.0f, SpriteEffects.None, 0.0f );
        }
    }
}
