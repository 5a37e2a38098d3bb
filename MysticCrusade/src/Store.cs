/*
 * Runs an in-game shop screen. It lays out bordered panels and builds a two-column grid of
 * MenuStateGroup nodes, either for buying from a given item list or for selling from the player's
 * bag. That grid is handed to a MenuNavigationHelper for input and drawing. Initialize must run
 * before the store is shown; it resets to buy mode, stores the item list and builds the grid.
 * Every purchase, sale or mode switch rebuilds the whole grid from current data and then restores
 * focus, while Close only hides the store and drops the item list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using ClassLibrary.Interfaces;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade
{
    public class Store
    {
        #region Fields
        /// <summary>
        /// Owns focus and input for the store grid; every MenuStateGroup built here receives this
        /// instance.
        /// </summary>
        public MenuNavigationHelper StoreMenuNavigationHelper;
        /// <summary>
        /// Screen rectangles for the panels; the build methods compute menu text positions from
        /// these, so moving a panel moves its text.
        /// </summary>
        public Rectangle LargeMenuViewport = new Rectangle(53, 104, 1174, 431);
        public Rectangle InfoBorderViewport = new Rectangle(53, 533, 1174, 83);
        public Rectangle BuyBorderViewport = new Rectangle(53, 12, 201, 83);
        public Rectangle SellBorderViewport = new Rectangle(254, 12, 217, 83);
        public Rectangle ExitBorderViewport = new Rectangle(53, 640, 300, 83);
        public Rectangle GoldBorderViewport = new Rectangle(749, 640, 478, 83);
        /// <summary>
        /// Top-left points for the gold and info strings, each 20 pixels right of and 10 pixels
        /// below its border's corner: (749,640) gives (769,650).
        /// </summary>
        private Vector2 GoldViewport = new Vector2(769, 650);
        private Vector2 InfoViewport = new Vector2(73, 543);
        /// <summary>
        /// Text shown in the info panel; focus callbacks and failed purchases write it.
        /// </summary>
        private string itemInfo = string.Empty;
        private Texture2D background;
        private Rectangle backgroundViewport;

        private TexturedBorder LargeMenu;
        private TexturedBorder InfoBorder;
        private TexturedBorder BuyBorder;
        private TexturedBorder SellBorder;
        private TexturedBorder ExitBorder;
        private TexturedBorder GoldBorder;

        /// <summary>
        /// True lists the store's items and false lists the player's bag; BuildStoreMenuStateGraph
        /// reads it on every rebuild.
        /// </summary>
        public bool BuyMode = true;
        /// <summary>
        /// Gold as text, captured at each rebuild rather than read live in Draw.
        /// </summary>
        private string playersGold;

        /// <summary>
        /// Kept so purchases and sales can rebuild the grid without the caller; Close sets it to
        /// null.
        /// </summary>
        private List<IItem> _thingsToBuy;
        #endregion

        #region Properties

        public ContentManager Content { get; set; } 
        public bool ShowStore;

        #endregion

        public Store(IServiceProvider serviceProvider)
        {
            Content = new ContentManager(serviceProvider, "Content");
            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);
            InfoBorder = new TexturedBorder(serviceProvider);
            InfoBorder.SetPosition(InfoBorderViewport);
            BuyBorder = new TexturedBorder(serviceProvider);
            BuyBorder.SetPosition(BuyBorderViewport);
            SellBorder = new TexturedBorder(serviceProvider);
            SellBorder.SetPosition(SellBorderViewport);
            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);
            GoldBorder = new TexturedBorder(serviceProvider);
            GoldBorder.SetPosition(GoldBorderViewport);
            // One texture that Draw stretches over the whole screen as a backdrop; SetLayout
            // supplies the size.
            background = Content.Load<Texture2D>("Battle/transparentPixel");
            StoreMenuNavigationHelper = new MenuNavigationHelper();
            SetLayout();
        }

        /// <summary>
        /// Resets to buy mode before building, so reopening the store always starts on the buy
        /// list.
        /// </summary>
        public void Initialize(List<IItem> thingsToBuy, Player player)
        {
            BuyMode = true;
            _thingsToBuy = thingsToBuy;
            CreateStoreMenu(thingsToBuy, player);
            ShowStore = true;
        }

        /// <summary>
        /// Picks the first group in the helper's list that holds a state whose text is not Buy and
        /// a state whose text is not Sell, which rules out the single-state Buy and Sell headers.
        /// Which group this is depends on the order of the helper's States list.
        /// </summary>
        private void SelectFirstItem()
        {
            StoreMenuNavigationHelper.ActiveState = StoreMenuNavigationHelper.States.First(s => s.States.Any(state => state.Text != "Buy") && s.States.Any(state => state.Text != "Sell"));
        }

        private void CreateStoreMenu(List<IItem> thingsToBuy, Player player)
        {
            var stateGraph = BuildStoreMenuStateGraph(thingsToBuy, player);
            StoreMenuNavigationHelper.SetStates(stateGraph, true);
            SelectFirstItem();
        }

        /// <summary>
        /// Builds a grid of one header row, ceil(n/2) item rows and one exit row, two columns each.
        /// Example: five items give verticalCount 3 and a 5x2 array, with headers at row 0, items
        /// in rows 1 to 3 (the fifth alone in column 0) and Exit at [4,0]; unused cells stay null.
        /// </summary>
        private MenuStateGroup[,] BuildStoreMenuStateGraph(List<IItem> thingsToBuy, Player player)
        {
            playersGold = player.Gold.ToString();
            int verticalCount;
            if (BuyMode)
            {
                // Rounds up so an odd count still gets a row for its last item: 5 gives 3, 4 gives
                // 2, 0 gives 0.
                verticalCount = thingsToBuy.Count % 2 == 0 ? thingsToBuy.Count / 2 : (thingsToBuy.Count + 1) / 2;
            }
            else
            {
                verticalCount = player.ItemBag.Items.Count % 2 == 0 ? player.ItemBag.Items.Count / 2 : (player.ItemBag.Items.Count + 1) / 2;
            }
            var stateGraph = new MenuStateGroup[verticalCount + 2, 2];

            var buyState = new MenuStateGroup(StoreMenuNavigationHelper, new Vector2(20 + BuyBorderViewport.X, 10 + BuyBorderViewport.Y), "Buy", InterfaceUtility.EnabledTextColor());
            // Switching mode sets BuyMode first, because the rebuild reads it to choose which list
            // to lay out.
            buyState.AButtonAction = () =>
            {
                BuyMode = true;
                CreateStoreMenu(thingsToBuy, player);
            };
            buyState.BButtonAction = Close;
            buyState.OnFocusAction = () => itemInfo = "Buy items from this store";

            var sellState = new MenuStateGroup(StoreMenuNavigationHelper, new Vector2(20 + SellBorderViewport.X, 10 + SellBorderViewport.Y), "Sell", InterfaceUtility.EnabledTextColor());
            sellState.AButtonAction = () =>
            {
                BuyMode = false;
                CreateStoreMenu(thingsToBuy, player);
            };
            sellState.BButtonAction = Close;
            sellState.OnFocusAction = () => itemInfo = "Sell your items to this store";

            stateGraph[0, 0] = buyState;
            stateGraph[0, 1] = sellState;

            if (BuyMode)
            {
                BuiltBuyMenuStateGraph(thingsToBuy, player, stateGraph);
            }
            else
            {
                BuiltSellMenuStateGraph(player, stateGraph);
            }

            var exitState = new MenuStateGroup(StoreMenuNavigationHelper, new Vector2(20 + ExitBorderViewport.X, 10 + ExitBorderViewport.Y), "Exit Store", InterfaceUtility.EnabledTextColor());
            exitState.AButtonAction = () => Close();
            exitState.BButtonAction = Close;
            exitState.OnFocusAction = () => itemInfo = string.Empty;

            // Length / 2 is the row count because the grid has two columns, so this is the last
            // row: a 5x2 grid gives Length 10 and index 4.
            stateGraph[stateGraph.Length / 2 - 1, 0] = exitState;

            return stateGraph;
        }

        /// <summary>
        /// Each loop pass fills one row with items i and i+1. Column 0 sits at x 53+40 = 93 and
        /// column 1 at x 53+587+30 = 670; y is 79+50+row*50, so the first row is at 129 and the
        /// second at 179.
        /// </summary>
        private void BuiltBuyMenuStateGraph(List<IItem> thingsToBuy, Player player, MenuStateGroup[,] stateGraph)
        {
            var itemPosition = new Vector2(LargeMenuViewport.X, LargeMenuViewport.Y - 25);
            for (int i = 0; i < thingsToBuy.Count; i += 2)
            {
                // Items the player cannot afford get the disabled color but remain selectable;
                // PlayerBuysItem checks the gold again.
                var itemState = new MenuStateGroup(StoreMenuNavigationHelper, itemPosition + new Vector2(40, 50 + (i / 2) * 50), GetItemMenuText(thingsToBuy[i]), thingsToBuy[i].Cost <= player.Gold ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                // Copied to a local declared inside the loop body so each lambda captures its own
                // item instead of depending on i.
                var item = thingsToBuy[i];
                itemState.AButtonAction = () => PlayerBuysItem(player, item);
                itemState.BButtonAction = Close;
                itemState.OnFocusAction = () => itemInfo = item.Info;
                stateGraph[i / 2 + 1, 0] = itemState;
                if (i + 1 < thingsToBuy.Count)
                {
                    var itemState2 = new MenuStateGroup(StoreMenuNavigationHelper, itemPosition + new Vector2(LargeMenuViewport.Width / 2 + 30, 50 + (i / 2) * 50), GetItemMenuText(thingsToBuy[i + 1]), thingsToBuy[i + 1].Cost <= player.Gold ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                    var item2 = thingsToBuy[i + 1];
                    itemState2.AButtonAction = () => PlayerBuysItem(player, item2);
                    itemState2.BButtonAction = Close;
                    itemState2.OnFocusAction = () => itemInfo = item2.Info;
                    stateGraph[i / 2 + 1, 1] = itemState2;
                }
            }
        }

        /// <summary>
        /// Same layout as the buy grid, but built over the bag's ItemCount entries; each lambda
        /// captures the entry's IItem, and the text shows sell price and quantity.
        /// </summary>
        private void BuiltSellMenuStateGraph(Player player, MenuStateGroup[,] stateGraph)
        {
            var itemPosition = new Vector2(LargeMenuViewport.X, LargeMenuViewport.Y - 25);
            for (int i = 0; i < player.ItemBag.Items.Count; i += 2)
            {
                var itemState = new MenuStateGroup(StoreMenuNavigationHelper, itemPosition + new Vector2(40, 50 + (i / 2) * 50), GetSellingItemMenuText(player.ItemBag.Items[i]), InterfaceUtility.EnabledTextColor(), InterfaceUtility.Vera32Font);
                var item = player.ItemBag.Items[i].Item;
                itemState.AButtonAction = () => PlayerSellsItem(player, item);
                itemState.BButtonAction = Close;
                itemState.OnFocusAction = () => itemInfo = item.Info;
                stateGraph[i / 2 + 1, 0] = itemState;
                if (i + 1 < player.ItemBag.Items.Count)
                {
                    var itemState2 = new MenuStateGroup(StoreMenuNavigationHelper, itemPosition + new Vector2(LargeMenuViewport.Width / 2 + 30, 50 + (i / 2) * 50), GetSellingItemMenuText(player.ItemBag.Items[i + 1]), InterfaceUtility.EnabledTextColor(), InterfaceUtility.Vera32Font);
                    var item2 = player.ItemBag.Items[i + 1].Item;
                    itemState2.AButtonAction = () => PlayerSellsItem(player, item2);
                    itemState2.BButtonAction = Close;
                    itemState2.OnFocusAction = () => itemInfo = item2.Info;
                    stateGraph[i / 2 + 1, 1] = itemState2;
                }
            }
        }
        
        /// <summary>
        /// Adds one to an existing bag entry matched by Name, or adds a new ItemCount, then deducts
        /// the cost and rebuilds so the gold text and affordability colors update. Focus returns to
        /// the group whose text matches this item's menu line, which is found because the rebuild
        /// runs in buy mode with the same item list.
        /// </summary>
        private void PlayerBuysItem(Player player, IItem item)
        {
            if (player.Gold >= item.Cost)
            {
                if (player.ItemBag.Items.Any(i => i.Item.Name == item.Name))
                {
                    player.ItemBag.Items.First(i => i.Item.Name == item.Name).Quantity += 1;
                }
                else
                {
                    player.ItemBag.Items.Add(
                        new ClassLibrary.Items.ItemCount(item));
                }
                player.Gold -= item.Cost;
                var stateGraph = BuildStoreMenuStateGraph(_thingsToBuy, player);
                StoreMenuNavigationHelper.SetStates(stateGraph, true);
                StoreMenuNavigationHelper.ActiveState = StoreMenuNavigationHelper.States.First(s => s.States.Any(state => state.Text == GetItemMenuText(item)));
            }
            else
            {
                // The bag and gold stay unchanged; only the info panel text changes.
                itemInfo = "You don't have enough gold for that.";
            }
        }

        /// <summary>
        /// Removes one of the item, drops the bag entry when it reaches zero and pays half the
        /// cost, so cost 10 gives 5. The item must be in the bag, and the sell grid only offers bag
        /// entries.
        /// </summary>
        private void PlayerSellsItem(Player player, IItem item)
        {
            bool removedFromArray = false;
            var itemCount = player.ItemBag.Items.First(i => i.Item.Name == item.Name);
            itemCount.Quantity -= 1;
            if (itemCount.Quantity == 0)
            {
                player.ItemBag.Items.Remove(itemCount);
                removedFromArray = true;
            }
            player.Gold += item.Cost / 2;
            // The index is taken before the rebuild so focus can return to the same slot.
            var currentIndex = StoreMenuNavigationHelper.States.IndexOf(StoreMenuNavigationHelper.ActiveState);
            var stateGraph = BuildStoreMenuStateGraph(_thingsToBuy, player);
            StoreMenuNavigationHelper.SetStates(stateGraph, true);
            // If the entry still exists, the grid shape is unchanged and the old index points at
            // the same item. After a removal the items shift, so focus goes to the first item
            // instead.
            if (!removedFromArray)
            {
                StoreMenuNavigationHelper.ActiveState = StoreMenuNavigationHelper.States[currentIndex];
            }
            else
            {
                SelectFirstItem();
            }
        }

        /// <summary>
        /// Cost is right-aligned to two characters: cost 5 and name Potion give "$ 5: Potion".
        /// </summary>
        private static string GetItemMenuText(IItem item)
        {
            return string.Format("${0,2}: {1}", item.Cost, item.Name);
        }

        /// <summary>
        /// Shows the sell price (half the cost) and the quantity held: cost 10 and quantity 3 give
        /// "$ 5: Name (3)".
        /// </summary>
        private static string GetSellingItemMenuText(ClassLibrary.Items.ItemCount itemCount)
        {
            return string.Format("${0,2}: {1} ({2})", itemCount.Item.Cost / 2, itemCount.Item.Name, itemCount.Quantity);
        }
        
        /// <summary>
        /// Only hides the store; the grid and focus stay in the helper until the next Initialize.
        /// </summary>
        private void Close()
        {
            ShowStore = false;
            _thingsToBuy = null;
        }

        /// <summary>
        /// Stretches the backdrop to Game1.Viewport; call it again if the viewport size changes.
        /// </summary>
        public void SetLayout() 
        { 
            backgroundViewport = new Rectangle(0, 0, Game1.Viewport.Width, Game1.Viewport.Height);
        }
        
        /// <summary>
        /// Forwards to the helper even while ShowStore is false.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            StoreMenuNavigationHelper.Update(gameTime);
        }

        /// <summary>
        /// Draw order matters: backdrop, then borders, then menu text, then the gold and info
        /// strings, so text lands on top of the panels.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (ShowStore)
            {
                spriteBatch.Draw(background, backgroundViewport, Color.White);
                BuyBorder.Draw(spriteBatch);
                SellBorder.Draw(spriteBatch);
                LargeMenu.Draw(spriteBatch);
                InfoBorder.Draw(spriteBatch);
                ExitBorder.Draw(spriteBatch);
                GoldBorder.Draw(spriteBatch);
                StoreMenuNavigationHelper.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, string.Format("Gold {0}", playersGold), GoldViewport, InterfaceUtility.EnabledTextColor());
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, itemInfo, InfoViewport, InterfaceUtility.EnabledTextColor());
            }
        }
    }
}
