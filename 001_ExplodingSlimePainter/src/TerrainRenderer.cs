/*
 * Holds per-cell terrain data: a background tile and a decal list. The copy constructor copies
 * only the tile, so the copy starts with its own empty decal list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ExplodingSlimePainter
{
    class TerrainDecal
    {

    }

    class TerrainCell
    {
        public TerrainCell() { }

        public TerrainCell(TerrainCell Template)
        {
            BackgroundTile = Template.BackgroundTile;
        }

        public Texture2D BackgroundTile;
        public List<TerrainDecal> Decals = new List<TerrainDecal>();
    }
}
