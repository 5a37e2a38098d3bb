/*
 * Single-target spell that deals small WIS-scaled damage and, if the target survives, delays its
 * next turn by 50. A target brought to 0 HP is not stunned.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells
{
	public class Knockdown : TargetOneSpell
	{
		public override string Name { get { return "Knockdown"; } }
		public override int ManaCost { get { return 4; } }
		public override string Info { get { return "Damages and stuns an enemy."; } }
		public override Team TargetsTeam { get { return Team.OpposingTeam; } }
		public override bool CanUseOutsideOfBattle { get { return false; } }
		public override Duration TimeToUse { get { return Duration.Slow; } }
		public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target)
		{
			var battleEventResults = new BattleEventInformation();

			// The bounds are WIS/10 and WIS/5, truncated. For example, WIS 23 gives 2 and 4.
			var damage = Monster.Random.Next((int) (enchanter.WIS/10f), (int) (enchanter.WIS/5f));
			target.HP -= damage;
            if (target.HP <= 0) 
			{
				// Trims overkill so the reported damage equals the HP the target had left.
				damage += target.HP;
				target.HP = 0;
				battleEventResults.AddModificationToHPForCombatant(target, -damage);
				battleEventResults.Message = string.Format("{0} did {1} damage to {2}.", Name, damage, target.Name);
			}
			else 
			{
				// The stun is applied by adding 50 to TimeUntilNextTurn, not through
				// BattleModifiers, so no modifier entry is recorded for it.
				target.TimeUntilNextTurn += 50;
				battleEventResults.AddModificationToHPForCombatant(target, -damage);
				battleEventResults.Message = string.Format("{0} did {1} damage to {2}.\n{2} was stunned.", Name, damage, target.Name);
			}

			return battleEventResults;
		}
	}
}
