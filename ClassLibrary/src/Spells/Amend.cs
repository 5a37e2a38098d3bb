/*
 * Single-target heal scaled by the caster's WIS and capped at MaxHP, with a higher range than Heal
 * Target.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells
{
	public class Amend : TargetOneSpell
	{
		public override string Name { get { return "Amend"; } }
		public override int ManaCost { get { return 3; } }
		public override Team TargetsTeam { get { return Team.CurrentTeam; } }
		public override string Info { get { return "Heal a team member"; } }
		public override bool CanUseOutsideOfBattle { get { return true; } }
		public override Duration TimeToUse { get { return Duration.Slow; } }
		public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target)
		{
			var battleEventResults = new BattleEventInformation();

			// The bounds are WIS*1.5 truncated and WIS*2. For example, WIS 7 gives 10 and 14,
			// which sits just above Heal Target's 7 and 10.
			var healPoints = Monster.Random.Next((int)(enchanter.WIS * 1.5), enchanter.WIS * 2);
			// Capping keeps HP at or below MaxHP and makes the reported amount the real gain.
			if (target.HP + healPoints > target.MaxHP)
			{
				healPoints = target.MaxHP - target.HP;
			}
			target.HP += healPoints;
            battleEventResults.AddModificationToHPForCombatant(target, healPoints);
            battleEventResults.Message = string.Format("{0} healed {1} {2}.\n", Name, target.Name, healPoints);

			return battleEventResults;
		}
	}
}
