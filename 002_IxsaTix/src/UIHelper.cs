namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    public enum HAlign
    {
        Left,
        Center,
        Right
    }
    
    public enum VAlign
    {
        Top,
        Center,
        Bottom
    }
    
    /// <summary>
    /// Shared sprite batch and the boxes, icons and strings the screens draw with; each draw call
    /// goes between Begin and End.
    /// </summary>
    public static class UIHelper
    {
        public static SpriteBatch Batch;
        
        private static Texture2D MyPixel;
        
        private const float BorderSize = 2f;
        
        public static void LoadContent(GraphicsDevice gd)
        {
            Batch = new SpriteBatch(gd);
            MyPixel = new Texture2D(gd, 1, 1);
            MyPixel.SetData(new Color[] { Color.White });
        }
        
        public static void Begin()
        {
            Batch.Begin();
        }
        
        public static void End()
        {
            Batch.End();
        }
        
        /// <summary>
        /// A solid rectangle.
        /// </summary>
        public static void DrawBox(float x, float y, float w, float h, Color color)
        {
            Batch.Draw(MyPixel, new Rectangle((int)x, (int)y, (int)w, (int)h), color);
        }
        
        /// <summary>
        /// A rectangle filled with one colour and edged with another.
        /// </summary>
        public static void DrawFilledBox(float x, float y, float w, float h, Color fill, Color border)
        {
            DrawBox(x, y, w, h, fill);
            DrawBox(x, y, w, BorderSize, border);
            DrawBox(x, ((y + h) - BorderSize), w, BorderSize, border);
            DrawBox(x, y, BorderSize, h, border);
            DrawBox(((x + w) - BorderSize), y, BorderSize, h, border);
        }
        
        /// <summary>
        /// Text centred in the box.
        /// </summary>
        public static void DrawStringBoxed(SpriteFont font, string text, float x, float y, float w, float h, Color color)
        {
            Vector2 size = font.MeasureString(text);
            Batch.DrawString(font, text, new Vector2((x + ((w - size.X) * 0.5f)), (y + ((h - size.Y) * 0.5f))), color);
        }
        
        /// <summary>
        /// Text whose top left is at x, y, ringed by the outline colour.
        /// </summary>
        public static void DrawOutlinedString(SpriteFont font, string text, float x, float y, float w, float h, Color color, Color outline)
        {
            for (int dx = -1; dx <= 1; dx = dx + 1)
            {
                for (int dy = -1; dy <= 1; dy = dy + 1)
                {
                    Batch.DrawString(font, text, new Vector2((x + (dx * BorderSize)), (y + (dy * BorderSize))), outline);
                }
            }
            Batch.DrawString(font, text, new Vector2(x, y), color);
        }
        
        /// <summary>
        /// Text centred on x, y over a shadow offset down and right.
        /// </summary>
        public static void DrawShadowedStringCentered(SpriteFont font, string text, float x, float y, Color color, Color shadow)
        {
            Vector2 pos = new Vector2(x, y) - (font.MeasureString(text) * 0.5f);
            Batch.DrawString(font, text, pos + new Vector2(BorderSize, BorderSize), shadow);
            Batch.DrawString(font, text, pos, color);
        }
        
        /// <summary>
        /// The texture at its own size, placed in the box by the alignments and kept the padding
        /// away from the edges it is aligned to.
        /// </summary>
        public static void DrawIcon(Texture2D icon, float x, float y, float w, float h, float pad, HAlign hAlign, VAlign vAlign, Color color)
        {
            float posX = (x + ((w - icon.Width) * 0.5f));
            if (hAlign == HAlign.Left)
            {
                posX = (x + pad);
            }
            else if (hAlign == HAlign.Right)
            {
                posX = (((x + w) - pad) - icon.Width);
            }
            float posY = (y + ((h - icon.Height) * 0.5f));
            if (vAlign == VAlign.Top)
            {
                posY = (y + pad);
            }
            else if (vAlign == VAlign.Bottom)
            {
                posY = (((y + h) - pad) - icon.Height);
            }
            Batch.Draw(icon, new Vector2(posX, posY), color);
        }
        
        /// <summary>
        /// A filled, edged box with the text centred in it in the menu font.
        /// </summary>
        public static void DrawTextBox(string text, float x, float y, float w, float h, Color background, Color foreground)
        {
            DrawFilledBox(x, y, w, h, background, foreground);
            DrawStringBoxed(SharedGlobals.MenuFont, text, x, y, w, h, foreground);
        }
    }
}
