/*
 * Party healing spell that heals each player by a WIS-scaled random amount capped at MaxHP, then
 * writes one message line per player.
 */
using System.Collections.Generic;
using System.Text;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public class HealParty : TargetAllSpell {
        public override string Name {
            get { return "Heal Party"; }
        }

        public override int ManaCost {
            get { return 3; }
        }

        public override string Info {
            get { return "Slightly heal your party"; }
        }

        public override Team TargetsTeam {
            get { return Team.CurrentTeam; }
        }

        public override bool CanUseOutsideOfBattle {
            get { return true; }
        }

        public override Duration TimeToUse {
            get { return Duration.Slow; }
        }

        public override BattleEventInformation Activate(ICombatant enchanter, List<ICombatant> targetMonsters, List<ICombatant> targetPlayers) {
            var battleEventResults = new BattleEventInformation();
            var modifications = new List<int>();
            foreach (var player in targetPlayers) {
                // Each player gets a separate roll with bounds WIS/2 (truncated) and WIS. For
                // example, WIS 15 gives bounds 7 and 15.
                var healPoints = Monster.Random.Next((int) (enchanter.WIS/2f), enchanter.WIS);
                // Capping keeps HP at or below MaxHP and makes the recorded amount the real gain.
                // A player already at full health is recorded with 0.
                if (player.HP + healPoints > player.MaxHP) {
                    healPoints = player.MaxHP - player.HP;
                }
                player.HP += healPoints;
                // modifications is filled in the same order as targetPlayers, so index i in the
                // message loop pairs each amount with the right player's name.
                modifications.Add(healPoints);
                battleEventResults.AddModificationToHPForCombatant(player, healPoints);
            }
            {
                var messages = new StringBuilder();
                for (var i = 0; i < modifications.Count; i++) {
                    messages.AppendFormat("{0} healed {1} {2} HP.\n", Name, targetPlayers[i].Name, modifications[i]);
                }
                battleEventResults.Message = messages.ToString();
            }
            return battleEventResults;
        }
    }
}
