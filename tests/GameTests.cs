using System;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;
using ClassLibrary.Items;
using ClassLibrary.Spells;
using Microsoft.Xna.Framework.Input;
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
        Game1.Battle.BattleMessages.TextboxMessages.Clear();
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

    static Battle StartGilda(Player jeff)
    {
        jeff.HP = jeff.MaxHP = 500;
        Game1.World.StartBattle(Second, BattleScenario.Gilda);
        return Game1.Battle;
    }

    static void UpdateUntilPlayersTurn(Battle battle)
    {
        for (var i = 0; i < 50 && !(battle.BattleState is PlayersTurnBattleState); i++) battle.Update();
    }

    [Fact]
    public void DownhillIsFasterThanUphillAndStraightRampsLeaveSidewaysAlone()
    {
        float Speed(RampType? type, Keys key)
        {
            Game1.Input.KeyboardState.Update(new KeyboardState(key));
            return Game1.World.Player.GetMovement(Second, type == null ? null : new RampPointData { Type = type.Value }).Length();
        }
        var level = Speed(null, Keys.Right);
        Assert.True(Speed(RampType.TopOnLeft, Keys.Right) > level);
        Assert.True(Speed(RampType.TopOnLeft, Keys.Left) < level);
        Assert.True(Speed(RampType.TopOnRight, Keys.Left) > level);
        Assert.True(Speed(RampType.TopOnRight, Keys.Right) < level);
        Assert.Equal(level, Speed(RampType.Straight, Keys.Right));
        Assert.True(Speed(RampType.Straight, Keys.Down) > Speed(RampType.Straight, Keys.Up));
        Game1.Input.KeyboardState.Update(new KeyboardState());
    }

    [Fact]
    public void ItemsAimedAtTheOpposingTeamHitMonstersAndAtTheCurrentTeamHitThePartyMember()
    {
        var jeff = Game1.World.Player;
        jeff.SPD = 200;
        var battle = StartGilda(jeff);
        var gilda = battle.Monsters[0];
        void UseOn(IItem item, IBattleState targetState, ICombatant target)
        {
            battle.Item();
            battle.SelectedItem = new ItemCount { Item = item, Quantity = 2 };
            battle.Select();
            Assert.Same(targetState, battle.BattleState);
            battle.Target = target;
            battle.Use();
        }
        UpdateUntilPlayersTurn(battle);
        UseOn(new Rock(), battle.ItemMonsterSelectionBattleState, gilda);
        Assert.True(gilda.HP < gilda.MaxHP);
        UpdateUntilPlayersTurn(battle);
        jeff.HP = 100;
        UseOn(new Potion(), battle.ItemPlayerSelectionBattleState, jeff);
        Assert.True(jeff.HP > 100);
    }

    [Fact]
    public void MonsterAttacksWhenItCannotAffordItsSpell()
    {
        var jeff = Game1.World.Player;
        jeff.SPD = 1;
        var battle = StartGilda(jeff);
        var gilda = battle.Monsters[0];
        gilda.SPD = 200;
        gilda.MP = 0;
        gilda.MonsterMoves = new System.Collections.Generic.List<MonsterMove> {
            new MonsterMove { Type = MonsterMoveType.Spell, Chance = 1000, Spell = new Bolt() },
            new MonsterMove { Type = MonsterMoveType.Attack, Chance = 1 } };
        UpdateUntilPlayersTurn(battle);
        Assert.Equal(0, gilda.MP);
        Assert.True(jeff.HP < jeff.MaxHP);
    }

    [Fact]
    public void ObjectsWhoseHideConditionHoldsAreNotShown()
    {
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver = true;
        var forest = Game1.World.WorldBuilder.LoadWorldContentFromFile("forestWorldData");
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver = false;
        Assert.False(forest.WorldObjects.Single(o => o.UniqueName == "Gilda").IsVisible);
        Assert.True(forest.WorldObjects.Single(o => o.UniqueName == "Demon").IsVisible);
        Assert.False(forest.WorldObjects.Single(o => o.UniqueName == "TransformedTreePerson").IsVisible);
    }
}
