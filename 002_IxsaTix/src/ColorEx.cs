namespace IxsaTix
{
    using Microsoft.Xna.Framework;
    
    /// <summary>
    /// The library's named colours; the numbers after Transparent are the alpha in percent.
    /// </summary>
    public static class ColorEx
    {
        public static readonly Color ClearScreenColor = Color.Black;
        
        public static readonly Color MenuBandColor = Color.White * 0.6f;
        
        public static readonly Color MenuBg = Color.Black * 0.6f;
        
        public static readonly Color MenuFgSelected = Color.Yellow;
        
        public static readonly Color MenuFgNotSelected = Color.LightGray;
        
        public static readonly Color TransparentBlack80 = ReplaceAlpha(Color.Black, 0.8f);
        
        public static readonly Color TransparentBlack20 = ReplaceAlpha(Color.Black, 0.2f);
        
        public static readonly Color TransparentWhite20 = ReplaceAlpha(Color.White, 0.2f);
        
        /// <summary>
        /// The opaque colour scaled by alpha, as the sprite batch's premultiplied blending wants.
        /// </summary>
        public static Color ReplaceAlpha(Color color, float alpha)
        {
            Color opaque = new Color(color.R, color.G, color.B);
            return opaque * alpha;
        }
    }
}
