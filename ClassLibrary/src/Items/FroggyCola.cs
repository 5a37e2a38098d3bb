/*
 * Team item that fills every player's HP and MP to their maxima. For each player it records the
 * amounts restored as separate HP and MP entries, then names all of them in one message.
 */
using System.Collections.Generic;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items
{
    public class FroggyCola : TargetAllItem
    {
         public override string Name { get { return "Froggy Cola"; } }
         public override string NamePlural { get { return "Froggy Colas"; } }
         public override string Info { get { return "Completely restore party's HP and MP"; } }
         public override int Cost { get { return 1000; } }
         public override bool CanUseOutsideOfBattle { get { return true; } }
         public override Team TargetsTeam { get { return Team.CurrentTeam; } }
         public override Duration TimeToUse { get { return Duration.Normal; } }
        public override BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers)
        {
            var battleEventResults = new BattleEventInformation();
            foreach (var player in targetPlayers) {
                // The differences must be taken before the assignments below, because afterwards
                // they would be zero. For example, HP 30 of MaxHP 100 records 70.
                var hpMod = player.MaxHP - player.HP;
                var mpMod = player.MaxMP - player.MP;
                player.HP = player.MaxHP;
                player.MP = player.MaxMP;

                // Each player gets two entries in CombatantsInvolved: one with only HP set and one
                // with only MP set. Both are added even when the difference is zero.
                battleEventResults.AddModificationToHPForCombatant(player, hpMod);
                battleEventResults.AddModificationToMPForCombatant(player, mpMod);
            }
            // The names come from WriteAsCompoundList. For example, players A and B give "The
            // Froggy Cola maxed out A and B's HP and MP!".
            battleEventResults.Message = string.Format("The {0} maxed out {1}'s HP and MP!\n", Name, TextUtility.WriteAsCompoundList(targetPlayers));
            return battleEventResults;
        }
    }
}
