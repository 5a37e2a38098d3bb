/*
 * Spell cast by an enchanter on a single target, giving back battle event information.
 */
using ClassLibrary.Equipment;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Interfaces
{
    public interface ITargetOneSpell : ISpell
    {
        BattleEventInformation Activate(ICombatant enchanter, ICombatant target);
    }
}
