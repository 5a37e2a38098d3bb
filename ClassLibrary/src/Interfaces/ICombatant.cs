/*
 * Everything the battle rules read or change on a fighter: core stats, equipment, spells, item
 * bag, experience, level and gold. It also holds battle state such as modifiers, turn timing and
 * starting position. Bolt reads WIS and writes HP directly, and Energize changes BattleModifiers.
 */
using System.Collections.Generic;
using ClassLibrary.Equipment;
using ClassLibrary.Items;

namespace ClassLibrary.Interfaces
{
    /// <summary>
    /// Common interface that will be used to provide common methodes 
    /// that any Combatant, such as a monster or a player, should have.
    /// Use for battle system.
    /// </summary>
    public interface ICombatant
    {
        string Name { get; set; }
        int MaxHP{get;set;}
        int HP{get;set;}
        int MaxMP { get; set; }
        int MP { get; set; }
        int STR{get;set;}
        int WIS{get;set;}
        int SPD{get;set;}
        IWeapon Weapon { get; set; }
        IArmor Armor { get; set; }
        List<ISpell> Spells { get; set; }
        ItemBag ItemBag { get; set; }
        int EXP { get; set; }
        int Level { get; set; }
        int Gold { get; set; }
        BattleModifiers BattleModifiers { get; set; }
        int TimeUntilNextTurn { get; set; }
        int InitialPosition { get; set; }
    }
}
