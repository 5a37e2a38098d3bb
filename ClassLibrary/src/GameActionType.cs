/*
 * Kinds of map action: chats, stores, doors, chests, party joins, scripted fights, teleporting,
 * and hiding or showing things depending on party or fight state.
 */
namespace ClassLibrary
{
    public enum GameActionType
    { 
        NA,//do nothing
        Chat,
        Statement,
        Store,
        Door,
        EasterEgg,
        CasonJoins,
        HideIfCasonIsInParty,
        LyraJoins,
        HideIfLyraIsInParty,
        BossFight,
        DemonFight,
        GildaEncounter,
        HideIfBossFightIsOver,
        HideIfDemonFightIsOver,
        HideIfGildaFightIsOver,
        TreasureChest,
        ConditionalBonBonChat,
        MissingLyraStatement,
        ShowIfBossFightIsOver,
        TeleportToTown,
        Hide
    }
}
