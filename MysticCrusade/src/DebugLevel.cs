namespace MysticCrusade
{
    /// <summary>
    /// How much debug output or drawing is enabled.
    /// </summary>
    public enum DebugLevel
    {
        None = 0,
        Normal = 1,
        Full = 2,
        // The names the screens compare against, on the same three steps that LeftControl cycles.
        Level1 = Normal,
        Medium = Normal,
        Debug = Normal,
        Level2 = Full,
        Blame = Full
    }
}
