/*
 * Runs the title screen: three stacked entries (Start, Credits, Quit) handled by a
 * MenuNavigationHelper, a credits page, and a background texture that scrolls diagonally. The
 * public flags ShowMenu, ShowCredits and GameHasStarted are the shared state. The entry actions
 * set them, Update toggles them from escape, select and back input, and Draw renders whichever
 * screen they pick. Songs switch between the main-menu and gameplay tracks only when
 * MediaPlayer.GameHasControl is true. Banner and background positions come from Game1.Viewport in
 * SetLayout, so SetLayout must run again if the viewport size changes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using MysticCrusade.InteractiveControl;
using MysticCrusade.Sound;

namespace MysticCrusade
{
    public class MainTitleMenu
    {
        private Vector2 titlePosition;
        private Vector2 backgroundVector;
        private Rectangle backgroundViewport;
        private Rectangle backgroundDestViewport;
        /// <summary>
        /// The banner's source rectangle is 600x100. It is used both to draw the banner and to
        /// centre it in SetLayout.
        /// </summary>
        private Rectangle titleMenuBannerViewport = new Rectangle(0, 0, 600, 100);
        private Texture2D titleMenuBanner;
        private Texture2D background;
        public bool ShowMenu = true;
        public bool ShowCredits = false;
        /// <summary>
        /// Set by the first Start press; nothing in this class clears it again.
        /// </summary>
        public bool GameHasStarted = false;
        private MenuNavigationHelper menuNavigationHelper;
        private IMusicManager musicManager;
        private ContentManager content;
        public ContentManager Content { get { return content; } }

        public MainTitleMenu(System.IServiceProvider serviceProvider, Game game, IMusicManager musicManager)
        {
            this.musicManager = musicManager;
            // This menu owns its own ContentManager rooted at "Content", separate from any other
            // loader.
            content = new ContentManager(serviceProvider, "Content");
            menuNavigationHelper = new MenuNavigationHelper();

            // GameHasControl is false while the user is playing their own music, so the menu song
            // is started only when the game owns playback.
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(musicManager.MainMenuSong);
            }

            MenuStateGroup Start = new MenuStateGroup(menuNavigationHelper,
                new Vector2(555, 230),
                "Start", Color.Yellow);

            MenuStateGroup Credits = new MenuStateGroup(menuNavigationHelper,
                new Vector2(555, 360),
                "Credits", Color.Yellow);

            MenuStateGroup Quit = new MenuStateGroup(menuNavigationHelper,
                new Vector2(555, 490),
                "Quit", Color.Yellow);

            // One column with three rows; row index 0, 1 and 2 hold Start, Credits and Quit in
            // that top-to-bottom order.
            var menuStateGraph = new MenuStateGroup[3, 1];
            menuStateGraph[0, 0] = Start;
            menuStateGraph[1, 0] = Credits;
            menuStateGraph[2, 0] = Quit;

            Start.AButtonAction = () =>
            {
                if (MediaPlayer.GameHasControl)
                {
                    MediaPlayer.Play(musicManager.GameplaySong);
                }
                ShowMenu = false;
                GameHasStarted = true;
                // Finds the group whose entry still reads "Start" and relabels it "Resume". On
                // later presses no entry reads "Start", so nothing matches and the label stays.
                var mgs = menuNavigationHelper.States
                    .Where(mg => mg.States.Any(m => m.Text == "Start"));
                if (mgs != null && mgs.Any())
                    mgs.First().States.First().Text = "Resume";

            };

            Credits.AButtonAction = () =>
            {
                ShowCredits = true;
            };

            Quit.AButtonAction = () =>
            {
                game.Exit();
            };

            menuNavigationHelper.SetStates(menuStateGraph);

            titleMenuBanner = Content.Load<Texture2D>(@"banner-final");
            background = Content.Load<Texture2D>(@"texturemate-greyscale07");
            SetLayout();
        }
        
        public void Update(GameTime gameTime)
        {
            if (Game1.Input.EscapeInput())
            {
                if (ShowCredits)
                {
                    ShowCredits = false;
                }
                else
                {
                    // With credits closed, escape flips the menu on or off. When the menu reopens,
                    // the menu song restarts only if it isn't already the active song.
                    ShowMenu = !ShowMenu;
                    if (ShowMenu &&
                        MediaPlayer.GameHasControl &&
                        MediaPlayer.Queue.ActiveSong != musicManager.MainMenuSong)
                    {
                        MediaPlayer.Play(musicManager.MainMenuSong);
                    }
                }
            }

            // Select or back also closes credits. Once neither screen is shown, Update does
            // nothing, so the background stops scrolling during play.
            if (ShowCredits)
            {
                if (Game1.Input.SelectInput() || Game1.Input.BackInput())
                {
                    ShowCredits = false;
                }

                UpdateBackground(gameTime);
            }
            else if (ShowMenu)
            {
                menuNavigationHelper.Update(gameTime);
                UpdateBackground(gameTime);
            }
        }

        private void UpdateBackground(GameTime gameTime)
        {
            // Scrolls 60 pixels per second up and left, scaled by frame time; at 60 fps that is
            // about 1 pixel per frame. The float vector keeps sub-pixel progress that the int
            // rectangle would drop.
            backgroundVector.X -= 60f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            backgroundVector.Y -= 60f * (float)gameTime.ElapsedGameTime.TotalSeconds;

            backgroundViewport.X = (int)backgroundVector.X;
            backgroundViewport.Y = (int)backgroundVector.Y;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (ShowCredits)
            {
                SpriteFont creditsFont = InterfaceUtility.Vera40Font;
                // Lines are joined with Environment.NewLine. The return below stops the menu from
                // drawing over the credits.
                string creditsString = string.Format("Developers: Sam and Alex Doe{0}Artwork: First Seed Material{0}         www.artwork-site.example/fsm/{0}{0}Follow us at www.game-site.example or{0}studio-blog.example{0}{0}Press B to return", Environment.NewLine);
                Vector2 creditsScreenPos = new Vector2(20, 200);
                spriteBatch.Draw(background, backgroundDestViewport, backgroundViewport, Color.White);
                spriteBatch.Draw(titleMenuBanner, titlePosition, titleMenuBannerViewport, Color.White);
                spriteBatch.DrawString(creditsFont, creditsString, creditsScreenPos, Color.Yellow);
                return;
            }

            if (ShowMenu)
            {
                spriteBatch.Draw(background, backgroundDestViewport, backgroundViewport, Color.White);
                spriteBatch.Draw(titleMenuBanner, titlePosition, titleMenuBannerViewport, Color.White);

                menuNavigationHelper.Draw(spriteBatch);
            }
        }

        public void SetLayout()
        {
            // Centres the banner horizontally: on a 1280-wide viewport, X = 640 - 300 = 340. This
            // also resets the scroll offset to the origin.
            titlePosition = new Vector2(Game1.Viewport.Width / 2 - (titleMenuBannerViewport.Width / 2), 50);
            backgroundVector = new Vector2(0, 0);
            backgroundViewport = new Rectangle(0, 0, Game1.Viewport.Width, Game1.Viewport.Height);
            backgroundDestViewport = new Rectangle(0, 0, Game1.Viewport.Width, Game1.Viewport.Height);
        }
    }
}
