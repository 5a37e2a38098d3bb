/*
 * Abstract base for items that act on whole sides at once. Activate receives the monster list and
 * the player list, and each subclass picks which list it changes and what it reports.
 */
using System.Collections.Generic;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items {
    public abstract class TargetAllItem : ITargetAllItem {
        public abstract string Name { get; }
        public abstract string NamePlural { get; }
        public abstract string Info { get; }
        public abstract int Cost { get; }
        public abstract Team TargetsTeam { get; }
        public abstract bool CanUseOutsideOfBattle { get; }
        public abstract Duration TimeToUse { get; }
        public abstract BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers);
    }
}
