/*
 * Runs the player's main battle menu, a 2×2 grid of Attack, Magic/Special, Items and Run, and
 * hands control to the other battle states. The battle object holds the shared state: the turn
 * queue, the current BattleState, the menu navigation helpers and the selection fields that the
 * menu lambdas fill in. Spell and Item first rebuild the grid in the magic-or-item navigation
 * helper from the current combatant's spells or bag, then switch state. Every button action calls
 * through _battle.BattleState, so a press is handled by whichever state is current when the button
 * is pressed.
 */
using System.Linq;
using ClassLibrary;
using ClassLibrary.Items;
using ClassLibrary.Interfaces;
using System;
using Microsoft.Xna.Framework;
using MysticCrusade.InteractiveControl;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.Battle
{
    public class PlayersTurnBattleState : IBattleState
    {
        private Battle _battle;
        public MenuNavigationHelper MainMenuNavigationHelper;

        public PlayersTurnBattleState(Battle battle)
        {
            _battle = battle;
            MainMenuNavigationHelper = new MenuNavigationHelper();

            // Centres the menu horizontally on the back buffer, 5 pixels from the top; each entry
            // below is offset from this point.
            Vector2 cursorPosition = new Vector2((Game1.BackBufferWidth - _battle.MenuViewport.Width) / 2, 5);

            MenuStateGroup attack = new MenuStateGroup(MainMenuNavigationHelper, cursorPosition + new Vector2(87, 10), "Attack", InterfaceUtility.EnabledTextColor());
            MenuStateGroup item = new MenuStateGroup(MainMenuNavigationHelper, cursorPosition + new Vector2(87, 66), "Items", InterfaceUtility.EnabledTextColor());
            MenuStateGroup spell = new MenuStateGroup(MainMenuNavigationHelper, cursorPosition + new Vector2(383, 10), "Magic/Special", InterfaceUtility.EnabledTextColor());
            MenuStateGroup run = new MenuStateGroup(MainMenuNavigationHelper, cursorPosition + new Vector2(383, 66), "Run", InterfaceUtility.EnabledTextColor());

            // Grid layout is [row, column], so Attack sits above Items on the left and
            // Magic/Special sits above Run on the right.
            MenuStateGroup[,] states = new MenuStateGroup[2,2]{{attack, spell},{item, run}};

            // The lambdas read _battle.BattleState at press time rather than calling this instance
            // directly, so the current state decides what the press does.
            attack.AButtonAction = () => _battle.BattleState.Attack();
            spell.AButtonAction = () => _battle.BattleState.Spell();
            run.AButtonAction = () => _battle.BattleState.Run();
            item.AButtonAction = () => _battle.BattleState.Item();

            MainMenuNavigationHelper.SetStates(states, false);
        }

        public void Initialize()
        {
            // Puts focus back on the first entry the helper yields, so each player turn starts
            // from the same place.
            MainMenuNavigationHelper.SetState(MainMenuNavigationHelper.States.FirstOrDefault());
        }

        public void Update()
        {
            // Menu input is read only while the head of the turn queue is a Player; otherwise the
            // menu stays drawn but inert.
            if (_battle.Turns.First().Combatant is Player)
                MainMenuNavigationHelper.Update(_battle.GameTime);
        }

        /// <summary>
        /// These no-op members leave the battle unchanged when called while this state is active.
        /// </summary>
        public void ChooseTurn()
        {
        }

        public void Attack()
        {
            _battle.BattleState = _battle.MonsterSelectionBattleState;
            // Starts target selection on the first monster entry instead of wherever the previous
            // selection left off.
            _battle.MonsterMenuNavigationHelper.ActiveState = _battle.MonsterMenuNavigationHelper.States.FirstOrDefault();
        }

        public void Back()
        {
        }

        public void Spell()
        {
            // The grid is rebuilt before the empty check, so with zero spells the helper still
            // receives a grid that holds only the Back entry.
            LoadSpells();
            Player player = _battle.Turns.First().Combatant as Player;
            if (player.Spells.Count == 0)
            {
                _battle.BattleMessages.Add(string.Format("{0} knows no spells.", player.Name));
                return;
            }

            _battle.BattleState = _battle.SpellSelectionBattleState;
        }
        private void LoadSpells()
        {
            Player player = _battle.Turns.First().Combatant as Player;
            // Rounds up to one row per pair of spells: 5 spells gives 3 rows. The extra row in the
            // array below holds the Back entry.
            var rows = player.Spells.Count % 2 == 0 ? player.Spells.Count / 2 : (player.Spells.Count + 1) / 2;
            MenuStateGroup[,] modifiedMenuStates = new MenuStateGroup[rows+1,2];

            for (int index = 0; index < player.Spells.Count; index+=2)
            {
                // Left column entry. Y moves down 50 pixels per row, so index 4 gives row 2 at
                // +175. "{0,2}" right-aligns the mana cost in two characters. The spell shows as
                // disabled when its cost exceeds the player's current MP.
                var modifiedMenuState1 = new MenuStateGroup(_battle.MagicOrItemMenuNavigationHelper, new Vector2(_battle.LargeMenuViewport.X + 79, _battle.LargeMenuViewport.Y + 75 + index / 2 * 50), string.Format("{0,2}: {1}", player.Spells[index].ManaCost, player.Spells[index].Name), player.Spells[index].ManaCost <= player.MP ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor());
                ICombatant caster = player;

                // Each cell's spell is copied into a per-iteration local, because lambdas that
                // captured the loop variable index would all see its final value.
                ISpell selectedSpell = player.Spells[index];
                modifiedMenuState1.AButtonAction = () =>
                {
                    _battle.Caster = caster;
                    _battle.SelectedSpell = selectedSpell;
                    _battle.BattleState.Select();
                };
                modifiedMenuState1.BButtonAction = () => _battle.BattleState.Back();
                modifiedMenuState1.OnFocusAction = () =>
                    {
                        _battle.InfoBarMessage = selectedSpell.Info;
                    };
                modifiedMenuStates[index / 2, 0] = modifiedMenuState1;

                // An odd spell count leaves the right cell of the last spell row empty (null).
                if (index + 1 < player.Spells.Count)
                {
                    var modifiedMenuState2 = new MenuStateGroup(_battle.MagicOrItemMenuNavigationHelper, new Vector2(_battle.LargeMenuViewport.X + _battle.LargeMenuViewport.Width / 2 + 124, _battle.LargeMenuViewport.Y + 75 + index / 2 * 50), string.Format("{0,2}: {1}", player.Spells[index + 1].ManaCost, player.Spells[index + 1].Name), player.Spells[index + 1].ManaCost <= player.MP ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor());
                    ICombatant caster2 = player;

                    ISpell selectedSpell2 = player.Spells[index + 1];
                    modifiedMenuState2.AButtonAction = () =>
                    {
                        _battle.Caster = caster2;
                        _battle.SelectedSpell = selectedSpell2;
                        _battle.BattleState.Select();
                    };
                    modifiedMenuState2.BButtonAction = () => _battle.BattleState.Back();
                    modifiedMenuState2.OnFocusAction = () =>
                    {
                        _battle.InfoBarMessage = selectedSpell2.Info;
                    };
                    modifiedMenuStates[index / 2, 1] = modifiedMenuState2;
                }
            }

            // The second dimension is 2, so Length / 2 - 1 equals the spell row count: 3 spells
            // gives a [3,2] array, and Back lands at [2,0] with [2,1] left null.
            modifiedMenuStates[modifiedMenuStates.Length / 2 - 1, 0] = CreateBackMenuState(_battle.MagicOrItemMenuNavigationHelper);
            _battle.MagicOrItemMenuNavigationHelper.SetStates(modifiedMenuStates, false);
        }

        private MenuStateGroup CreateBackMenuState(MenuNavigationHelper menuNavigationHelper)
        {
            // Back is placed by the exit border's viewport, not the grid spacing. A and B both
            // return to the previous menu.
            return new MenuStateGroup(menuNavigationHelper, new Vector2(20 + _battle.ExitBorderViewport.X, 10 + _battle.ExitBorderViewport.Y), "Back", InterfaceUtility.EnabledTextColor())
            {
                AButtonAction = () => _battle.BattleState.Back(),
                BButtonAction = () => _battle.BattleState.Back(),
                OnFocusAction = () =>
                {
                    _battle.InfoBarMessage = "Return to the previous menu";
                }
            };
        }

        public void Item()
        {
            LoadItems();
            Player player = _battle.Turns.First().Combatant as Player;
            if (player.ItemBag.Items.Count == 0)
            {
                // As with spells, the item grid has already been rebuilt (Back only) before this
                // message is added and the state stays on the main menu.
                _battle.BattleMessages.Add("Your party has no items.");
                return;
            }

            _battle.BattleState = _battle.ItemSelectionBattleState;
        }
        private void LoadItems()
        {
            Player player = _battle.Turns.First().Combatant as Player;

            // Removes used-up stacks from the bag itself before counting, so entries with zero or
            // negative quantity never get a cell and never count toward the empty check in Item.
            player.ItemBag.Items.RemoveAll(i => i.Quantity <= 0);
            var rows = player.ItemBag.Items.Count % 2 == 0 ? player.ItemBag.Items.Count / 2 : (player.ItemBag.Items.Count + 1) / 2;
            MenuStateGroup[,] modifiedMenuStates = new MenuStateGroup[rows + 1, 2];

            for (int index = 0; index < player.ItemBag.Items.Count; index += 2)
            {
                // Items use the same two-column, 50-pixel row layout as spells, but the x position
                // is taken from the info border viewport. Entries are always drawn enabled, and
                // the quantity fills the two-character slot.
                var modifiedMenuState1 = new MenuStateGroup(_battle.MagicOrItemMenuNavigationHelper, new Vector2(_battle.InfoBorderViewport.X + 120, _battle.LargeMenuViewport.Y + 75 + index / 2 * 50), string.Format("{0,2}: {1}", player.ItemBag.Items[index].Quantity, player.ItemBag.Items[index].Item.Name), InterfaceUtility.EnabledTextColor());

                // The ItemCount is captured so that Select can read it from _battle.SelectedItem.
                // The info bar shows the item's description when the cell gains focus.
                ItemCount selectedItem = player.ItemBag.Items[index];
                modifiedMenuState1.AButtonAction = () =>
                {
                    _battle.SelectedItem = selectedItem;
                    _battle.BattleState.Select();
                };
                modifiedMenuState1.BButtonAction = () => _battle.BattleState.Back();
                modifiedMenuState1.OnFocusAction = () =>
                {
                    _battle.InfoBarMessage = selectedItem.Item.Info;
                };
                modifiedMenuStates[index / 2, 0] = modifiedMenuState1;

                if (index + 1 < player.ItemBag.Items.Count)
                {
                    var modifiedMenuState2 = new MenuStateGroup(_battle.MagicOrItemMenuNavigationHelper, new Vector2(_battle.InfoBorderViewport.X + _battle.LargeMenuViewport.Width / 2 + 124, _battle.LargeMenuViewport.Y + 75 + index / 2 * 50), string.Format("{0,2}: {1}", player.ItemBag.Items[index + 1].Quantity, player.ItemBag.Items[index + 1].Item.Name), InterfaceUtility.EnabledTextColor());

                    ItemCount selectedItem2 = player.ItemBag.Items[index + 1];
                    modifiedMenuState2.AButtonAction = () =>
                    {
                        _battle.SelectedItem = selectedItem2;
                        _battle.BattleState.Select();
                    };
                    modifiedMenuState2.BButtonAction = () => _battle.BattleState.Back();
                    modifiedMenuState2.OnFocusAction = () =>
                    {
                        _battle.InfoBarMessage = selectedItem2.Item.Info;
                    };
                    modifiedMenuStates[index / 2, 1] = modifiedMenuState2;
                }
            }
            
            // Same row arithmetic as the spell grid: Back takes column 0 of the extra final row.
            modifiedMenuStates[modifiedMenuStates.Length / 2 - 1, 0] = CreateBackMenuState(_battle.MagicOrItemMenuNavigationHelper);
            _battle.MagicOrItemMenuNavigationHelper.SetStates(modifiedMenuStates, false);
        }

        public void Run()
        {
            // Ending the battle here needs no further state change; running always succeeds.
            _battle.BattleInProgress = false;
        }

        public void Select()
        {
        }

        public void Cast()
        {
        }

        public void Use()
        {
        }

        public void Draw()
        {
            // The name shown is whoever heads the turn queue, which may be a non-player combatant,
            // since Update filters input but drawing is not filtered.
            string attackerName = _battle.Turns.First().Combatant.Name;

            // The menu background is drawn first, then the name at offset (18, 7) inside the menu
            // viewport, then the entries on top.
            _battle.Menu.Draw(_battle.SpriteBatch);
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera14Font, attackerName, new Vector2(18 + _battle.MenuViewport.X, 7 + _battle.MenuViewport.Y), Color.Black);
            MainMenuNavigationHelper.Draw(_battle.SpriteBatch);
        }
    }
}
