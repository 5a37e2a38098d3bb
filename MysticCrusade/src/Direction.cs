/*
 * Four compass facings, North numbered zero and the rest following clockwise.
 */
namespace MysticCrusade
{
    public enum Direction
    {
        North = 0,
        East,
        South,
        West
    }
}
