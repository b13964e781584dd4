/*
 * Holds one shared world as static state: the entity list, its collision system, queues for
 * pending additions and removals, the camera offset, and a tile terrain loaded from an XML level.
 * Each Update registers queued entities and updates collision. It then re-sorts entities by
 * ZOrder, then Y, then X, ticks each one and clamps it inside the world bounds. Queued removals
 * are applied last, so ticking entities can queue changes without altering the list being
 * iterated. Render draws every shadow before any entity. Reset clears everything and reloads the
 * level named Level.
 */
#region using statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using IxsaTix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace ExplodingSlimePainter
{
    public class WorldManager
    {
        private static List<BaseEntity> Entities = new List<BaseEntity>();
        public static Collision Collision = new Collision();
        private static List<BaseEntity> EntitiesToRemove = new List<BaseEntity>();
        private static List<BaseEntity> EntitiesToAdd = new List<BaseEntity>();

        /// <summary>
        /// Raised when entities are registered or queued for removal, and lowered by Update before
        /// it sorts.
        /// </summary>
        public static bool IsDirty = true;

        public static Random Rnd = new Random();

        public static float WorldWidth
        {
            // Tile width times map width: a 16-wide map of 64-wide tiles gives 1024.
            get { return MyTileWidth * MyTerrainWidth; }
        }

        public static float WorldHeight
        {
            get { return MyTileHeight * MyTerrainHeight; }
        }

        public static double GetCenteredRandom(double Center, double Radius)
        {
            // Uniform over [Center - Radius, Center + Radius): Center 10 and Radius 2 give values
            // from 8 up to just under 12.
            return (Rnd.NextDouble() * 2.0 - 1.0)*Radius + Center;
        }

        public static double GetRangedRandom( double Min, double Max )
        {
            // Uniform over [Min, Max); the player draws its punch pitch from -0.2..0.2 this way.
            return Rnd.NextDouble()*( Max - Min ) + Min;
        }

        /// <summary>
        /// Drops every entity, the old collision state and the slime count before the level is
        /// loaded, so nothing from the previous round stays registered.
        /// </summary>
        public static void Reset()
        {
            Entities.Clear();
            // A new Collision replaces the old one instead of unregistering each entity.
            Collision = new Collision();
            EntitiesToRemove.Clear();
            EntitiesToAdd.Clear();
            // The terrain loads before the timer and slime count reset; a missing file or bad XML
            // throws out of Reset.
            LoadWorld("Level");
            TimeRemaining = Constants.TotalTime;
            CurrentAliveSlimes = 0;
        }

        public static void RegisterNewEntity(BaseEntity Entity)
        {
            Entities.Add(Entity);
            // Entities in eNeverCollides are still ticked and drawn, but the collision system
            // never sees them.
            if (Entity.CollisionCategories != Collision.CollisionCategories.eNeverCollides)
            {
                Collision.RegisterEntity(Entity);
            }
            IsDirty = true;
        }

        public static List<T> GetEntitiesNear<T>(Vector2 point, float radius) where T: BaseEntity
        {
            List<T> ret = new List<T>();
            foreach(BaseEntity e in Entities)
            {
                // Compares squared distances, and the test is strict: radius 256 accepts a squared
                // distance below 65536.
                if (e is T && (Vector2.DistanceSquared(e.Position, point) < Math.Pow(radius,2.0)))
                {
                    ret.Add((T)e);
                }
            }
            return ret;
        }
        public static List<T> GetAllEntitiesOfType<T>() where T: BaseEntity
        {
            List<T> ret = new List<T>();
            foreach(BaseEntity e in Entities)
            {
                if (e is T)
                {
                    ret.Add((T)e);
                }
            }
            return ret;
        }

        public static void RegisterNewEntityDeferred(BaseEntity Entity)
        {
            //these happen at the beginning of the tick cycle, to avoid collection modified exceptions
            EntitiesToAdd.Add(Entity);
        }

        public static void UnregisterEntity(BaseEntity Entity)
        {
            //these happen at the end of the tick cycle, to avoid collection modified exceptions
            EntitiesToRemove.Add(Entity);
            // Marks the world dirty as soon as the removal is queued, before the entity actually
            // leaves the list.
            IsDirty = true;
        }

        public static void Update(GameTime gameTime)
        {
            //handle registration
            foreach (BaseEntity e in EntitiesToAdd)
            {
                // Entities queued during the last tick join here, before collision and sorting, so
                // they take part in this frame.
                RegisterNewEntity(e);
            }
            EntitiesToAdd.Clear();
            
            Collision.Update( gameTime );

            IsDirty = false;
            // A new sorted list is built every frame. Within one ZOrder, entities lower on screen
            // come later and so draw on top.
            Entities = (
                    from p in Entities
                    orderby p.ZOrder, p.Position.Y, p.Position.X
                    select p
                ).ToList();
            
            //think
            foreach( BaseEntity E in Entities )
            {
                E.Tick( gameTime );
                
                //ensure no entity walks off the side of the map
                if (E.Position.X < E.CollisionRadius)
                {
                    E.Position.X = E.CollisionRadius;
                }else if (E.Position.X > WorldWidth - E.CollisionRadius)
                {
                    E.Position.X = WorldWidth - E.CollisionRadius;
                }

                if (E.Position.Y < E.CollisionRadius)
                {
                    E.Position.Y = E.CollisionRadius;
                }
                else if (E.Position.Y > WorldHeight - E.CollisionRadius)
                {
                    E.Position.Y = WorldHeight - E.CollisionRadius;
                }
                
               
            }

            //handle removal
            foreach (BaseEntity e in EntitiesToRemove)
            {
                // Removals happen after ticking, so an entity removed this frame was still ticked
                // this frame.
                Entities.Remove( e );
                Collision.UnregisterEntity( e );
                IsDirty = true;
            }
            EntitiesToRemove.Clear();
        }

        public static void Render( SpriteBatch SB )
        {
            //render shadows
            foreach (BaseEntity E in Entities)
            {
                E.RenderShadow(SB);
            }
            
            //render entities
            foreach( BaseEntity E in Entities )
            {
                E.Render( SB );
            }
        }


        public static Vector2 ToScreenSpace( float x, float y )
        {
            // Screen position is the world position minus the camera offset (ViewX, ViewY).
            return new Vector2( x - ViewX, y - ViewY );
        }

        public static Vector2 ToScreenSpace( BaseEntity E )
        {
            return E.Position - new Vector2( ViewX, ViewY );
        }
        
        //R(θ) = ( cos(θ) -sin(θ) )
        //      ( sin(θ)  cos(θ) )

        public static Vector2 Rotate( Vector2 v, float angle )
        {
            float cos = (float)Math.Cos( angle );
            float sin = (float)Math.Sin( angle );
            // Rotating (1, 0) by π/2 gives about (0, 1).
            return new Vector2( v.X*cos + v.Y*-sin, v.X*sin + v.Y*cos );
        }

        public static float GetDistance( BaseEntity From, BaseEntity To )
        {
            return ( From.Position - To.Position ).Length();
        }

        public static float GetDistance( float FromA, float FromB, float ToA, float ToB )
        {
            // Euclidean distance between (FromA, FromB) and (ToA, ToB): (0, 0) to (3, 4) gives 5.
            float u = Math.Abs( FromA - ToA );
            float v = Math.Abs( FromB - ToB );
            return (float)Math.Sqrt( u*u + v*v );
        }


        public static void DrawSnakeTerrain( SpriteBatch SB )
        {
            SB.Begin();
            float xcntf = (SharedGlobals.ScreenWidth + MyTileWidth - 1)/MyTileWidth;
            float ycntf = (SharedGlobals.ScreenWidth + MyTileHeight - 1)/MyTileHeight;
            for( int y = 0; y < MyTerrainHeight; ++y )
            {
                for( int x = 0; x < MyTerrainWidth; ++x )
                {
                    // Terrain is row-major: cell (x, y) is stored at x + y * width.
                    TerrainCell C = Terrain[x + y*MyTerrainWidth];
                    Vector2 v = new Vector2( x*MyTileWidth, y*MyTileHeight );
                    v.X -= ViewX;
                    v.Y -= ViewY;
                    UIHelper.Batch.Draw( C.BackgroundTile, v, Color.White );
                }
            }
            SB.End();
        }

        private static void SplatCell( TerrainCell Cell, string XExpression, string YExpression )
        {
            // A '*' becomes -1, which stands for every column or row; any other text must parse as
            // an integer, or int.Parse throws.
            int x = -1;
            if( XExpression != "*" )
            {
                x = int.Parse( XExpression );
            }

            int y = -1;
            if( YExpression != "*" )
            {
                y = int.Parse( YExpression );
            }

            // There are four cases. Both wildcards fill the whole map, an x wildcard fills row y,
            // a y wildcard fills column x, and no wildcard sets a single cell; each slot gets a
            // TerrainCell built from Cell.
            if( x == -1 )
            {
                if( y == -1 )
                {
                    for( int i = 0; i < MyTerrainHeight*MyTerrainWidth; ++i )
                    {
                        Terrain[i] = new TerrainCell( Cell );
                    }
                    return;
                }
                x = 0;
                while( x < MyTerrainWidth )
                {
                    Terrain[y*MyTerrainWidth + x] = new TerrainCell( Cell );
                    ++x;
                }
                return;
            }
            if( y == -1 )
            {
                y = 0;
                while( y < MyTerrainHeight )
                {
                    Terrain[y*MyTerrainWidth + x] = new TerrainCell( Cell );
                    ++y;
                }
                return;
            }
            Terrain[y*MyTerrainWidth + x] = new TerrainCell( Cell );
        }

        private static void InitWorld( int Width, int Height )
        {
            MyTerrainWidth = Width;
            MyTerrainHeight = Height;
            // A new array starts with every slot null, which SplatUninitializedCells relies on to
            // find cells that no tile entry set.
            Terrain = new TerrainCell[Width*Height];
        }

        private static void SplatUninitializedCells( TerrainCell DefaultCell )
        {
            // Runs after all tile entries, so only cells still null take the default; a later tile
            // entry overwrites an earlier one.
            for( int y = 0; y < MyTerrainHeight*MyTerrainWidth; ++y )
            {
                if( Terrain[y] == null )
                {
                    Terrain[y] = new TerrainCell( DefaultCell );
                }
            }
        }

        private static Texture2D ResolveTileName( string Key, Dictionary<string, string> TileRemap )
        {
            return null;
        }

        public static float ViewX;
        public static float ViewY;
        private static int MyTileWidth;
        private static int MyTileHeight;
        private static int MyTerrainWidth;
        private static int MyTerrainHeight;
        private static TerrainCell[] Terrain;

        public static int CurrentAliveSlimes = 0;
        /// <summary>
        /// Set to the round length here, and set again by Reset.
        /// </summary>
        public static float TimeRemaining = Constants.TotalTime;

        private static void LoadWorld( string LevelName )
        {
            // Builds Content/Levels/<LevelName>.xml, relative to the current directory.
            string fullPath = System.IO.Path.Combine( "Content", "Levels", LevelName + ".xml" );
            XmlDocument doc = new XmlDocument();
            doc.Load( fullPath );
            LoadWorld( doc );
        }

        private static void LoadWorld( XmlDocument doc )
        {
            var TileRemap = new Dictionary<string, string>();
            //<world w="16" h="16" tw="64" th="64" default="none"></world>
            XmlNodeList headerNodeList = doc.GetElementsByTagName( "world" );
            // Only the first world element is read, because of the break at the end of the loop
            // body.
            foreach( XmlNode child in headerNodeList )
            {
                var e = child as XmlElement;
                // Every header attribute is required: a missing one makes the indexer return null,
                // and reading Value then throws.
                MyTileWidth = int.Parse( e.Attributes["tw"].Value );
                MyTileHeight = int.Parse( e.Attributes["th"].Value );
                MyTerrainWidth = int.Parse( e.Attributes["w"].Value );
                MyTerrainHeight = int.Parse( e.Attributes["h"].Value );
                string defaultName = e.Attributes["default"].Value;
                // Must run before any tile entry, since SplatCell writes into the array that
                // InitWorld allocates.
                InitWorld( MyTerrainWidth, MyTerrainHeight );
                foreach( XmlNode sub in e.ChildNodes )
                {
                    if( sub.Name == "define" )
                    {
                        // Dictionary.Add throws on a duplicate key, so each define key may appear
                        // only once.
                        TileRemap.Add( sub.Attributes["key"].Value, sub.Attributes["value"].Value );
                    }else if( sub.Name == "tile" )
                    {
                        string key = sub.Attributes["bg"].Value;
                        TerrainCell cell = new TerrainCell();
                        cell.BackgroundTile = ResolveTileName( key, TileRemap );

                        SplatCell( cell, sub.Attributes["x"].Value, sub.Attributes["y"].Value );
                    }
                }
                // The header's default attribute supplies the tile for every cell that the tile
                // entries left empty.
                SplatUninitializedCells( new TerrainCell {BackgroundTile = ResolveTileName( defaultName, TileRemap )} );
                break;
            }
        }
    }
}
