/*
 * Defines a weapon item whose Attack rolls a speed contest, then strength-based damage reduced by
 * the defender's armor, and applies the result to the defender's HP. The return value tells the
 * caller how much HP was removed, or -1 when none was.
 */
namespace ClassLibrary.Equipment
{
  using Interfaces;
  using System;

  /// <summary>
  /// Name, damage, plural, info and cost are settable values given at construction, and only
  /// BaseDamage feeds the attack.
  /// </summary>
  public class BluntWeapon : IWeapon, IItem
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BluntWeapon"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="baseDamage">The base damage.</param>
    /// <param name="namePlural">The name and s</param>
    /// <param name="info">The info.</param>
    /// <param name="cost">The cost.</param>
    public BluntWeapon(string name, int baseDamage, string namePlural, string info, int cost)
    {
      this.Name = name;
      this.BaseDamage = baseDamage;
      // An s is always appended to the given plural, so passing Club yields Clubs.
      this.NamePlural = string.Format("{0}s", namePlural);
      this.Info = info;
      this.Cost = cost;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the name of the item.
    /// </summary>
    /// <value>
    /// Name.
    /// </value>
    public string Name { get; set; }

    /// <summary> Gets or sets the base damage. </summary>
    public int BaseDamage { get; set; }

    /// <summary>
    /// Gets or sets the plural name of the item.
    /// </summary>
    /// <value>
    /// Plural name of the item.
    /// </value>
    public string NamePlural { get; set; }

    /// <summary>
    /// Gets the info of the item.
    /// </summary>
    /// <value>
    /// Info.
    /// </value>
    public string Info { get; set; }

    /// <summary>
    /// Gets the cost of the item in gold.
    /// </summary>
    /// <value>
    /// Cost.
    /// </value>
    public int Cost { get; set; }

    /// <summary>
    /// Gets the group of the targeted individuals.
    /// </summary>
    /// <value>
    /// Team label.
    /// </value>
    public Team TargetsTeam
    {
      get { return Team.CurrentTeam; }
    }

    /// <summary>
    /// Gets a value indicating whether this item can be used outside of battle.
    /// </summary>
    /// <value>
    /// True if this instance can use outside of battle; otherwise, false.
    /// </value>
    public bool CanUseOutsideOfBattle
    {
      get { return false; }
    }

    /// <summary>
    /// Gets the duration of time that it takes for this item to take effect in battle.
    /// </summary>
    /// <value>
    /// Duration.
    /// </value>
    public Duration TimeToUse
    {
      get { return Duration.Normal; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Attacks the specified defender.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    /// <param name="defender">The defender.</param>
    /// <returns>The modified hit points.</returns>
    public int Attack(ICombatant attacker, ICombatant defender)
    {
      //note: any NegativeDamage will actually heal, therefore need to check for it
      int modifiedHitPoints = -1;
      // Random.Next(n) gives 0..n-1: attacker SPD 10 rolls 0..14 and defender SPD 10 rolls 0..4.
      // Ties go to the attacker, and a defender SPD of 1 truncates to 0, so that defender is
      // always hit.
      int attackerHit = Monster.Random.Next((int)(attacker.SPD * 1.5));
      int defenderHit = Monster.Random.Next((int)(defender.SPD * .5));

      if (attackerHit >= defenderHit)
      {
        // The strength roll runs from half STR up to STR-1, so STR 20 with BaseDamage 15 gives
        // 25..34 before armor.
        int rawDamage = Monster.Random.Next((int)(attacker.STR * .5), attacker.STR) + this.BaseDamage;
        int defenderArmor = defender.Armor.Defend(attacker, defender);
        modifiedHitPoints = rawDamage - defenderArmor;

        if (modifiedHitPoints > 0)
        {
          defender.HP -= modifiedHitPoints;
          if (defender.HP <= 0)
          {
            // Overkill is trimmed so the return is the HP actually removed: HP 10 and damage 25
            // leave HP -15, giving 25 + -15 = 10 and HP set to 0.
            modifiedHitPoints += defender.HP;
            defender.HP = 0;
          }
        }
        else
        {
          // A miss and a hit fully absorbed by armor both return -1, and HP is untouched in both
          // cases.
          modifiedHitPoints = -1;
        }
      }

      return modifiedHitPoints;
    }

    #endregion
  }
}
