/*
 * Drives directional navigation across a set of menu groups. Every group is updated each frame,
 * but only the active one receives input. Moving between groups follows the Left/Right/Up/Down
 * links each group holds. A grid overload wires those links from a two-dimensional layout, then
 * registers the groups, which makes the first one active. The ActiveState setter is the one place
 * where groups are switched off and on.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.InteractiveControl
{
    public class MenuNavigationHelper
    {
        MenuStateGroup _activeState;
        public MenuStateGroup ActiveState
        {
            get
            {
                return _activeState;
            }
            // Deactivates the previous group, then activates and focuses the new one; assigning
            // null only deactivates, leaving no group to receive input.
            set
            {
                if (_activeState != null)
                {
                    _activeState.IsActive(false);
                }

                _activeState = value;

                if (_activeState != null)
                {
                    _activeState.IsActive(true);
                    _activeState.OnFocus();
                }
            }
        }

        public List<MenuStateGroup> States { get; set; }

        public void Update(GameTime gameTime)
        {
            if (States != null)
            {
                foreach (var menuState in States)
                {
                    if (menuState != null)
                    {
                        menuState.Update(gameTime);
                    }
                }
            }

            Navigate();
        }

        private void Navigate()
        {
            if (ActiveState != null)
            {
                HandleInputForMenuState(ActiveState);
            }
        }

        /// <summary>
        /// The else-if chain handles at most one input per call, checked in the order left, right,
        /// up, down, select, back.
        /// </summary>
        private void HandleInputForMenuState(MenuStateGroup menuState)
        {
            if (Game1.Input.LeftInput(true))
            {
                menuState.Left();
            }
            else if (Game1.Input.RightInput(true))
            {
                menuState.Right();
            }
            else if (Game1.Input.UpInput(true))
            {
                menuState.Up();
            }
            else if (Game1.Input.DownInput(true))
            {
                menuState.Down();
            }
            else if (Game1.Input.SelectInput())
            {
                menuState.AButton();
            }
            else if (Game1.Input.BackInput())
            {
                menuState.BButton();
            }
        }

        /// <summary>
        /// A null list is ignored and keeps the current groups; an empty list makes FirstOrDefault
        /// return null, so ActiveState becomes null.
        /// </summary>
        public void SetStates(List<MenuStateGroup> states)
        {
            if (states != null)
            {
                States = states;

                SetState(States.FirstOrDefault());
            }
        }


        public void SetState(MenuStateGroup state)
        {
            ActiveState = state;
        }

        /// <summary>
        /// The array is indexed [row, col]. Left, right and up links are copied even when the
        /// neighbour is null. Down is only overwritten by a non-null cell below, so the optional
        /// bottom-left default survives gaps. Example: in a 2x2 grid with [1,1] empty and the flag
        /// on, [0,1] points down to [1,0]. The last row has no row below and also keeps that
        /// default, so [1,0] points down to itself.
        /// </summary>
        internal void SetStates(MenuStateGroup[,] menuStateGraph, bool DownStatePointsToBottomLeftStateIfNull = false)
        {
            for (int col = 0; col <= menuStateGraph.GetUpperBound(1); col++)
            {
                for (int row = 0; row <= menuStateGraph.GetUpperBound(0); row++)
                {
                    if (menuStateGraph[row, col] != null)
                    {
                        if (DownStatePointsToBottomLeftStateIfNull)
                        {
                            menuStateGraph[row, col].DownGoesToState = menuStateGraph[menuStateGraph.GetUpperBound(0), 0];
                        }

                        if (col - 1 >= 0) //set left
                        {
                            menuStateGraph[row, col].LeftGoesToState = menuStateGraph[row, col - 1];
                        }

                        if (col + 1 <= menuStateGraph.GetUpperBound(1)) //set right
                        {
                            menuStateGraph[row, col].RightGoesToState = menuStateGraph[row, col + 1];
                        }

                        if (row - 1 >= 0) //set up
                        {
                            menuStateGraph[row, col].UpGoesToState = menuStateGraph[row - 1, col];
                        }

                        if (row + 1 <= menuStateGraph.GetUpperBound(0)) //set down
                        {
                            if (menuStateGraph[row + 1, col] != null)
                            {
                                menuStateGraph[row, col].DownGoesToState = menuStateGraph[row + 1, col];
                            }
                        }
                    }
                }
            }

            var items = new List<MenuStateGroup>();

            // foreach over a two-dimensional array runs row by row, so the first non-null cell of
            // the top row becomes the active group.
            foreach (MenuStateGroup item in menuStateGraph)
            {
                if (item != null)
                {
                    items.Add(item);
                }
            }

            SetStates(items);
        }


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
