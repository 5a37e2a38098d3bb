/*
 * Weapon contract: an item with base damage and an Attack calculation.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Equipment
{
    public interface IWeapon : IItem
    {
        int BaseDamage { get; set; }
        int Attack(ICombatant attacker, ICombatant defender);
     }
}
