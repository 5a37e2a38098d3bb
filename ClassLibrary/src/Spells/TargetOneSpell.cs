/*
 * Abstract base for spells aimed at one combatant. Activate receives the caster, whose stats the
 * spells below use to scale the effect, and the target, and returns the resulting battle event.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public abstract class TargetOneSpell : ITargetOneSpell {
        public abstract string Name { get; }
        public abstract int ManaCost { get; }
        public abstract string Info { get; }
        public abstract Team TargetsTeam { get; }
        public abstract bool CanUseOutsideOfBattle { get; }
        public abstract Duration TimeToUse { get; }
        public abstract BattleEventInformation Activate(ICombatant enchanter, ICombatant target);
    }
}
