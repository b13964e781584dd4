/*
 * Plays named sprite sheets through one shared animation state. A default sheet runs whenever
 * nothing else is playing, and Play starts a one-shot or looping sheet that takes over. Update
 * counts the one-shot's remaining time down by scaled game time, advances whichever sheet is
 * active, and raises PlayEnd when a non-looping sheet runs out. Draw, GetWidth and GetHeight all
 * read that same active sheet.
 */
namespace IxsaTix
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    [System.Diagnostics.DebuggerDisplay("AnimatedSprite( Default={DefaultSprite} Play={PlaySprite}")]
    public class AnimatedSprite
    {
        public event EventHandler PlayEnd;
        
        private Dictionary<string, SpriteSheet> m_sheets = new Dictionary<string, SpriteSheet>();
        private string m_defaultSprite;
        private bool m_playSprite;
        private string m_playingSprite;
        private TimeSpan m_playingSpriteRemainingTime;
        private bool m_loop;
        /// <summary>
        /// Cell and timing state handed to whichever sheet is active. It is replaced with a fresh
        /// state whenever the active sheet changes, so the new sheet does not inherit the old one's
        /// progress.
        /// </summary>
        private SpriteSheet.AnimationState m_animstate;
        
        public AnimatedSprite(string defaultSprite)
        {
            m_defaultSprite = defaultSprite;
            m_animstate = new SpriteSheet.AnimationState();
        }
        
        public void AddSheet(string name, SpriteSheet sheet)
        {
            m_sheets.Add(name, sheet);
        }
        
        /// <summary>
        /// Copies another sprite's playback fields so both show the same animation and timing. The
        /// sheets themselves are not copied, so this sprite needs its own sheets under the same
        /// names.
        /// </summary>
        public void MatchStateOf(AnimatedSprite OtherSprite)
        {
            m_loop = OtherSprite.m_loop;
            m_playingSpriteRemainingTime = OtherSprite.m_playingSpriteRemainingTime;
            m_animstate = OtherSprite.m_animstate;
            m_playSprite = OtherSprite.m_playSprite;
            m_playingSprite = OtherSprite.m_playingSprite;
            m_defaultSprite = OtherSprite.m_defaultSprite;
        }
        
        public string DefaultSprite
        {
            get
            {
                return m_defaultSprite;
            }
            set
            {
                // Only a real change resets the animation state, so assigning the current name
                // every frame does not restart it.
                if ((m_defaultSprite != value))
                {
                    m_defaultSprite = value;
                    m_animstate = new SpriteSheet.AnimationState();
                }
            }
        }
        
        public bool IsBusy
        {
            get
            {
                return m_playSprite;
            }
        }
        
        public string PlaySprite
        {
            get
            {
                return m_playingSprite;
            }
        }
        
        public void Play(string name)
        {
            m_playingSprite = name;
            // The dictionary indexer throws if name was never added. Duration is read as seconds,
            // so a sheet with Duration 0.5 plays for 500 ms.
            m_playingSpriteRemainingTime = TimeSpan.FromSeconds(m_sheets[name].Duration);
            m_loop = m_sheets[name].Loop;
            m_playSprite = true;
            m_animstate = new SpriteSheet.AnimationState();
        }
        
        public void PlayOrContinuePlaying(string name)
        {
            // Restarts only when the requested sheet differs from the one last played, so calling
            // this every frame with the same name keeps it running. Setting DefaultSprite as well
            // keeps the same sheet showing after a non-looping play ends.
            if ((m_playingSprite != name))
            {
                this.Play(name);
                DefaultSprite = name;
            }
        }
        
        public void Update(GameTime time, float timeScale)
        {
            if (m_playSprite)
            {
                // Scaled time: at about 16.7 ms per frame with timeScale 0.5, about 8.3 ms is
                // taken off each frame, so a 1 s sheet lasts about 2 s of real time.
                m_playingSpriteRemainingTime = m_playingSpriteRemainingTime.Subtract(TimeSpan.FromMilliseconds((time.ElapsedGameTime.TotalMilliseconds * timeScale)));
                if ((m_loop || (m_playingSpriteRemainingTime.TotalMilliseconds > 0)))
                {
                    if (m_sheets.ContainsKey(m_playingSprite))
                    {
                        m_sheets[m_playingSprite].Update(m_animstate, time, timeScale);
                    }
                    return;
                }
                // The one-shot has run out, so it is cleared, the state is reset and listeners are
                // notified. Control then falls through so the default sheet advances in this same
                // frame.
                m_playSprite = false;
                m_animstate = new SpriteSheet.AnimationState();
                if ((PlayEnd != null))
                {
                    PlayEnd(this, EventArgs.Empty);
                }
            }
            if (m_sheets.ContainsKey(m_defaultSprite))
            {
                m_sheets[m_defaultSprite].Update(m_animstate, time, timeScale);
            }
        }
        
        public int CellIndex
        {
            get
            {
                return m_animstate.m_cellIndex;
            }
            set
            {
                m_animstate.m_cellIndex = value;
            }
        }
        
        public void Draw(SpriteBatch spriteBatch, Vector2 pos, float angle, float radius, Color color)
        {
            Draw(spriteBatch, pos, angle, radius, color, false, Vector2.One, Matrix.Identity, false);
        }
        
        /// <summary>
        /// Draws the active sheet and skips any sheet name that was never added. If a one-shot has
        /// run out but Update has not yet ended it, nothing is drawn that frame.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 pos, float angle, float radius, Color color, bool additive, Vector2 SpriteScale2D, Matrix transformation, bool Swap)
        {
            if (m_playSprite)
            {
                if ((m_loop || (m_playingSpriteRemainingTime.TotalMilliseconds > 0)))
                {
                    if (m_sheets.ContainsKey(m_playingSprite))
                    {
                        m_sheets[m_playingSprite].Draw(spriteBatch, pos, angle, radius, m_animstate, color, additive, SpriteScale2D, transformation, Swap);
                    }
                }
            }
            else if (m_sheets.ContainsKey(m_defaultSprite))
            {
                m_sheets[m_defaultSprite].Draw(spriteBatch, pos, angle, radius, m_animstate, color, additive, SpriteScale2D, transformation, Swap);
            }
        }

        /// <summary>
        /// Size of the active sheet's current cell. Unlike Draw, this needs the active name to be
        /// registered, because the dictionary indexer throws otherwise.
        /// </summary>
        public float GetWidth()
        {
            if (m_playSprite)
            {
                return m_sheets[m_playingSprite].GetWidth(m_animstate);
            }
            return m_sheets[m_defaultSprite].GetWidth(m_animstate);
        }
        
        public float GetHeight()
        {
            if (m_playSprite)
            {
                return m_sheets[m_playingSprite].GetHeight(m_animstate);
            }
            return m_sheets[m_defaultSprite].GetHeight(m_animstate);
        }
    }
}
