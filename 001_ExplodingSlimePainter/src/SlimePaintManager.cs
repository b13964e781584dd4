/*
 * Keeps splats painted onto the scene by switching between two full-screen render targets. Each
 * PreEnvRender call copies the last finished canvas into the other target, draws and empties the
 * queued Splats, and on every ninth call multiplies the result by the mask texture so paint fades.
 * PostEnvRender draws the newest canvas translucently over the scene. LoadContent must run before
 * either, and ClearPaint rebuilds both targets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ExplodingSlimePainter
{
    public class SlimePaintManager
    {
        /// <summary>
        /// Entries point at RenderTarget entries and stay null until that target has been rendered
        /// once.
        /// </summary>
        private Texture2D[] PaintCanvas = new RenderTarget2D[2];
        private RenderTarget2D[] RenderTarget = new RenderTarget2D[2];

        /// <summary>
        /// CurrentCanvas is read from and CurrentTarget is written to, so each frame draws the
        /// previous frame's result into the other target.
        /// </summary>
        private int CurrentCanvas = 1;
        private int CurrentTarget = 0;
        private int FadeFrameCounter = 0;

        public List<BaseEntity> Splats = new List<BaseEntity>();

        private Texture2D CanvasMask;

        public void LoadContent(ContentManager Content)
        {
            CanvasMask = Globals.SimplePlains_Mask;
            PresentationParameters pp = IxsaTix.SharedGlobals.GraphicsDevice.PresentationParameters;
            RenderTarget[0] = new RenderTarget2D(IxsaTix.SharedGlobals.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight);
            RenderTarget[1] = new RenderTarget2D(IxsaTix.SharedGlobals.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight);
        }

        public void PreEnvRender()
        {
            Color ClearColor = new Color(0f, 0f, 0f, 0f);
            IxsaTix.SharedGlobals.GraphicsDevice.SetRenderTarget(RenderTarget[CurrentTarget]);
            IxsaTix.SharedGlobals.GraphicsDevice.Clear(ClearOptions.Target, ClearColor, 0, 0);

            Globals.SpriteBatch.Begin();
            if (PaintCanvas[CurrentCanvas] != null)
            {
                Globals.SpriteBatch.Draw(PaintCanvas[CurrentCanvas], Vector2.Zero, Color.White);
            }
            foreach (BaseEntity Splat in Splats)
            {
                Splat.Render(Globals.SpriteBatch);
            }
            Splats.Clear();
            Globals.SpriteBatch.End();

            FadeFrameCounter += 1;
            // The counter runs 1 to 9, so the fade happens on every ninth call and the counter
            // then resets to 0.
            if (FadeFrameCounter > 8)
            {
                // The source is zeroed and the destination is multiplied by the source, so each
                // canvas pixel becomes canvas times mask. A white mask keeps the paint, darker
                // areas fade it and transparent areas erase it.
                BlendState FadePaint = new BlendState();
                FadePaint.ColorSourceBlend = Blend.Zero;
                FadePaint.AlphaSourceBlend = Blend.Zero;
                FadePaint.ColorDestinationBlend = Blend.SourceColor;
                FadePaint.AlphaDestinationBlend = Blend.SourceAlpha;
                Globals.SpriteBatch.Begin(SpriteSortMode.Immediate, FadePaint);
                Globals.SpriteBatch.Draw(CanvasMask, Vector2.Zero, Color.White);
                Globals.SpriteBatch.End();
                FadeFrameCounter = 0;
            }

            IxsaTix.SharedGlobals.GraphicsDevice.SetRenderTarget(null);
            // For example, after target 0 is written it becomes canvas 0, and target 1 is written
            // next frame.
            PaintCanvas[CurrentTarget] = RenderTarget[CurrentTarget];
            CurrentCanvas = CurrentTarget;
            CurrentTarget = (1 + CurrentTarget) % 2;
        }

        public void PostEnvRender(SpriteBatch SB)
        {
            // Alpha 192 gives about three-quarters opacity. This needs SB already begun.
            SB.Draw(PaintCanvas[CurrentCanvas], Vector2.Zero, new Color(255, 255, 255, 192));
        }

        public void ClearPaint()
        {
            PresentationParameters pp = IxsaTix.SharedGlobals.GraphicsDevice.PresentationParameters;
            // With both canvases null, the next PreEnvRender starts from empty paint instead of
            // copying old paint.
            PaintCanvas[0] = null;
            PaintCanvas[1] = null;
            RenderTarget[0].Dispose();
            RenderTarget[1].Dispose();
            RenderTarget[0] = new RenderTarget2D(IxsaTix.SharedGlobals.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight);
            RenderTarget[1] = new RenderTarget2D(IxsaTix.SharedGlobals.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight);
        }
    }
}
