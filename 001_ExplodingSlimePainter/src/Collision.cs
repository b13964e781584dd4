/*
 * Sorts entities into four lists by collision category and, on each update, tests pairs across
 * categories for circle overlap. Both members of an overlapping pair get OnCollide. Primary
 * entities are tested against secondary and particle entities, and avatars against primary,
 * secondary and particle entities. Pairs within the same category are never tested. The Colliding,
 * Harmless and CollidesWithHarmless flags decide which pairs count.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ExplodingSlimePainter
{
    public class Collision
    {
        /// <summary>
        /// An entity's CollisionCategories value picks the list that RegisterEntity stores it in.
        /// </summary>
        public enum CollisionCategories
        {
            eAvatarEntity,
            eNeverCollides,
            ePrimaryEntity,
            eSecondaryEntity,
            eParticleEntity,
        };

        public List<BaseEntity> PrimaryEntities = new List<BaseEntity>();
        List<BaseEntity> SecondaryEntities = new List<BaseEntity>();
        List<BaseEntity> AvatarEntities = new List<BaseEntity>();
        List<BaseEntity> ParticleEntities = new List<BaseEntity>();

        public void RegisterEntity(BaseEntity e)
        {
            // eNeverCollides has no case, so such entities are not stored and are never tested.
            // Registering the same entity twice adds it twice, so its pairs are tested twice per
            // update.
            switch (e.CollisionCategories)
            {
                case CollisionCategories.eAvatarEntity: AvatarEntities.Add(e); break;
                case CollisionCategories.ePrimaryEntity: PrimaryEntities.Add(e); break;
                case CollisionCategories.eSecondaryEntity: SecondaryEntities.Add(e); break;
                case CollisionCategories.eParticleEntity: ParticleEntities.Add(e); break;
            }
        }

        /// <summary>
        /// The category is not consulted, so removal is tried on every list. List.Remove returns
        /// false when the entity is absent, so unregistered entities pass through quietly, and only
        /// the first of any duplicate entries is removed.
        /// </summary>
        public void UnregisterEntity(BaseEntity e)
        {
            AvatarEntities.Remove(e);
            PrimaryEntities.Remove(e);
            SecondaryEntities.Remove(e);
            ParticleEntities.Remove(e);
        }

        public void Update(GameTime gameTime)
        {
            foreach (BaseEntity a in PrimaryEntities)
            {
                if (a.Colliding)
                {
                    foreach (BaseEntity a2 in SecondaryEntities)
                    {
                        if (a2.Colliding)
                        {
                            // Overlap is strict. For radii 10 and 6, a pair collides at a distance
                            // of 15.9 but not at exactly 16.
                            if (WorldManager.GetDistance(a, a2) < a.CollisionRadius + a2.CollisionRadius)
                            {
                                a.OnCollide(a2);
                                a2.OnCollide(a);
                            }
                        }
                    }

                    // also check particles
                    foreach (BaseEntity c in ParticleEntities)
                    {
                        if (c.Colliding)
                        {
                            if (WorldManager.GetDistance(a, c) < a.CollisionRadius + c.CollisionRadius)
                            {
                                a.OnCollide(c);
                                c.OnCollide(a);
                            }
                        }
                    }
                }
            }

            foreach (BaseEntity b in AvatarEntities)
            {
                if (b.CollidesWithHarmless || b.Colliding)
                {
                    foreach (BaseEntity a in PrimaryEntities)
                    {
                        if (a.Colliding)
                        {
                            // A colliding avatar accepts every colliding target. A non-colliding
                            // avatar accepts only Harmless ones.
                            if (b.Colliding || a.Harmless)
                            {
                                if (WorldManager.GetDistance(b, a) < b.CollisionRadius + a.CollisionRadius)
                                {
                                    b.OnCollide(a);
                                    a.OnCollide(b);
                                }
                            }
                        }
                    }

                    foreach (BaseEntity a2 in SecondaryEntities)
                    {
                        if (a2.Colliding)
                        {
                            if (b.Colliding || a2.Harmless)
                            {
                                if (WorldManager.GetDistance(b, a2) < b.CollisionRadius + a2.CollisionRadius)
                                {
                                    b.OnCollide(a2);
                                    a2.OnCollide(b);
                                }
                            }
                        }
                    }
                }

                // check particle entities
                if (b.Colliding)
                {
                    foreach (BaseEntity c in ParticleEntities)
                    {
                        if (c.Colliding)
                        {
                            if (WorldManager.GetDistance(b, c) < b.CollisionRadius + c.CollisionRadius)
                            {
                                b.OnCollide(c);
                                c.OnCollide(b);
                            }
                        }
                    }
                }
            }
        }
    }
}
