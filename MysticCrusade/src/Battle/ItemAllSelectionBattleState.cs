/*
 * Battle state for applying an item that affects every combatant at once. Update drives the
 * target-all menu helper, but only on a player's turn. Back returns to item selection. Use spends
 * one of the selected item, applies its effect, records the results and hands control to the state
 * for the next turn. Every other action throws NotImplementedException.
 */
using System;
using System.Linq;
using ClassLibrary.Interfaces;
using ClassLibrary;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.Battle
{
    public class ItemAllSelectionBattleState : IBattleState
    {
        private Battle _battle;

        public ItemAllSelectionBattleState(Battle battle)
        {
            this._battle = battle;
        }

        /// <summary>
        /// Menu input is processed only when the turn at the front of the queue belongs to a
        /// Player; on a monster's turn this state does nothing each frame.
        /// </summary>
        public void Update()
        {
            if (this._battle.Turns.First().Combatant is Player)
            {
                this._battle.TargetAllMenuNavigationHelper.Update(this._battle.GameTime);
            }
        }

        public void ChooseTurn()
        {
            throw new NotImplementedException();
        }

        public void Attack()
        {
            throw new NotImplementedException();
        }

        public void Back()
        {
            // The helper's active state is cleared before switching back, so the target-all helper
            // holds no active state once item selection resumes.
            this._battle.TargetAllMenuNavigationHelper.ActiveState = null;
            this._battle.BattleState = this._battle.ItemSelectionBattleState;
        }

        public void Spell()
        {
            throw new NotImplementedException();
        }

        public void Item()
        {
            throw new NotImplementedException();
        }

        public void Run()
        {
            throw new NotImplementedException();
        }

        public void Select()
        {
            throw new NotImplementedException();
        }

        public void Cast()
        {
            throw new NotImplementedException();
        }

        public void Use()
        {
            var targetAllItem = this._battle.SelectedItem.Item as ITargetAllItem;

            // The quantity is spent before the item is activated. At zero the entry is removed
            // from the first player's bag, so a stack of 1 leaves the bag before its effect is
            // applied.
            this._battle.SelectedItem.Quantity -= 1;
            if (this._battle.SelectedItem.Quantity == 0)
            {
                this._battle.Players.First().ItemBag.Items.Remove(this._battle.SelectedItem);
            }

            BattleEventInformation battleEventInformation = targetAllItem.Activate(this._battle.AliveMonsters, this._battle.AlivePlayers);
            this._battle.FlairManager.AddMovingText(battleEventInformation);
            this._battle.FlairManager.UpdateMonsterAnimationMode(battleEventInformation);
            this._battle.BattleMessages.Add(battleEventInformation.Message);          


            this._battle.UpdateMonstersForMonsterSelection();

            // The item's TimeToUse delays the acting turn. WaitUntilNextTurn then picks whichever
            // turn comes next, and the factory builds the state for it.
            this._battle.Turns.First().AddTimeUntilNextStep(targetAllItem.TimeToUse);

            Turn currentTurn = this._battle.WaitUntilNextTurn();
            this._battle.BattleState = this._battle.SimpleBattleStateFactory(currentTurn);
        }

        public void Draw()
        {
            this._battle.TargetAllMenuNavigationHelper.Draw(this._battle.SpriteBatch);
        }
    }
}
