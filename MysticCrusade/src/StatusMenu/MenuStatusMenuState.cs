/*
 * Builds the top page of the in-game status menu: five entries (Items, Spells, Equipment, Save,
 * Exit) on the left, party profiles in a large panel on the right, and a gold box at the bottom
 * left. Choosing an entry initializes the matching sibling state on the shared
 * StatusMenuStateManager and makes it active; Exit, or B on any entry, closes the status menu by
 * clearing ShowStatus. Initialize must run before the page is shown, because it captures the gold
 * amount as text and lays out profiles only for party members. The constructor reads all three
 * players from Game1.World, so the world must exist first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;
using System;

namespace MysticCrusade.StatusMenu
{
    public class MenuStatusMenuState : IStatusMenuState
    {
        private StatusMenuStateManager _statusMenuStateManager;

        private MenuStateGroup[,] menuStateGraph;
        private InteractiveControl.MenuNavigationHelper menuNavigationHelper;

        private IndividualProfile JeffIndividualProfile;
        private IndividualProfile LyraIndividualProfile;
        private IndividualProfile CasonIndividualProfile;

        private TexturedBorder LargeMenu;
        private Rectangle LargeMenuViewport;

        private TexturedBorder GoldBorder;
        private Rectangle GoldBorderViewport;

        private Vector2 GoldViewport;

        private string playersGold;

        private TexturedBorder MainMenuBorder;
        private Rectangle MainMenuBorderViewport;

        public MenuStatusMenuState(StatusMenuStateManager statusMenuStateManager, 
            System.IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
        {
            _statusMenuStateManager = statusMenuStateManager;

            int mainMenuWidth = 350;
            MainMenuBorderViewport = new Rectangle(20, 55, mainMenuWidth, 330);
            // The large panel starts at the main menu's right edge and ends 20 pixels from the
            // screen's right. On a 1280-wide viewport, X = 370 and width = 1280 - 390 = 890.
            LargeMenuViewport = new Rectangle(MainMenuBorderViewport.X + MainMenuBorderViewport.Width, MainMenuBorderViewport.Y, Game1.Viewport.Width - (MainMenuBorderViewport.X + MainMenuBorderViewport.Width + 20), 600);
            // The gold box shares the main menu's X and width and sits flush with the large
            // panel's bottom: Y = 55 + 600 - 80 = 575.
            GoldBorderViewport = new Rectangle(MainMenuBorderViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height - 80, MainMenuBorderViewport.Width, 80);

            GoldViewport = new Vector2(GoldBorderViewport.X + 20, GoldBorderViewport.Y + 10);

            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);

            GoldBorder = new TexturedBorder(serviceProvider);
            GoldBorder.SetPosition(GoldBorderViewport);

            MainMenuBorder = new TexturedBorder(serviceProvider);
            MainMenuBorder.SetPosition(MainMenuBorderViewport);

            menuNavigationHelper = new InteractiveControl.MenuNavigationHelper();

            // Entries start 35 pixels right and 10 down inside the border and are spaced 60 apart:
            // Y = 65, 125, 185, 245 and 305, which stays within the border's bottom at 385.
            Vector2 position = new Vector2(MainMenuBorderViewport.X + 35, MainMenuBorderViewport.Y + 10);
            MenuStateGroup Item = new InteractiveControl.MenuStateGroup(menuNavigationHelper,
                position,
                "Items", InterfaceUtility.EnabledTextColor());

            position.Y += 60;
            MenuStateGroup Spell = new InteractiveControl.MenuStateGroup(menuNavigationHelper,
                position,
                "Spells", InterfaceUtility.EnabledTextColor());

            position.Y += 60;
            MenuStateGroup Equipment = new InteractiveControl.MenuStateGroup(menuNavigationHelper,
                position,
                "Equipment", InterfaceUtility.EnabledTextColor());

            position.Y += 60;
            MenuStateGroup Save = new InteractiveControl.MenuStateGroup(menuNavigationHelper,
                position,
               "Save", InterfaceUtility.EnabledTextColor());

            position.Y += 60;
            MenuStateGroup Exit = new InteractiveControl.MenuStateGroup(menuNavigationHelper,
                position,
                "Exit", InterfaceUtility.EnabledTextColor());

            // One column with five rows, in the same top-to-bottom order as the entries on screen.
            menuStateGraph = new MenuStateGroup[5, 1];
            menuStateGraph[0, 0] = Item;
            menuStateGraph[1, 0] = Spell;
            menuStateGraph[2, 0] = Equipment;
            menuStateGraph[3, 0] = Save;
            menuStateGraph[4, 0] = Exit;

            Item.AButtonAction = () => GoToItem();
            Spell.AButtonAction = () => GoToSpell();
            Equipment.AButtonAction = () => GoToEquipment();
            Save.AButtonAction = () => GoToSave();
            Exit.AButtonAction = () => Back();

            // B on every entry leaves the menu, just like choosing Exit.
            Item.BButtonAction = () => Back();
            Spell.BButtonAction = () => Back();
            Equipment.BButtonAction = () => Back();
            Save.BButtonAction = () => Back();
            Exit.BButtonAction = () => Back();

            menuNavigationHelper.SetStates(menuStateGraph);

            JeffIndividualProfile = new IndividualProfile(Game1.World.Player, serviceProvider, graphicsDevice, ProfileDetail.Full);
            LyraIndividualProfile = new IndividualProfile(Game1.World.Player2, serviceProvider, graphicsDevice, ProfileDetail.Full);
            CasonIndividualProfile = new IndividualProfile(Game1.World.Player3, serviceProvider, graphicsDevice, ProfileDetail.Full);
        }

        /// <summary>
        /// Calls SetStates again with the same graph the constructor set.
        /// </summary>
        public void SelectFirstMenuItem()
        {
            menuNavigationHelper.SetStates(menuStateGraph);
        }

        public void Initialize()
        {
            // Gold is captured as text here, so the amount shown only refreshes when Initialize
            // runs, not on each Draw.
            playersGold = Game1.World.Player.Gold.ToString();

            Rectangle position = new Rectangle(LargeMenuViewport.X + 20, LargeMenuViewport.Y + 10,
                LargeMenuViewport.Width - 40, 175);

            // isFirst is true only for the first member laid out, whichever player that is. Each
            // placed profile pushes the next one down by its 175-pixel height plus an 18-pixel
            // gap, giving Y = 65, 258 and 451.
            bool isFirst = true;
            if (Game1.World.Player.InParty)
            {
                JeffIndividualProfile.SetPosition(position, isFirst, true);
                position.Y += position.Height + 18;
                isFirst = false;
            }

            if (Game1.World.Player2.InParty)
            {
                LyraIndividualProfile.SetPosition(position, isFirst, true);
                position.Y += position.Height + 18;
                isFirst = false;
            }

            // The third profile is the last, so the position isn't advanced after it.
            if (Game1.World.Player3.InParty)
            {
                CasonIndividualProfile.SetPosition(position, isFirst, true);
            }
        }

        public void Update(GameTime gameTime)
        {
            menuNavigationHelper.Update(gameTime);
        }

        public void GoToItem()
        {
            // Each GoTo method initializes its target before making it active, so the target is
            // ready before it is shown.
            _statusMenuStateManager.ItemMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.ItemMenuState;
        }

        public void GoToSpell()
        {
            _statusMenuStateManager.SpellMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.SpellMenuState;
        }

        public void GoToEquipment()
        {
            _statusMenuStateManager.EquipmentMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.EquipmentMenuState;
        }

        public void GoToSave()
        {
            _statusMenuStateManager.SaveMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.SaveMenuState;
        }

        public void Back()
        {
            // Only hides the status menu; the active state stays set to this page.
            _statusMenuStateManager.ShowStatus = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            LargeMenu.Draw(spriteBatch);
            GoldBorder.Draw(spriteBatch);

            // Drawn after the gold border so the text sits on top of it. The menu entries are
            // drawn last of all, above everything else.
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, string.Format("Gold {0}", playersGold), GoldViewport, InterfaceUtility.EnabledTextColor());
            MainMenuBorder.Draw(spriteBatch);

            // InParty is checked again at draw time, while profile positions come from the most
            // recent Initialize call.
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

            menuNavigationHelper.Draw(spriteBatch);
        }
    }
}
