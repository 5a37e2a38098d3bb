/*
 * Kinds of move a monster can make: attack, spell or item.
 */
namespace ClassLibrary
{
    public enum MonsterMoveType
    {
        Attack,
        Spell,
        Item
    }
}
