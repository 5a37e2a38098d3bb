/*
 * Three debug settings, running from None through Normal to Full.
 */
namespace MysticCrusade
{
    public enum DebugLevel
    {
        None,
        Normal,
        Full
    }
}
