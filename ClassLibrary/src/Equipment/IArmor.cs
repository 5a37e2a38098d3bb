/*
 * Armour contract: an item with a base defence and a Defend calculation.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Equipment
{
    public interface IArmor : IItem
    {
        int BaseDef { get; set; }
        int Defend(ICombatant attacker, ICombatant defender);
    }
}
