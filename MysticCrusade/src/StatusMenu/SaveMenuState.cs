/*
 * Shows the save page of the status menu: a title box, a large box with placeholder text, an info
 * line and a Back box, with Back as the only navigable entry. The constructor stacks the four
 * bordered boxes top-down from one base rectangle and wires Back through a MenuNavigationHelper.
 * Each frame, Update reads the back and bumper inputs and switches
 * StatusMenuStateManager.ActiveStatusMenuState to the menu, item or equipment page, calling the
 * target's Initialize first. It then lets the helper process input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary.Interfaces;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.StatusMenu
{
    public class SaveMenuState : IStatusMenuState
    {
        #region Private Data Members
        private StatusMenuStateManager _statusMenuStateManager;
        private TexturedBorder TitleBorder, LargeMenu, InfoBorder, ExitBorder;
        private string TitleInfo = "Save";
        string itemInfo = string.Empty;
        
        private MenuNavigationHelper SaveMenuNavigationHelper;

        private Rectangle TitleBorderViewport, LargeMenuViewport, InfoBorderViewport, ExitBorderViewport;
        private Vector2 TitleViewport, InfoViewport;
        #endregion

        public SaveMenuState(StatusMenuStateManager statusMenuStateManager, IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
        {
            // Each box starts 3 pixels above the previous one's bottom, so the borders overlap:
            // the title spans 0-83, the large menu 80-560, the info box 557-640, and Back starts
            // at 637. Text inside each box is inset 20 pixels right and 10 down.
            TitleBorderViewport = new Rectangle(20, 0, 1240, 83);
            TitleViewport = new Vector2(TitleBorderViewport.X + 20, TitleBorderViewport.Y + 10);
            LargeMenuViewport = new Rectangle(TitleBorderViewport.X, TitleBorderViewport.Y + TitleBorderViewport.Height - 3, TitleBorderViewport.Width, 480);
            InfoBorderViewport = new Rectangle(TitleBorderViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height - 3, TitleBorderViewport.Width, 83);
            InfoViewport = new Vector2(InfoBorderViewport.X + 20, InfoBorderViewport.Y + 10);
            ExitBorderViewport = new Rectangle(TitleBorderViewport.X, InfoBorderViewport.Y + InfoBorderViewport.Height - 3, 300, 83);

            _statusMenuStateManager = statusMenuStateManager;
            TitleBorder = new TexturedBorder(serviceProvider);
            TitleBorder.SetPosition(TitleBorderViewport);
            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);
            InfoBorder = new TexturedBorder(serviceProvider);
            InfoBorder.SetPosition(InfoBorderViewport);
            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);

            SaveMenuNavigationHelper = new MenuNavigationHelper();
            // Back is both the A-button action of the only entry and the response to the back
            // input in Update.
            var backMenuState = new MenuStateGroup(SaveMenuNavigationHelper, new Vector2(ExitBorderViewport.X + 20, ExitBorderViewport.Y + 10), "Back", InterfaceUtility.EnabledTextColor()) { AButtonAction = () => Back() };

            // A 1x1 grid, so there is no other entry to move to.
            SaveMenuNavigationHelper.SetStates(new MenuStateGroup[, ] { { backMenuState } }, false);
        }

        #region Public Methods

        /// <summary>
        /// Called by GoToSave before this page becomes active; it does no work.
        /// </summary>
        public void Initialize()
        {
            
        }


        #endregion

        #region Methods

        public void Update(GameTime gameTime)
        {
            // The checks are independent, so several can fire in one frame. The last assignment to
            // ActiveStatusMenuState wins; for example, back plus right bumper ends on the item
            // page.
            if(Game1.Input.BackInput() == true)
            {
                Back();
            }
            if(Game1.Input.RightBumperInput() == true)
            {
                GoToItem();
            }
            if(Game1.Input.LeftBumperInput() == true)
            {
                GoToEquipment();
            }
            // Runs even if a transition above already happened this frame.
            SaveMenuNavigationHelper.Update(gameTime);
        }

        /// <summary>
        /// Each GoTo method resets the target page with Initialize before making it the active
        /// page.
        /// </summary>
        public void GoToItem()
        {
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
            _statusMenuStateManager.MenuStatusMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.MenuStatusMenuState;
        }

        /// <summary>
        /// Borders are drawn before their text so the text lands on top. The helper draws the Back
        /// entry over the exit border.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            TitleBorder.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, TitleInfo, TitleViewport, InterfaceUtility.EnabledTextColor());
            LargeMenu.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, "Coming Soon...", new Vector2(LargeMenuViewport.X + 20, LargeMenuViewport.Y + 10), InterfaceUtility.EnabledTextColor());
            InfoBorder.Draw(spriteBatch);
            ExitBorder.Draw(spriteBatch);
            SaveMenuNavigationHelper.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, itemInfo, InfoViewport, InterfaceUtility.EnabledTextColor());
        }
        #endregion
    }
}
