/*
 * Timing tiers for using an item or spell, with Normal at 100.
 */
namespace ClassLibrary
{
    public enum Duration
    {
        Fastest = 25,
        Fast = 50,
        Normal = 100,
        Slow = 150,
        Slowest = 200
    }
}
