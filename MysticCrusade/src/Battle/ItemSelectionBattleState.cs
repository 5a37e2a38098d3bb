/*
 * Runs the battle's item menu step. While the first combatant in the turn order is a player, it
 * drives the item menu navigation. On Select it moves the battle to one of three target-picking
 * states, depending on whether the chosen item targets a whole group, one player or one monster.
 * Every move happens by assigning the battle's BattleState, and Back returns to the player's turn
 * state. Draw renders the large menu, the two "Count: Item" headers, the item list and the info
 * bar message.
 */
using System;
using System.Linq;
using MysticCrusade.InteractiveControl;
using Microsoft.Xna.Framework;
using ClassLibrary.Interfaces;
using ClassLibrary;

namespace MysticCrusade.Battle
{
    /// <summary>
    /// Item selection menu.
    /// </summary>
    public class ItemSelectionBattleState : IBattleState
    {
        private Battle _battle;
        /// <summary>
        /// Fixed screen spots for the two column headers, one near the left edge and one at x 657,
        /// both 22 pixels down.
        /// </summary>
        private readonly Vector2 CountItemTextPositionLeft = new Vector2(66, 22);
        private readonly Vector2 CountItemTextPositionRight = new Vector2(657, 22);
        public ItemSelectionBattleState(Battle battle)
        {
            _battle = battle;
        }

        public void Update()
        {
            // Don't update for monsters.
            if (_battle.Turns.First().Combatant is Player)
            {
                _battle.MagicOrItemMenuNavigationHelper.Update(_battle.GameTime);
            }
        }

        public void ChooseTurn() { }

        public void Attack() { }

        public void Back()
        {
            _battle.BattleState = _battle.PlayersTurnBattleState;
        }

        public void Spell() { }

        public void Item() { }

        public void Run() { }

        /// <summary>
        /// Selects the item target. This also depends on the current menu.
        /// </summary>
        public void Select()
        {
            // A quantity of zero or less stops the flow here with a battle message, and the battle
            // state stays on the item menu.
            if (_battle.SelectedItem.Quantity > 0)
            {
                var targetAllItem = _battle.SelectedItem.Item as ITargetAllItem;
                var targetOneItem = _battle.SelectedItem.Item as ITargetOneItem;
                // The all-target check runs first, so an item implementing both interfaces is
                // treated as all-target, and one implementing neither leaves the state unchanged.
                if (targetAllItem != null)
                {
                    // Set up seleciton states.
                    var selectionStates = new MenuStateGroup[1, 1];
                    // All targets go into one group in a 1x1 grid, so the whole set is highlighted
                    // and confirmed as a single choice.
                    var menuStates = new System.Collections.Generic.List<MenuState>();
                    // Team.AllTeams puts living monsters and living players into the same single group.
                    if (targetAllItem.TargetsTeam == Team.OpposingTeam ||
                        targetAllItem.TargetsTeam == Team.AllTeams)
                    {
                        // Monsters are laid out 400 pixels apart and centred on x 640: with 3
                        // monsters, left is 640 - 600 = 40, giving slots at 40, 440 and 840. Slots
                        // follow the monster index, so a dead monster's slot stays empty and the
                        // living ones keep their spots.
                        float left = 640.0f - (_battle.Monsters.Count * 400.0f) / 2.0f;
                        for (int i = 0; i < _battle.Monsters.Count; ++i)
                        {
                            if (_battle.Monsters[i].HP > 0)
                            {
                                menuStates.Add(new MenuState(new Vector2(left + i * 400.0f, 190), _battle.Monsters[i], _battle.Monsters[i].TextureViewport));
                            }
                        }
                    }

                    if (targetAllItem.TargetsTeam == Team.CurrentTeam ||
                        targetAllItem.TargetsTeam == Team.AllTeams)
                    {
                        for (int i = 0; i < _battle.StatusDisplayContainer.statusDisplays.Count(); ++i)
                        {
                            var statusDisplay = _battle.StatusDisplayContainer.statusDisplays[i];
                            if (statusDisplay.Player.HP > 0)
                            {
                                // Players are represented by their status display panels, placed
                                // at each panel's top-left corner, rather than by sprites.
                                menuStates.Add(new MenuState(statusDisplay.TopLeftPosition, 158.0f));
                            }
                        }
                    }

                    selectionStates[0, 0] = new MenuStateGroup(_battle.TargetAllMenuNavigationHelper, menuStates)
                    {
                        AButtonAction = () =>
                        {
                            // When A is pressed the battle state is already
                            // ItemAllSelectionBattleState, so Use goes to that state; clearing
                            // ActiveState afterwards ends the all-target selection.
                            _battle.BattleState.Use();
                            _battle.TargetAllMenuNavigationHelper.ActiveState=null;
                        },
                        BButtonAction = () => { _battle.BattleState.Back(); }
                    };
                    // The states are installed before BattleState switches, so the next state
                    // finds its targets ready.
                    _battle.TargetAllMenuNavigationHelper.SetStates(selectionStates, false);
                    _battle.BattleState = _battle.ItemAllSelectionBattleState;
                }
                else if (targetOneItem != null && targetOneItem.TargetsTeam == Team.CurrentTeam)
                {
                    // For one-player items the status displays are refreshed for player choice
                    // before the state switch.
                    _battle.StatusDisplayContainer.UpdatePlayersForPlayerItemSelection(_battle);
                    _battle.BattleState = _battle.ItemPlayerSelectionBattleState;
                }
                else if (targetOneItem != null)
                {
                    // Any other single-target item goes to monster selection, and the first
                    // monster state becomes active, or null if there are none.
                    _battle.UpdateMonstersForItemMonsterSelection();
                    _battle.MonsterMenuNavigationHelper.ActiveState = _battle.MonsterMenuNavigationHelper.States.FirstOrDefault();
                    _battle.BattleState = _battle.ItemMonsterSelectionBattleState;
                }
            }
            else
            {
                _battle.BattleMessages.Add("You do not have this item.");
            }
        }

        public void Cast() { }

        public void Use() { }

        public void Draw()
        {
            // Drawing runs back to front: the menu frame, then the exit border and headers, then
            // the item list, then the info bar.
            _battle.LargeMenu.Draw(_battle.SpriteBatch);

            _battle.ExitBorder.Draw(_battle.SpriteBatch);
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, "Count: Item", CountItemTextPositionLeft, InterfaceUtility.HeaderEnabledTextColor());
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, "Count: Item", CountItemTextPositionRight, InterfaceUtility.HeaderEnabledTextColor());
            _battle.MagicOrItemMenuNavigationHelper.Draw(_battle.SpriteBatch);

            _battle.InfoBorder.Draw(_battle.SpriteBatch);
            _battle.SpriteBatch.DrawString(
                InterfaceUtility.Vera40Font,
                _battle.InfoBarMessage,
                _battle.InfoViewport,
                InterfaceUtility.EnabledTextColor());
        }
    }
}
