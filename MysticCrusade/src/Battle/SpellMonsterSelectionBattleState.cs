/*
 * Battle state in which a monster menu picks the target of a single-target spell. Update drives
 * the menu only while the front turn belongs to a Player, and Draw renders it. Back refreshes the
 * monsters and returns to spell selection. Cast pays the caster's MP, activates the spell on the
 * chosen target, reports the result to flair and messages, then delays the current turn and
 * installs the state for the next one. The other actions throw NotImplementedException.
 */
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;

namespace MysticCrusade.Battle
{
    public class SpellMonsterSelectionBattleState : IBattleState
    {
        private readonly Battle _battle;

        public SpellMonsterSelectionBattleState(Battle battle)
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
            throw new System.NotImplementedException();
        }

        public void Attack()
        {
            throw new System.NotImplementedException();
        }

        public void Back()
        {
            _battle.UpdateMonstersForMonsterSelection();
            _battle.BattleState = _battle.SpellSelectionBattleState;
            _battle.MonsterMenuNavigationHelper.ActiveState = null;
        }

        public void Spell()
        {
            throw new System.NotImplementedException();
        }

        public void Item()
        {
            throw new System.NotImplementedException();
        }

        public void Run()
        {
            throw new System.NotImplementedException();
        }

        public void Select()
        {
            throw new System.NotImplementedException();
        }

        public void Cast()
        {
            // Precondition: SelectedSpell must implement ITargetOneSpell, or this cast yields null
            // and the next line throws.
            ITargetOneSpell spell = _battle.SelectedSpell as ITargetOneSpell;
            _battle.Caster.MP -= spell.ManaCost;
            BattleEventInformation info = spell.Activate(_battle.Caster, _battle.Target);
            _battle.FlairManager.AddMovingText(info);
            _battle.FlairManager.UpdateMonsterAnimationMode(info);
            _battle.BattleMessages.Add(info.Message);
            _battle.UpdateMonstersForMonsterSelection();
            // The acting combatant's turn must still be first here, so the spell's TimeToUse lands
            // on it before WaitUntilNextTurn chooses who acts next.
            _battle.Turns.First().AddTimeUntilNextStep(_battle.SelectedSpell.TimeToUse);
            Turn turn = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(turn);
        }

        public void Use()
        {
            throw new System.NotImplementedException();
        }

        public void Draw()
        {
            _battle.MonsterMenuNavigationHelper.Draw(_battle.SpriteBatch);
        }
    }
}
