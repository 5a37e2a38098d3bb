/*
 * Handles the battle step where a player has picked an item and now chooses a party member to use
 * it on through the status display menu. Update feeds input to that menu only while the front turn
 * belongs to a Player. Back clears the menu's active entry and returns to item selection. Use
 * spends one unit of the selected item on battle.Target, posts the resulting text, animation and
 * message, and charges the item's TimeToUse to the acting turn. It then switches to the state for
 * the next turn. The other actions, including Draw, do nothing here.
 */
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using Microsoft.Xna.Framework;
using ClassLibrary.Interfaces;
using MysticCrusade.Battle;

namespace MysticCrusade.Battle
{
    public class ItemPlayerSelectionBattleState : IBattleState
    {
        private Battle _battle;

        public ItemPlayerSelectionBattleState(Battle battle)
        {
            _battle = battle;
        }
        public void Update()
        {
            if (_battle.Turns.First().Combatant is Player)
            {
                _battle.StatusDisplayContainer.MenuNavigationHelper.Update(_battle.GameTime);
            }
        }

        public void ChooseTurn()
        {
        }

        public void Attack()
        {
        }

        public void Back()
        {
            _battle.StatusDisplayContainer.MenuNavigationHelper.ActiveState = null;
            _battle.BattleState = _battle.ItemSelectionBattleState;
        }

        public void Spell()
        {
        }

        public void Item()
        {
        }

        public void Run()
        {
        }

        public void Select()
        {
        }

        public void Cast()
        {
        }

        public void Use()
        {
            ITargetOneItem targetOneItem = _battle.SelectedItem.Item as ITargetOneItem;
            // A stack whose quantity drops to zero is removed from the first player's bag.
            _battle.SelectedItem.Quantity -= 1;
            if (_battle.SelectedItem.Quantity == 0)
            {
                _battle.Players.First().ItemBag.Items.Remove(_battle.SelectedItem);
            }

            BattleEventInformation battleEventInformation = targetOneItem.Activate(_battle.Target);
            _battle.FlairManager.AddMovingText(battleEventInformation);
            _battle.FlairManager.UpdateMonsterAnimationMode(battleEventInformation);
            _battle.BattleMessages.Add(battleEventInformation.Message);

            _battle.UpdateMonstersForMonsterSelection();
            _battle.Turns.First().AddTimeUntilNextStep(targetOneItem.TimeToUse);
            Turn nextTurn = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(nextTurn);
        }

        public void Draw()
        {
        }
    }
}
