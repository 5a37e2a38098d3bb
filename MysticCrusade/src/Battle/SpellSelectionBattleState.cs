/*
 * Runs the battle step in which a spell is picked from the magic menu. Select first checks that
 * the caster's MP covers the spell's mana cost. It then routes by the spell's targeting interface:
 * target-all spells get one combined target group and move to the spell-all selection state.
 * Single-target spells aimed at the current team go to player selection, and other single-target
 * spells go to monster selection. Back returns to the players' turn state. Draw layers the large
 * menu, the cost headers, the info bar and the spell menu.
 */
using System;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using MysticCrusade.InteractiveControl;

namespace MysticCrusade.Battle {
    public class SpellSelectionBattleState : IBattleState {
        private Battle _battle;
        /// <summary>
        /// The same cost header is drawn at two positions, one over each side of the large menu.
        /// </summary>
        private readonly Vector2 CostSpellTextPositionLeft = new Vector2(66, 22);
        private readonly Vector2 CostSpellTextPositionRight = new Vector2(696, 22);

        public SpellSelectionBattleState(Battle battle) {
            _battle = battle;
        }

        public void Update() {
            if (_battle.Turns.First().Combatant is Player) {
                _battle.MagicOrItemMenuNavigationHelper.Update(_battle.GameTime);
            }
        }

        public void ChooseTurn() {
            throw new NotImplementedException();
        }

        public void Attack() {
            throw new NotImplementedException();
        }

        public void Back() {
            _battle.BattleState = _battle.PlayersTurnBattleState;
        }

        public void Spell() {
            throw new NotImplementedException();
        }

        public void Item() {
            throw new NotImplementedException();
        }

        public void Run() {
            throw new NotImplementedException();
        }

        public void Select() {
            // This only checks the MP and deducts nothing. When MP is short, the only result is a
            // message, and the battle stays in this state.
            if (_battle.Caster.MP >= _battle.SelectedSpell.ManaCost) {
                // The target-all interface is tested first, so a spell that implements both
                // interfaces is treated as target-all. A spell that implements neither falls
                // through every branch and changes nothing.
                var spellTargetAll = _battle.SelectedSpell as ITargetAllSpell;
                var spellTargetOne = _battle.SelectedSpell as ITargetOneSpell;
                if (spellTargetAll != null) {
                    // The grid is 1x1, so every target lands in one MenuStateGroup and the A
                    // button acts on the group as a whole.
                    var newState = new MenuStateGroup[1, 1];
                    var newStates = new System.Collections.Generic.List<MenuState>();
                    if (spellTargetAll.TargetsTeam == Team.OpposingTeam ||
                        spellTargetAll.TargetsTeam == Team.AllTeams) {//Target all of the Monsters.
                        // The monster row is centred on x = 640 with 400 pixels per slot. For
                        // example, with 3 monsters 3*400/2 = 600, so the slots sit at x = 40, 440
                        // and 840. The slot index counts dead monsters too, so the survivors keep
                        // their usual positions.
                        var positionX = (640 - _battle.Monsters.Count*400/2);//center
                        for (var i = 0; i < _battle.Monsters.Count; i++) {
                            if (_battle.Monsters[i].HP > 0) {
                                newStates.Add(
                                    new MenuState(
                                        new Vector2(positionX + i*400, 190),
                                        _battle.Monsters[i], _battle.Monsters[i].TextureViewport
                                    )
                                );
                            }
                        }
                    }
                    // With Team.AllTeams, both monsters and players are added to the same single
                    // target group.
                    if (spellTargetAll.TargetsTeam == Team.CurrentTeam ||
                        spellTargetAll.TargetsTeam == Team.AllTeams) {//Target all of the players.
                        // Each living player gets a target at the top-left corner of their status
                        // display, and dead players are skipped.
                        for (var i = 0;
                            i < _battle.StatusDisplayContainer.statusDisplays.Count();
                            i++) {
                            var statusDisplay = _battle.StatusDisplayContainer.statusDisplays[i];
                            if (statusDisplay.Player.HP > 0) {
                                newStates.Add(
                                    new MenuState(
                                        new Vector2(statusDisplay.TopLeftPosition.X, statusDisplay.TopLeftPosition.Y),
                                        158
                                    )
                                );
                            }
                        }
                    }

                    // Both button lambdas read _battle.BattleState when the button is pressed, not
                    // now. By then the state has been switched to the spell-all selection state
                    // below, so Cast and Back go to that state.
                    newState[0, 0] = new MenuStateGroup(_battle.TargetAllMenuNavigationHelper, newStates);
                    newState[0, 0].AButtonAction = () => {
                        _battle.BattleState.Cast();
                        _battle.TargetAllMenuNavigationHelper.ActiveState = null;
                    };
                    newState[0, 0].BButtonAction = () => { _battle.BattleState.Back(); };
                    _battle.TargetAllMenuNavigationHelper.SetStates(newState, false);
                    _battle.BattleState = _battle.SpellAllSelectionBattleState;
                } else if ((spellTargetOne != null && spellTargetOne.TargetsTeam == Team.CurrentTeam)) {
                    // The status displays are prepared for picking one player before the state
                    // switches.
                    _battle.StatusDisplayContainer.UpdatePlayersForPlayerSpellSelection(_battle);
                    _battle.BattleState = _battle.SpellPlayerSelectionBattleState;
                } else if (spellTargetOne != null) {
                    _battle.UpdateMonstersForSpellMonsterSelection();
                    // The first monster entry is preselected. FirstOrDefault leaves it null when
                    // the monster menu has no states.
                    _battle.MonsterMenuNavigationHelper.ActiveState = _battle.MonsterMenuNavigationHelper.States.FirstOrDefault();
                    _battle.BattleState = _battle.SpellMonsterSelectionBattleState;
                }
            } else {
                _battle.BattleMessages.Add("You do not have enough energy to do this spell.");
            }
        }

        public void Cast() {
            throw new NotImplementedException();
        }

        public void Use() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The info bar message is drawn again after InfoBorder so that the text is painted over
        /// the border.
        /// </summary>
        public void Draw() {
            _battle.LargeMenu.Draw(_battle.SpriteBatch);
            _battle.ExitBorder.Draw(_battle.SpriteBatch);
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, "Cost: Spell", CostSpellTextPositionLeft, InterfaceUtility.HeaderEnabledTextColor());
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, "Cost: Spell", CostSpellTextPositionRight, InterfaceUtility.HeaderEnabledTextColor());
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, _battle.InfoBarMessage, _battle.InfoViewport, InterfaceUtility.EnabledTextColor());
            _battle.MagicOrItemMenuNavigationHelper.Draw(_battle.SpriteBatch);
            _battle.InfoBorder.Draw(_battle.SpriteBatch);
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera40Font, _battle.InfoBarMessage, _battle.InfoViewport, InterfaceUtility.EnabledTextColor());
        }
    }
}
