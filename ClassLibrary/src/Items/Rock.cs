/*
 * Throwable item, usable only in battle, that deals one opposing combatant a roll with bounds 10
 * and 15, trimmed to its remaining HP.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public class Rock : TargetOneItem {
        public override string Name { get { return "Rock"; } }
        public override string NamePlural { get { return "Rocks"; } }
        public override string Info { get { return "Throw them at something in your way"; } }
        public override int Cost { get { return 50; } }
        public override Team TargetsTeam { get { return Team.OpposingTeam; } }
        public override bool CanUseOutsideOfBattle { get { return false; } }
        public override Duration TimeToUse { get { return Duration.Normal; } }

        public override BattleEventInformation Activate(ICombatant target)
        {
            var battleEventResults = new BattleEventInformation();

            var damage = Monster.Random.Next(10, 15);
            target.HP -= damage;
        	// Overkill is removed so the event records only the HP actually lost. For example, HP
        	// 3 hit for 11 gives damage 3 and HP 0.
        	if (target.HP <= 0)
        	{
        		damage += target.HP;
        		target.HP = 0;
        	}
            // Stored as a negative HP change, the same sign the other damage effects use.
            battleEventResults.AddModificationToHPForCombatant(target, -damage);
            battleEventResults.Message = string.Format("{0} did {1} damage to {2}.\n", Name, damage, target.Name);

            return battleEventResults;
        }
    }
}
