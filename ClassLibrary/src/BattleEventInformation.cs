/*
 * Holds the result of one battle action: a display message plus a list of per-combatant changes
 * that spells and items fill through the Add methods.
 */
using System.Collections.Generic;
using ClassLibrary.Interfaces;

namespace ClassLibrary
{
	public class BattleEventInformation
	{
		public string Message;
		public List<CombatantSpecific> CombatantsInvolved;

		public BattleEventInformation()
		{
		    CombatantsInvolved = new List<CombatantSpecific>();
		}

		public void AddModificationToHPForCombatant(ICombatant combatant, int modificationToHP)
		{
			// Each call adds a new entry, so one combatant can appear several times. Only the
			// field for this kind of change is set, and the others stay null.
			CombatantsInvolved.Add(new CombatantSpecific {Combatant = combatant, ModificationToHP = modificationToHP});
		}

		public void AddModificationToMPForCombatant(ICombatant combatant, int modificationToMP)
		{
			CombatantsInvolved.Add(new CombatantSpecific {Combatant = combatant, ModificationToMP = modificationToMP});
		}

		public void AddModifierForCombatant(ICombatant combatant, ModifierData modifier)
		{
			CombatantsInvolved.Add(new CombatantSpecific {Combatant = combatant, Modifier = modifier});
		}
	}

	public class CombatantSpecific
	{
		public ICombatant Combatant;
		/// <summary>
		/// These are nullable so that no change (null) is distinct from a change of zero. The
		/// damage effects here pass negative HP values.
		/// </summary>
		public int? ModificationToHP;
		public int? ModificationToMP;
		public ModifierData Modifier;
	}
}
