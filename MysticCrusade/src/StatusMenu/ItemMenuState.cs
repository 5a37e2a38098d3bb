/*
 * Runs the item screen of the status menu. The constructor lays out five bordered panels.
 * Initialize takes a snapshot of the gold and builds a two-column navigation grid from the
 * player's item bag, and from then on Update and Draw drive either that grid or a player-select
 * popup. Choosing a usable item opens the popup, and the popup's callback UseItem consumes one
 * unit, applies the effect and queues a textbox message on the manager. UseItem only raises a
 * flag; the next Update hides the popup and rebuilds the grid so new counts and removed entries
 * show.
 */
using ClassLibrary;
using ClassLibrary.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using ClassLibrary.Interfaces;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.StatusMenu
{
    public class ItemMenuState : IStatusMenuState
    {
        /// <summary>
        /// Shared owner of the status menu states, used to switch the active state and to queue
        /// textbox messages.
        /// </summary>
        private StatusMenuStateManager _statusMenuStateManager;

        private TexturedBorder TitleBorder;
        private Rectangle TitleBorderViewport;
        private Vector2 TitleViewport;
        /// <summary>
        /// Title text; it becomes a prompt while the popup is open and is reset to this value by
        /// Initialize, cancel, back and UseItem.
        /// </summary>
        private string TitleInfo = "Items";

        private TexturedBorder LargeMenu;
        private Rectangle LargeMenuViewport;
        /// <summary>
        /// Header positions for the two columns, set each time the grid is built rather than in the
        /// constructor.
        /// </summary>
        private Vector2 CountItemTextPositionLeft;
        private Vector2 CountItemTextPositionRight;
        private MenuNavigationHelper ItemMenuNavigationHelper;

        private TexturedBorder InfoBorder;
        private Rectangle InfoBorderViewport;
        private Vector2 InfoViewport;
        /// <summary>
        /// Info panel text, written by the focus actions of grid entries and by the refusal message
        /// for items not usable outside battle.
        /// </summary>
        private string itemInfo = string.Empty;

        private TexturedBorder GoldBorder;
        private Rectangle GoldBorderViewport;
        private Vector2 GoldViewport;
        /// <summary>
        /// Gold as text, read only in Initialize, so it does not change while this screen stays
        /// open.
        /// </summary>
        private string playersGold;

        private TexturedBorder ExitBorder;
        private Rectangle ExitBorderViewport;

        private PlayerSelectPopup PlayerSelectPopup;
        /// <summary>
        /// Set by Initialize and UseItem; the next Update clears it, hides the popup and rebuilds
        /// the grid.
        /// </summary>
        private bool _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate;
        /// <summary>
        /// Tells the rebuild whether the focused entry may be gone; reset at the start of each
        /// UseItem and otherwise left as the last use set it.
        /// </summary>
        private bool _removedAnItem;
        /// <summary>
        /// Item chosen in the grid, held between opening the popup and the popup calling UseItem.
        /// </summary>
        private ItemCount _selectedItem;

        public ItemMenuState(StatusMenuStateManager statusMenuStateManager, IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
        {
            //Screen position staging
            this.TitleBorderViewport = new Rectangle(20, 0, 1240, 83);
            // Panels stack downward, each starting 3 pixels above the previous bottom edge so the
            // borders overlap: title at y 0, list at 80 (0 + 83 - 3), info at 557 (80 + 480 - 3),
            // and exit and gold side by side at 637.
            this.TitleViewport = new Vector2(TitleBorderViewport.X + 20, TitleBorderViewport.Y + 10);
            this.LargeMenuViewport = new Rectangle(TitleBorderViewport.X, TitleBorderViewport.Y + TitleBorderViewport.Height - 3, TitleBorderViewport.Width, 480);
            this.InfoBorderViewport = new Rectangle(TitleBorderViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height - 3, TitleBorderViewport.Width, 83);
            this.InfoViewport = new Vector2(InfoBorderViewport.X + 20, InfoBorderViewport.Y + 10);
            this.ExitBorderViewport = new Rectangle(TitleBorderViewport.X, InfoBorderViewport.Y + InfoBorderViewport.Height - 3, 300, 83);
            // Gold panel is right-aligned with the list: x = 20 + 1240 - 478 = 782.
            this.GoldBorderViewport = new Rectangle(LargeMenuViewport.X + LargeMenuViewport.Width - 478, ExitBorderViewport.Y, 478, 83);
            this.GoldViewport = new Vector2(GoldBorderViewport.X + 20, GoldBorderViewport.Y + 10);

            this._statusMenuStateManager = statusMenuStateManager;

            this.TitleBorder = new TexturedBorder(serviceProvider);
            this.TitleBorder.SetPosition(this.TitleBorderViewport);

            this.LargeMenu = new TexturedBorder(serviceProvider);
            this.LargeMenu.SetPosition(this.LargeMenuViewport);

            this.InfoBorder = new TexturedBorder(serviceProvider);
            this.InfoBorder.SetPosition(this.InfoBorderViewport);

            this.GoldBorder = new TexturedBorder(serviceProvider);
            this.GoldBorder.SetPosition(this.GoldBorderViewport);

            this.ExitBorder = new TexturedBorder(serviceProvider);
            this.ExitBorder.SetPosition(this.ExitBorderViewport);

            this.ItemMenuNavigationHelper = new MenuNavigationHelper();

            this.PlayerSelectPopup = new PlayerSelectPopup(serviceProvider, graphicsDevice, ProfileDetail.HPMPLevel, false);
        }

        public void Initialize()
        {
            // Forces a rebuild on the first Update as well, which also hides any popup left open
            // from an earlier visit.
            this._hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = true;
            this.playersGold = Game1.World.Player.Gold.ToString();
            this.CreateItemMenu();
            this.TitleInfo = "Items";
        }

        #region building the menu

        #region create item menu

        private void CreateItemMenu()
        {
            var ItemMenuStateGraph = this.BuildItemMenuStateGraph();
            this.ItemMenuNavigationHelper.SetStates(ItemMenuStateGraph, true);
        }

        private MenuStateGroup[,] BuildItemMenuStateGraph()
        {
            // Rows is the item count halved and rounded up: 5 items give 3 rows, 4 give 2.
            var rows = Game1.World.Player.ItemBag.Items.Count % 2 == 0 ? Game1.World.Player.ItemBag.Items.Count / 2 : (Game1.World.Player.ItemBag.Items.Count + 1) / 2;
            // One extra row below the items holds the Back entry; unfilled slots stay null, such
            // as the right cell of the Back row and the right cell of the last item row when the
            // count is odd.
            var stateGraph = new MenuStateGroup[rows + 1, 2];
            this.BuiltMenuStateGraph(Game1.World.Player, stateGraph);
            var ExitMenuState = new MenuStateGroup(this.ItemMenuNavigationHelper, new Vector2(20 + this.ExitBorderViewport.X, 10 + this.ExitBorderViewport.Y), "Back", InterfaceUtility.EnabledTextColor());
            ExitMenuState.AButtonAction = () =>
            {
                this.Back();
            };
            ExitMenuState.OnFocusAction = () => { this.itemInfo = string.Empty; };
            // With two columns, Length / 2 - 1 is the last row index: 5 items make a 4 by 2 grid,
            // Length 8, so Back lands at [3, 0]. An empty bag gives a 1 by 2 grid with Back at [0,
            // 0].
            stateGraph[stateGraph.Length / 2 - 1, 0] = ExitMenuState;
            return stateGraph;
        }

        private void BuiltMenuStateGraph(Player player, MenuStateGroup[,] stateGraph)
        {
            // Entries are placed relative to a point 25 pixels above the list panel's top, which
            // is (20, 55) with the constructor's layout.
            Vector2 menuStart = new Vector2(this.LargeMenuViewport.X, this.LargeMenuViewport.Y - 25);
            this.CountItemTextPositionLeft = menuStart + new Vector2(15, 40);
            this.CountItemTextPositionRight = menuStart + new Vector2(this.LargeMenuViewport.Width / 2, 40);
            List<ItemCount> itemsInOrderOfAvailability = this.GetItemsInOrderOfAvailability();
            // Walks the sorted items in pairs; pair i sits in row i / 2, 50 pixels per row, e.g. i
            // = 4 lands in row 2 at y 55 + 90 + 100 = 245.
            for (int i = 0; i < itemsInOrderOfAvailability.Count; i += 2)
            {
                // Items not usable outside battle still get an entry, drawn in the disabled
                // colour, so they can be focused to read their info.
                var itemLeft = new MenuStateGroup(this.ItemMenuNavigationHelper, menuStart + new Vector2(101, 90 + i / 2 * 50), GetItemMenuText(itemsInOrderOfAvailability[i]), itemsInOrderOfAvailability[i].Item.CanUseOutsideOfBattle ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                // Copying into a local each iteration gives every closure its own item; a for
                // loop's variable is shared, so closures capturing i would all see its final
                // value.
                ItemCount item = itemsInOrderOfAvailability[i];
                itemLeft.AButtonAction = () =>
                {
                    this.PlayerUsesItem(item);
                };
                itemLeft.OnFocusAction = () =>
                {
                    this.itemInfo = item.Item.Info;
                };
                stateGraph[i / 2, 0] = itemLeft;

                // Guards the right column when the item count is odd.
                if (i + 1 < itemsInOrderOfAvailability.Count)
                {
                    var itemRight = new MenuStateGroup(this.ItemMenuNavigationHelper, menuStart + new Vector2(this.LargeMenuViewport.Width / 2 + 86, 90 + i / 2 * 50), GetItemMenuText(itemsInOrderOfAvailability[i + 1]), itemsInOrderOfAvailability[i + 1].Item.CanUseOutsideOfBattle ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                    ItemCount item2 = itemsInOrderOfAvailability[i + 1];
                    itemRight.AButtonAction = () =>
                    {
                        this.PlayerUsesItem(item2);
                    };
                    itemRight.OnFocusAction = () =>
                    {
                        this.itemInfo = item2.Item.Info;
                    };
                    stateGraph[i / 2, 1] = itemRight;
                }
            }
        }

        private List<ItemCount> GetItemsInOrderOfAvailability()
        {
            List<ItemCount> itemCounts = new List<ItemCount>(Game1.World.Player.ItemBag.Items);
            // Descending on a bool puts usable items (true) first; OrderByDescending is stable, so
            // bag order is kept within each group and a rebuild puts items back in the same cells.
            return itemCounts.OrderByDescending(x => x.Item.CanUseOutsideOfBattle).ToList();
        }

        private void PlayerUsesItem(ItemCount itemCount)
        {
            // Unusable items stop here with a message in the info panel, and the popup never
            // opens.
            if (!itemCount.Item.CanUseOutsideOfBattle)
            {
                this.itemInfo = string.Format("Cannot use {0} outside of battle.",itemCount.Item.Name);
                return;
            }

            //show player select popup
            this.TitleInfo = "Items - Who will use this item?";
            this.PlayerSelectPopup.ShowPlayerSelectPopup = true;
            _selectedItem = itemCount;

            // The first argument tells the popup whether the item targets the whole party; UseItem
            // is the selection callback, and the lambda closes the popup and restores the title.
            this.PlayerSelectPopup.Initialize(itemCount.Item is ITargetAllItem, this.UseItem, () =>
            {
                this.PlayerSelectPopup.ShowPlayerSelectPopup = false;
                this.TitleInfo = "Items";
            }, null, null);
        }

        private void UseItem(Player player)
        {
            _removedAnItem = false;
            // A quantity of zero is reported as missing rather than consumed.
            if (this._selectedItem.Quantity > 0)
            {
                if (this._selectedItem.Item is ITargetAllItem)
                {
                    // The unit is consumed and the entry removed from the bag before the effect
                    // runs; _selectedItem still holds the item, so Activate works after the
                    // removal.
                    this._selectedItem.Quantity--;
                    if (this._selectedItem.Quantity == 0)
                    {
                        Game1.World.Player.ItemBag.Items.Remove(this._selectedItem);
                        this._removedAnItem = true;
                    }
                    // Target-all items get an empty first list and the whole party, cast to
                    // ICombatant, as the second.
                    var battleEventInformation = (this._selectedItem.Item as ITargetAllItem).Activate(new List<ICombatant> { }, Game1.World.GetPlayersInParty().ConvertAll(p => (ICombatant)p));
                    // Refreshes the popup's bars so the effect shows while it is still open.
                    this.PlayerSelectPopup.UpdateBars();
                    this._statusMenuStateManager.TextboxMessages.Add(battleEventInformation.Message);
                }
                else if (this._selectedItem.Item is ITargetOneItem)
                {
                    this._selectedItem.Quantity--;
                    if (this._selectedItem.Quantity == 0)
                    {
                        Game1.World.Player.ItemBag.Items.Remove(this._selectedItem);
                        this._removedAnItem = true;
                    }
                    // Only the player picked in the popup receives the effect.
                    var battleEventInformation = (this._selectedItem.Item as ITargetOneItem).Activate(player);
                    this.PlayerSelectPopup.UpdateBars();
                    this._statusMenuStateManager.TextboxMessages.Add(battleEventInformation.Message);
                }
            }
            else
            {
                this._statusMenuStateManager.TextboxMessages.Add("You do not have this item.");
            }

            // Runs for every outcome, including items that implement neither interface; those are
            // not consumed and add no message.
            _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = true;
            this.TitleInfo = "Items";
        }

        private void ReconstructMenu(bool removedAnItem)
        {
            // Remembers the focused entry's position in the old States list before the rebuild
            // replaces it.
            var index = this.ItemMenuNavigationHelper.States.IndexOf(this.ItemMenuNavigationHelper.ActiveState);
            this.CreateItemMenu();
            // When nothing was removed the grid keeps its shape and order, so the same index
            // points to the same item. After a removal the list is shorter and the index could be
            // out of range or name another item, so focus goes to the first entry.
            if (!removedAnItem)
            {
                this.ItemMenuNavigationHelper.ActiveState = this.ItemMenuNavigationHelper.States[index];
            }
            else
            {
                this.ItemMenuNavigationHelper.ActiveState = this.ItemMenuNavigationHelper.States.First();
            }
        }

        private static string GetItemMenuText(ItemCount itemCount)
        {
            return string.Format("{0,2}: {1}", itemCount.Quantity, itemCount.Item.Name);
        }

        #endregion

        #endregion

        #region update
        
        public void Update(GameTime gameTime)
        {
            // Handled before any input so the grid is rebuilt with current counts before
            // navigation reads it.
            if (this._hidePlayerSelectPopupAndReconstructMenuOnNextUpdate)
            {
                this.PlayerSelectPopup.ShowPlayerSelectPopup = false;
                this._hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = false;

                this.ReconstructMenu(this._removedAnItem);
            }

            // While the popup is open it receives the input; back closes it without using the
            // item.
            if (this.PlayerSelectPopup.ShowPlayerSelectPopup)
            {
                if (global::MysticCrusade.Game1.Input.BackInput())
                {
                    this.PlayerSelectPopup.ShowPlayerSelectPopup = false;
                    this.TitleInfo = "Items";
                }
                else
                {
                    this.PlayerSelectPopup.Update(gameTime);
                }
            }
            else
            {
                // Back returns to the main status menu, the right bumper moves to spells and the
                // left bumper to save.
                if (global::MysticCrusade.Game1.Input.BackInput())
                {
                    this.Back();
                }

                if (global::MysticCrusade.Game1.Input.RightBumperInput())
                {
                    this.GoToSpell();
                }

                if (global::MysticCrusade.Game1.Input.LeftBumperInput())
                {
                    this.GoToSave();
                }

                this.ItemMenuNavigationHelper.Update(gameTime);
            }
        }

        #endregion

        #region transition

        /// <summary>
        /// Each transition initializes the target state before making it active, so it is rebuilt
        /// from current data before it updates or draws. GoToItem re-enters this same screen
        /// through the manager.
        /// </summary>
        public void GoToItem()
        {
            _statusMenuStateManager.ItemMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.ItemMenuState;
        }
        
        public void GoToSpell()
        {
            _statusMenuStateManager.SpellMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.SpellMenuState;
        }
        
        public void GoToEquipment()
        {
            _statusMenuStateManager.EquipmentMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.EquipmentMenuState;
        }
        
        public void GoToSave()
        {
            _statusMenuStateManager.SaveMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.SaveMenuState;

        }
        
        public void Back()
        {
            _statusMenuStateManager.MenuStatusMenuState.Initialize();
            _statusMenuStateManager.ActiveStatusMenuState = _statusMenuStateManager.MenuStatusMenuState;
        }

        #endregion

        #region draw

        /// <summary>
        /// Title and info panels are always drawn; the popup replaces the list, gold and exit
        /// panels while it is shown.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            this.TitleBorder.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, this.TitleInfo, this.TitleViewport, InterfaceUtility.EnabledTextColor());

            this.InfoBorder.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, this.itemInfo, this.InfoViewport, InterfaceUtility.EnabledTextColor());

            if (this.PlayerSelectPopup.ShowPlayerSelectPopup)
            {
                this.PlayerSelectPopup.Draw(spriteBatch);
            }
            else
            {
                this.LargeMenu.Draw(spriteBatch);
                this.GoldBorder.Draw(spriteBatch);
                this.ExitBorder.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Count: Item", this.CountItemTextPositionLeft, InterfaceUtility.HeaderEnabledTextColor());
                spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Count: Item", this.CountItemTextPositionRight, InterfaceUtility.HeaderEnabledTextColor());
                this.ItemMenuNavigationHelper.Draw(spriteBatch);

                // Shows the gold text captured in Initialize.
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, string.Format("Gold {0}", this.playersGold), this.GoldViewport, InterfaceUtility.EnabledTextColor());
            }
        }

        #endregion
    }
}
