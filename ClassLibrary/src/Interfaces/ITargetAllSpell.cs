/*
 * Spell cast by one enchanter onto both whole sides, giving back the results as battle event
 * information.
 */
using System.Collections.Generic;

namespace ClassLibrary.Interfaces
{
    public interface ITargetAllSpell: ISpell
    {
        BattleEventInformation Activate(ICombatant enchanter, List<ICombatant> targetMonsters, List<ICombatant> targetPlayers);
    }
}
