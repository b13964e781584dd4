/*
 * Tracks which slime colour owns each cell of a 61 by 33 grid of 20-unit cells that starts at
 * world (40, 20). It also tracks which colour controls each of six scoring objects. LoadLevel
 * marks walkable cells unpaintable and assigns non-walkable cells to object records by their
 * rounded object ID. ScoreExplosion paints the cells inside an explosion, then ComputeTotals
 * recounts colours and picks each object's controlling colour. GetHeldScoreAmount adds up the
 * points for objects a colour holds and queues floating text. Render ages and draws that text
 * alongside the object labels and an F1 debug grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ExplodingSlimePainter
{
    public class ScoreManager
    {
        /// <summary>
        /// The sentinels are negative, so any ColorType of 0 or more is a slime colour index.
        /// </summary>
        enum BucketValues
        {
            UNPAINTABLE = -2,
            EMPTY = -1
        }

        public struct ScoreBucket
        {
            /// <summary>
            /// Holds either a colour index below NumSlimeColors or one of the BucketValues
            /// sentinels.
            /// </summary>
            public int ColorType;
        }

        float GridStartX = 40;
        float GridStartY = 20;
        float GridBucketWidth = 20;
        float GridBucketHeight = 20;
        int BucketsWide = 61;
        int BucketsHigh = 33;
        /// <summary>
        /// Keys are object IDs rounded to multiples of 32. LoadLevel rebuilds the whole map.
        /// </summary>
        public Dictionary<int, ObjectRecord> ObjectIDToBucketMap = new Dictionary<int, ObjectRecord>();

        public class ObjectRecord
        {
            public List<Point> BucketList;
            public string Name;
            /// <summary>
            /// Per-colour count of this object's cells, recomputed by ComputeTotals.
            /// </summary>
            public int[] ColorSums;
            /// <summary>
            /// Set to -1 when no colour reaches the threshold. Render draws a label only when it is
            /// 0 or more, and GetHeldScoreAmount pays out for the matching colour.
            /// </summary>
            public int QuorumColorIndex;
            /// <summary>
            /// The top-left starts at float.MaxValue and the bottom-right at float.MinValue, so the
            /// first cell's Min and Max replace them. An object with no cells keeps these extremes.
            /// </summary>
            public Vector2 TopLeftOfBuckets;
            public Vector2 BottomRightOfBuckets;
            /// <summary>
            /// Fraction of the object's cells that one colour must hold to control it.
            /// </summary>
            public float MyThrehold;
            public float PointsPerSec;
            /// <summary>
            /// Set by Render when the label is drawn. GetHeldScoreAmount places its toast from it,
            /// so the value is zero until the first labelled render.
            /// </summary>
            public Vector2 Pos;

            public ObjectRecord(string InName, float Thresh, float Points)
            {
                Name = InName;
                BucketList = new List<Point>();
                MyThrehold = Thresh;
                ColorSums = new int[Constants.NumSlimeColors];
                for (int i = 0; i < Constants.NumSlimeColors; i++)
                {
                    ColorSums[i] = 0;
                }
                QuorumColorIndex = -1;
                TopLeftOfBuckets.X = float.MaxValue;
                TopLeftOfBuckets.Y = float.MaxValue;
                BottomRightOfBuckets.X = float.MinValue;
                BottomRightOfBuckets.Y = float.MinValue;
                PointsPerSec = Points;
            }
        }

        public class TextFloatyToast
        {
            public Vector2 Pos;
            public string Text;
            public Color TextColor;
            /// <summary>
            /// Remaining life in seconds. Render subtracts 1/60 per call, so 1.2 lasts about 72
            /// calls.
            /// </summary>
            public float Lifetimer;
        }

        public List<TextFloatyToast> TextToasts = new List<TextFloatyToast>();

        ScoreBucket[,] Buckets;
        int[] Totals;
        string[] ColorStrings;

        public ScoreManager()
        {
            // Only indices 0 to 2 get names. Render uses these as the text of each object's
            // controlling-colour label.
            ColorStrings = new string[Constants.NumSlimeColors];
            ColorStrings[0] = "Blue";
            ColorStrings[1] = "Green";
            ColorStrings[2] = "Red";

            // Indexed [x, y], with x below BucketsWide and y below BucketsHigh.
            Buckets = new ScoreBucket[BucketsWide, BucketsHigh];
            Totals = new int[Constants.NumSlimeColors];

            // Reset calls LoadLevel, so construction already queries Globals for walkability and
            // object IDs.
            Reset();
        }

        public void LoadLevel()
        {
            // Clearing first lets LoadLevel run again without Dictionary.Add throwing on a
            // duplicate key. It also discards earlier cell lists and bounds.
            ObjectIDToBucketMap.Clear();
            ObjectIDToBucketMap.Add(32, new ObjectRecord("Rock1", 0.5f, Constants.PointsPerSecondRock));
            ObjectIDToBucketMap.Add(64, new ObjectRecord("Rock2", 0.5f, Constants.PointsPerSecondRock));
            ObjectIDToBucketMap.Add(96, new ObjectRecord("Rock3", 0.5f, Constants.PointsPerSecondRock));
            ObjectIDToBucketMap.Add(128, new ObjectRecord("Rock4", 0.5f, Constants.PointsPerSecondRock));

            ObjectIDToBucketMap.Add(160, new ObjectRecord("Fort", 0.4f, Constants.PointsPerSecondWall));
            ObjectIDToBucketMap.Add(192, new ObjectRecord("House", 0.3f, Constants.PointsPerSecondHouse));

            for(int i = 0; i < BucketsHigh; i++)
            {
                for(int j = 0; j < BucketsWide; j++)
                {
                    float worldX = 0, worldY = 0;
                    // Each cell is classified by the world point at its centre.
                    GridCenterToWorld(j, i, ref worldX, ref worldY);

                    // Walkable ground cannot be painted. Non-walkable cells are paintable and
                    // count toward Totals even when they match no object record.
                    if(Globals.CanWalkAtLocation(worldX, worldY))
                    {
                        Buckets[j, i].ColorType = (int)BucketValues.UNPAINTABLE;
                    }
                    else
                    {    
                        Buckets[j,i].ColorType = (int)BucketValues.EMPTY;
                        int ObjectID = Globals.GetObjectID(worldX, worldY);
                        if (ObjectID > 0)
                        {
                            // Rounds to the nearest multiple of 32. For example, 70 becomes 86,
                            // then 2, then 64, and 48 becomes 64. IDs that round to an unlisted
                            // key, such as 10 rounding to 0, are ignored.
                            ObjectID += 16;
                            ObjectID /= 32;
                            ObjectID *= 32;
                            ObjectRecord record = null;
                            if(ObjectIDToBucketMap.TryGetValue(ObjectID, out record))
                            {
                                record.BucketList.Add(new Point(j, i));

                                // The bounds are in the world coordinates of cell centres, and
                                // Render uses them to place the label.
                                record.TopLeftOfBuckets.X = Math.Min(record.TopLeftOfBuckets.X, worldX);
                                record.TopLeftOfBuckets.Y = Math.Min(record.TopLeftOfBuckets.Y, worldY);
                                record.BottomRightOfBuckets.X = Math.Max(record.BottomRightOfBuckets.X, worldX);
                                record.BottomRightOfBuckets.Y = Math.Max(record.BottomRightOfBuckets.Y, worldY);
                            }
                        }
                    }
                }
            }
        }

        public void Reset()
        {
            for (int i = 0; i < Constants.NumSlimeColors; i++)
            {
                Totals[i] = 0;
            }

            LoadLevel();
        }

        public void LoadContent()
        {
        }

        public void ScoreExplosion(Slimesplosion explosion)
        {
            // Converts the explosion's bounding box to cell indices: the minimum truncates and the
            // maximum takes the ceiling, and both are then clamped. For X = 100 and radius 30,
            // MinX is (70 - 40) / 20 = 1.5, truncated to 1, and MaxX is the ceiling of 4.5, which
            // is 5.
            int MinX = (int)((explosion.Position.X - explosion.Radius - GridStartX) / GridBucketWidth);
            int MaxX = (int)Math.Ceiling((explosion.Position.X + explosion.Radius - GridStartX) / GridBucketWidth);
            int MinY = (int)((explosion.Position.Y - explosion.Radius - GridStartY) / GridBucketHeight);
            int MaxY = (int)Math.Ceiling((explosion.Position.Y + explosion.Radius - GridStartY) / GridBucketHeight);
            MinX = Math.Max(0, MinX);
            MaxX = Math.Min(BucketsWide - 1, MaxX);
            MinY = Math.Max(0, MinY);
            MaxY = Math.Min(BucketsHigh - 1, MaxY);

            float RadiusSquared = explosion.Radius * explosion.Radius;
            // Upper bounds are inclusive, so the last row and column can be painted too.
            for(int i = MinY; i <= MaxY; i++)
            {
                for(int j = MinX; j <= MaxX; j++)
                {
                    float worldX = 0, worldY = 0;
                    GridCenterToWorld(j, i, ref worldX, ref worldY);

                    float dx = explosion.Position.X - worldX;
                    float dy = explosion.Position.Y - worldY;
                    float distSq = dx * dx + dy * dy;

                    // Only cell centres strictly inside the circle are painted. For X = 100 and
                    // radius 30, cell 1's centre is at 70, so distSq is 900, which is not below
                    // 900. Earlier colours are overwritten, but unpaintable cells never change.
                    if (distSq < RadiusSquared && Buckets[j, i].ColorType != (int)BucketValues.UNPAINTABLE)
                    {
                        Buckets[j, i].ColorType = explosion.ColorType;
                    }
                }
            }

            // Every explosion recounts the whole grid and every object.
            ComputeTotals();
        }

        /// <summary>
        /// Static, so the F1 toggle applies to every ScoreManager.
        /// </summary>
        public static bool DebugDraw = false;
        public void Render()
        {
            if (SharedGlobals.IM.IsNewKeyPress(Keys.F1, PlayerIndex.One))
            {
                DebugDraw = !DebugDraw;
            }

            // expire the out-of-date 
            for(int i = 0; i < TextToasts.Count; )
            {
                TextFloatyToast t = TextToasts[i];
                t.Lifetimer -= (1.0f / 60.0f);
                if(t.Lifetimer < 0)
                {
                    TextToasts.RemoveAt(i);
                }
                else
                {
                    i++;
                }

                // Toasts rise by 0.25 units per Render call.
                t.Pos.Y -= 0.25f;
            }

            if (DebugDraw)
            {
                Globals.SpriteBatch.Begin();

                Vector2 ScreenPos = Vector2.Zero;
                for (int i = 0; i < BucketsHigh; i++)
                {
                    for (int j = 0; j < BucketsWide; j++)
                    {
                        // The debug grid uses each cell's top-left corner, while painting tests
                        // the centre.
                        GridToWorld(j, i, ref ScreenPos.X, ref ScreenPos.Y);
                        // Sentinel cells are skipped, so only painted cells are drawn.
                        if (Buckets[j, i].ColorType >= 0)
                        {
                            Globals.SpriteBatch.Draw(Globals.BucketIndicator, ScreenPos, Globals.SlimeColors[Buckets[j, i].ColorType]);
                        }
                    }
                }

                Globals.SpriteBatch.End();
            }

            // Counts records in enumeration order, giving each label a different phase of the sine
            // so the labels bob out of step.
            int ObjectTypeID = 0;
            UIHelper.Begin();
            foreach (KeyValuePair<int, ObjectRecord> ItObjectsPair in ObjectIDToBucketMap)
            {
                ObjectRecord record = ItObjectsPair.Value;
                ++ObjectTypeID;
                if (record.QuorumColorIndex >= 0)
                {
                    string WinningColorString = ColorStrings[record.QuorumColorIndex];
                    // The label is centred horizontally over the object's cell bounds and sits 30
                    // units above the top.
                    Vector2 labelPos = new Vector2(0.5f * (record.BottomRightOfBuckets.X + record.TopLeftOfBuckets.X), record.TopLeftOfBuckets.Y - 30);
                    record.Pos = labelPos;
                    // floaty swings between -0.5 and 1.5 at 1.25 cycles per unit of TimeRemaining.
                    // Times 7, that moves the label between -3.5 and 10.5 units.
                    float floaty = (float)(0.5 + Math.Sin(ObjectTypeID + WorldManager.TimeRemaining * 1.25f * Math.PI * 2));

                    Vector2 MeasureVec = SharedGlobals.MenuFont.MeasureString(WinningColorString);
                    // Subtracting half the measured size centres the text on the point.
                    labelPos -= MeasureVec * 0.5f;
                    labelPos.Y += floaty * 7;

                    UIHelper.DrawOutlinedString(SharedGlobals.MenuFont, WinningColorString, labelPos.X, labelPos.Y, 0, 0, Globals.SlimeColors[record.QuorumColorIndex], Color.Black);
                }
            }

            foreach(TextFloatyToast IT in TextToasts)
            {
                Vector2 MeasureVec = SharedGlobals.MenuFont.MeasureString(IT.Text);
                Vector2 Pos = IT.Pos;
                Pos -= MeasureVec * 0.5f;
                // The blend amount runs from 0.2 at a Lifetimer of 1.2 up to 1.2 at zero, so the
                // toast starts slightly faded and fades further as it ages.
                Color TextCol = Color.Lerp(IT.TextColor, ColorEx.TransparentWhite20, 1.2f - IT.Lifetimer / 1.2f);
                Color OutlineCol = Color.Lerp(Color.Black, ColorEx.TransparentBlack20, 1.2f - IT.Lifetimer / 1.2f);
                UIHelper.DrawOutlinedString(SharedGlobals.MenuFont, IT.Text, Pos.X, Pos.Y, 0, 0, TextCol, OutlineCol);
            }

            UIHelper.End();
        }

        public void ComputeTotals()
        {
            for (int i = 0; i < Constants.NumSlimeColors; i++)
            {
                Totals[i] = 0;
            }

            for (int i = 0; i < BucketsHigh; i++)
            {
                for (int j = 0; j < BucketsWide; j++)
                {
                    // The range check leaves the negative sentinels out of the totals.
                    if (Buckets[j, i].ColorType >= 0 && Buckets[j, i].ColorType < Constants.NumSlimeColors)
                    {
                        Totals[Buckets[j, i].ColorType]++;
                    }
                }
            }

            foreach (KeyValuePair<int, ObjectRecord> ItObjectsPair in ObjectIDToBucketMap)
            {
                int ObjectID = ItObjectsPair.Key;
                ObjectRecord record = ItObjectsPair.Value;

                // clear the sums
                for (int i = 0; i < Constants.NumSlimeColors; i++)
                {
                    record.ColorSums[i] = 0;
                }

                // sum the sums
                foreach(Point BucketIndex in record.BucketList)
                {
                    int colorIndex = Buckets[BucketIndex.X, BucketIndex.Y].ColorType;
                    if (colorIndex >= 0 && colorIndex < Constants.NumSlimeColors)
                    {
                        record.ColorSums[colorIndex]++;
                    }
                }

                // compute the pass threshold
                float ThresholdPercent = record.MyThrehold;
                // The threshold is the floor of fraction times cell count, clamped between 1 and
                // the cell count. A house at 0.3 with 25 cells needs 7. An object with no cells
                // gets 0, but the strict test below still leaves it with no colour.
                int ThresholdMin = Math.Min(Math.Max(1, (int)(ThresholdPercent * record.BucketList.Count)), record.BucketList.Count);

                // compute the winning color (this is done so if multiple colors pass the threshold, instead of taking the first highest, it takes the most highest so you don't get multiple colors)
                record.QuorumColorIndex = -1;
                // Strict > means a tie keeps the lower colour index.
                int QuorumMaxColorCount = 0;
                // With sums of 8, 8 and 3 and a threshold of 7, colour 0 wins because 8 is not
                // greater than 8 for colour 1.
                for (int i = 0; i < Constants.NumSlimeColors; i++)
                {
                    if (record.ColorSums[i] >= ThresholdMin && record.ColorSums[i] > QuorumMaxColorCount)
                    {
                        QuorumMaxColorCount = record.ColorSums[i];
                        record.QuorumColorIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the summed PointsPerSec of every object whose controlling colour is ColorID.
        /// Each call also queues one toast per such object, 30 units above its label, with the
        /// points rounded by N0.
        /// </summary>
        public float GetHeldScoreAmount(int ColorID)
        {
            float TotalPoints = 0;
            foreach (KeyValuePair<int, ObjectRecord> ItObjectsPair in ObjectIDToBucketMap)
            {
                ObjectRecord record = ItObjectsPair.Value;
                if(record.QuorumColorIndex == ColorID)
                {
                    TextFloatyToast newToast = new TextFloatyToast();
                    newToast.Pos = record.Pos;
                    newToast.Pos.Y -= 30;
                    newToast.Text = string.Format("+{0:N0}", record.PointsPerSec);
                    newToast.TextColor = Globals.SlimeColors[ColorID];
                    newToast.Lifetimer = 1.2f;
                    TextToasts.Add(newToast);

                    TotalPoints += record.PointsPerSec;
                }
            }

            return TotalPoints;
        }

        /// <summary>
        /// Truncates toward zero and does not clamp. World (30, 20) maps to (0, 0) because -0.5
        /// truncates to 0, and results can fall outside the grid.
        /// </summary>
        public void WorldToGrid(float worldX, float worldY, ref int gridX, ref int gridY)
        {
            gridX = (int)((worldX - GridStartX) / GridBucketWidth);
            gridY = (int)((worldY - GridStartY) / GridBucketHeight);
        }

        /// <summary>
        /// Returns the top-left corner of the cell.
        /// </summary>
        public void GridToWorld(int gridX, int gridY, ref float worldX, ref float worldY)
        {
            worldX = GridStartX + gridX * GridBucketWidth;
            worldY = GridStartY + gridY * GridBucketHeight;
        }

        /// <summary>
        /// Returns the centre of the cell; cell (0, 0) gives world (50, 30).
        /// </summary>
        public void GridCenterToWorld(int gridX, int gridY, ref float worldX, ref float worldY)
        {
            worldX = GridStartX + (gridX + 0.5f) * GridBucketWidth;
            worldY = GridStartY + (gridY + 0.5f) * GridBucketHeight;
        }
    }
}
