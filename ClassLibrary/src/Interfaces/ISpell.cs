/*
 * Spell description: name, mana cost, info, whether it works outside battle, target side and
 * timing.
 */
using ClassLibrary.Equipment;

namespace ClassLibrary.Interfaces
{
    public interface ISpell 
    {
        string Name { get; }
        int ManaCost { get; }
        string Info { get; }
        bool CanUseOutsideOfBattle { get; }
        Team TargetsTeam { get; }
        Duration TimeToUse { get; }
    }
}
