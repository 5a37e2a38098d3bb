/*
 * Item that restores up to 25 HP to one combatant, capped at MaxHP, and reports the HP actually
 * gained.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public class Potion : TargetOneItem {
        public override string Name { get { return "Potion"; } }
        public override string NamePlural { get { return "Potions"; } }

        public override string Info { get { return "Restores 25 HP";} }

        public override int Cost { get { return 100; } }

        public override Team TargetsTeam { get { return Team.CurrentTeam; } }

        public override bool CanUseOutsideOfBattle { get { return true; } }

        public override Duration TimeToUse { get { return Duration.Normal; } }

        public override BattleEventInformation Activate(ICombatant target)
        {
            var battleEventResults = new BattleEventInformation();
            var modification = 25;
            // For example, HP 90 of MaxHP 100 limits the 25 to 10. A target already at full health
            // gets 0, which is still recorded in the event and message.
            if (target.HP + modification > target.MaxHP)
            {
                modification = target.MaxHP - target.HP;
            }
            target.HP += modification;
            battleEventResults.AddModificationToHPForCombatant(target, modification);
            battleEventResults.Message = string.Format("{0} healed {1} {2}.\n", Name, target.Name, modification);

            return battleEventResults;
        }
    }
}
