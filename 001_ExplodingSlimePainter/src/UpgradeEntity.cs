/*
 * An entity type that adds no members to BaseEntity.
 */
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ExplodingSlimePainter
{
    public class UpgradeEntity : BaseEntity
    {
    }
}
