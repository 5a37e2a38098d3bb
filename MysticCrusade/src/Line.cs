/*
 * Tests whether two segments cross: uA and uB are how far along the first and second segment their
 * lines meet, and both must lie in 0..1.
 */
using Microsoft.Xna.Framework;

namespace MysticCrusade
{
    public static class Line
    {
        public static bool Intersect(Vector2 firstLineStartPos, Vector2 firstLineEndPos, Vector2 secondLineStartPos, Vector2 secondLineEndPos)
        {
            // Example: (0,0)-(2,2) and (0,2)-(2,0) give -4 / -8, so uA = uB = 0.5 and the segments
            // cross.
            double uA = ((secondLineEndPos.X - secondLineStartPos.X) * (firstLineStartPos.Y - secondLineStartPos.Y) - (secondLineEndPos.Y - secondLineStartPos.Y) * (firstLineStartPos.X - secondLineStartPos.X)) / ((secondLineEndPos.Y - secondLineStartPos.Y) * (firstLineEndPos.X - firstLineStartPos.X) - (secondLineEndPos.X - secondLineStartPos.X) * (firstLineEndPos.Y - firstLineStartPos.Y));
            double uB = ((firstLineEndPos.X - firstLineStartPos.X) * (firstLineStartPos.Y - secondLineStartPos.Y) - (firstLineEndPos.Y - firstLineStartPos.Y) * (firstLineStartPos.X - secondLineStartPos.X)) / ((secondLineEndPos.Y - secondLineStartPos.Y) * (firstLineEndPos.X - firstLineStartPos.X) - (secondLineEndPos.X - secondLineStartPos.X) * (firstLineEndPos.Y - firstLineStartPos.Y));

            // Parallel segments divide by zero, giving infinity or NaN, which fail these tests and
            // return false.
            return uA >= 0 && uA <= 1 && uB >= 0 && uB <= 1;
        }
    }
}
