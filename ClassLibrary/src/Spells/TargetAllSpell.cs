/*
 * Abstract base for spells that affect a whole side. Activate receives the caster plus the monster
 * and player lists, and each spell chooses which list it changes and reports.
 */
using System.Collections.Generic;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public abstract class TargetAllSpell : ITargetAllSpell {
        public abstract string Name { get; }
        public abstract int ManaCost { get; }
        public abstract string Info { get; }
        public abstract Team TargetsTeam { get; }
        public abstract bool CanUseOutsideOfBattle { get; }
        public abstract Duration TimeToUse { get; }
        public abstract BattleEventInformation Activate(ICombatant enchanter, List<ICombatant> targetMonsters, List<ICombatant> targetPlayers);
    }
}
