/*
 * Tracks three timed modifiers for a combatant and keeps ModifierOrder as the list of those still
 * running. UpdateModifers counts each one down. A modifier joins the end of the order when its
 * duration is still positive after an update, and leaves once it reaches zero.
 * GetNextModifierInTheList then rotates through the active ones, one per call.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ClassLibrary
{
	public class BattleModifiers
	{
		public ModifierData Slow { get; set; }
		public ModifierData Haste { get; set; }
		public ModifierData CounterAttack { get; set; }

		public List<ModifierData> ModifierOrder { get; set; }

		public BattleModifiers()
		{
			Slow = new ModifierData();
			Slow.DisplayName = "Tired";
			Slow.Beneficial = false;
			Haste = new ModifierData();
			Haste.DisplayName = "Energized";
		    Haste.Beneficial = true;
			CounterAttack = new ModifierData();
		    CounterAttack.DisplayName = "Counter Attack";
		    CounterAttack.Beneficial = true;
			ModifierOrder = new List<ModifierData>();
		}

		public void UpdateModifers(int timePassed)
		{
			UpdateModifer(Haste, timePassed);
			UpdateModifer(Slow, timePassed);
			UpdateModifer(CounterAttack, timePassed);
		}

		private void UpdateModifer(ModifierData modifier, int timePassed)
		{
			// Duration never drops below zero. For example, 30 remaining with 50 passed gives 0,
			// which deactivates the modifier in the same call.
			modifier.Duration = Math.Max(0, modifier.Duration - timePassed);

			// Active is refreshed only here, so a duration set directly elsewhere is not marked
			// active until the next update.
			if (modifier.Duration > 0)
			{
				modifier.Active = true;
				// The Contains check keeps a modifier from being listed twice while it stays
				// active across several updates.
				if (!ModifierOrder.Contains(modifier))
				{
					ModifierOrder.Add(modifier);
				}
			}
			else
			{
				modifier.Active = false;
				ModifierOrder.Remove(modifier);
			}
		}

		public ModifierData GetNextModifierInTheList()
		{
			ModifierData modifier = null;
			var numberOfElements = ModifierOrder.Count;
			if (numberOfElements > 0)
			{
				// Returns the first entry and moves it to the end, so repeated calls cycle through
				// the list. For example, [Haste, Slow] returns Haste and leaves [Slow, Haste].
				// With nothing active it returns null.
				var firstElement = ModifierOrder.First();
				modifier = firstElement;
				ModifierOrder.Remove(firstElement);
				ModifierOrder.Insert(numberOfElements - 1, firstElement);
			}
			return modifier;
		}
	}

	/// <summary>
	/// Duration is counted down in the same units as the timePassed given to UpdateModifers.
	/// </summary>
	public class ModifierData
	{
		public string DisplayName { get; set; }
		public bool Active { get; set; }
		public int Duration { get; set; }
		public bool Beneficial { get; set; }
	}
}
