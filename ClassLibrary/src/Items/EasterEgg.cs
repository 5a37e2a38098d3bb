/*
 * Free item, usable in or out of battle, that grants 1000 EXP to every combatant in the player
 * list.
 */
using System.Collections.Generic;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public class EasterEgg :TargetAllItem {
        public override string Name { get { return "Easter Egg"; } }
        public override string NamePlural { get { return "Easter Eggs"; } }
        public override string Info { get { return "You never know what is inside..."; } }
        public override int Cost { get { return 0; } }
        public override Duration TimeToUse { get { return Duration.Fastest; } }
        public override Team TargetsTeam { get { return Team.CurrentTeam; } }
        public override bool CanUseOutsideOfBattle { get { return true; } }

        public override BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers) {
            var battleEventResults = new BattleEventInformation();

            // Only EXP changes here. Nothing is added to CombatantsInvolved, so the returned event
            // carries just the message, and the monster list is not read.
            foreach (var player in targetPlayers) {
                var exp = 1000;
                player.EXP += exp;
            }
            // The message is fixed text and stays the same however many players were in the list,
            // including none.
            battleEventResults.Message = "All players received 1000 EXP";
            return battleEventResults;
        }
    }
}
