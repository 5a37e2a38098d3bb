/*
 * Keeps game progress as static, mutable flags shared by the whole process; every flag starts
 * false except ShowMissingLyraStatement.
 */
namespace MysticCrusade
{
    public static class AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere
    {
        public static bool FoundEasterEgg = false;

        public static bool CasonHasJoinedTheParty = false;
        public static bool LyraHasJoinedTheParty = false;

        public static bool BossBattleIsOver = false;
        public static bool DemonBattleIsOver = false;
        public static bool GildaBattleIsOver = false;

        /// <summary>
        /// Fixed at eight entries; any index from 8 up throws.
        /// </summary>
        public static bool[] TreasureChest = new bool[8];

        public static bool ShowMissingLyraStatement = true;
    }
}
