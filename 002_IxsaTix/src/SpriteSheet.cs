/*
 * Plays frame animations from one or more texture pages, each cut into an equal grid of cells. The
 * sheet holds only the pages. Playback position lives in a caller-owned AnimationState, so one
 * sheet can drive many independently animated sprites. Pages must be added with AddPage before
 * Update or Draw, which index them by the state's page index.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace IxsaTix
{
    public class SpriteSheet
    {
        protected class SpritePage
        {
            public Texture2D m_image;
            public int m_horizontalCellCount;
            public int m_verticalCellCount;
            public float m_fps;
            public Rectangle CellSize
            {
                get
                {
                    return new Rectangle(0, 0,
                        m_image.Width / m_horizontalCellCount,
                        m_image.Height / m_verticalCellCount);
                }
            }
            public int TotalCellCount
            {
                get
                {
                    return m_horizontalCellCount * m_verticalCellCount;
                }
            }

            /// <summary>
            /// Cells run row by row. Example: a 256x128 image with 4 by 2 cells gives 64x64 cells,
            /// and index 5 maps to column 1, row 1, the rectangle at (64, 64).
            /// </summary>
            public Rectangle GetRect(int index)
            {
                Rectangle cell = CellSize;
                int cellX = (index % m_horizontalCellCount);
                int cellY = (index / m_horizontalCellCount);
                cell.X += cellX * cell.Width;
                cell.Y += cellY * cell.Height;
                return cell;
            }
        }
        public class AnimationState
        {
            public int m_pageIndex;
            public int m_cellIndex;
            public float m_timeAccumulator;
        }
        protected float m_totalAnimationLength = 0;
        protected bool m_loop;
        protected List<SpritePage> m_pages = new List<SpritePage>();

        /// <summary>
        /// Sum of each page's cell count divided by its rate: 8 cells at 4 fps plus 6 cells at 12
        /// fps is 2.5 seconds.
        /// </summary>
        public float Duration
        {
            get
            {
                float ret = 0;
                foreach (var page in m_pages)
                {
                    ret += page.TotalCellCount/page.m_fps;
                }
                return ret;
            }
        }
        public bool Loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }
        /// <summary>
        /// width and height are cell counts across and down, not pixel sizes.
        /// </summary>
        public void AddPage(Texture2D page, int width, int height, float fps)
        {
            
            var p = new SpritePage();
            p.m_fps = fps;
            p.m_image = page;
            p.m_horizontalCellCount = width;
            p.m_verticalCellCount = height;
            m_pages.Add(p);
        }
        /// <summary>
        /// Adds the scaled elapsed seconds, then consumes whole frame durations, one cell per
        /// frame. After a page's last cell it moves to the next page, wrapping from the last page
        /// back to the first. At 10 fps, 0.25 seconds advances two cells and leaves 0.05. Exactly
        /// 0.1 does not advance, because the test is strictly greater.
        /// </summary>
        public void Update(AnimationState state, GameTime time, float timeScale)
        {
            state.m_timeAccumulator += (float)time.ElapsedGameTime.TotalSeconds*timeScale;
            while (state.m_timeAccumulator > (1.0f / m_pages[state.m_pageIndex].m_fps))
            {
                state.m_timeAccumulator -= (1.0f / m_pages[state.m_pageIndex].m_fps);
                state.m_cellIndex += 1;
                if (state.m_cellIndex >= (m_pages[state.m_pageIndex].TotalCellCount))
                {
                    state.m_pageIndex = (state.m_pageIndex+1) % m_pages.Count;
                    state.m_cellIndex = 0;
                }
            }
            
            
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 pos, float angle, float radius, AnimationState state, Color color, bool additive, Vector2 Scale2D, Matrix transformation, bool Swap)
        {
            Rectangle source = m_pages[state.m_pageIndex].GetRect(state.m_cellIndex);
            Rectangle dims = m_pages[state.m_pageIndex].CellSize;

            // Centring the origin on the cell makes pos the sprite's centre and its rotation
            // pivot; the scale is radius times Scale2D, and Swap mirrors the sprite horizontally.
            Vector2 origin = new Vector2();
            origin.X = dims.Width / 2.0f;
            origin.Y = dims.Height / 2.0f;

            spriteBatch.Draw(m_pages[state.m_pageIndex].m_image, pos, source, color, angle, origin, radius*Scale2D, (Swap ? SpriteEffects.FlipHorizontally : SpriteEffects.None), 0);
            
        }
        /// <summary>
        /// Unscaled cell size of the state's current page.
        /// </summary>
        public float GetWidth(AnimationState state)
        {
            return m_pages[state.m_pageIndex].CellSize.Width;
        }
        public float GetHeight(AnimationState state)
        {
            return m_pages[state.m_pageIndex].CellSize.Height;
        }

    }
}
