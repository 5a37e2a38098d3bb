/*
 * Single-target item that adds up to 10 MP to a combatant, capped at MaxMP, and records the MP
 * actually gained in a battle event.
 */
namespace ClassLibrary.Items {
    public class JuggaJuice : TargetOneItem {
        public override string Name { get { return "JuggaJuice"; } }
        public override string NamePlural { get { return "JuggaJuices"; } }
        public override string Info { get { return "Restores 10 MP"; } }
        public override int Cost { get { return 150; } }
        public override Team TargetsTeam { get { return Team.CurrentTeam; } }
        public override bool CanUseOutsideOfBattle { get { return true; } }
        public override Duration TimeToUse { get { return Duration.Normal; } }

        public override BattleEventInformation Activate(Interfaces.ICombatant target) {
            var battleEventResults = new BattleEventInformation();
            var modification = 10;
            // Clamps the gain so MP never passes MaxMP. For example, MP 35 of MaxMP 40 gives a
            // gain of 5 instead of 10. Both the event entry and the message report this clamped
            // amount, and a target already at MaxMP is recorded with 0.
            if (target.MP + modification > target.MaxMP) {
                modification = target.MaxMP - target.MP;
            }
            target.MP += modification;
            battleEventResults.AddModificationToMPForCombatant(target, modification);
            battleEventResults.Message = string.Format("{0} helped {1} gain {2} MP.\n", Name, target.Name, modification);

            return battleEventResults;
        }
    }
}
