using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XELibrary;
using MysticCrusade.Sound;
using System.Runtime.Serialization.Json;
using ClassLibrary;
using ClassLibrary.Equipment;
using ClassLibrary.Spells;
using ClassLibrary.Interfaces;

namespace MysticCrusade
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        const int TargetFrameRate = 60;

        public const int BackBufferWidth = 1280;
        public const int BackBufferHeight = 720;
        const Buttons ContinueButton = Buttons.A;

        /// <summary>
        /// Shared state for the whole game. Each screen is a single static instance, built once in
        /// LoadContent.
        /// </summary>
        public static bool TRANSPARENT = true;

        public static Random Random = new Random();

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public static MainTitleMenu MainTitleMenu;
        public static World World;
        public static Battle.Battle Battle;
        public static Store Store;
        public static StatusMenu.StatusMenuStateManager StatusMenu;
        public static InputHandler Input;

        public static Viewport Viewport;

        public static bool AllowRandomEncounters = true;
        public static DebugLevel DebugLevel = DebugLevel.None;
        public static int EncounterMovement = 2000;

        MusicManager musicManager;

        bool wasInBattle;

        bool loadedOnce;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;
            Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);

            Content.RootDirectory = "Content";

            Components.Add(new FrameRateCounter(this, new Vector2(10, 10), Color.White, Color.Black));

            Input = new InputHandler(this);
            Components.Add(Input);
        }

        private void UnboundFPS()
        {
            graphics.SynchronizeWithVerticalRetrace = false;
            IsFixedTimeStep = false;
        }

        /// <summary>
        /// Refreshes the static Viewport copy and the layouts that depend on it. World and Store
        /// have no layout refresh here.
        /// </summary>
        void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            //dont forget to add your custom size changed methods to this event.
            Viewport = graphics.GraphicsDevice.Viewport;

            if (MainTitleMenu != null)
            {
                MainTitleMenu.SetLayout();
            }
            if (Battle != null)
            {
                Battle.SetLayout();
            }
            if (StatusMenu != null)
            {
                StatusMenu.SetLayout();
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // A guard keeps the screens and music from being built twice if XNA calls LoadContent
            // again, such as after the graphics device is lost.
            if (!loadedOnce)
            {
                loadedOnce = true;

                musicManager = new Sound.MusicManager(this);
                Components.Add(musicManager);

                Viewport = graphics.GraphicsDevice.Viewport;

                spriteBatch = new SpriteBatch(GraphicsDevice);

                // This must run before anything calls LineBatch.DrawLine.
                LineBatch.Init(GraphicsDevice);

                // InterfaceUtility is initialized first because the screens built after it may
                // rely on its fonts and colors.
                InterfaceUtility.Initialize(base.Services);
                MainTitleMenu = new MainTitleMenu(base.Services, this, musicManager);
                Battle = new MysticCrusade.Battle.Battle(base.Services);
                Store = new Store(base.Services);

                World = new World();
                World.Initialize(base.Services, musicManager);

                StatusMenu = new MysticCrusade.StatusMenu.StatusMenuStateManager(base.Services, GraphicsDevice);
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (Input.ToggleRandomEncounter())
            {
                AllowRandomEncounters = !AllowRandomEncounters;
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.LeftControl))
            {
                // Each LeftControl press cycles None, then Normal, then Full, then back to None.
                switch (DebugLevel)
                {
                    case DebugLevel.None:
                        DebugLevel = DebugLevel.Normal;
                        break;
                    case DebugLevel.Normal:
                        DebugLevel = DebugLevel.Full;
                        break;
                    case DebugLevel.Full:
                        DebugLevel = DebugLevel.None;
                        break;
                    default:
                        break;
                }
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.M))
            {
                MediaPlayer.IsMuted = !MediaPlayer.IsMuted;
            }

            var showBattle = Battle.ShowBattle();
            // Gameplay music resumes only on the frame a battle ends, and only when the user's own
            // media player is not playing.
            if (wasInBattle == true && showBattle == false && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Play(musicManager.GameplaySong);
            }
            wasInBattle = showBattle;

            // Exactly one of World, Store, Battle or StatusMenu updates, and only when just its
            // own flag is set. If more than one screen is flagged, none of them updates.
            if (StatusMenu.ShowStatus == false &&
                MainTitleMenu.ShowMenu == false &&
                Store.ShowStore == false &&
                showBattle == false
                )
            {
                World.Update(gameTime);
            }
            else if (StatusMenu.ShowStatus == false &&
                MainTitleMenu.ShowMenu == false &&
                showBattle == false &&
                Store.ShowStore
                )
            {
                Store.Update(gameTime);
            }
            else if (StatusMenu.ShowStatus == false &&
                MainTitleMenu.ShowMenu == false &&
                showBattle == true &&
                Store.ShowStore == false
                )
            {
                Battle.Update(gameTime);
            }
            else if (StatusMenu.ShowStatus == true &&
                MainTitleMenu.ShowMenu == false &&
                showBattle == false &&
                Store.ShowStore == false
                )
            {
                StatusMenu.Update(gameTime);
            }

            // The title menu updates every frame so it can open or close over any screen.
            MainTitleMenu.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // Immediate mode draws each sprite in call order, so the order below sets the
            // layering, with the title menu on top. Each screen is expected to draw nothing while
            // it is hidden.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.Default, RasterizerState.CullNone);

            World.Draw(spriteBatch);
            Battle.Draw(spriteBatch);
            Store.Draw(spriteBatch);
            StatusMenu.Draw(spriteBatch);
            MainTitleMenu.Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
