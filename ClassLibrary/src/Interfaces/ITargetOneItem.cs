/*
 * Item used on one combatant, giving back what the use changed.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Interfaces
{
    public interface ITargetOneItem : IItem
    {
        BattleEventInformation Activate(ICombatant target);
    }
}
