/*
 * Base class for world objects. It holds a position, a height z, a velocity and a list of sprite
 * layers. Each Tick advances TimeSpentAlive, moves the entity along its velocity in steps of at
 * most one unit, stops at the first unwalkable step, and then advances MySprite. Render and
 * RenderShadow draw every layer, lifted on screen by z. Subclasses override Tick, OnCollide,
 * Render and the category and order properties. The Velocity setter keeps the per-axis facing used
 * by movement and by subclasses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxsaTix;

namespace ExplodingSlimePainter
{
    public class BaseEntity
    {
        #region Constructors
        /// <summary>
        /// Registers through the deferred path and starts at the origin.
        /// </summary>
        public BaseEntity()
        {
            WorldManager.RegisterNewEntityDeferred(this);
            Position = Vector2.Zero;
        }

        /// <summary>
        /// Registers immediately only when asked. With false nothing is registered here;
        /// ExplosionParticle registers itself, deferred, after setting up its sprite.
        /// </summary>
        public BaseEntity(bool registerMe)
        {
            if (registerMe)
                WorldManager.RegisterNewEntity(this);
        }
        #endregion

        #region Collision-related
        public virtual void OnCollide(BaseEntity e) { }
        #endregion

        #region Physics- and movement-related
        /// <summary>
        /// Gives the vertical distance from the position down to the feet, so walkability is tested
        /// at the feet rather than the centre. Example: FootRadiusScale 0.64, SpriteRadius 1 and a
        /// 100-pixel-high sprite give 0.64 * 100 * 0.5 = 32. Without a sprite the test point is the
        /// position itself.
        /// </summary>
        public float GetOffsetY()
        {
            if (MySprite == null)
                return 0.0f;

            float CombinedRadius = (FootRadiusScale * SpriteRadius);
            return (CombinedRadius * MySprite.GetHeight()) * 0.5f;
        }
        public virtual void Tick(GameTime gameTime)
        {
            double dt = gameTime.ElapsedGameTime.TotalSeconds;
            TimeSpentAlive += dt;

            float OffsetY = GetOffsetY();
            // An entity that starts the tick on unwalkable ground ignores the map for this whole
            // tick, so it can move out instead of sticking.
            bool CollidesWithMapAtBeginning = !Globals.CanWalkAtLocation(Position.X, Position.Y + OffsetY);

            // The path is walked in steps of at most one unit. Example: speed 100 at dt 0.016
            // covers 1.6, taken as a step of 1 then one of 0.6.
            float DistanceToCover = (Velocity.Length() * (float)dt);
            for (float MovedDistance = 0.0f; MovedDistance < DistanceToCover; )
            {
                // The last step is only what is left, so the total distance is DistanceToCover.
                float Step = Math.Min(DistanceToCover - MovedDistance, 1.0f);
                MovedDistance += Step;

                // Save the last normalized direction if we're moving
                Vector2 DirectionOfConsideredMovement = NormalizedDirection;
                if (Velocity.LengthSquared() > 0.0f)
                {
                    DirectionOfConsideredMovement = Velocity;
                    DirectionOfConsideredMovement.Normalize();
                }

                Vector2 NewPosition = Position + (DirectionOfConsideredMovement * Step);

                bool ValidNewPosition =
                    CollidesWithMapAtBeginning ||
                    IgnoreWalkCollision ||
                    (Globals.CanWalkAtLocation(NewPosition.X, NewPosition.Y + OffsetY));

                // On the first blocked step the entity stays at its last walkable point; Velocity
                // itself is kept.
                if (ValidNewPosition)
                {
                    Position = NewPosition;
                }
                else
                {
                    // A kicked slime that is still moving explodes on hitting a wall. The null
                    // argument tells OnCollide there is no other entity, so no score is given.
                    if(this is SimpleSlime && IsMoving() && wasKicked)
                        OnCollide(null);
                    break;
                }
            }

            // Only MySprite is advanced here; other layers in MySpriteList are not updated by this
            // method.
            if (MySprite != null)
                MySprite.Update(gameTime, 1.0f);
        }
        public bool IsMoving()
        {
            return (TrueVelocity.LengthSquared() > 0.0f);
        }
        #endregion

        #region Sprite, AI and State variables
        protected AnimatedSprite MySprite = null;
        public float SpriteRadius; //.. compared to the original size
        protected float DrawingAngle = 0.0f;
        /// <summary>
        /// The first sprite made becomes MySprite and also goes into MySpriteList, so it is drawn
        /// first. Render and RenderShadow draw only once MySprite is set.
        /// </summary>
        protected void MakeSprite(string InitialState)
        {
            MySprite = new AnimatedSprite(InitialState);
            MySpriteList.Add(MySprite);
        }
        #endregion

        #region Miscellaneous overrides/toggles
        public virtual bool IsInvulnerableTo(BaseEntity e)
        {
            if (e is UpgradeEntity)
                return true;
            return false;
        }
        #endregion

        #region Rendering
        private Vector2 SavedLastNormalizedDirection = new Vector2(1.0f, 0.0f);        

        /// <summary>
        /// Holds the sign of each velocity axis, not a unit vector: velocity (3, -4) gives (1, -1).
        /// It starts facing +X.
        /// </summary>
        public Vector2 NormalizedDirection
        {
            get
            {
                return SavedLastNormalizedDirection;
            }
        }
        protected float collisionRadius = 10.0f;
        protected bool colliding = true;
        public  bool Visible = true;
        protected bool HasShadow = true;
        /// <summary>
        /// Compared with TimeSpentAlive by subclasses to time kick effects.
        /// </summary>
        public double LastKickTime = -1.0;
        protected float FootRadiusScale = 1.0f;
        /// <summary>
        /// The shadow shrinks as z grows: the scale is lerped toward zero by z / 400 clamped to
        /// [0.1, 1]. So z 0 keeps 90% of the scale, z 200 keeps half, and z 400 or more hides it.
        /// </summary>
        public virtual void RenderShadow(SpriteBatch SB)
        {
            if(HasShadow && Visible && (MySprite!=null))
            {
                Vector2 ShadowPosition = GetShadowPosition();
                Vector2 Scale = Vector2.Lerp(SpriteScale2D, Vector2.Zero, MathHelper.Clamp(z / 400.0f, 0.1f, 1.0f));
                foreach (AnimatedSprite Sprite in MySpriteList)
                {
                    Sprite.Draw(SB, ShadowPosition, DrawingAngle, SpriteRadius, IxsaTix.ColorEx.TransparentBlack20, false, Scale, Matrix.Identity, false);
                }
            }
        }
        protected virtual Vector2 GetScreenSpacePosition()
        {
            Vector2 ScreenSpacePosition = WorldManager.ToScreenSpace(this);
            ScreenSpacePosition.Y -= z;
            return ScreenSpacePosition;
        }

        protected virtual Vector2 GetShadowPosition()
        {
            Vector2 ShadowPosition = GetScreenSpacePosition();
            ShadowPosition.X += 6.0f;
            // Adding z back cancels the lift from GetScreenSpacePosition, so the shadow stays on
            // the ground, offset by (6, 3).
            ShadowPosition.Y += 3.0f + z;
            return ShadowPosition;
        }
        public Color MyColor = Color.White;
        public virtual Color GetSpriteColor(int Index)
        {
            return MyColor;
        }
        /// <summary>
        /// Every layer is drawn at the same position. GetSpriteColor receives the layer's index in
        /// MySpriteList so subclasses can tint each layer.
        /// </summary>
        public virtual void Render(SpriteBatch SB)
        {
            if (Visible && (MySprite != null))
            {
                Vector2 SpritePosition = GetScreenSpacePosition();

                int SpriteToRenderIndex = 0;
                foreach (AnimatedSprite Sprite in MySpriteList)
                {
                    Color CurrentColor = GetSpriteColor(SpriteToRenderIndex);

                    SpriteToRenderIndex++;
                    Sprite.Draw(SB, SpritePosition, DrawingAngle, SpriteRadius, CurrentColor, false, SpriteScale2D, Matrix.Identity, false);
                }
            }
        }
        protected Vector2 SpriteScale2D = new Vector2(1.0f, 1.0f);
        protected List<AnimatedSprite> MySpriteList = new List<AnimatedSprite>();
        #endregion

        #region To be hidden away, soon
        public Vector2 Position;
        public float z;
        private Vector2 TrueVelocity;

        public Vector2 Velocity
        {
            get
            {
                return TrueVelocity;
            }
            // A zero velocity leaves the saved direction unchanged, so a stopped entity keeps its
            // last facing.
            set
            {
                TrueVelocity = value;
                if (IsMoving())
                {
                    SavedLastNormalizedDirection.X = Math.Sign(TrueVelocity.X);
                    SavedLastNormalizedDirection.Y = Math.Sign(TrueVelocity.Y);
                }
            }
        }
        public double TimeSpentAlive;
        public float CollisionRadius
        {
            get
            {
                return collisionRadius;
            }
        }
        public bool Colliding
        {
            get
            {
                return colliding;
            }
        }
        public bool IgnoreWalkCollision;
        public virtual bool Harmless
        {
            get
            {
                return false;
            }
        }
        public bool CollidesWithHarmless = false;
        public virtual int ZOrder
        {
            get { return 0; }
        }
        public virtual Collision.CollisionCategories CollisionCategories
        {
            get
            {
                return Collision.CollisionCategories.eSecondaryEntity;
            }
        }
        public bool wasKicked = false;
        public PlayerCharacterEntity KickingCharacter = null;
        #endregion
    }
}
