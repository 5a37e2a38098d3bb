/*
 * Plain data for one stamp placed on a map. It holds the stamp's ID, layer, position and
 * interaction type, plus a map ID, map and player positions, a direction and the actions attached
 * to it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ClassLibrary
{
	public class StampData
	{
		public StampDataType StampDataType;
		public int StampID;
		public int Layer;
		public float X;
		public float Y;
		public InteractionType StampInteractionType;
        public int MapID;
		public Vector2 MapPosition;
	    public Vector2 PlayerPosition;
	    public float Direction;
		/// <summary>
		/// Both names and GameActions start non-null, so a new StampData can be read without null
		/// checks on them.
		/// </summary>
		public String UniqueName = string.Empty;
		public String Name = string.Empty;

        public GameActionType OnLoad;
		public List<GameAction> GameActions = new List<GameAction>();
	}
}
