/*
 * Fire spell that hits each combatant in the monster list for a WIS-scaled roll, trimmed to the HP
 * each had left, and reports one line per target. The player list is ignored.
 */
using System.Collections.Generic;
using System.Text;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells {
    public class Blast : TargetAllSpell {
        public override string Name { get { return "Blast"; } }
        public override int ManaCost { get { return 3; } }
        public override string Info { get { return "Hit all enemies with a blast of fire"; } }
        public override Team TargetsTeam { get { return Team.OpposingTeam; } }
        public override bool CanUseOutsideOfBattle { get { return false; } }
        public override Duration TimeToUse { get { return Duration.Slow; } }
        public override BattleEventInformation Activate(ICombatant enchanter, List<ICombatant> targetMonsters, List<ICombatant> targetPlayers) {
            var battleEventResults = new BattleEventInformation();
            var modifications = new List<int>();
            foreach (var monster in targetMonsters) {
                // Each monster rolls separately with bounds WIS/3 (truncated) and WIS. For
                // example, WIS 20 gives 6 and 20.
                var damage = Monster.Random.Next((int) (enchanter.WIS/3f), enchanter.WIS);
                monster.HP -= damage;
            	// HP below zero is added back so damage equals the HP lost. For example, HP 5 hit
            	// for 14 drops to -9, so damage becomes 5 and HP is reset to 0.
            	if (monster.HP <= 0)
            	{
            		damage += monster.HP;
            		monster.HP = 0;
            	}
                // Kept in step with targetMonsters so the message loop can pair amount i with
                // monster i.
                modifications.Add(damage);
                battleEventResults.AddModificationToHPForCombatant(monster, -damage);
            }
            {
                var messages = new StringBuilder();
                for (var i = 0; i < modifications.Count; i++)
                {
                    // Each line reads like "Blast did 5 damage to " followed by the monster's
                    // name.
                    messages.AppendFormat("{0} did {1} damage to {2}.\n", Name, modifications[i], targetMonsters[i].Name);
                }
                battleEventResults.Message = messages.ToString();
            }
            return battleEventResults;
        }
    }
}
