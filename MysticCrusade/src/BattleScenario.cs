/*
 * Kinds of battle that can be started: random, or Gilda, Demon and Boss.
 */
namespace MysticCrusade
{
    public enum BattleScenario
    {
        Random,
        Gilda,
        Demon,
        Boss
    }
}
