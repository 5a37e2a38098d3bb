/*
 * Kinds of stamped map data: props, doors and NPCs.
 */
namespace ClassLibrary
{
    public enum StampDataType
    {
        Prop,
        Door,
        NPC
    }
}
