/*
 * Handles the battle step where a player has picked an item and now chooses a monster to use it
 * on. Update drives the monster menu only while the front turn belongs to a Player, and Draw
 * renders that menu. Back rebuilds the monster menu and returns to item selection. Use spends the
 * item on battle.Target and moves the battle on to the next turn's state. The remaining actions do
 * nothing in this state.
 */
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using Microsoft.Xna.Framework;
using ClassLibrary.Interfaces;
using MysticCrusade.Battle;

namespace MysticCrusade.Battle
{
    public class ItemMonsterSelectionBattleState : IBattleState
    {
        private Battle _battle;

        public ItemMonsterSelectionBattleState(Battle battle)
        {
            _battle = battle;
        }
        public void Update()
        {
            if (_battle.Turns.First().Combatant is Player)
            {
                _battle.MonsterMenuNavigationHelper.Update(_battle.GameTime);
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
            _battle.UpdateMonstersForMonsterSelection();

            _battle.BattleState = _battle.ItemSelectionBattleState;
            _battle.MonsterMenuNavigationHelper.ActiveState = null;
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
            // One unit is spent before activation, and at zero the whole stack leaves the first
            // player's bag; the item interface was already taken from the stack, so activation
            // still works after removal.
            _battle.SelectedItem.Quantity -= 1;
            if (_battle.SelectedItem.Quantity == 0)
            {
                _battle.Players.First().ItemBag.Items.Remove(_battle.SelectedItem);
            }

            BattleEventInformation battleEventInformation = targetOneItem.Activate(_battle.Target);
            _battle.FlairManager.AddMovingText(battleEventInformation);
            _battle.FlairManager.UpdateMonsterAnimationMode(battleEventInformation);
            _battle.BattleMessages.Add(battleEventInformation.Message);

            // The monster menu is rebuilt after activation so it reflects the item's effect, and
            // the item's TimeToUse is added to the acting turn before the next turn is chosen.
            _battle.UpdateMonstersForMonsterSelection();
            _battle.Turns.First().AddTimeUntilNextStep(targetOneItem.TimeToUse);
            Turn nextTurn = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(nextTurn);
        }

        public void Draw()
        {
            _battle.MonsterMenuNavigationHelper.Draw(_battle.SpriteBatch);
        }
    }
}
