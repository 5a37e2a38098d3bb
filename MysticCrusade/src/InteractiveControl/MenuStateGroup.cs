/*
 * Represents one focusable node in a menu grid: a group of MenuState visuals, links to
 * neighbouring groups, and optional callbacks for each button. Up, Down, Left and Right pass the
 * linked neighbour to the shared MenuNavigationHelper through SetState. The button methods run
 * their assigned Action if one is set. Update and Draw forward to every contained state, and
 * IsActive switches them all at once. Every constructor except the list one wraps a single
 * MenuState built from the given position, text, color, font or image.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary.Interfaces;

namespace MysticCrusade.InteractiveControl
{
    public class MenuStateGroup
    {
        #region Fields

        /// <summary>
        /// Receives SetState calls for navigation; Store builds every group of one menu with the
        /// same helper instance.
        /// </summary>
        private MenuNavigationHelper _menuHelper;
        
        #endregion

        #region Properties

        public List<MenuState> States { get; set; }
        /// <summary>
        /// Neighbour links; null means that direction does nothing.
        /// </summary>
        public MenuStateGroup UpGoesToState { get; set; }
        public MenuStateGroup DownGoesToState { get; set; }
        public MenuStateGroup LeftGoesToState { get; set; }
        public MenuStateGroup RightGoesToState { get; set; }
        /// <summary>
        /// Optional callbacks. When the left or right action is set, it replaces the matching
        /// neighbour link rather than adding to it.
        /// </summary>
        public Action LeftButtonAction { get; set; }
        public Action RightButtonAction { get; set; }
        public Action AButtonAction { get; set; }
        public Action BButtonAction { get; set; }
        public Action OnFocusAction { get; set; }

        #endregion

        /// <summary>
        /// Sets IsActive on every contained state to the same value; a null States list is skipped.
        /// </summary>
        public void IsActive(bool isActive)
        {
            if (States != null)
            {
                foreach (var state in States)
                {
                    state.IsActive = isActive;
                }
            }
        }

        /// <summary>
        /// Keeps the given list reference, so later changes to that list show up in this group.
        /// </summary>
        public MenuStateGroup(MenuNavigationHelper menuHelper, List<MenuState> menuStates)
        {
            _menuHelper = menuHelper;
            States = menuStates;
        }

        /// <summary>
        /// The single-state constructors each wrap one new MenuState built from their arguments.
        /// </summary>
        public MenuStateGroup(MenuNavigationHelper menuHelper, float menuItemHeight)
        {
            _menuHelper = menuHelper;
            States = new List<MenuState>(){new MenuState(menuItemHeight)};
        }

        public MenuStateGroup(MenuNavigationHelper menuHelper, Vector2 position, float menuItemHeight)
        {
            _menuHelper = menuHelper;
            States = new List<MenuState>() { new MenuState(position, menuItemHeight) };
        }

        public MenuStateGroup(MenuNavigationHelper menuHelper, Vector2 position, string text, Color color)
        {
            _menuHelper = menuHelper;
            States = new List<MenuState>() { new MenuState(position, text, color) };
        }

        public MenuStateGroup(MenuNavigationHelper menuHelper, Vector2 position, string text, Color color, SpriteFont textFont)
        {
            _menuHelper = menuHelper;
            States = new List<MenuState>() { new MenuState(position, text, color, textFont) };
        }



        public MenuStateGroup(MenuNavigationHelper menuHelper, Vector2 position, IMenuState image, Rectangle? imageViewport)
        {
            _menuHelper = menuHelper;
            States = new List<MenuState>() { new MenuState(position, image, imageViewport) };
        }
        /// <summary>
        /// Vertical moves only follow links; unlike Left and Right, they have no action hook.
        /// </summary>
        public void Up()
        {
            if (UpGoesToState != null)
            {
                _menuHelper.SetState(UpGoesToState);
            }
        }

        public void Down()
        {
            if (DownGoesToState != null)
            {
                _menuHelper.SetState(DownGoesToState);
            }
        }

        /// <summary>
        /// An assigned LeftButtonAction takes precedence: it runs and returns, so LeftGoesToState
        /// is ignored while an action is set.
        /// </summary>
        public void Left()
        {
            if (LeftButtonAction != null)
            {
                LeftButtonAction();
                return;
            }

            if (LeftGoesToState != null)
            {
                _menuHelper.SetState(LeftGoesToState);
            }
        }

        /// <summary>
        /// Same precedence as Left: RightButtonAction wins over RightGoesToState.
        /// </summary>
        public void Right()
        {
            if (RightButtonAction != null)
            {
                RightButtonAction();
                return;
            }

            if (RightGoesToState != null)
            {
                _menuHelper.SetState(RightGoesToState);
            }
        }

        /// <summary>
        /// Does nothing when no action is assigned.
        /// </summary>
        public void AButton()
        {
            if (AButtonAction != null)
            {
                AButtonAction();
            }
        }

        public void BButton()
        {
            if (BButtonAction != null)
            {
                BButtonAction();
            }
        }

        /// <summary>
        /// Runs the focus callback if one is set; Store uses it to fill its info line.
        /// </summary>
        public void OnFocus()
        {
            if (OnFocusAction != null)
            {
                OnFocusAction();

            }
        }

        /// <summary>
        /// States may be null when a group is built through the list constructor with null, so
        /// IsActive, Update and Draw guard against it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (States != null)
            {
                foreach (var state in States)
                {
                    state.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws states in list order, so later states are painted over earlier ones.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (States != null)
            {
                foreach (var menuState in States)
                {
                    menuState.Draw(spriteBatch);
                }
            }
        }
    }
}
