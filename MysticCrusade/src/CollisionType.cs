/*
 * Which axes a collision blocks: neither, Y only, X only, or both.
 */
namespace MysticCrusade
{
    public enum CollisionType
    {
        NoCollision, CollisionOnYAxis, CollisionOnXAxis, CollisionOnXAndYAxis
    }
}
