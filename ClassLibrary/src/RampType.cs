/*
 * Ramp orientation: top on the left, top on the right, or straight.
 */
namespace ClassLibrary
{
    public enum RampType
    {
        TopOnLeft,
        TopOnRight,
        Straight
    }
}
