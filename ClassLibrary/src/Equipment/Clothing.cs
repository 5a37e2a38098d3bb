/*
 * Plain armour whose defence never changes: it gives back its fixed base value whoever attacks or
 * defends. It targets the wearer's own team, takes normal time and cannot be used outside battle.
 */
using System;
using ClassLibrary.Interfaces;

namespace ClassLibrary.Equipment
{
    public class Clothing : IArmor
    {
        public Clothing(string name, int baseDef, string namePlural, string info, int cost)
        {
            Name = name;
            BaseDef = baseDef;
            // The stored plural is the argument with "s" added, so "Robe" becomes "Robes".
            NamePlural = String.Format("{0}s", namePlural);
            Info = info;
            Cost = cost;
        }

        #region IArmor Members

        public string Name { get; set; }
        public int BaseDef { get; set; }
        public string NamePlural { get; set; }
        public string Info { get; set; }
        public int Cost { get; set; }

        public Team TargetsTeam
        {
            get { return Team.CurrentTeam; }
        }

        public bool CanUseOutsideOfBattle
        {
            get { return false; }
        }

        public Duration TimeToUse
        {
            get { return Duration.Normal; }
        }

        public int Defend(ICombatant attacker, ICombatant defender)
        {
            return BaseDef;
        }

        #endregion

    }
}
