/*
 * Holds the game's shared static state: screens, the sprite batch, managers, textures, sprite
 * sheets, sounds and a per-pixel collision map. LoadSprites, LoadUserInterface and LoadSounds fill
 * these fields from a ContentManager. LoadSprites also turns the collision texture into the
 * walkability and object-ID arrays, and it loads the high scores. CanWalkAtLocation and
 * GetObjectID read those arrays, so they only give map-based answers after LoadSprites has run.
 * SlimeColors and SlimeDeaths are lists that get appended to, so a second call to LoadSprites or
 * LoadSounds adds duplicate entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Media;

namespace ExplodingSlimePainter	
{
	public class Globals
	{
		#region Public fields
		//Screens
		public static GameplayScreen GameplayScreen;
		public static HighScoreScreen HighScoreDisplayScreen;
		
		/// <summary>
		/// Spritebatch shared by all things that are drawn.
		/// </summary>
		public static SpriteBatch SpriteBatch;
		/// <summary>
		/// Paint Manager, where all the paint has to go.
		/// </summary>
		public static SlimePaintManager PaintMgr;
		
		/// <summary>
		/// Score manager, the high score keeper.
		/// </summary>
		public static ScoreManager ScoreMgr;
		
		/// <summary>
		/// The title screen, it's the main screen for the game
		/// </summary>
		public static ExplodingSlimePainterTitleScreen TitleScreen;
		
		//Sprites
		public static IxsaTix.SpriteSheet EmptySheet = new IxsaTix.SpriteSheet();
		public static IxsaTix.SpriteSheet EnemyExplodeSheet = new IxsaTix.SpriteSheet();
		
		public static Texture2D Splatter1;
		public static Texture2D Splatter2;
		
		public static Texture2D Arrow;
		public static Texture2D Aimer;
		public static Texture2D Ringu;
		
		public static Texture2D SlimeEyeball;
		public static Texture2D SlimeIris;
		
		public static Texture2D SlimeBody;
		public static Texture2D SlimeOverlay;
		
		public static Texture2D BouncyPlayer;
		public static Texture2D AltBouncyPlayer;
		
		public static IxsaTix.SpriteSheet SlimeBallSheet = new IxsaTix.SpriteSheet();
		
		public static IxsaTix.SpriteSheet SlimeIdleSheet_Body = new IxsaTix.SpriteSheet();
		
		public static IxsaTix.SpriteSheet SlimeIdleSheet_Overlay = new IxsaTix.SpriteSheet();
		
		public static IxsaTix.SpriteSheet GenericExplodeSheet = new IxsaTix.SpriteSheet();
		
		public static List<SoundEffect> SlimeDeaths = new List<SoundEffect>();
		public static SoundEffect PlayerSpawnSound;
		public static SoundEffect EnemyBoomSound;
		
		public static Song BackgroundMusic1;
		public static SoundEffect WobbleTwang;
		public static SoundEffect PunchKick;
		
		//Background graphics
		public static Texture2D ScoreScreenBackdrop;
		public static Texture2D SimplePlains;
		public static Texture2D SimplePlains_Mask;
		public static Texture2D SimplePlainsCollision;
		
		//User interface
		public static Texture2D GameLogo;
		public static Texture2D StarrySky;
		
		public static Texture2D HelpBackground;
		
		public static Texture2D HowToPlay;
		
		//Score screen
		public static Texture2D ScoreOval;
		
		public static Texture2D Player1Icon;
		public static Texture2D Player2Icon;
		
		//A simple collision map.
		public static int CollisionMapWidth;
		public static int CollisionMapHeight;
		/// <summary>
		/// One entry per pixel, in row-major order (index = y * width + x). True marks a blocked
		/// pixel.
		/// </summary>
		public static bool[] CollisionMap;
		
		/// <summary>
		/// Holds each collision pixel's red channel (0 to 255), with the same row-major indexing as
		/// CollisionMap.
		/// </summary>
		public static int [] ObjectIDMap;
		
		//Misc
		public static Texture2D BucketIndicator;
		
		//Colors
		public static List<Color> SlimeColors = new List<Color>();
		#endregion
		
		#region Constants
		//1-bit color keys
		public const int RedIndex = 2;
		public const int BlueIndex = 0;
		#endregion

		#region Public functions
		/// <summary>
		/// Needs SimplePlainsCollision to be loaded first. GetData fills the pixel array row by
		/// row, so the y * width + x index lines up with the array order.
		/// </summary>
		protected static void BuildCollisionMap()
		{
			CollisionMapWidth = SimplePlainsCollision.Width;
			CollisionMapHeight = SimplePlainsCollision.Height;
			
			Color [] Pixels = new Color[CollisionMapHeight * CollisionMapWidth];
			SimplePlainsCollision.GetData(Pixels);
			
			CollisionMap = new bool[CollisionMapWidth * CollisionMapHeight];
			ObjectIDMap = new int[CollisionMapWidth * CollisionMapHeight];
			
			for(int y = 0; y < CollisionMapHeight; y++)
			{
				for(int x = 0; x < CollisionMapWidth; x++)
				{
					int Index = y * CollisionMapWidth + x;
					
					// The green channel alone decides walkability. A pixel with G of 223 is
					// blocked, while one with G of 224 or more is walkable. Red and blue have no
					// effect here.
					CollisionMap[Index] = Pixels[Index].G < 224;
					// The red channel doubles as an object ID, so the same pixel can be walkable
					// and still carry a nonzero ID.
					ObjectIDMap[Index] = Pixels[Index].R;
				}
			}
		}
		
		/// <summary>
		/// Gets if you could walk at a location, using my awesome handmade collision map system.
		/// </summary>
		/// <returns>True if you can walk there, false otherwise.</returns>
		public static bool CanWalkAtLocation(float x, float y)
		{
			// The cast truncates toward zero. An x of -0.5 becomes 0 and passes the bounds check
			// as column 0, while -1.0 becomes -1 and is rejected.
			int local_x = (int)x;
			int local_y = (int)y;
			
			// Any point off the map counts as not walkable.
			if(local_x < 0 || local_x >= CollisionMapWidth || local_y < 0 || local_y >= CollisionMapHeight)
				return false;
			
			// The map stores blocked as true, so the value is negated. For example, with a width
			// of 800, the point (10, 2) reads index 10 + 2 * 800 = 1610.
			return !CollisionMap[local_x + local_y * CollisionMapWidth];
		}
		
		public static int GetObjectID(float x, float y)
		{
			int local_x = (int)x;
			int local_y = (int)y;
			
			// Points off the map return 0, which can't be told apart from an in-map pixel whose
			// red channel is 0.
			if(local_x < 0 || local_x >= CollisionMapWidth || local_y < 0 || local_y >= CollisionMapHeight)
				return 0;
			
			return ObjectIDMap[local_x + local_y * CollisionMapWidth];
		}
		
		/// <summary>
		/// Loads all of the sprites that can be drawn by the game itself.
		/// </summary>
		/// <param name='Content'>
		/// ContentManager normally acquired from the game itself.
		/// </param>
		public static void LoadSprites(ContentManager Content)
		{
			EmptySheet.AddPage(Content.Load<Texture2D>(@"ClearPixel"),1,1,1);

			SlimeBallSheet.AddPage(Content.Load<Texture2D>(@"Enemies/SimpleSlime"),1,1,1);
			SlimeBallSheet.Loop = true;
			
			EnemyExplodeSheet.AddPage(Content.Load<Texture2D>(@"AnimatedCircularEnemyBoom"),8,1,16);
			EnemyExplodeSheet.Loop = false;
			
			Splatter1 = Content.Load<Texture2D>(@"Enemies/Splatter1");
			Splatter2 = Content.Load<Texture2D>(@"Enemies/Splatter2");

			//Instructions

			HowToPlay = Content.Load<Texture2D>(@"UserInterface/InstructionsScreen/HowToPlay");
			HelpBackground = Content.Load<Texture2D>(@"UserInterface/InstructionsScreen/InstructionBackground");
			//Player gun
			Arrow = Content.Load<Texture2D>(@"Arrow");
			Aimer = Content.Load<Texture2D>(@"Aimer");
			Ringu = Content.Load<Texture2D>(@"Ringu");
			
			//Enemy slimes
			SlimeBody = Content.Load<Texture2D>(@"Enemies/SlimeBody");
			SlimeOverlay = Content.Load<Texture2D>(@"Enemies/SlimeOverlay");
			
			SlimeIdleSheet_Body.AddPage(SlimeBody,1,1,1);
			SlimeIdleSheet_Body.Loop = true;
			
			SlimeIdleSheet_Overlay.AddPage(SlimeOverlay,1,1,1);
			SlimeIdleSheet_Overlay.Loop = true;
			
			SlimeEyeball = Content.Load<Texture2D>(@"Enemies/Eyeball");
			SlimeIris = Content.Load<Texture2D>(@"Enemies/Iris");
			
			// Three slime tints, added in this order. Code that picks a color by index depends on
			// this order.
			SlimeColors.Add(new Color(119,149,255));
			SlimeColors.Add(new Color(187,255,153));
			SlimeColors.Add(new Color(255,84,84));
			
			// These asset paths use backslashes, while most others use forward slashes. Both forms
			// appear in the same method.
			BouncyPlayer = Content.Load<Texture2D>(@"Blocks\Character Horn Girl 2");
			AltBouncyPlayer = Content.Load<Texture2D>(@"Blocks\Character Princess Girl 2");
			
			GenericExplodeSheet.AddPage(Content.Load<Texture2D>(@"Explosion"),3,1,6);
			
			//Backgrounds
			SimplePlainsCollision = Content.Load<Texture2D>(@"Backgrounds\SimplePlains_Collision");
			// Must run after SimplePlainsCollision is assigned on the line above, because
			// BuildCollisionMap reads that texture's size and pixels.
			BuildCollisionMap();
			
			ScoreScreenBackdrop = Content.Load<Texture2D>(@"Backgrounds\Highscorescreen");
			
			SimplePlains = Content.Load<Texture2D>(@"Backgrounds\SimplePlains");
			SimplePlains_Mask = Content.Load<Texture2D>(@"Backgrounds\SimplePlains_Mask");
			
			// The high-score table gets loaded as part of sprite loading. Anything that reads high
			// scores before LoadSprites runs won't see the loaded table.
			HighScoreSystem.LoadHighScores();
			
			BucketIndicator = Content.Load<Texture2D>(@"BucketIndicator");
		}
		
		/// <summary>
		/// Load only user interface elements.
		/// </summary>
		public static void LoadUserInterface(ContentManager Content)
		{
			GameLogo = Content.Load<Texture2D>(@"UserInterface/GameLogo");
			StarrySky = Content.Load<Texture2D>(@"UserInterface/StarrySky");
			ScoreOval = Content.Load<Texture2D>(@"UserInterface/ScoreOval");
			
			Player1Icon = Content.Load<Texture2D>(@"UserInterface/Player1Icon");
			Player2Icon = Content.Load<Texture2D>(@"UserInterface/Player2Icon");
		}
		
		/// <summary>
		/// Load only the sounds used by the game.
		/// </summary>
		/// <param name='Content'>
		/// Content.
		/// </param>
		public static void LoadSounds(ContentManager Content)
		{
			PlayerSpawnSound = Content.Load<SoundEffect>(@"Sounds/SpawnFanfare");
			EnemyBoomSound = Content.Load<SoundEffect>(@"Sounds/EnemyBoom");
	
			// Three slime death clips are added to the list, so a caller that picks one at random
			// would choose from indices 0 to 2.
			SlimeDeaths.Add(Content.Load<SoundEffect>(@"Sounds/Slime/ExplodingSlime1"));
			SlimeDeaths.Add(Content.Load<SoundEffect>(@"Sounds/Slime/ExplodingSlime2"));
			SlimeDeaths.Add(Content.Load<SoundEffect>(@"Sounds/Slime/ExplodingSlime3"));
			
			WobbleTwang = Content.Load<SoundEffect>(@"Sounds/Slime/WobbleTwang");
			PunchKick = Content.Load<SoundEffect>(@"Sounds/PunchKick");
			
			BackgroundMusic1 = Content.Load<Song>(@"Music/FolkRound");
		}
		
		#endregion
	}
}
