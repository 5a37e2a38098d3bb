/*
 * Item applied to all monsters and players at once, giving back battle event information.
 */
using System.Collections.Generic;

namespace ClassLibrary.Interfaces
{
    public interface ITargetAllItem : IItem
    {
        BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers);
    }
}
