/*
 * Plain data for one map action: a store ID, treasure details with the treasure item, and a Says
 * text that starts empty instead of null.
 */
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;

namespace ClassLibrary
{
	public class GameAction
	{
		public int StoreID;
		public int TreasureID;
		public TreasureType TreasureType;
		public string TreasureName;
		public string EmptyTreasureMessage;
		public IItem Treasure;
		public string Says = string.Empty;
		public GameActionType GameActionType;
	}
}
