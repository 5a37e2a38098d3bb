using System;
using System.Linq;
using ClassLibrary;
using Microsoft.Xna.Framework;
using MysticCrusade;
using MysticCrusade.Battle;
using Xunit;

// The game owns static screens, so one Game1 runs its first frame (LoadContent) for all tests.
public class GameFixture : IDisposable
{
    public Game1 Game = new Game1();
    public GameFixture() { Game.RunOneFrame(); }
    public void Dispose() { Game.Dispose(); }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

[Collection("Game")]
public class GameTests
{
    static readonly GameTime Second = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

    [Fact]
    public void AttackingGildaWinsAndLevelsUp()
    {
        var jeff = Game1.World.Player;
        jeff.STR = 200; jeff.SPD = 200; jeff.HP = jeff.MaxHP = 500; jeff.EXP = 0; jeff.Level = 1;
        var won = false;
        Game1.World.StartBattle(Second, BattleScenario.Gilda, () => won = true);
        var battle = Game1.Battle;
        Assert.Equal("Battle against Gilda!", battle.BattleMessages.TextboxMessages.First());
        for (var i = 0; i < 50 && battle.BattleInProgress; i++)
        {
            battle.Update();
            if (battle.BattleState is PlayersTurnBattleState)
            {
                battle.Attack();
                battle.Target = battle.Monsters[0];
                battle.Select();
            }
        }
        Assert.False(battle.BattleInProgress);
        Assert.Same(battle.WinBattleState, battle.BattleState);
        Assert.Equal(3, jeff.Level);
        Assert.Equal(10, jeff.EXP);
        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Dequeue()();
        Assert.True(won);
    }
}
