/*
 * Shared description of usable goods: names, cost, battle-only flag, target side and time to use.
 */
namespace ClassLibrary.Interfaces
{
    public interface IItem
    {
        string Name { get; }
        string NamePlural { get; }
        string Info { get; }
        int Cost { get; }
        bool CanUseOutsideOfBattle { get; }
        Team TargetsTeam { get; }
        Duration TimeToUse { get; }
    }
}
