/*
 * Describes one move a monster can make, with a type, a Chance value, a spell and an item stack.
 * Copying shares the ISpell reference but clones the ItemCount, so quantities stay separate.
 */
using ClassLibrary.Interfaces;
using ClassLibrary.Items;

namespace ClassLibrary {
    public class MonsterMove 
	{
    	public MonsterMoveType Type { get; set; }
        public int Chance { get; set; }
        public ISpell Spell { get; set; }
        public ItemCount ItemCount { get; set; }

		public MonsterMove()
		{
		}

		public MonsterMove(MonsterMove monsterMove)
		{
            Type = monsterMove.Type;
            Chance = monsterMove.Chance;
			Spell = monsterMove.Spell;
			if (monsterMove.ItemCount != null) ItemCount = new ItemCount(monsterMove.ItemCount);
		}
    }
}
