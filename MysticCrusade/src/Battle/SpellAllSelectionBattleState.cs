/*
 * Battle state for confirming a spell that targets everyone; only Update, Back, Cast and Draw act.
 * Back clears the target-all menu's focus and returns to spell selection, while Cast resolves the
 * spell and hands control to the state for the next turn.
 */
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;

namespace MysticCrusade.Battle
{
    public class SpellAllSelectionBattleState : IBattleState
    {
        private readonly Battle _battle;

        public SpellAllSelectionBattleState(Battle battle)
        {
            _battle = battle;
        }

        public void Update()
        {
            // The target-all menu takes input only when the acting combatant is a Player.
            if (_battle.Turns.First().Combatant is Player)
                _battle.TargetAllMenuNavigationHelper.Update(_battle.GameTime);
        }

        public void ChooseTurn()
        {
        }

        public void Attack()
        {
        }

        public void Back()
        {
            _battle.TargetAllMenuNavigationHelper.ActiveState = null;
            _battle.BattleState = _battle.SpellSelectionBattleState;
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
            // SelectedSpell must implement ITargetAllSpell here, or the as-cast yields null.
            var spell = _battle.SelectedSpell as ITargetAllSpell;

            _battle.Caster.MP -= spell.ManaCost;
            var eventInfo = spell.Activate(_battle.Caster, _battle.AliveMonsters, _battle.AlivePlayers);
            _battle.FlairManager.AddMovingText(eventInfo);
            _battle.FlairManager.UpdateMonsterAnimationMode(eventInfo);
            _battle.BattleMessages.Add(eventInfo.Message);
            _battle.UpdateMonstersForMonsterSelection();

            // The acting turn is pushed back by the spell's TimeToUse before the battle waits for
            // the next turn and picks the matching state.
            _battle.Turns.First().AddTimeUntilNextStep(_battle.SelectedSpell.TimeToUse);
            var nextTurnType = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(nextTurnType);
        }

        public void Use()
        {
        }

        public void Draw()
        {
            _battle.TargetAllMenuNavigationHelper.Draw(_battle.SpriteBatch);
        }
    }
}
