/*
 * A stack of one item kind with a quantity and loot chance. Copying keeps the same IItem
 * reference, a null source leaves default values, and wrapping a non-null item starts the quantity
 * at 1.
 */
using ClassLibrary.Interfaces;

namespace ClassLibrary.Items
{
	public class ItemCount
	{
		public int Quantity { get; set; }
		public int LootChance { get; set; }
		public IItem Item { get; set; }

		public ItemCount()
		{
		}

		public ItemCount(ItemCount itemCount)
		{
			if (itemCount != null)
			{
				Quantity = itemCount.Quantity;
				LootChance = itemCount.LootChance;
				Item = itemCount.Item;
			}
		}

		public ItemCount(IItem item)
		{
			if (item != null)
			{
				Quantity = 1;
				Item = item;
			}
		}
	}
}
