/*
 * Holds item stacks. The copy constructor builds a new list of new ItemCount entries, so changing
 * quantities on the copy leaves the source's entries unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace ClassLibrary.Items
{
	public class ItemBag
	{
		public List<ItemCount> Items;
		public ItemBag()
		{
		}
		public ItemBag(ItemBag itemBag)
		{
			Items = new List<ItemCount>(itemBag.Items.Count());
			foreach (var item in itemBag.Items)
			{
				var itemCount = new ItemCount(item);
				Items.Add(itemCount);
			}
		}
	}
}
