/*
 * Steps a scripted mover can take: advance, turn by 45, 90 or 180 degrees, or stand still.
 */
namespace MysticCrusade.Props
{
    public enum ScriptedMovementType
    {
        Forward,
        Turn45Right,
        Turn45Left,
        Turn90Right,
        Turn90Left,
        Turn180,
        StandingStill,
    }
}
