/*
 * Single-target damage spell whose damage scales with the caster's WIS and is trimmed so the
 * reported damage never exceeds the HP the target had left.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public class Pierce : TargetOneSpell {
        public override string Name { get { return "Pierce"; } }
        public override int ManaCost { get { return 3; } }
        public override string Info { get { return "Pierce an enemy with magic"; } }
        public override Team TargetsTeam { get { return Team.OpposingTeam; } }
        public override bool CanUseOutsideOfBattle { get { return false; } }
        public override Duration TimeToUse { get { return Duration.Slow; } }
        public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target) {
            var battleEventResults = new BattleEventInformation();

            // The roll is drawn with bounds WIS and WIS*2, so for WIS 10 the bounds are 10 and 20.
            var damage = Monster.Random.Next(enchanter.WIS, enchanter.WIS*2);
            target.HP -= damage;
            if (target.HP <= 0)
            {
                // If HP went below zero, adding the negative HP back trims damage to what the
                // target actually lost. For example, HP 6 hit for 15 drops to -9, so damage
                // becomes 6 and HP is reset to 0.
                damage += target.HP;
                target.HP = 0;
            }
            battleEventResults.AddModificationToHPForCombatant(target, -damage);
            battleEventResults.Message = string.Format("{0} did {1} damage to {2}.\n", Name, damage, target.Name);

            return battleEventResults;
        }
    }
}
