/*
 * Single-target spell for the caster's own team that grants haste. It first cancels any active
 * slow, shortening the haste by the slow time that was left, then reports the haste modifier.
 */
using System;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells
{
    public class Energize : TargetOneSpell
    {
        public override string Name
        {
            get { return "Energize"; }
        }

        public override int ManaCost
        {
            get { return 5; }
        }

        public override Team TargetsTeam
        {
            get { return Team.CurrentTeam; }
        }

        public override string Info
        {
            get { return "Speed up team member"; }
        }

        public override bool CanUseOutsideOfBattle
        {
            get { return false; }
        }

        public override Duration TimeToUse
        {
            get { return Duration.Slow; }
        }

        public override BattleEventInformation Activate(ICombatant enchanter, ICombatant target)
        {
            BattleEventInformation info = new BattleEventInformation();

            // Full haste length when no slow is active.
            int duration = 500;

            // An active slow is cleared and its remaining time is taken off the haste: with 200
            // left on slow, haste gets 300 and slow drops to 0.
            if (target.BattleModifiers.Slow.Active)
            {
                duration -= target.BattleModifiers.Slow.Duration;
                target.BattleModifiers.Slow.Duration = 0;
            }
            target.BattleModifiers.Haste.Duration = duration;
            info.AddModifierForCombatant(target, target.BattleModifiers.Haste);

            info.Message = String.Format("{0} is now faster.\n", target.Name);
            return info;
        }
    }
}
