/*
 * Abstract base for items used on a single combatant. Subclasses supply fixed catalogue values and
 * an Activate that changes the target and returns a BattleEventInformation describing that change.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public abstract class TargetOneItem : ITargetOneItem {
        public abstract string Name { get; }
        public abstract string NamePlural { get; }
        public abstract string Info { get; }
        public abstract int Cost { get; }
        public abstract Team TargetsTeam { get; }
        public abstract bool CanUseOutsideOfBattle { get; }
        public abstract Duration TimeToUse { get; }
        public abstract BattleEventInformation Activate(ICombatant target);
    }
}
