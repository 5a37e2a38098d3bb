/*
 * Handles the battle phase after a spell has been picked. Each frame it passes input to the status
 * display's menu while a player holds the first turn, and Back returns to spell selection. Cast
 * spends mana, applies the spell to the battle's chosen caster and target, and records the result
 * for on-screen effects and the message log. It then hands control to the state built for the next
 * turn. All shared data (turns, caster, target, selected spell) lives on the Battle instance
 * passed in.
 */
using System;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Equipment;
using MysticCrusade.InteractiveControl;

namespace MysticCrusade.Battle
{
    public class SpellPlayerSelectionBattleState : IBattleState
    {
         Battle _battle;
        public SpellPlayerSelectionBattleState(Battle battle)
        {
            _battle = battle;
        }

        public void Update()
        {
            // Menu input is only processed when the first entry in the turn list belongs to a
            // Player.
            if (_battle.Turns.First().Combatant is Player)
            {
                _battle.StatusDisplayContainer.MenuNavigationHelper.Update(_battle.GameTime);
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
            // Clearing the active menu group deactivates it before the state switches back to
            // spell selection.
            _battle.StatusDisplayContainer.MenuNavigationHelper.ActiveState = null;
            _battle.BattleState = _battle.SpellSelectionBattleState;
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
            var spell = _battle.SelectedSpell as ClassLibrary.Interfaces.ITargetOneSpell;

            _battle.Caster.MP -= spell.ManaCost;
            var battleEventInformation = spell.Activate(_battle.Caster, _battle.Target);

            _battle.FlairManager.AddMovingText(battleEventInformation);
            _battle.FlairManager.UpdateMonsterAnimationMode(battleEventInformation);

            _battle.BattleMessages.Add(battleEventInformation.Message);

            _battle.UpdateMonstersForMonsterSelection();

            // The spell's TimeToUse is added to the current turn before WaitUntilNextTurn runs, so
            // that time is already on the turn when the next one is picked.
            _battle.Turns.First().AddTimeUntilNextStep(_battle.SelectedSpell.TimeToUse);

            var turn = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(turn);
        }

        public void Use()
        {
            throw new NotImplementedException();
        }

        public void Draw()
        {
            throw new NotImplementedException();
        }
    }
}
