/*
 * Unit tests that check game rules through public calls: potion healing capped at max HP, rock
 * damage trimmed to the remaining HP, haste and slow cancelling each other, weapon damage reduced
 * by armor, and keyboard press detection. Each test builds its own players through Fighter, so no
 * state is shared between tests.
 */
using ClassLibrary;
using ClassLibrary.Equipment;
using ClassLibrary.Items;
using ClassLibrary.Spells;
using Microsoft.Xna.Framework.Input;
using MysticCrusade;
using XELibrary;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Builds a player with 30 max HP, wearing clothing whose second argument, 3, is the amount the
    /// weapon test subtracts from expected damage.
    /// </summary>
    static Player Fighter(int hp)
    {
        return new Player { Name = "Jeff", MaxHP = 30, HP = hp, STR = 10, SPD = 10, BattleModifiers = new BattleModifiers(), Armor = new Clothing("Coat", 3, "Coats", "", 7) };
    }

    [Fact]
    public void PotionHealsUpToMaxHP()
    {
        var target = Fighter(20);
        var info = new Potion().Activate(target);
        Assert.Equal(30, target.HP);
        // The message reports 10, which is the HP actually restored from 20 to the 30 cap.
        Assert.Equal("Potion healed Jeff 10.\n", info.Message);
    }

    [Fact]
    public void RockDamageIsTrimmedToRemainingHP()
    {
        var target = Fighter(3);
        var info = new Rock().Activate(target);
        Assert.Equal(0, target.HP);
        Assert.Equal("Rock did 3 damage to Jeff.\n", info.Message);
    }

    [Fact]
    public void HasteAndSlowCancelEachOther()
    {
        var target = Fighter(30);
        new Energize().Activate(target, target);
        target.BattleModifiers.UpdateModifers(200);
        new Tire().Activate(target, target);
        target.BattleModifiers.UpdateModifers(0);
        Assert.False(target.BattleModifiers.Haste.Active);
        // Tire is expected to end the active haste and leave a slow lasting 200; a later Energize
        // should clear the slow and give haste 300.
        Assert.Equal(200, target.BattleModifiers.Slow.Duration);
        new Energize().Activate(target, target);
        Assert.Equal(0, target.BattleModifiers.Slow.Duration);
        Assert.Equal(300, target.BattleModifiers.Haste.Duration);
    }

    [Fact]
    public void WeaponDamageIsReducedByArmorAndTrimmed()
    {
        var attacker = Fighter(30);
        attacker.SPD = 100;
        var defender = Fighter(30);
        defender.SPD = 1;
        var damage = new BluntWeapon("Knife", 15, "Knives", "", 7).Attack(attacker, defender);
        // Expected range is 5 to 9 base, plus weapon 15, minus armor 3, so 17 to 21.
        Assert.InRange(damage, 5 + 15 - 3, 9 + 15 - 3);
        Assert.Equal(30 - damage, defender.HP);
        defender.HP = 2;
        // With only 2 HP left, the returned damage is trimmed to 2.
        Assert.Equal(2, new BluntWeapon("Knife", 15, "Knives", "", 7).Attack(attacker, defender));
        // Plate armor of 50 outweighs a 0-damage twig, and the expected return is -1.
        Assert.Equal(-1, new BluntWeapon("Twig", 0, "Twigs", "", 1).Attack(Fighter(30), new Player { SPD = 1, Armor = new Clothing("Plate", 50, "Plates", "", 1) }));
    }

    [Fact]
    public void HeldKeyIsPressedOnce()
    {
        var keyboard = new KeyboardHandler();
        keyboard.Update(new KeyboardState(Keys.Enter));
        Assert.True(keyboard.WasKeyPressed(Keys.Enter));
        // The key is still held on the second update, so it is down but no longer counts as a new
        // press.
        keyboard.Update(new KeyboardState(Keys.Enter));
        Assert.False(keyboard.WasKeyPressed(Keys.Enter));
        Assert.True(keyboard.IsKeyDown(Keys.Enter));
    }
}
