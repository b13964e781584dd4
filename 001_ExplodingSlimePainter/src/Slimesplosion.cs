/*
 * Models a slime blob that flies outward, rises and falls along an arc, and on expiry paints the
 * score grid and joins the painter's splats. SpawnExplosion creates SlimeExplodeCount blobs evenly
 * spaced around a circle with random duration, distance and size, plus two blobs at the centre
 * that are given no velocity. Tick advances the age and the derived size and height, and Render
 * draws a raised blob with its shadow, or a splat once the age reaches 1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ExplodingSlimePainter
{
    public class Slimesplosion : BaseEntity
    {
        float LifeSpan = 0;
        float MaxHeight = 1;
        public float Radius = 1;
        float CurrentNormalizedAge = 0;
        float CurrentHeight = 0;
        float CurrentSize = 0;
        public int ColorType;
        public bool IsEyeball;


        public static void SpawnExplosion(float x, float y, Color color, int colorType)
        {
            int NumToSpawn = Constants.SlimeExplodeCount;
            for (int i = 0; i < NumToSpawn; i++)
            {
                float DurationNormal = (float)(WorldManager.Rnd.NextDouble());
                float Duration = Constants.SlimeExplodeDuration + DurationNormal * Constants.SlimeExplodeDurationVar;
                float DistanceNormal = (float)(WorldManager.Rnd.NextDouble());
                float Distance = Constants.SlimeExplodeRadius + DistanceNormal * Constants.SlimeExplodeRadiusVar;
                // Height scales with lifetime: a 0.6-second blob reaches SlimeExplodeHeight, and a
                // 1.2-second one reaches twice that.
                float HeightVariation = Duration / 0.6f;
                float ActualHeight = Constants.SlimeExplodeHeight * HeightVariation;
                float Radii = Constants.SlimeBallRadius + (float)(WorldManager.Rnd.NextDouble()) * Constants.SlimeBallRadiusVar;

                Slimesplosion s = new Slimesplosion();
                s.Init(x, y, color, colorType, Duration, ActualHeight, Radii);
                // The angles are evenly spaced. With 8 blobs they sit 45 degrees apart.
                float Angle = (i / (float)NumToSpawn) * 2 * (float)Math.PI;
                // Speed is divided by duration so every blob travels about Distance units
                // regardless of how long it lives.
                s.Velocity = new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle)) * (Distance / Duration);
                s.IgnoreWalkCollision = true;
            }

            // Neither centre blob is given a velocity. The first lasts 0.1 seconds with height 5
            // and radius 32, and the second lasts 0.5 seconds with height 32 and radius 8.
            Slimesplosion partner = new Slimesplosion();
            partner.Init(x, y, color, colorType, 0.1f, 5, 32.0f);

            Slimesplosion s2 = new Slimesplosion();
            s2.Init(x, y, color, colorType, 0.5f, 32, 8.0f);
        }

        public Slimesplosion()
        {
            MakeSprite("splosion");
            MySprite.AddSheet("explode", Globals.SlimeBallSheet);
            MySprite.Play("explode");
        }

        public void Init(float newX, float newY, Color newColor, int colorType, float duration, float height, float radius)
        {
            Position.X = newX;
            Position.Y = newY;
            MyColor = newColor;
            ColorType = colorType;
            LifeSpan = duration;
            MaxHeight = height;
            Radius = radius;
        }

        public override void Tick(GameTime gameTime)
        {
            base.Tick(gameTime);

            // Once the lifetime is exceeded, the blob leaves the world and hands itself to the
            // score and paint managers, which use its Position, Radius and ColorType.
            if (TimeSpentAlive > LifeSpan)
            {
                WorldManager.UnregisterEntity(this);
                Globals.ScoreMgr.ScoreExplosion(this);
                Globals.PaintMgr.Splats.Add(this);
            }

            // Goes from 0 at spawn to 1 at LifeSpan, and can exceed 1 if Tick runs again.
            CurrentNormalizedAge = (float)(TimeSpentAlive / LifeSpan);
            // The scale grows linearly to Radius * 2 / sprite width, so at full age the sprite
            // spans the blob's diameter. For radius 16 and a 32-pixel sprite, the scale ends at 1.
            CurrentSize = MathHelper.Lerp(0, Radius / MySprite.GetWidth() * 2, CurrentNormalizedAge);
            // 4(a - a²) is 0 at ages 0 and 1 and peaks at 1 when a = 0.5, so the blob is highest
            // halfway through its life. Past age 1 the height turns negative.
            CurrentHeight = MathHelper.Lerp(0, MaxHeight, 4 * (CurrentNormalizedAge - (CurrentNormalizedAge * CurrentNormalizedAge)));
        }

        public override void Render(SpriteBatch SB)
        {
            if (!Visible || MySprite == null)
            {
                return;
            }

            Vector2 ScreenPos = WorldManager.ToScreenSpace(this);

            // shadow
            if (CurrentHeight > 0)
            {
                // The shadow is drawn at ground level, and the blob is then raised by
                // CurrentHeight.
                MySprite.Draw(SB, ScreenPos, 0, CurrentSize, IxsaTix.ColorEx.TransparentBlack20);
                ScreenPos.Y -= CurrentHeight;
            }

            // draw moving blob
            if (CurrentNormalizedAge < 1)
            {
                MySprite.Draw(SB, ScreenPos, 0, CurrentSize, MyColor);
            }
            else
            {
                // The splat texture is picked by the parity of the colour type. It is rotated by
                // Velocity.X * 5 radians, centred on half of Splatter1's width and drawn at twice
                // the blob's scale.
                Texture2D splat = (ColorType % 2 == 0) ? Globals.Splatter1 : Globals.Splatter2;
                SB.Draw(splat, ScreenPos, null, MyColor, Velocity.X * 5, 
                    Vector2.One * Globals.Splatter1.Width / 2,
                    CurrentSize * 2,
                    SpriteEffects.None, 0);
            }
        }
    }
}
