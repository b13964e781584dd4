/*
 * Parses the markup into lines of measured pieces and draws them with the shared sprite batch.
 * Layout splits Text on the tag pattern, keeping the tags as tokens. Tags change the current font
 * or colour, start a line or add a button piece. Other text is cut into words after each space and
 * measured. Place appends each piece, wrapping when a width is given, and DrawLines positions the
 * lines, centring them when boxed and aligning mixed fonts to each line's bottom. Layout runs
 * again on every draw, and drawing must happen between UIHelper.Begin and End.
 */
namespace IxsaTix
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    
    /// <summary>
    /// Text with markup: [SmallFont] and [LargeFont] change the font, [BREAK] starts a new line,
    /// [Red], [Green] and [Blue] colour the text up to their closing tag or [DefaultColor], and
    /// [A] and [B] draw the pad's buttons. Any other bracketed text is printed as it stands.
    /// </summary>
    public class PrettyString
    {
        public string Text;
        
        private class Piece
        {
            public string Text;
            public SpriteFont Font;
            public Color Color;
            public Color Button;
            public float Width;
        }
        
        private class Line
        {
            public List<Piece> Pieces = new List<Piece>();
            public float Width;
            public float Height;
        }
        
        /// <summary>
        /// The outer capturing group makes Regex.Split return the tags themselves as tokens; /?
        /// lets the closing colour tags match.
        /// </summary>
        private static readonly Regex Tags = new Regex(@"(\[(?:SmallFont|LargeFont|BREAK|/?Red|/?Green|/?Blue|DefaultColor|A|B)\])");
        
        public PrettyString(string text)
        {
            Text = text;
        }
        
        /// <summary>
        /// Lines drawn left-aligned from pos, never wrapped.
        /// </summary>
        public void Draw(Vector2 pos)
        {
            DrawLines(Layout(0), pos.X, pos.Y, 0);
        }
        
        /// <summary>
        /// Lines wrapped at word ends to fit the width and centred in it, from the top of the box.
        /// </summary>
        public void DrawBoxed(float x, float y, float w, float h)
        {
            DrawLines(Layout(w), x, y, w);
        }
        
        private List<Line> Layout(float maxWidth)
        {
            List<Line> lines = new List<Line>();
            // Font and colour carry from token to token until a tag changes them, across [BREAK]
            // as well.
            SpriteFont font = SharedGlobals.MenuFont;
            Color color = Color.White;
            Line line = new Line();
            lines.Add(line);
            // Split can yield empty strings between adjacent tags or at the ends; the default
            // branch drops them through its empty-word check.
            foreach (string token in Tags.Split(Text))
            {
                Piece piece = null;
                switch (token)
                {
                    case "[SmallFont]":
                        font = SharedGlobals.SmallFont;
                        break;
                    case "[LargeFont]":
                        font = SharedGlobals.LargeMenuFont;
                        break;
                    case "[BREAK]":
                        // A line ended before any piece still takes the current font's height, so
                        // "[BREAK][BREAK]" leaves an empty line of vertical space.
                        line.Height = System.Math.Max(line.Height, font.LineSpacing);
                        line = new Line();
                        lines.Add(line);
                        break;
                    case "[Red]":
                        color = Color.Red;
                        break;
                    case "[Green]":
                        color = Color.LimeGreen;
                        break;
                    case "[Blue]":
                        color = Color.DeepSkyBlue;
                        break;
                    case "[/Red]":
                    case "[/Green]":
                    case "[/Blue]":
                    case "[DefaultColor]":
                        color = Color.White;
                        break;
                    case "[A]":
                    case "[B]":
                        // Shows the letter A or B in white on a green or red box, ignoring the
                        // current colour, and is as wide as the line spacing so the box is square.
                        piece = new Piece { Text = token.Substring(1, 1), Font = font, Color = Color.White, Button = (token == "[A]" ? Color.Green : Color.Red), Width = font.LineSpacing };
                        line = Place(lines, line, piece, maxWidth);
                        break;
                    default:
                        // The lookbehind splits after each space and keeps it, e.g. "Do you like"
                        // gives "Do ", "you " and "like", so spacing survives and is measured with
                        // each word.
                        foreach (string word in Regex.Split(token, "(?<= )"))
                        {
                            if (word.Length > 0)
                            {
                                piece = new Piece { Text = word, Font = font, Color = color, Width = font.MeasureString(word).X };
                                line = Place(lines, line, piece, maxWidth);
                            }
                        }
                        break;
                }
            }
            return lines;
        }
        
        /// <summary>
        /// Adds the piece to the line, or to a new one when it would overflow a wrapped width.
        /// </summary>
        private static Line Place(List<Line> lines, Line line, Piece piece, float maxWidth)
        {
            if (maxWidth > 0 && line.Pieces.Count > 0 && (line.Width + piece.Width) > maxWidth)
            {
                line = new Line();
                lines.Add(line);
            }
            line.Pieces.Add(piece);
            // Trailing spaces are part of the width, so they shift a centred line slightly left.
            line.Width = (line.Width + piece.Width);
            line.Height = System.Math.Max(line.Height, piece.Font.LineSpacing);
            return line;
        }
        
        private static void DrawLines(List<Line> lines, float x, float y, float w)
        {
            foreach (Line line in lines)
            {
                // Centring example: x 0, w 200 and line width 150 give posX 25; a line wider than
                // the box starts left of x.
                float posX = (w > 0) ? (x + ((w - line.Width) * 0.5f)) : x;
                foreach (Piece piece in line.Pieces)
                {
                    float posY = (y + (line.Height - piece.Font.LineSpacing));
                    // Only button pieces set Button; text pieces leave it at its default, which
                    // sends them to the plain branch.
                    if (piece.Button != default(Color))
                    {
                        UIHelper.DrawBox(posX + 2, posY + 2, piece.Width - 4, piece.Font.LineSpacing - 4, piece.Button);
                        UIHelper.DrawStringBoxed(piece.Font, piece.Text, posX, posY, piece.Width, piece.Font.LineSpacing, piece.Color);
                    }
                    else
                    {
                        // Text pieces go straight to the shared batch, so the caller must have
                        // begun it.
                        UIHelper.Batch.DrawString(piece.Font, piece.Text, new Vector2(posX, posY), piece.Color);
                    }
                    posX = (posX + piece.Width);
                }
                // Lines stack by their own heights, so a line holding large text pushes the
                // following lines further down.
                y = (y + line.Height);
            }
        }
    }
}
