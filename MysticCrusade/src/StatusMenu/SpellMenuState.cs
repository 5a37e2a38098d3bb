/*
 * Status menu screen for casting spells outside battle. It has two input modes, switched by
 * _isSelectingPlayer: a column of party members plus Back, and a two-column grid of the focused
 * member's spells plus Back, rebuilt whenever a member gains focus. Choosing a spell that is
 * usable outside battle and affordable opens a target popup, whose callback pays the MP, activates
 * the spell, posts its message to the manager's textbox and rebuilds the grid. While the popup
 * shows it takes all input and replaces the lists on screen. Bumpers switch to the item and
 * equipment screens, and Back activates the manager's MenuStatusMenuState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.StatusMenu
{
    public class SpellMenuState : IStatusMenuState
    {
        private string TitleInfo = "Spells";
        /// <summary>
        /// Info bar text: the focused spell's description, a refusal reason, or empty when a member
        /// or Back has focus.
        /// </summary>
        private string spellInfo = string.Empty;
        /// <summary>
        /// Both header positions are set whenever the grid is built; Draw uses them only once
        /// selectedPlayer is set, which happens in the same call that builds the grid.
        /// </summary>
        private Vector2 CostSpellTextPositionLeft;
        private Vector2 CostSpellTextPositionRight;

        private readonly StatusMenuStateManager _statusMenuStateManager;

        private TexturedBorder TitleBorder;
        private readonly Rectangle TitleBorderViewport;
        private readonly Vector2 TitleViewport;

        /// <summary>
        /// Member whose spells fill the grid and who pays MP; null until a member first gains
        /// focus, and until then Draw shows only the title.
        /// </summary>
        private Player selectedPlayer;
        private TexturedBorder PlayerSelectMenu;
        private TexturedBorder LargeMenu;
        private readonly Rectangle PlayerSelectMenuViewport;
        private readonly Rectangle LargeMenuViewport;

        private MenuNavigationHelper SpellMenuNavigationHelper;

        private TexturedBorder InfoBorder;
        private readonly Rectangle InfoBorderViewport;
        private readonly Vector2 InfoViewport;

        private TexturedBorder MPBorder;
        private readonly Rectangle MPBorderViewport;
        private readonly Vector2 MPViewport;

        private TexturedBorder ExitBorder;
        private readonly Rectangle ExitBorderViewport;

        private PlayerSelectPopup PlayerSelectToSelectTargetPopup;

        /// <summary>
        /// True sends input to the member list, false to the spell grid; Draw also shows the member
        /// cursor only while it is true.
        /// </summary>
        private bool _isSelectingPlayer;

        private IndividualProfile JeffIndividualProfile;
        private IndividualProfile LyraIndividualProfile;
        private IndividualProfile CasonIndividualProfile;

        private MenuNavigationHelper PlayerSelectToSelectSpellMenuNavigationHelper;

        private ISpell _selectedSpell;

        public SpellMenuState(StatusMenuStateManager statusMenuStateManager, IServiceProvider serviceProvider, GraphicsDevice graphicsDevice)
        {
            // Panels stack downward, each starting 3 pixels above the previous bottom edge so
            // borders overlap: title at Y 0 to 83, member list and spell panel from Y 80 and 480
            // tall, info bar from Y 557, Back and MP row from Y 637.
            TitleBorderViewport = new Rectangle(20, 0, 1240, 83);
            TitleViewport = new Vector2(TitleBorderViewport.X + 20, TitleBorderViewport.Y + 10);

            PlayerSelectMenuViewport = new Rectangle(TitleBorderViewport.X, TitleBorderViewport.Y + TitleBorderViewport.Height - 3, 350, 480);
            // The spell panel takes the title width left beside the member list: X 20 + 350 = 370,
            // width 1240 − 350 = 890.
            LargeMenuViewport = new Rectangle(PlayerSelectMenuViewport.X + PlayerSelectMenuViewport.Width, PlayerSelectMenuViewport.Y, TitleBorderViewport.Width - PlayerSelectMenuViewport.Width, 480);

            InfoBorderViewport = new Rectangle(TitleBorderViewport.X, LargeMenuViewport.Y + LargeMenuViewport.Height - 3, TitleBorderViewport.Width, 83);
            InfoViewport = new Vector2(InfoBorderViewport.X + 20, InfoBorderViewport.Y + 10);

            ExitBorderViewport = new Rectangle(TitleBorderViewport.X, InfoBorderViewport.Y + InfoBorderViewport.Height - 3, 300, 83);
            // Right-aligned with the spell panel: 370 + 890 − 478 = 782, so both end at X 1260.
            MPBorderViewport = new Rectangle(LargeMenuViewport.X + LargeMenuViewport.Width - 478, ExitBorderViewport.Y, 478, 83);
            MPViewport = new Vector2(MPBorderViewport.X + 20, MPBorderViewport.Y + 10);

            _statusMenuStateManager = statusMenuStateManager;
            TitleBorder = new TexturedBorder(serviceProvider);
            TitleBorder.SetPosition(TitleBorderViewport);

            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);
            PlayerSelectMenu = new TexturedBorder(serviceProvider);
            PlayerSelectMenu.SetPosition(PlayerSelectMenuViewport);

            InfoBorder = new TexturedBorder(serviceProvider);
            InfoBorder.SetPosition(InfoBorderViewport);

            MPBorder = new TexturedBorder(serviceProvider);
            MPBorder.SetPosition(MPBorderViewport);

            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);

            SpellMenuNavigationHelper = new MenuNavigationHelper();
            PlayerSelectToSelectSpellMenuNavigationHelper = new MenuNavigationHelper();
            PlayerSelectToSelectTargetPopup = new PlayerSelectPopup(serviceProvider, graphicsDevice, ProfileDetail.HPMPLevel, true);

            // Profiles exist for all three players whether in the party or not; Initialize
            // positions and Draw shows only those with InParty set.
            JeffIndividualProfile = new IndividualProfile(Game1.World.Player, serviceProvider, graphicsDevice, ProfileDetail.HPMPLevelSmall);
            LyraIndividualProfile = new IndividualProfile(Game1.World.Player2, serviceProvider, graphicsDevice, ProfileDetail.HPMPLevelSmall);
            CasonIndividualProfile = new IndividualProfile(Game1.World.Player3, serviceProvider, graphicsDevice, ProfileDetail.HPMPLevelSmall);
        }

        public void Initialize()
        {
            // Each entry to the screen starts in member mode with the popup hidden, whatever state
            // it was left in.
            PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup = false;
            _isSelectingPlayer = true;

            // One row per party member plus one for Back, in a single column; the row count must
            // match how many of the three players have InParty set, since each such player takes
            // the next row and Back the one after.
            MenuStateGroup[,] states = new MenuStateGroup[Game1.World.GetTotalPlayersInParty() + 1, 1];
            int playerCursor = 0;

            // Profiles are 175 tall and each next one starts 151 lower (175 − 24), overlapping by
            // 24 pixels; Player3 comes last, so its branch leaves the position alone.
            Rectangle playerStatusPosition = new Rectangle(PlayerSelectMenuViewport.X, PlayerSelectMenuViewport.Y + 10, PlayerSelectMenuViewport.Width - 20, 175);
            if (Game1.World.Player.InParty)
            {
                JeffIndividualProfile.SetPosition(playerStatusPosition);
                states[playerCursor, 0] = CreateMenuStateForPlayer(playerStatusPosition, Game1.World.Player);
                playerStatusPosition.Y += (playerStatusPosition.Height - 24);
                playerCursor++;
            }

            if (Game1.World.Player2.InParty)
            {
                LyraIndividualProfile.SetPosition(playerStatusPosition);
                states[playerCursor, 0] = CreateMenuStateForPlayer(playerStatusPosition, Game1.World.Player2);
                playerStatusPosition.Y += (playerStatusPosition.Height - 24);
                playerCursor++;
            }

            if (Game1.World.Player3.InParty)
            {
                CasonIndividualProfile.SetPosition(playerStatusPosition);
                states[playerCursor, 0] = CreateMenuStateForPlayer(playerStatusPosition, Game1.World.Player3);
                playerCursor++;
            }

            MenuStateGroup back = new MenuStateGroup(PlayerSelectToSelectSpellMenuNavigationHelper,
                new Vector2(ExitBorderViewport.X + 20, ExitBorderViewport.Y + 10), "Back", InterfaceUtility.EnabledTextColor());
            back.AButtonAction = () => { Back(); };
            back.OnFocusAction = () => { spellInfo = string.Empty; };
            back.BButtonAction = () => { Back(); };

            states[playerCursor, 0] = back;

            PlayerSelectToSelectSpellMenuNavigationHelper.SetStates(states, false);
        }

        /// <summary>
        /// Builds a member list entry 151 tall, the step between profiles. Focusing it rebuilds the
        /// grid for that member, so the grid always shows the focused member's spells; A or Right
        /// hands input to the grid at the helper's first state.
        /// </summary>
        private MenuStateGroup CreateMenuStateForPlayer(Rectangle playerPosition, Player player)
        {
            MenuStateGroup menu = new MenuStateGroup(PlayerSelectToSelectSpellMenuNavigationHelper,
                new Vector2(playerPosition.X, playerPosition.Y), playerPosition.Height - 24);
            var action = new Action(() =>
            {
                SpellMenuNavigationHelper.ActiveState = SpellMenuNavigationHelper.States.First();
                TitleInfo = string.Format("Spells - {0}", player.Name);
                _isSelectingPlayer = false;
            });

            menu.AButtonAction = action;
            menu.RightButtonAction = action;
            menu.OnFocusAction = () =>
            {
                GenerateSpellMenuForPlayer(player);
                // Overrides the title GenerateSpellMenuForPlayer just set, so browsing members
                // keeps the plain title and the member's name shows only once the grid is entered.
                TitleInfo = "Spells";
                spellInfo = string.Empty;
            };
            menu.BButtonAction = () => { Back(); };

            return menu;
        }

        private void GenerateSpellMenuForPlayer(Player player)
        {
            // Must be set before CreateSpellMenu, which reads it to size and fill the grid.
            selectedPlayer = player;
            TitleInfo = string.Format("{0}'s Spells", player.Name);
            CreateSpellMenu();
        }

        private void CreateSpellMenu()
        {
            MenuStateGroup[,] states = BuildSpellMenuStateGraph();
            SpellMenuNavigationHelper.SetStates(states, true);
            // A fresh grid has no active entry, so nothing in it is selected until a member entry
            // hands input over; after a cast ReconstructMenu reselects.
            SpellMenuNavigationHelper.ActiveState = null;
        }

        private MenuStateGroup[,] BuildSpellMenuStateGraph()
        {
            // The number of grid rows is the spell count rounded up to a pair: 5
            // spells give 3 rows. One more row is allocated below for Back.
            int rows = selectedPlayer.Spells.Count % 2 == 0 ? selectedPlayer.Spells.Count / 2 : (selectedPlayer.Spells.Count + 1) / 2;
            MenuStateGroup[,] states = new MenuStateGroup[rows + 1, 2];
            BuiltMenuStateGraph(selectedPlayer, states);

            MenuStateGroup back = new MenuStateGroup(SpellMenuNavigationHelper, new Vector2(ExitBorderViewport.X + 20, ExitBorderViewport.Y + 10), "Back", InterfaceUtility.EnabledTextColor());
            back.AButtonAction = () => { Back(); };
            back.OnFocusAction = () => { spellInfo = string.Empty; };
            back.BButtonAction = () => { Back(); };

            // states.Length counts both columns, so Length / 2 − 1 is the last row: 5 spells give
            // a 4×2 array, 8 / 2 − 1 = 3, and Back takes its left cell.
            states[states.Length / 2 - 1, 0] = back;

            return states;
        }

        /// <summary>
        /// Fills the grid two spells per row in the order from GetSpellsInOrderOfAvailability:
        /// spell i goes to row i / 2, left column for even i, right for odd. An entry gets the
        /// enabled colour only if usable outside battle and affordable with the player's current
        /// MP.
        /// </summary>
        private void BuiltMenuStateGraph(Player player, MenuStateGroup[,] stateGraph)
        {
            // menuStart lies 25 pixels above the panel; headers sit 40 below it and row r at 90 +
            // 50r, so row 2 is 190 below.
            Vector2 menuStart = new Vector2(LargeMenuViewport.X, LargeMenuViewport.Y - 25);
            CostSpellTextPositionLeft = menuStart + new Vector2(15f, 40f);
            CostSpellTextPositionRight = menuStart + new Vector2(LargeMenuViewport.Width / 2, 40f);

            List<ISpell> spells = GetSpellsInOrderOfAvailability(player);
            for (int i = 0; i < spells.Count; i += 2)
            {
                MenuStateGroup leftMenu = new MenuStateGroup(SpellMenuNavigationHelper, menuStart + new Vector2(69f, 90 + (i / 2) * 50),
                    GetSpellMenuText(spells[i]),
                    spells[i].CanUseOutsideOfBattle && player.MP >= spells[i].ManaCost ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                // Copied per iteration so each lambda keeps its own spell; capturing the loop
                // variable i would read its final value when the action runs.
                var spell = spells[i];
                leftMenu.AButtonAction = () => { PlayerUsesSpell(spell); };
                leftMenu.OnFocusAction = () => { spellInfo = spell.Info; };
                // B and Left both leave the grid for member mode with the plain title and an empty
                // info bar; the right column below assigns only B.
                leftMenu.BButtonAction = leftMenu.LeftButtonAction = () => { _isSelectingPlayer = true; TitleInfo = "Spells"; spellInfo = string.Empty; SpellMenuNavigationHelper.ActiveState = null; };

                stateGraph[i / 2, 0] = leftMenu;

                // With an odd spell count the last row's right cell stays null.
                if (i + 1 < spells.Count)
                {
                    MenuStateGroup rightMenu = new MenuStateGroup(SpellMenuNavigationHelper, menuStart + new Vector2(LargeMenuViewport.Width / 2 + 54, 90 + (i / 2) * 50),
                        GetSpellMenuText(spells[i + 1]),
                        spells[i + 1].CanUseOutsideOfBattle && player.MP >= spells[i + 1].ManaCost ? InterfaceUtility.EnabledTextColor() : InterfaceUtility.DisabledTextColor(), InterfaceUtility.Vera32Font);
                    var spell2 = spells[i + 1];
                    rightMenu.AButtonAction = () => { PlayerUsesSpell(spell2); };
                    rightMenu.OnFocusAction = () => { spellInfo = spell2.Info; };
                    rightMenu.BButtonAction = () => { _isSelectingPlayer = true; TitleInfo = "Spells"; spellInfo = string.Empty; SpellMenuNavigationHelper.ActiveState = null; };

                    stateGraph[i / 2, 1] = rightMenu;
                }
            }
        }

        /// <summary>
        /// OrderByDescending on a bool puts true first, so spells usable outside battle lead; the
        /// sort is stable, so each group keeps the player's own order.
        /// </summary>
        private List<ISpell> GetSpellsInOrderOfAvailability(Player player)
        {
            List<ISpell> spells = new List<ISpell>(player.Spells);
            return spells.OrderByDescending(x => x.CanUseOutsideOfBattle).ToList();
        }

        /// <summary>
        /// Both refusals write the reason to the info bar and leave the popup closed. Otherwise the
        /// popup opens, told whether the spell is an ITargetAllSpell and given UseSpell and
        /// ExitTargetPlayer as its callbacks.
        /// </summary>
        private void PlayerUsesSpell(ISpell spell)
        {
            if (!spell.CanUseOutsideOfBattle)
            {
                spellInfo = string.Format("Cannot use {0} outside of battle.", spell.Name);
                return;
            }

            if (selectedPlayer.MP < spell.ManaCost)
            {
                spellInfo = string.Format("{0} costs more MP than available.", spell.Name);
                return;
            }

            TitleInfo = "Spells - Who will this spell effect?";
            PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup = true;
            // Stored before the next line formats it and before the popup can call UseSpell, which
            // reads it.
            _selectedSpell = spell;
            PlayerSelectToSelectTargetPopup.CompareInfo = string.Format("{0} cost {1} MP to cast.", _selectedSpell.Name, _selectedSpell.ManaCost);
            PlayerSelectToSelectTargetPopup.Initialize(spell is ITargetAllSpell, UseSpell, ExitTargetPlayer);
        }

        private void ExitTargetPlayer()
        {
            PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup = false;
            TitleInfo = string.Format("{0}'s Spells", selectedPlayer.Name);
        }

        /// <summary>
        /// Conditions are checked again at the moment of casting; when they fail only a message is
        /// posted and no MP is spent. Either way the title returns to the caster's spell title.
        /// </summary>
        private void UseSpell(Player targetPlayer)
        {
            if (_selectedSpell.CanUseOutsideOfBattle && selectedPlayer.MP >= _selectedSpell.ManaCost)
            {
                ITargetAllSpell spellTargetAll = _selectedSpell as ITargetAllSpell;
                ITargetOneSpell spellTargetOne = _selectedSpell as ITargetOneSpell;

                // All-target is tried first, so a spell implementing both interfaces takes that
                // path; one implementing neither spends no MP but the grid is still rebuilt.
                if (spellTargetAll != null)
                {
                    selectedPlayer.MP -= _selectedSpell.ManaCost;
                    // targetPlayer is ignored here: the spell gets an empty first list and every
                    // party member, as ICombatant, in the second.
                    BattleEventInformation result = spellTargetAll.Activate(selectedPlayer, new List<ICombatant>(), Game1.World.GetPlayersInParty().ConvertAll<ICombatant>(p => p));
                    PlayerSelectToSelectTargetPopup.UpdateBars();

                    _statusMenuStateManager.TextboxMessages.Add(result.Message);
                }
                else if (spellTargetOne != null)
                {
                    selectedPlayer.MP -= _selectedSpell.ManaCost;
                    BattleEventInformation result = spellTargetOne.Activate(selectedPlayer, targetPlayer);
                    PlayerSelectToSelectTargetPopup.UpdateBars();

                    _statusMenuStateManager.TextboxMessages.Add(result.Message);
                }
                // The grid is rebuilt so that spells the caster can no longer afford turn grey.
                ReconstructMenu();
            }
            else
            {
                _statusMenuStateManager.TextboxMessages.Add("You cannot use this spell at this time.");
            }

            TitleInfo = string.Format("{0}'s Spells", selectedPlayer.Name);
        }

        /// <summary>
        /// Keeps the cursor on the same slot across the rebuild: the active entry's index is read
        /// before CreateSpellMenu clears ActiveState, then the entry at that index in the new grid
        /// is made active.
        /// </summary>
        private void ReconstructMenu()
        {
            int index = SpellMenuNavigationHelper.States.IndexOf(SpellMenuNavigationHelper.ActiveState);

            CreateSpellMenu();
            SpellMenuNavigationHelper.ActiveState = SpellMenuNavigationHelper.States[index];
        }

        /// <summary>
        /// {0,2} pads the cost to two characters, so cost 5 shows as " 5: Name" and one- and
        /// two-digit costs take the same character count.
        /// </summary>
        private static string GetSpellMenuText(ISpell spell)
        {
            return string.Format("{0,2}: {1}", spell.ManaCost, spell.Name);
        }

        /// <summary>
        /// While the popup shows it takes all input: back input closes it and restores the caster's
        /// title, anything else goes to the popup. Otherwise bumpers switch screens, then whichever
        /// navigation helper matches the current mode updates.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup)
            {
                if (Game1.Input.BackInput())
                {
                    PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup = false;
                    TitleInfo = string.Format("{0}'s Spells", selectedPlayer.Name);
                }
                else
                {
                    PlayerSelectToSelectTargetPopup.Update(gameTime);
                }
            }
            else
            {
                // Both bumpers are checked before the helper update, which still runs this frame;
                // if both register, GoToItem runs last and its screen stays active.
                if (Game1.Input.RightBumperInput())
                {
                    GoToEquipment();
                }

                if (Game1.Input.LeftBumperInput())
                {
                    GoToItem();
                }

                if (_isSelectingPlayer)
                {
                    PlayerSelectToSelectSpellMenuNavigationHelper.Update(gameTime);
                }
                else
                {
                    SpellMenuNavigationHelper.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Each switch initialises the target screen before making it active, so it opens rebuilt;
        /// GoToSpell does this to this screen too.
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

        /// <summary>
        /// While the popup shows it replaces the member list, grid and profiles, but the title,
        /// info and MP bars stay.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            TitleBorder.Draw(spriteBatch);
            spriteBatch.DrawString(InterfaceUtility.Vera40Font, TitleInfo, TitleViewport, InterfaceUtility.EnabledTextColor());

            if (selectedPlayer != null)
            {
                InfoBorder.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, spellInfo, InfoViewport, InterfaceUtility.EnabledTextColor());

                MPBorder.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera40Font, string.Format("MP {0}", selectedPlayer.MP), MPViewport, InterfaceUtility.EnabledTextColor());

                if (PlayerSelectToSelectTargetPopup.ShowPlayerSelectPopup)
                {
                    PlayerSelectToSelectTargetPopup.Draw(spriteBatch);
                }
                else
                {
                    PlayerSelectMenu.Draw(spriteBatch);
                    LargeMenu.Draw(spriteBatch);
                    ExitBorder.Draw(spriteBatch);

                    if (Game1.World.Player.InParty)
                    {
                        JeffIndividualProfile.Draw(spriteBatch);
                    }

                    if (Game1.World.Player2.InParty)
                    {
                        LyraIndividualProfile.Draw(spriteBatch);
                    }

                    if (Game1.World.Player3.InParty)
                    {
                        CasonIndividualProfile.Draw(spriteBatch);
                    }

                    // The member cursor shows only in member mode, but the grid below is drawn in
                    // both, so the focused member's spells stay visible while browsing.
                    if (_isSelectingPlayer)
                    {
                        PlayerSelectToSelectSpellMenuNavigationHelper.Draw(spriteBatch);
                    }

                    spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Cost: Spell", CostSpellTextPositionLeft, InterfaceUtility.HeaderEnabledTextColor());
                    spriteBatch.DrawString(InterfaceUtility.Vera32Font, "Cost: Spell", CostSpellTextPositionRight, InterfaceUtility.HeaderEnabledTextColor());

                    SpellMenuNavigationHelper.Draw(spriteBatch);
                }
            }
        }
    }
}
