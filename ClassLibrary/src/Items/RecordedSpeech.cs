/*
 * Defines a battle-only item that hastes every combatant in the player list and slows every
 * combatant in the monster list, building one message and one BattleEventInformation that records
 * each changed modifier. For each target the new modifier gets a duration of 500 minus whatever
 * remains of the opposite modifier, and that opposite modifier is then cleared. So an existing
 * slow or haste is cancelled first and shortens the new effect.
 */
namespace ClassLibrary.Items
{
    using Interfaces;
    using System.Collections.Generic;
    using System.Text;

    /// <summary> Plays a motivational speech. </summary>
    public class RecordedSpeech : TargetAllItem
    {
        #region Properties

        /// <summary> Gets the name of the item. </summary>
        /// <returns>
        /// Name string.
        /// </returns>
        public override string Name
        {
            get { return "Recording"; }
        }

        /// <summary> Gets the plural name of the item. </summary>
        /// <returns>
        /// Plural name string.
        /// </returns>
        public override string NamePlural
        {
            get { return "Recordings"; }
        }

        /// <summary>
        /// Gets the info of the item.
        /// </summary>
        /// <returns>
        /// Info.
        /// </returns>
        public override string Info
        {
            get { return "Plays a motivational speech."; }
        }

        /// <summary>
        /// Gets the cost of the item in gold.
        /// </summary>
        /// <returns>
        /// Cost.
        /// </returns>
        public override int Cost
        {
            get { return 1000; }
        }

        /// <summary>
        /// Gets a value indicating whether this item can be used outside of battle.
        /// </summary>
        /// <returns>
        /// True if this item can be used outside of battle.
        /// </returns>
        public override bool CanUseOutsideOfBattle
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the group of the targeted individuals.
        /// </summary>
        /// <returns>
        /// Team label.
        /// </returns>
        public override Team TargetsTeam
        {
            get { return Team.AllTeams; }
        }

        /// <summary>
        /// Gets the duration of time that it takes for this item to take effect in battle.
        /// </summary>
        /// <value>
        /// Duration.
        /// </value>
        public override Duration TimeToUse
        {
            get { return Duration.Normal; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Activates the item.  AKA: The item takes effect.
        /// </summary>
        /// <param name="targetMonsters">The monsters to be targeted.</param>
        /// <param name="targetPlayers">The players to be targeted.</param>
        /// <returns>
        /// BattleEventInformation.
        /// </returns>
        public override BattleEventInformation Activate(List<ICombatant> targetMonsters, List<ICombatant> targetPlayers)
        {
            // Collects the per-combatant modifier changes and the final message, both handed back
            // to the caller as the result of the item.
            BattleEventInformation battleEventInformation = new BattleEventInformation();

            StringBuilder message = new StringBuilder("A motivational speech begins to play...\n");
            int time;
            // Example: a player slowed with 200 left gets Haste of 300 and Slow set to 0, while one
            // that is not slowed gets the full 500.
            foreach (ICombatant player in targetPlayers)
            {
                time = 500;

                if (player.BattleModifiers.Slow.Active)
                {
                    time -= player.BattleModifiers.Slow.Duration;
                    player.BattleModifiers.Slow.Duration = 0;
                }

                // Haste is changed in place on the combatant's own modifier object, and that same
                // object is passed on to the event record.
                player.BattleModifiers.Haste.Duration = time;
                battleEventInformation.AddModifierForCombatant(player, player.BattleModifiers.Haste);
            }
            // The verb follows the list size: one player gives is, and any other count, including
            // zero, gives are.
            message.AppendFormat(
                "The recorded speech made {0} energized. {0} {1} now faster.\n",
                TextUtility.WriteAsCompoundList(targetPlayers),
                targetPlayers.Count == 1 ? "is" : "are");

            // Mirror of the player pass: an active Haste shortens the new Slow and is then
            // cleared, so Haste with 100 left leaves Slow at 400.
            foreach (ICombatant monster in targetMonsters)
            {
                time = 500;

                if (monster.BattleModifiers.Haste.Active)
                {
                    time -= monster.BattleModifiers.Haste.Duration;
                    monster.BattleModifiers.Haste.Duration = 0;
                }
                
                monster.BattleModifiers.Slow.Duration = time;
                battleEventInformation.AddModifierForCombatant(monster, monster.BattleModifiers.Slow);
            }
            message.AppendFormat(
                "The recorded speech made {0} tired. {0} {1} now slower.\n",
                TextUtility.WriteAsCompoundList(targetMonsters),
                targetMonsters.Count == 1 ? "is" : "are");

            // Both the energized and the tired sentences are appended even when one of the lists
            // is empty.
            battleEventInformation.Message =  message.ToString();

            return battleEventInformation;
        }

        #endregion
    }
}
