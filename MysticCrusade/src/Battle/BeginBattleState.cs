using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;

namespace MysticCrusade.Battle
{
    /// <summary>
    /// The state a battle opens in. ChooseTurn lines up every combatant for the first turn; once
    /// the opening message is dismissed, Update hands on to whoever acts first.
    /// </summary>
    public class BeginBattleState : IBattleState
    {
        private Battle _battle;

        public BeginBattleState(Battle battle)
        {
            _battle = battle;
        }

        public void Update()
        {
            var turn = _battle.WaitUntilNextTurn();
            _battle.BattleState = _battle.SimpleBattleStateFactory(turn);
        }

        /// <summary>
        /// Players come first, then monsters; each starts with a normal action's wait, so the
        /// fastest acts first and ties go to the lower InitialPosition.
        /// </summary>
        public void ChooseTurn()
        {
            var combatants = _battle.Players.ConvertAll(p => (ICombatant)p);
            combatants.AddRange(_battle.Monsters.ConvertAll(m => (ICombatant)m));

            _battle.Turns = new List<CombatantState>();
            for (var i = 0; i < combatants.Count; i++)
            {
                combatants[i].InitialPosition = i;
                combatants[i].TimeUntilNextTurn = 0;
                var combatantState = new CombatantState { Combatant = combatants[i] };
                combatantState.AddTimeUntilNextStep(Duration.Normal);
                _battle.Turns.Add(combatantState);
            }
            _battle.Turns = _battle.Turns.Where(c => c.Combatant.HP > 0)
                .OrderBy(c => c.Combatant.TimeUntilNextTurn).ThenBy(c => c.Combatant.InitialPosition).ToList();
        }

        public void Attack()
        {
        }

        public void Back()
        {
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
        }

        public void Draw()
        {
        }
    }
}
