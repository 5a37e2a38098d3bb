/*
 * Low-cost single-target heal scaled by the caster's WIS, capped at MaxHP, and reported as an HP
 * gain.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public class HealTarget : TargetOneSpell {
        public override string Name { get { return "Heal Target"; } }
        public override int ManaCost { get { return 1; } }
        public override Team TargetsTeam { get { return Team.CurrentTeam; } }
        public override string Info { get { return "Slightly heal a team member"; } }
        public override bool CanUseOutsideOfBattle { get { return true; } }
        public override Duration TimeToUse { get { return Duration.Slow; } }
        public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target) {
            var battleEventResults = new BattleEventInformation();

            // The bounds are WIS and WIS*1.5 truncated. For example, WIS 9 gives 9 and 13.
            var healPoints = Monster.Random.Next(enchanter.WIS, (int) (enchanter.WIS*1.5));
            // Capping keeps HP at or below MaxHP. For example, HP 95 of 100 with a roll of 12
            // heals only 5, and that 5 is what both the event and the message show.
            if (target.HP + healPoints > target.MaxHP) {
                healPoints = target.MaxHP - target.HP;
            }
            target.HP += healPoints;
            battleEventResults.AddModificationToHPForCombatant(target, healPoints);
            battleEventResults.Message = string.Format("{0} healed {1} {2}.\n", Name, target.Name, healPoints);

            return battleEventResults;
        }
    }
}
