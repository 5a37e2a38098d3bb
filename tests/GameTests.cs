/*
 * Drives one shared Game1 through its static world, battle, input, store and menus with xUnit. All
 * tests belong to the "Game" collection, so they run one after another against the same game.
 * Tests set player stats and global flags and put several of them back afterwards. Key presses are
 * faked by feeding KeyboardState values straight into the input handler. Helpers load the town,
 * press keys, find NPCs and drain the world's queued actions.
 */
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
using MysticCrusade.InteractiveControl;
using MysticCrusade.Props;
using System.Reflection;
using Xunit;

// The game owns static screens, so one Game1 runs its first frame (LoadContent) for all tests.
public class GameFixture : IDisposable
{
    public Game1 Game = new Game1();
    public GameFixture() { Game.RunOneFrame(); }
    /// <summary>
    /// Runs once, after every test in the collection has finished.
    /// </summary>
    public void Dispose() { Game.Dispose(); }
}

/// <summary>
/// Tests in one collection never run in parallel, and the fixture is built once for the whole
/// collection.
/// </summary>
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

[Collection("Game")]
public class GameTests
{
    /// <summary>
    /// Total and elapsed time are both one second, so each update advances timers and animations by
    /// a large step.
    /// </summary>
    static readonly GameTime Second = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

    [Fact]
    public void AttackingGildaWinsAndLevelsUp()
    {
        var jeff = Game1.World.Player;
        // STR 200 and SPD 200 let Jeff act first and hit hard, and 500 HP keeps him standing.
        jeff.STR = 200; jeff.SPD = 200; jeff.HP = jeff.MaxHP = 500; jeff.EXP = 0; jeff.Level = 1;
        var won = false;
        // Cleared so that First() returns the message this battle adds.
        Game1.Battle.BattleMessages.TextboxMessages.Clear();
        Game1.World.StartBattle(Second, BattleScenario.Gilda, () => won = true);
        var battle = Game1.Battle;
        Assert.Equal("Battle against Gilda!", battle.BattleMessages.TextboxMessages.First());
        // Capped at 50 updates. On each player's turn the test picks Attack, targets Gilda and
        // confirms.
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
        // The win callback is queued on the world's action queue rather than called at once, so
        // the test dequeues it and runs it itself.
        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Dequeue()();
        Assert.True(won);
    }

    [Fact]
    public void WhenBothSidesFallTogetherTheBattleIsLost()
    {
        var jeff = Game1.World.Player;
        var battle = StartGilda(jeff);
        jeff.HP = 0;
        battle.Monsters[0].HP = 0;
        var turn = battle.WaitUntilNextTurn();
        // Jeff's HP is restored before the assertion so that a failure does not leave him at zero
        // for later tests.
        jeff.HP = jeff.MaxHP;
        // When both sides are down at once, the outcome is a loss.
        Assert.Equal(Turn.Lose, turn);
    }

    static Battle StartGilda(Player jeff)
    {
        jeff.HP = jeff.MaxHP = 500;
        Game1.World.StartBattle(Second, BattleScenario.Gilda);
        return Game1.Battle;
    }

    static void UpdateUntilPlayersTurn(Battle battle)
    {
        // Stops at the first player's turn or after 50 updates, whichever comes first.
        for (var i = 0; i < 50 && !(battle.BattleState is PlayersTurnBattleState); i++) battle.Update();
    }

    [Fact]
    public void DownhillIsFasterThanUphillAndStraightRampsLeaveSidewaysAlone()
    {
        float Speed(RampType? type, Keys key)
        {
            // Makes the key the only one held, then measures the length of one second's movement,
            // with null meaning flat ground.
            Game1.Input.KeyboardState.Update(new KeyboardState(key));
            return Game1.World.Player.GetMovement(Second, type == null ? null : new RampPointData { Type = type.Value }).Length();
        }
        var level = Speed(null, Keys.Right);
        // On TopOnLeft, moving right is downhill and faster, while moving left is uphill and
        // slower. TopOnRight is the mirror case.
        Assert.True(Speed(RampType.TopOnLeft, Keys.Right) > level);
        Assert.True(Speed(RampType.TopOnLeft, Keys.Left) < level);
        Assert.True(Speed(RampType.TopOnRight, Keys.Left) > level);
        Assert.True(Speed(RampType.TopOnRight, Keys.Right) < level);
        // A straight ramp leaves sideways speed unchanged but makes down faster than up.
        Assert.Equal(level, Speed(RampType.Straight, Keys.Right));
        Assert.True(Speed(RampType.Straight, Keys.Down) > Speed(RampType.Straight, Keys.Up));
        // Releases all keys so that later tests start with none held.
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
            // Opens the item menu and selects the item. Select must route to the target state for
            // the item's side, which the test asserts before using the item on the target.
            battle.Item();
            battle.SelectedItem = new ItemCount { Item = item, Quantity = 2 };
            battle.Select();
            Assert.Same(targetState, battle.BattleState);
            battle.Target = target;
            battle.Use();
        }
        UpdateUntilPlayersTurn(battle);
        // A Rock is aimed at the opposing team, so it goes to monster selection. A Potion is aimed
        // at the current team, so it goes to player selection.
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
        // With Jeff at SPD 1 and Gilda at 200, Gilda acts before Jeff's first turn.
        jeff.SPD = 1;
        var battle = StartGilda(jeff);
        var gilda = battle.Monsters[0];
        gilda.SPD = 200;
        gilda.MP = 0;
        // The spell's chance of 1000 against the attack's 1 would pick the spell, but Gilda has no
        // MP. MP staying at 0 while Jeff takes damage shows she attacked instead.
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
        // The flag is set only while the forest loads and then reset, so only the loaded objects
        // reflect it.
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver = true;
        var forest = Game1.World.WorldBuilder.LoadWorldContentFromFile("forestWorldData");
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver = false;
        Assert.False(forest.WorldObjects.Single(o => o.UniqueName == "Gilda").IsVisible);
        Assert.True(forest.WorldObjects.Single(o => o.UniqueName == "Demon").IsVisible);
        Assert.False(forest.WorldObjects.Single(o => o.UniqueName == "TransformedTreePerson").IsVisible);
    }

    [Fact]
    public void AWordWiderThanTheTextboxKeepsItsTextAndEndsTheWrapping()
    {
        var messages = Game1.World.TextboxMessages;
        // The 80-letter word cannot fit on one line. Joining the lines and replacing line breaks
        // with spaces must give back the original text, so nothing is dropped.
        var text = "A " + new string('W', 80) + " B";
        messages.TextboxMessages.Clear();
        messages.Add(text);
        Assert.Equal(text, string.Join("\n", messages.TextboxMessages).Replace('\n', ' '));
        messages.TextboxMessages.Clear();
    }

    [Fact]
    public void DistanceBuiltUpInAZoneStartsNoRandomBattleOutsideIt()
    {
        // Moves to map 1 and, through reflection, primes the private encounter distance to 5000
        // along X.
        Door.ChangeMap(1, new Vector2(320, 400), new Vector2(600, 300), 0);
        var world = Game1.World;
        world.TextboxMessages.TextboxMessages.Clear();
        var distance = typeof(World).GetField("movementDeltaForBattle", BindingFlags.NonPublic | BindingFlags.Instance);
        distance.SetValue(world, new Vector2(5000, 0));
        Game1.AllowRandomEncounters = true;
        var start = world.Player.PlayerCenterPosOnMap(world.MapPosition);
        // One 0.1-second step with Right held. The player moves, but outside any battle zone, so
        // the stored distance must stay exactly as it was.
        Press(Keys.Right, () => world.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1))));
        Assert.NotEqual(start, world.Player.PlayerCenterPosOnMap(world.MapPosition));
        Assert.Null(world.CurrentBattleZone);
        Assert.Equal(new Vector2(5000, 0), distance.GetValue(world));
    }

    /// <summary>
    /// Releasing first makes the previous state key-up, so WasKeyPressed is true for exactly one
    /// update. Releasing afterwards stops the key from counting again.
    /// </summary>
    static void Press(Keys key, Action update)
    {
        Game1.Input.KeyboardState.Update(new KeyboardState());
        Game1.Input.KeyboardState.Update(new KeyboardState(key));
        update();
        Game1.Input.KeyboardState.Update(new KeyboardState());
    }

    /// <summary>
    /// Reads a non-public instance field by name. A wrong name makes GetField return null, and the
    /// call then throws.
    /// </summary>
    static object PrivateField(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    // As the world does between frames: every queued action runs in turn.
    static void RunWorldActions()
    {
        // Actions are queued on this object during interaction and run in the loop below.
        var actions = Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects;
        while (actions.HasActionsPending()) actions.InvokeCurrentAction();
    }

    /// <summary>
    /// Interaction effects are queued, not applied at once, so the queue is drained before any
    /// assertion.
    /// </summary>
    static void Interact(WorldObject worldObject)
    {
        ((MysticCrusade.Interfaces.InteractiveObject)worldObject).InteractWith(Game1.World);
        RunWorldActions();
    }

    /// <summary>
    /// Single throws unless exactly one NPC on the current map has that name.
    /// </summary>
    static NPC Npc(string name)
    {
        return Game1.World.WorldObjects.OfType<NPC>().Single(n => n.Name == name);
    }

    static void LoadTown()
    {
        // Loads map 3 at fixed map and player positions, then clears old messages so Single()
        // checks only new ones.
        Door.ChangeMap(3, new Vector2(160, 0), new Vector2(592, 150), 90);
        Game1.World.TextboxMessages.TextboxMessages.Clear();
    }

    [Fact]
    public void StartFromTheTitleMenuShowsTheWorldAndTheEntryThenReadsResume()
    {
        var menu = Game1.MainTitleMenu;
        // Enter picks the first title entry, which starts the game, hides the menu and renames
        // that entry to Resume.
        Press(Keys.Enter, () => menu.Update(Second));
        Assert.False(menu.ShowMenu);
        Assert.True(menu.GameHasStarted);
        var entries = (MenuNavigationHelper)PrivateField(menu, "menuNavigationHelper");
        Assert.Equal("Resume", entries.States[0].States[0].Text);
    }

    [Fact]
    public void TheNorthDoorLeadsToTheForestAndTheFreedTreePersonBackToTownWithTheSamePlayer()
    {
        LoadTown();
        var player = Game1.World.Player;
        var door = Game1.World.WorldObjects.OfType<Door>().Single();
        door.InteractWith(Game1.World);
        // The door's actions run once its opening animation has played.
        for (var i = 0; i < 20 && !Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.HasActionsPending(); i++) door.Update(Second);
        RunWorldActions();
        Assert.Equal(1, Game1.World.MapID);
        Assert.Same(player, Game1.World.WorldObjects.OfType<Player>().Single());

        // The flag is set only for the reload of map 1 and reset right after it.
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.BossBattleIsOver = true;
        Door.ChangeMap(1, Game1.World.MapPosition, player.Position, 0);
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.BossBattleIsOver = false;
        // Talking to Tree Person shows a thank-you message and returns the player to map 3, still
        // the same Player object.
        Interact(Npc("Tree Person"));
        Assert.StartsWith("Tree Person says: Thank you", Game1.World.TextboxMessages.TextboxMessages.Single());
        Assert.Equal(3, Game1.World.MapID);
        Assert.Same(player, Game1.World.WorldObjects.OfType<Player>().Single());
    }

    [Fact]
    public void AChestGivesItsItemOnceAndIsEmptyAfterwards()
    {
        LoadTown();
        // Resetting the chest's flag makes it full again. The chest is found by the treasure name
        // on its first game action.
        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.TreasureChest[0] = false;
        var chest = Game1.World.WorldObjects.OfType<InteractiveWorldObject>().Single(o => o.GameActions[0].TreasureName == "Potion");
        int Potions() => Game1.World.Player.ItemBag.Items.Where(i => i.Item is Potion).Sum(i => i.Quantity);
        var potions = Potions();
        var messages = Game1.World.TextboxMessages.TextboxMessages;
        Interact(chest);
        Assert.Equal(potions + 1, Potions());
        Assert.Equal("Found a Potion!", messages.Single());
        messages.Clear();
        // A second interaction gives nothing more and shows the empty-chest message instead.
        Interact(chest);
        Assert.Equal(potions + 1, Potions());
        Assert.Equal("The chest is empty.", messages.Single());
    }

    [Fact]
    public void TalkingToLyraPutsHerInThePartyAndOffTheMap()
    {
        LoadTown();
        var lyra = Npc("Lyra");
        Interact(lyra);
        // Party membership is captured before Lyra's flags are reset, so the later assertions
        // still see the state the talk produced.
        var inParty = Game1.World.GetPlayersInParty();
        Game1.World.Player2.InParty = AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.LyraHasJoinedTheParty = false;
        Assert.Contains(Game1.World.Player2, inParty);
        Assert.False(lyra.IsVisible);
    }

    [Fact]
    public void TheStoreSellsForGoldRefusesWhatCostsMoreThanIsHeldAndBuysBack()
    {
        LoadTown();
        var jeff = Game1.World.Player;
        var store = Game1.Store;
        Interact(Npc("Storekeeper"));
        Assert.True(store.ShowStore);
        void Key(Keys key) => Press(key, () => store.Update(Second));
        int Count(string name) => jeff.ItemBag.Items.Where(i => i.Item.Name == name).Sum(i => i.Quantity);
        // With 60 gold, the first Enter buys a Rock for 50 and leaves 10. The second Enter is
        // refused and sets the shortage message.
        jeff.Gold = 60;
        var rocks = Count("Rock");
        Key(Keys.Enter);
        Assert.Equal(10, jeff.Gold);
        Assert.Equal(rocks + 1, Count("Rock"));
        Key(Keys.Enter);
        Assert.Equal(10, jeff.Gold);
        Assert.Equal(rocks + 1, Count("Rock"));
        Assert.Equal("You don't have enough gold for that.", PrivateField(store, "itemInfo"));

        // Up, Right and Enter move from buying to selling. Selling the first bag item pays half
        // its cost in integer division, so a cost of 25 pays 12.
        Key(Keys.Up);
        Key(Keys.Right);
        Key(Keys.Enter);
        var first = jeff.ItemBag.Items[0].Item;
        var held = Count(first.Name);
        Key(Keys.Enter);
        Assert.Equal(10 + first.Cost / 2, jeff.Gold);
        Assert.Equal(held - 1, Count(first.Name));
        // Back closes the store.
        Key(Keys.Back);
        Assert.False(store.ShowStore);
    }

    [Fact]
    public void TheStatusMenuReachesSaveAndEquipsTheKnifeAsJeffsWeapon()
    {
        var jeff = Game1.World.Player;
        var weapon = jeff.Weapon;
        var menu = Game1.StatusMenu;
        menu.Initialize();
        menu.ShowStatus = true;
        void Key(Keys key) => Press(key, () => menu.Update(Second));
        // Three Downs and Enter reach the save state. Initialize then resets the cursor before two
        // Downs and Enter reach equipment.
        Key(Keys.Down);
        Key(Keys.Down);
        Key(Keys.Down);
        Key(Keys.Enter);
        Assert.Same(menu.SaveMenuState, menu.ActiveStatusMenuState);
        menu.Initialize();
        Key(Keys.Down);
        Key(Keys.Down);
        Key(Keys.Enter);
        Assert.Same(menu.EquipmentMenuState, menu.ActiveStatusMenuState);
        // Two Enters equip the Knife. Jeff's original weapon is put back before the assertions so
        // later tests keep it.
        Key(Keys.Enter);
        Key(Keys.Enter);
        var equipped = jeff.Weapon;
        jeff.Weapon = weapon;
        menu.ShowStatus = false;
        Assert.Equal("Knife", equipped.Name);
        Assert.Equal("Jeff equipped Knife", menu.TextboxMessages.TextboxMessages.Last());
        menu.TextboxMessages.TextboxMessages.Clear();
    }
}
