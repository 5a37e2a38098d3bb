using System;
using System.Collections.Generic;
using ClassLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.StatusMenu
{
    /// <summary>
    /// This is a popup for selecting which individual player is going to be checked on.
    /// </summary>
    public class PlayerSelectPopup
    {
        #region Const
        /// <summary>
        /// Each profile box is 366 by 175 and boxes sit 24px apart, so three boxes span 55 to 1201,
        /// inside the large menu's right edge at 1249.
        /// </summary>
        private const int playerStatusWidth = 366;
        private const int playerStatusHeight = 175;
        private const int playerStatusWidthMargin = 120;
        private const int playerStatusHeightMargin = 30;
        #endregion

        #region Fields
        /// <summary>
        /// Update only drives navigation while this is true; Draw does not check it, so the caller
        /// decides when to draw.
        /// </summary>
        public bool ShowPlayerSelectPopup;

        private TexturedBorder LargeMenu;
        /// <summary>
        /// The Exit border starts at this bottom edge (257 + 205 = 462), and the compare border
        /// fills the width to the right of it.
        /// </summary>
        private readonly Rectangle LargeMenuViewport = new Rectangle(31, 257, 1218, 205);

        private MenuNavigationHelper PlayerStatusNavigationHelper;

        private TexturedBorder ExitBorder;
        private Rectangle ExitBorderViewport;

        public string CompareInfo = String.Empty;
        private TexturedBorder CompareInfoBorder;
        private Rectangle CompareInfoBorderViewport;
        private Vector2 CompareInfoViewport;

        private IndividualProfile JeffIndividualProfile;
        private IndividualProfile LyraIndividualProfile;
        private IndividualProfile CasonIndividualProfile;

        private bool ShowExtraInfoBar;
        #endregion

        #region Constructor
        /// <summary>
        /// Ctor
        /// </summary>
        public PlayerSelectPopup(IServiceProvider serviceProvider,GraphicsDevice graphicsDevice, ProfileDetail profileDetail,bool showExtraInfoBar)
        {
            //Informs if the compare info bar is shown
            ShowExtraInfoBar = showExtraInfoBar;

            //Build A Navigation Helper
            PlayerStatusNavigationHelper = new MenuNavigationHelper();

            //Build a large border that everything will show in
            LargeMenu = new TexturedBorder(serviceProvider);
            // The Exit border and the compare info border are placed from this viewport, so moving
            // it moves the whole popup.
            LargeMenu.SetPosition(LargeMenuViewport);

            //Build an Exit Border, which will be artificially part of the large border
            ExitBorderViewport = new Rectangle(LargeMenuViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height, 300, 83);
            // The Exit border sits directly below the large menu with no gap, which makes the two
            // look like one frame.
            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);

            //Build a profile for every player
            JeffIndividualProfile = new IndividualProfile(Game1.World.Player,serviceProvider,graphicsDevice,profileDetail);
            // All three profiles are built whatever the party holds; the InParty checks elsewhere
            // decide which ones are positioned, refreshed and drawn.
            LyraIndividualProfile = new IndividualProfile(Game1.World.Player2,serviceProvider,graphicsDevice,profileDetail);
            CasonIndividualProfile = new IndividualProfile(Game1.World.Player3,serviceProvider,graphicsDevice,profileDetail);

            // When this flag is false, CompareInfoBorder stays null, so Draw must keep the same
            // flag check before using it.
            if (ShowExtraInfoBar)
            {
                //Build a border for the compare info text. The compare info text will appear next to the exit border
                //(the exit border and the compare border will exist in the same horizontal space)
                CompareInfoBorderViewport = new Rectangle(ExitBorderViewport.X + ExitBorderViewport.Width + 10, ExitBorderViewport.Y, LargeMenuViewport.X + LargeMenuViewport.Width - (ExitBorderViewport.X + ExitBorderViewport.Width + 10), ExitBorderViewport.Height);
                // With the default layout the compare border starts at 31 + 300 + 10 = 341 and is
                // 1249 - 341 = 908 wide, matching the Exit border's 83px height.
                CompareInfoViewport = new Vector2(CompareInfoBorderViewport.X + 20, CompareInfoBorderViewport.Y + 10);
                CompareInfoBorder = new TexturedBorder(serviceProvider);
                CompareInfoBorder.SetPosition(CompareInfoBorderViewport);
            }
        }
        #endregion

        /// <summary>
        /// It is likely that a specifc profile was built during ToggleWindow() at the time the player selected their
        /// profile.  The point of this function is to make sure the other profiles are updated, so they show the correct
        /// hp/mp values.
        /// </summary>
        public void UpdateBars()
        {
            //Do not change the call of "SetBars", because certain profiles are not in the Party, and calling SetBars
            //outside the party will cause a crash
            if (Game1.World.Player.InParty)
            {
                // The same InParty guard wraps every SetBars call in this class, so a new call
                // site needs it too.
                JeffIndividualProfile.SetBars();
            }

            if (Game1.World.Player2.InParty)
            {
                LyraIndividualProfile.SetBars();
            }

            if (Game1.World.Player3.InParty)
            {
                CasonIndividualProfile.SetBars();
            }
        }

        /// <summary>
        /// Initializes based on player party status
        /// </summary>
        /// <param name="makeAllActive">If true, makes all of the profiles active.  
        /// If false, makes the first profile active (will be expanded from there)</param>
        /// <param name="ActionEnvoked">The action to take when a player profile is selected</param>
        /// <param name="ExitActionEnvoked">The action to take when the exit button is pressed</param>
        /// <param name="OnFocusAction">Optional.  A function to take whenever a profile comes into focus</param>
        /// <param name="ExitOnFocusAction">Optional.  A function to take whenever an exit button comes into focus</param>
        public void Initialize(bool makeAllActive,
                                            Action<Player> ActionEnvoked,
                                            Action ExitActionEnvoked,
                                            Action<Player> OnFocusAction = null,
                                            Action ExitOnFocusAction = null)
        {
            //Determine where the first profile will be
            Rectangle PlayerStatusRectangle = new Rectangle(LargeMenuViewport.X + 24, LargeMenuViewport.Y + 15, playerStatusWidth, playerStatusHeight);
            // Only the first profile actually placed gets true here, so the flag follows the first
            // party member present rather than the first field.
            bool NotYetPositioned = true;

            #region Position Profiles
            //Initialize jeff if in the party
            if (Game1.World.Player.InParty)
            {
                JeffIndividualProfile.SetPosition(PlayerStatusRectangle, true, NotYetPositioned);
                // Each placed profile shifts the next one right by 366 + 24 = 390px, so absent
                // members leave no gap. With all three present the X values are 55, 445 and 835.
                PlayerStatusRectangle.X = PlayerStatusRectangle.X + (PlayerStatusRectangle.Width + 24);
                NotYetPositioned = false;
            }

            //Initialize lyra if in the party
            if (Game1.World.Player2.InParty)
            {
                LyraIndividualProfile.SetPosition(PlayerStatusRectangle, true, NotYetPositioned);
                PlayerStatusRectangle.X = PlayerStatusRectangle.X + (PlayerStatusRectangle.Width + 24);
                NotYetPositioned = false;
            }

            //Initialize cason if in the party
            if (Game1.World.Player3.InParty)
            {
                // The last slot does not advance X or clear the flag because no profile follows
                // it.
                CasonIndividualProfile.SetPosition(PlayerStatusRectangle, true, NotYetPositioned);
            }
            #endregion

            #region Build Menu States
            //Build Menu States
            MenuStateGroup[,] MenuStatesArray;

            if (makeAllActive)
            {
                // Row 0 is the profile row and row 1 is the Back row. In this mode the whole party
                // is a single column-0 group that is focused and selected as one unit.
                MenuStatesArray = new MenuStateGroup[2, 1];
                List<MenuState> AllActiveMenuStates = new List<MenuState>();

                if (Game1.World.Player.InParty)
                {
                    JeffIndividualProfile.SetBars();
                    AllActiveMenuStates.Add(new MenuState(
                                                         new Vector2(JeffIndividualProfile.Viewport.X, JeffIndividualProfile.Viewport.Y),
                                                         JeffIndividualProfile.Viewport.Height));
                }

                if (Game1.World.Player2.InParty)
                {
                    LyraIndividualProfile.SetBars();
                    AllActiveMenuStates.Add(new MenuState(
                                                         new Vector2(LyraIndividualProfile.Viewport.X, LyraIndividualProfile.Viewport.Y),
                                                         LyraIndividualProfile.Viewport.Height));
                }

                if (Game1.World.Player3.InParty)
                {
                    CasonIndividualProfile.SetBars();
                    AllActiveMenuStates.Add(new MenuState(
                                                         new Vector2(CasonIndividualProfile.Viewport.X, CasonIndividualProfile.Viewport.Y),
                                                         CasonIndividualProfile.Viewport.Height));
                }

                MenuStatesArray[0, 0] = new MenuStateGroup(PlayerStatusNavigationHelper,
                                                            AllActiveMenuStates);
                // Null tells the callback that every party member was chosen, not one player.
                MenuStatesArray[0, 0].AButtonAction = delegate { ActionEnvoked(null); };

                if (OnFocusAction != null)
                {
                    // Focus also reports null here, matching the all-members selection.
                    MenuStatesArray[0,0].OnFocusAction = delegate{ OnFocusAction(null);};
                }
            }
            else
            {
                // This width must equal the number of InParty flags checked below, or CurrentIndex
                // overruns the array. At least one member must be in the party, because the Back
                // slot is written at column 0.
                MenuStatesArray = new MenuStateGroup[2, Game1.World.GetTotalPlayersInParty()];

                int CurrentIndex = 0;

                if (Game1.World.Player.InParty)
                {
                    JeffIndividualProfile.SetBars();
                    MenuStatesArray[0, CurrentIndex] = new MenuStateGroup(PlayerStatusNavigationHelper,
                                                        new Vector2(JeffIndividualProfile.Viewport.X, JeffIndividualProfile.Viewport.Y),
                                                        JeffIndividualProfile.Viewport.Height);
                    // Each delegate reads Game1.World.Player when it runs, not when it is built,
                    // so it reports whichever object that property holds at selection time.
                    MenuStatesArray[0, CurrentIndex].AButtonAction = delegate { ActionEnvoked(Game1.World.Player); };
                    if (OnFocusAction != null)
                    {
                        MenuStatesArray[0, CurrentIndex].OnFocusAction = delegate { OnFocusAction(Game1.World.Player); };
                    }

                    // CurrentIndex only advances for members present, so the columns stay packed
                    // left to right in the same order as the positioned profiles.
                    CurrentIndex++;
                }

                if (Game1.World.Player2.InParty)
                {
                    LyraIndividualProfile.SetBars();
                    MenuStatesArray[0, CurrentIndex] = new MenuStateGroup(PlayerStatusNavigationHelper,
                                                        new Vector2(LyraIndividualProfile.Viewport.X, LyraIndividualProfile.Viewport.Y),
                                                        LyraIndividualProfile.Viewport.Height);
                    MenuStatesArray[0, CurrentIndex].AButtonAction = delegate { ActionEnvoked(Game1.World.Player2); };
                    if (OnFocusAction != null)
                    {
                        MenuStatesArray[0, CurrentIndex].OnFocusAction = delegate { OnFocusAction(Game1.World.Player2); };
                    }
                    CurrentIndex++;
                }

                if (Game1.World.Player3.InParty)
                {
                    CasonIndividualProfile.SetBars();
                    MenuStatesArray[0, CurrentIndex] = new MenuStateGroup(PlayerStatusNavigationHelper,
                                                        new Vector2(CasonIndividualProfile.Viewport.X, CasonIndividualProfile.Viewport.Y),
                                                        CasonIndividualProfile.Viewport.Height);
                    MenuStatesArray[0, CurrentIndex].AButtonAction = delegate { ActionEnvoked(Game1.World.Player3); };
                    if (OnFocusAction != null)
                    {
                        MenuStatesArray[0, CurrentIndex].OnFocusAction = delegate { OnFocusAction(Game1.World.Player3); };
                    }
                }

            }

            //All profiles will have the Exit Border Article.  Fixed position square for an exit button on the left hand side
            MenuStatesArray[1, 0] = new MenuStateGroup(PlayerStatusNavigationHelper, 
                                                        new Vector2(ExitBorderViewport.X + 20, ExitBorderViewport.Y + 10), 
                                                        "Back",
                                                        InterfaceUtility.EnabledTextColor());
            // Only column 0 of the Back row is filled. When there are several profile columns, the
            // other cells in row 1 are left null.
            MenuStatesArray[1, 0].AButtonAction = ExitActionEnvoked;
            // This may be null because the parameter is optional; it is assigned without a check,
            // unlike the profile focus actions.
            MenuStatesArray[1, 0].OnFocusAction = ExitOnFocusAction;

            //Pass along to the navigation helper
            PlayerStatusNavigationHelper.SetStates(MenuStatesArray, true);
            #endregion
        }

        #region Update Window, and Draw
        public void Update(GameTime gameTime)
        {
            if (ShowPlayerSelectPopup)
            {
                // Input is handled only while the popup is shown, so a hidden popup can still be
                // drawn but does not react.
                PlayerStatusNavigationHelper.Update(gameTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            //Draw Every Article
            LargeMenu.Draw(spriteBatch);
            // Borders are drawn first so the profiles and the navigation highlight appear on top
            // of them.
            ExitBorder.Draw(spriteBatch);

            #region Draw Profiles
            if (Game1.World.Player.InParty)
            {
                JeffIndividualProfile.Draw(spriteBatch);
            }

            if (Game1.World.Player2.InParty)
            {
                LyraIndividualProfile.Draw(spriteBatch);
            }

            if (Game1.World.Player3.InParty)
            {
                CasonIndividualProfile.Draw(spriteBatch);
            }
            #endregion

            // The navigation helper is drawn after the profiles, so the focus marker and the Back
            // text lie over them.
            PlayerStatusNavigationHelper.Draw(spriteBatch);

            if (ShowExtraInfoBar)
            {
                CompareInfoBorder.Draw(spriteBatch);
                // CompareInfo is drawn every frame as it currently stands; callers change the text
                // by setting the public field.
                spriteBatch.DrawString(InterfaceUtility.Vera40Font,CompareInfo,CompareInfoViewport,InterfaceUtility.EnabledTextColor());
            }
        }
        #endregion
    }
}
