/*
 * Status-menu screen that lists the party's spare weapons and armor in two columns and lets a
 * player equip one. Spare counts come from the player's equipment bag minus what party members
 * already wear, sorted weapons first by attack, then armor by defense. Choosing an entry opens a
 * player-select popup whose callbacks compare stats on focus and equip on selection; equipping
 * only sets a flag, and the next Update hides the popup and rebuilds the grid, keeping the
 * cursor's position. While the popup shows it takes all input; otherwise back and the bumpers
 * switch screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Equipment;
using ClassLibrary.Interfaces;
using ClassLibrary.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.StatusMenu
{
    public class EquipmentMenuState : IStatusMenuState
    {
        /// <summary>
        /// Screen positions of the two column headers; set each time the grid is built rather than
        /// in the constructor.
        /// </summary>
        private Vector2 CountEquipmentTextPositionLeft;
        private Vector2 CountEquipmentTextPositionRight;
        private readonly StatusMenuStateManager _statusMenuStateManager;
        private readonly TexturedBorder TitleBorder;
        private readonly Rectangle TitleBorderViewport;
        private readonly Vector2 TitleViewport;
        private readonly TexturedBorder LargeMenu;
        private readonly Rectangle LargeMenuViewport;
        private readonly MenuNavigationHelper EquipmentMenuNavigationHelper;
        private readonly TexturedBorder InfoBorder;
        private readonly Rectangle InfoBorderViewport;
        private readonly Vector2 InfoViewport;
        private string TitleInfo = "Equipment";
        private string equipmentInfo = string.Empty;
        private readonly EquipmentPreviewControl EquipmentPreview;
        private Vector2 EquipmentPreviewPosition;
        /// <summary>
        /// True while an equipment entry has focus; the Back button's focus clears it so no preview
        /// shows.
        /// </summary>
        private bool DrawEquipmentPreview;
        private readonly TexturedBorder EquipmentStatBorder;
        private readonly Rectangle EquipmentStatBorderViewport;
        private readonly Vector2 EquipmentStatViewport;
        private string equipmentStat;
        private readonly TexturedBorder ExitBorder;
        private readonly Rectangle ExitBorderViewport;
        private readonly PlayerSelectPopup PlayerSelectPopup;
        /// <summary>
        /// Set when the popup must close and the grid be rebuilt; Update acts on it at the start of
        /// the next frame, and Initialize sets it too.
        /// </summary>
        private bool _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate;
        /// <summary>
        /// Entry chosen in the list; the popup's focus and equip callbacks read it after
        /// PlayerSelectsEquipment stores it.
        /// </summary>
        private ItemCount _selectedItem;

        public EquipmentMenuState(StatusMenuStateManager statusMenuStateManager, IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
        {
            // Panels stack top to bottom, each overlapping the one above by 3 pixels: title at Y
            // 0, large menu at Y 80 (height 480), info at Y 557, and the exit and stat boxes side
            // by side at Y 637.
            TitleBorderViewport = new Rectangle(20, 0, 1240, 83);
            TitleViewport = new Vector2(TitleBorderViewport.X + 20, TitleBorderViewport.Y + 10);
            LargeMenuViewport = new Rectangle(TitleBorderViewport.X, TitleBorderViewport.Y + TitleBorderViewport.Height - 3, TitleBorderViewport.Width, 480);
            InfoBorderViewport = new Rectangle(TitleBorderViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height - 3, TitleBorderViewport.Width, 83);
            InfoViewport = new Vector2(InfoBorderViewport.X + 20, InfoBorderViewport.Y + 10);
            EquipmentPreview = new EquipmentPreviewControl();
            ExitBorderViewport = new Rectangle(TitleBorderViewport.X, InfoBorderViewport.Y + InfoBorderViewport.Height - 3, 300, 83);
            // Right-aligned with the large menu: X = 20 + 1240 - 478 = 782, so both end at X 1260.
            EquipmentStatBorderViewport = new Rectangle(LargeMenuViewport.X + LargeMenuViewport.Width - 478, ExitBorderViewport.Y, 478, 83);
            EquipmentStatViewport = new Vector2(EquipmentStatBorderViewport.X + 20, EquipmentStatBorderViewport.Y + 10);
            _statusMenuStateManager = statusMenuStateManager;

            TitleBorder = new TexturedBorder(serviceProvider);
            TitleBorder.SetPosition(TitleBorderViewport);

            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);

            InfoBorder = new TexturedBorder(serviceProvider);
            InfoBorder.SetPosition(InfoBorderViewport);

            EquipmentStatBorder = new TexturedBorder(serviceProvider);
            EquipmentStatBorder.SetPosition(EquipmentStatBorderViewport);

            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);

            EquipmentMenuNavigationHelper = new MenuNavigationHelper();
            PlayerSelectPopup = new PlayerSelectPopup(serviceProvider, graphicsDevice, ProfileDetail.WeaponArmor, true);
        }

        public void Initialize()
        {
            // The menu is built below and again on the first Update, which also makes sure a popup
            // left open is hidden.
            _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = true;
            equipmentStat = string.Empty;
            // Centers the preview in the info panel: X = 20 + 620 - width / 2, Y = 557 + 20 = 577.
            EquipmentPreviewPosition = new Vector2(InfoBorderViewport.X + (InfoBorderViewport.Width / 2 - EquipmentPreview.GetWidth() / 2), InfoBorderViewport.Y + 20);
            EquipmentPreview.SetPlayerPositions(EquipmentPreviewPosition);

            CreateEquipmentMenu();
            TitleInfo = "Equipment";
        }

        private void CreateEquipmentMenu()
        {
            var equipmentMenuStates = BuildEquipmentMenuStateGraph();
            EquipmentMenuNavigationHelper.SetStates(equipmentMenuStates, true);
        }
        private MenuStateGroup[,] BuildEquipmentMenuStateGraph()
        {
            var avaliableEquipment = GetAvaliableEquipment();
            // Two entries per row, rounded up: 5 items give 3 rows, 4 give 2.
            var rows = (avaliableEquipment.Count % 2 == 0) ? avaliableEquipment.Count / 2 : (avaliableEquipment.Count + 1) / 2;
            // One extra row holds the Back button below the items.
            var stateGraph = new MenuStateGroup[rows + 1, 2];
            BuiltMenuStateGraph(Game1.World.Player, stateGraph, avaliableEquipment);

            var exitButton = new MenuStateGroup(EquipmentMenuNavigationHelper, new Vector2(20 + ExitBorderViewport.X, 10 + ExitBorderViewport.Y),
                "Back", InterfaceUtility.EnabledTextColor());
            exitButton.AButtonAction = () => { Back(); };
            exitButton.OnFocusAction = () =>
            {
                equipmentInfo = string.Empty;
                DrawEquipmentPreview = false;
            };
            // Length counts every cell, (rows + 1) * 2, so Length / 2 - 1 equals rows, the last
            // row's left cell; with 3 items that is [2,0], and with none the grid is 1x2 and Back
            // sits at [0,0].
            stateGraph[stateGraph.Length / 2 - 1, 0] = exitButton;

            return stateGraph;
        }
        private void BuiltMenuStateGraph(Player player, MenuStateGroup[,] stateGraph, List<ItemCount> avaliableEquipment)
        {
            // Grid origin sits 25 pixels above the large menu's top (Y 55); headers go 40 below
            // it, items from 90 down in 50-pixel rows.
            var inMenuStart = new Vector2(LargeMenuViewport.X, LargeMenuViewport.Y - 25);
            CountEquipmentTextPositionLeft = inMenuStart + new Vector2(15, 40);
            CountEquipmentTextPositionRight = inMenuStart + new Vector2(LargeMenuViewport.Width / 2, 40);

            // Each pass fills one row: entry i goes left and i + 1 right when it exists, so an odd
            // count leaves the last item row's right cell null.
            for (int i = 0; i < avaliableEquipment.Count; i += 2)
            {
                var leftEquipment = new MenuStateGroup(EquipmentMenuNavigationHelper, inMenuStart + new Vector2(101, 90 + ((i / 2) * 50)),
                                           GetItemMenuText(avaliableEquipment[i]), InterfaceUtility.EnabledTextColor(), InterfaceUtility.Vera32Font);
                // Copied into a loop-body local so each lambda keeps its own entry; reading
                // avaliableEquipment[i] inside the lambda would see i's final value after the
                // loop.
                var avaliableEquipmentLeft = avaliableEquipment[i];
                leftEquipment.AButtonAction = () => { PlayerSelectsEquipment(avaliableEquipmentLeft); };
                leftEquipment.OnFocusAction = () =>
                {
                    equipmentInfo = avaliableEquipmentLeft.Item.Info;
                    equipmentStat = GetEquipmentStatString(avaliableEquipmentLeft.Item);
                    EquipmentPreview.SetEquipment(avaliableEquipmentLeft.Item);
                    DrawEquipmentPreview = true;
                };
                stateGraph[i / 2, 0] = leftEquipment;

                if (i + 1 < avaliableEquipment.Count)
                {
                    var rightEquipment = new MenuStateGroup(EquipmentMenuNavigationHelper, inMenuStart + new Vector2(LargeMenuViewport.Width / 2 + 86, 90 + ((i / 2) * 50)),
                                               GetItemMenuText(avaliableEquipment[i + 1]), InterfaceUtility.EnabledTextColor(), InterfaceUtility.Vera32Font);
                    var avaliableEquipmentRight = avaliableEquipment[i + 1];
                    rightEquipment.AButtonAction = () => { PlayerSelectsEquipment(avaliableEquipmentRight); };
                    rightEquipment.OnFocusAction = () =>
                    {
                        equipmentInfo = avaliableEquipmentRight.Item.Info;
                        equipmentStat = GetEquipmentStatString(avaliableEquipmentRight.Item);
                        EquipmentPreview.SetEquipment(avaliableEquipmentRight.Item);
                        DrawEquipmentPreview = true;
                    };

                    stateGraph[i / 2, 1] = rightEquipment;
                }
            }
        }
        private List<ItemCount> GetAvaliableEquipment()
        {
            var avaliableEquipment = new List<ItemCount>();

            foreach (var equipment in Game1.World.Player.EquipmentBag.Items)
            {
                // Only copies not already worn are listed: 3 in the bag with 2 party members
                // wearing it lists 1, and 2 worn of 2 drops the entry.
                var extraAvaliable = GetTotalEquipmentAvaliable(equipment);
                if (extraAvaliable > 0)
                {
                    // The spare count is set on this new ItemCount, not on the bag's entry.
                    var itemCount = new ItemCount(equipment);
                    itemCount.Quantity = extraAvaliable;
                    avaliableEquipment.Add(itemCount);
                }
            }
            avaliableEquipment.Sort((ic1, ic2) => { return CompareItems(ic1, ic2); });

            return avaliableEquipment;
        }
        /// <summary>
        /// Orders weapons before armor, weapons by BaseDamage and armor by BaseDef, both highest
        /// first: damages 12 and 8 give 8 - 12 = -4, so the 12 sorts first; a weapon against armor
        /// gives -1 when the weapon is first and 1 otherwise.
        /// </summary>
        private int CompareItems(ItemCount ic1, ItemCount ic2)
        {
            var weapon1 = ic1.Item as IWeapon;
            var armor1 = ic1.Item as IArmor;
            var weapon2 = ic2.Item as IWeapon;
            var armor2 = ic2.Item as IArmor;

            if (weapon1 != null && weapon2 != null)
                return weapon2.BaseDamage - weapon1.BaseDamage;

            if (armor1 != null && armor2 != null)
                return armor2.BaseDef - armor1.BaseDef;

            if (weapon1 != null)
                return -1;

            return 1;
        }
        /// <summary>
        /// Text for the stat box: "ATK: n" for weapons, "DEF: n" for armor, empty for anything
        /// else.
        /// </summary>
        private string GetEquipmentStatString(IItem iItem)
        {
            var weapon = iItem as IWeapon;
            var armor = iItem as IArmor;

            if (weapon != null)
                return string.Format("ATK: {0}", weapon.BaseDamage);
            else if (armor != null)
                return string.Format("DEF: {0}", armor.BaseDef);

            return string.Empty;
        }
        private int GetTotalEquipmentAvaliable(ItemCount itemCount)
        {
            // Counts party members whose weapon or armor is this item, compared with ==, and
            // subtracts them from the bag's quantity.
            return itemCount.Quantity - Game1.World.GetPlayersInParty().Count(p => p.Weapon == itemCount.Item || p.Armor == itemCount.Item);
        }
        private void PlayerSelectsEquipment(ItemCount itemCount)
        {
            // Guard for an entry with no spare copies; the popup is not opened then.
            if (itemCount.Quantity <= 0)
            {
                equipmentInfo = string.Format("No available {0} to equip.", itemCount.Item.Name);
                return;
            }

            TitleInfo = "Equipment - Who will equip this item?";
            PlayerSelectPopup.ShowPlayerSelectPopup = true;
            _selectedItem = itemCount;
            // Hands the popup four callbacks: EquipItem on choosing a member,
            // PlayerSelectExitAction on leaving, and the two focus handlers that fill or clear the
            // stat comparison.
            PlayerSelectPopup.Initialize(false, EquipItem, PlayerSelectExitAction, PlayerOnFocusAction, PlayerSelectExitOnFocusAction);
        }
        private void PlayerSelectExitAction()
        {
            PlayerSelectPopup.ShowPlayerSelectPopup = false;
            TitleInfo = "Equipment";
        }
        /// <summary>
        /// Shows how the selected item compares with what the focused member wears: armor def 10
        /// against current 7 gives "Raise defense 3", 5 against 7 gives -2 and "Lower defense 2";
        /// equal values read as a raise of 0.
        /// </summary>
        private void PlayerOnFocusAction(Player player)
        {
            var armor = _selectedItem.Item as IArmor;
            var weapon = _selectedItem.Item as IWeapon;

            if (armor != null)
            {
                var difference = armor.BaseDef - player.Armor.BaseDef;

                PlayerSelectPopup.CompareInfo = difference >= 0 ? string.Format("Raise defense {0}", difference)
                                                                : string.Format("Lower defense {0}", -difference);
            }

            if (weapon != null)
            {
                var difference = weapon.BaseDamage - player.Weapon.BaseDamage;

                PlayerSelectPopup.CompareInfo = difference >= 0 ? string.Format("Raise attack {0}", difference)
                                                                : string.Format("Lower attack {0}", -difference);
            }
        }
        private void PlayerSelectExitOnFocusAction()
        {
            PlayerSelectPopup.CompareInfo = string.Empty;
        }
        private void EquipItem(Player player)
        {
            // Quantity is the spare count from when the grid was last built.
            if (_selectedItem.Quantity > 0)
            {
                var armor = _selectedItem.Item as IArmor;
                var weapon = _selectedItem.Item as IWeapon;

                if (armor != null)
                {
                    // Replacing gear frees the old piece, which appears as spare when the grid is
                    // rebuilt, while the new piece's spare count drops by one.
                    player.Armor = armor;
                    PlayerSelectPopup.UpdateBars();
                    _statusMenuStateManager.TextboxMessages.Add(string.Format("{0} equipped {1}", player.Name, armor.Name));
                }
                else if (weapon != null)
                {
                    player.Weapon = weapon;
                    PlayerSelectPopup.UpdateBars();
                    _statusMenuStateManager.TextboxMessages.Add(string.Format("{0} equipped {1}", player.Name, weapon.Name));
                }
            }
            else
            {
                _statusMenuStateManager.TextboxMessages.Add("You do not have this equipment.");
            }

            //Cant reconstruct the menu from inside an input event.
            _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = true;
            TitleInfo = "Equipment";
        }
        private void ReconstructMenu()
        {
            // Focus is remembered by index into States, since the rebuilt entries are new objects;
            // -1 means nothing had focus and the first state is used.
            var currentIndex = EquipmentMenuNavigationHelper.States.IndexOf(EquipmentMenuNavigationHelper.ActiveState);

            CreateEquipmentMenu();

            EquipmentMenuNavigationHelper.ActiveState = currentIndex != -1 ? EquipmentMenuNavigationHelper.States[currentIndex]
                                                                           : EquipmentMenuNavigationHelper.States.First();
        }
        private static string GetItemMenuText(ItemCount itemCount)
        {
            // The count is right-aligned in two characters, so 3 prints as " 3" and 12 as "12",
            // keeping names aligned.
            return string.Format("{0,2}: {1}", itemCount.Quantity, itemCount.Item.Name);
        }
        public void Update(GameTime gameTime)
        {
            // Deferred work from EquipItem or Initialize runs first, before any input is read this
            // frame.
            if (_hidePlayerSelectPopupAndReconstructMenuOnNextUpdate)
            {
                // Chained assignment clears both the popup's visibility and the flag.
                PlayerSelectPopup.ShowPlayerSelectPopup = _hidePlayerSelectPopupAndReconstructMenuOnNextUpdate = false;
                ReconstructMenu();
            }

            // While the popup is open it takes all input; back closes it here and restores the
            // title, and the list gets no update.
            if (PlayerSelectPopup.ShowPlayerSelectPopup)
            {
                if (Game1.Input.BackInput())
                {
                    PlayerSelectPopup.ShowPlayerSelectPopup = false;
                    TitleInfo = "Equipment";

                    return;
                }

                PlayerSelectPopup.Update(gameTime);
                return;
            }

            // On the list, back returns to the main status menu and the bumpers jump to the save
            // and spell screens.
            if (Game1.Input.BackInput())
            {
                Back();
            }

            if (Game1.Input.RightBumperInput())
            {
                GoToSave();
            }

            if (Game1.Input.LeftBumperInput())
            {
                GoToSpell();
            }

            EquipmentMenuNavigationHelper.Update(gameTime);
        }


        /// <summary>
        /// Each GoTo method initializes the target screen before making it active, so it opens
        /// freshly built.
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

        public void Draw(SpriteBatch spriteBatch)
        {
            TitleBorder.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, TitleInfo, TitleViewport, InterfaceUtility.EnabledTextColor());

            InfoBorder.Draw(spriteBatch);
            // With the popup open, the info panel shows equipmentInfo and the popup is drawn over
            // it; the list, stat box and preview are hidden.
            if (PlayerSelectPopup.ShowPlayerSelectPopup)
            {
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, equipmentInfo, InfoViewport, InterfaceUtility.EnabledTextColor());
                PlayerSelectPopup.Draw(spriteBatch);
            }
            else
            {
                LargeMenu.Draw(spriteBatch);

                ExitBorder.Draw(spriteBatch);

                EquipmentStatBorder.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Count: Equipment", CountEquipmentTextPositionLeft, InterfaceUtility.HeaderEnabledTextColor());
                spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Count: Equipment", CountEquipmentTextPositionRight, InterfaceUtility.HeaderEnabledTextColor());
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, equipmentStat, EquipmentStatViewport, InterfaceUtility.EnabledTextColor());

                EquipmentMenuNavigationHelper.Draw(spriteBatch);
                // The preview sits in the info panel and appears only while an equipment entry has
                // focus.
                if (DrawEquipmentPreview)
                    EquipmentPreview.Draw(spriteBatch);
            }
        }
    }
}
