/*
 * Plays a one-shot explosion animation, optionally stuck to an owner entity, and removes itself
 * from the world when the animation ends. It never collides and draws at ZOrder 4.
 */
using Microsoft.Xna.Framework;
using System;
namespace ExplodingSlimePainter
{
    public class ExplosionParticle: BaseEntity
    {
        public BaseEntity Owner;
        /// <summary>
        /// Skipping base registration lets the sprite and the end handler be set up first; the
        /// deferred registration at the end then adds the particle.
        /// </summary>
        public ExplosionParticle(BaseEntity owner): base(false)
        {
            colliding = false;
            CollidesWithHarmless = false;
            Owner = owner;
            MakeSprite("Explosion");
            MySprite.AddSheet("Explosion", Globals.GenericExplodeSheet);
            MySprite.Play("Explosion");
            SpriteRadius = 1.0f;
            MySprite.PlayEnd += this.MySprite_PlayEnd;
            WorldManager.RegisterNewEntityDeferred(this);
        }

        public override Collision.CollisionCategories CollisionCategories
        {
            get
            {
                return Collision.CollisionCategories.eNeverCollides;
            }
        }
        public override int ZOrder
        {
            get
            {
                return 4;
            }
        }
        public override void Tick(GameTime gameTime)
        {
            // Owner is copied after base.Tick, so the owner's position replaces this tick's own
            // movement.
            base.Tick(gameTime);
            if (Owner != null)
            {
                Position = Owner.Position;
                Velocity = Owner.Velocity;
            }
        }

        private void MySprite_PlayEnd(object sender, EventArgs e)
        {
            WorldManager.UnregisterEntity(this);
        }
    }
}
