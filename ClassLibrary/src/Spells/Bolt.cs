/*
 * Single-target lightning spell aimed at the opposing side. It takes random damage, scaled by the
 * caster's WIS, off the target's HP and reports the damage actually dealt.
 */
using System;
using ClassLibrary.Equipment;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Spells
{
    public class Bolt : TargetOneSpell
    {
        public override string Name
        {
            get { return "Bolt"; }
        }

        public override int ManaCost
        {
            get { return 1; }
        }

        public override string Info
        {
            get { return "Hit an enemies with a bolt of lightning"; }
        }

        public override Team TargetsTeam
        {
            get { return Team.OpposingTeam; }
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

            // Random.Next leaves out its upper bound, so WIS 10 gives 5 to 9 damage, and WIS 1
            // gives Next(0, 1), which is 0.
            int amount = Monster.Random.Next((int)(enchanter.WIS / 2.0f), enchanter.WIS);
            target.HP -= amount;

            if (target.HP <= 0)
            {
                // Adding the negative HP trims overkill: HP 3 hit for 7 drops to -4, so amount
                // becomes 3 and HP is set to 0.
                amount += target.HP;//amount shouldn't include hp below zero.
                target.HP = 0;
            }

            info.AddModificationToHPForCombatant(target, -amount);


            info.Message = String.Format("{0} did {1} damage to {2}.\n", Name, amount, target.Name);
            return info;
        }


    }
}
