/*
 * Single-target spell that sets the target's Slow duration to 500, minus any Haste time it
 * cancels, and reports the Slow modifier.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public class Tire : TargetOneSpell {
        public override string Name { get { return "Tire"; } }
        public override int ManaCost { get { return 5; } }
        public override Team TargetsTeam { get { return Team.OpposingTeam; } }
        public override string Info { get { return "Slow down target"; } }
        public override bool CanUseOutsideOfBattle { get { return false; } }
        public override Duration TimeToUse { get { return Duration.Slow; } }
        public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target) {
            var battleEventResults = new BattleEventInformation();

            var duration = 500;
            // Haste and Slow offset each other: the remaining Haste is subtracted and Haste is
            // zeroed. For example, 200 Haste left gives Slow 300. Haste above 500 gives a negative
            // Slow duration, which the next UpdateModifers clamps to 0.
            if (target.BattleModifiers.Haste.Active)
            {
                duration -= target.BattleModifiers.Haste.Duration;
                target.BattleModifiers.Haste.Duration = 0;
            }
            // Slow.Active is not set here. It turns on at the next UpdateModifers, which also
            // drops Haste from ModifierOrder.
            target.BattleModifiers.Slow.Duration = duration;
            battleEventResults.AddModifierForCombatant(target, target.BattleModifiers.Slow);
            battleEventResults.Message = string.Format("{0} is now slower.\n", target.Name);

            return battleEventResults;
        }
    }
}
