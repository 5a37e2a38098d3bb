/*
 * Target side relative to the actor: its own, the opposing one, or both.
 */
namespace ClassLibrary
{
    public enum Team
    {
        CurrentTeam,
        OpposingTeam,
        AllTeams
    }
}
