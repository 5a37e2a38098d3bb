/*
 * Whose turn the battle is on, or whether it was won or lost.
 */
namespace MysticCrusade.Battle
{
    public enum Turn
    {
        PlayersTurn = 0,
        MonstersTurn,
        Win,
        Lose
    }
}
