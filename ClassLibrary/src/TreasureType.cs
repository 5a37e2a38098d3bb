/*
 * What a treasure holds: an item or a piece of equipment.
 */
namespace ClassLibrary
{
    public enum TreasureType
    {
        Item,
        Equipment
    }
}
