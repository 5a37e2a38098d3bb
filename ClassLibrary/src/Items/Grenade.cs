/*
 * Item that hits each combatant in the monster list for a random amount, trimmed to the HP each
 * had left, and writes one message line per hit. The player list is ignored.
 */
using System.Collections.Generic;
using System.Text;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public class Grenade : TargetAllItem {
        public override string Name {
            get { return "Grenade"; }
        }
        public override string NamePlural {
            get { return "Grenades"; }
        }

        public override string Info {
            get { return "Blast all the things!"; }
        }

        public override int Cost {
            get { return 300; }
        }

        public override bool CanUseOutsideOfBattle {
            get { return false; }
        }

        public override Team TargetsTeam {
            get { return Team.OpposingTeam; }
        }

        public override Duration TimeToUse {
            get { return Duration.Normal; }
        }

        public override BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers) {
            var battleEventResults = new BattleEventInformation();
            var modifications = new List<int>();
            foreach (var monster in targetMonsters) {
                // Damage does not depend on any stat. Each monster gets its own roll with bounds
                // 10 and 15.
                var damage = Monster.Random.Next(10, 15);
                monster.HP -= damage;
            	// Trims damage to the HP actually lost. For example, a monster with 4 HP hit for
            	// 12 drops to -8, so damage becomes 4 and HP is reset to 0.
            	if (monster.HP <= 0)
            	{
            		damage += monster.HP;
            		monster.HP = 0;
            	}
                // modifications follows the order of targetMonsters, which lets the message loop
                // pair amount i with monster i.
                modifications.Add(damage);
                // Recorded as a negative change because it lowers HP.
                battleEventResults.AddModificationToHPForCombatant(monster, -damage);
            }

            {
                var messages = new StringBuilder();
                for (var i = 0; i < modifications.Count; i++)
                {
                    // Each line reads like "Grenade did 12 damage to " followed by the monster's
                    // name.
                    messages.AppendFormat("{0} did {1} damage to {2}.\n", Name, modifications[i], targetMonsters[i].Name);
                }
                battleEventResults.Message = messages.ToString();
            }

            return battleEventResults;
        }
    }
}
