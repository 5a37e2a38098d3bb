/*
 * Advances a combatant's turn timer by an action's duration, doubled when slowed or halved when
 * hasted, minus its speed, and always by at least 1.
 */
using ClassLibrary;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace MysticCrusade.Battle
{
    public class CombatantState
    {
        public ICombatant Combatant { get; set; }

        public void AddTimeUntilNextStep(Duration duration)
        {
            // Math.Max keeps the delay at least 1 when speed outweighs the duration. For example,
            // duration 10, SPD 12 and no modifier gives -2, so 1 is added.
            Combatant.TimeUntilNextTurn += Math.Max(1, ApplyModifier(duration, Combatant.SPD));
        }

        private int ApplyModifier(Duration duration, int speed)
        {
            int value;
            // Slow is checked first, so if both Slow and Haste are active the duration is doubled.
            if (Combatant.BattleModifiers.Slow.Active)
                value = ((int)duration * 2) - speed;
            else if (Combatant.BattleModifiers.Haste.Active)
                value = ((int)duration / 2) - speed;
            else
                value = ((int)duration) - speed;
            return value;
        }
    }
}
