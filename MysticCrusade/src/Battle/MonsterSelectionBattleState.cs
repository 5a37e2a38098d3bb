/*
 * Runs the battle step in which a player picks the monster to attack. Update drives the monster
 * menu only while the first entry in the battle's turn list belongs to a Player, and Draw renders
 * that menu. Back returns to the players' turn state. Select resolves the attack: it takes the
 * attacker from the first turn entry and the victim from the battle's Target. It then adds the
 * weapon's use time to that turn and hands control either to the monsters' turn state for a
 * counter attack or to the state the next turn calls for.
 */
using System;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;

namespace MysticCrusade.Battle {
    public class MonsterSelectionBattleState : IBattleState {
        private Battle _battle;

        public MonsterSelectionBattleState(Battle battle) {
            _battle = battle;
        }

        public void Update() {
            if (_battle.Turns.First().Combatant is Player) {
                _battle.MonsterMenuNavigationHelper.Update(_battle.GameTime);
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
            // Leaving the selection also clears the menu's active entry, so reopening the menu
            // starts with no monster already highlighted.
            _battle.MonsterMenuNavigationHelper.ActiveState = null;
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
            var attackingPlayer = _battle.Turns.First().Combatant;
            var monsterToAttack = _battle.Target;

            PlayerAttackMonster(attackingPlayer, monsterToAttack);

            // The weapon's time cost is charged before the branch below, so it applies whether or
            // not a counter attack follows.
            _battle.Turns.First().AddTimeUntilNextStep(attackingPlayer.Weapon.TimeToUse);
            // A counter happens only when the target survived the hit and its counter attack
            // modifier is active. The monsters' turn state is primed with the roles swapped: the
            // monster that was hit attacks the player who hit it.
            if (_battle.Target.HP > 0 && _battle.Target.BattleModifiers.CounterAttack.Active) {
                _battle.MonstersTurnBattleState.CounterAttack = true;
                _battle.MonstersTurnBattleState.AttackingMonster = _battle.Target as Monster;
                _battle.MonstersTurnBattleState.PlayerToAttack = attackingPlayer as Player;
                _battle.BattleState = _battle.MonstersTurnBattleState;
            } else {
                // With no counter, time advances to the next turn, and the factory picks the state
                // that fits whoever owns that turn.
                var turn = _battle.WaitUntilNextTurn();
                _battle.BattleState = _battle.SimpleBattleStateFactory(turn);
            }
        }

        /// <summary>
        /// A null target does nothing at all, not even the menu refresh. Weapon.Attack returns -1
        /// for a miss and otherwise the damage dealt. For example, a result of 12 adds the message
        /// "&lt;attacker&gt; did 12 damage to &lt;monster&gt;." and floats a red "12" over the
        /// monster.
        /// </summary>
        private void PlayerAttackMonster(ICombatant attackingPlayer, ICombatant monsterToAttack) {
            if (monsterToAttack != null) {
                var attackResult = attackingPlayer.Weapon.Attack(attackingPlayer, monsterToAttack);
                var didAttack = attackResult != -1;

                if (didAttack) {
                    _battle.BattleMessages.Add(String.Format("{0} did {1} damage to {2}.", attackingPlayer.Name, attackResult, monsterToAttack.Name));
                    _battle.FlairManager.AddMovingText(attackResult.ToString(), monsterToAttack, Microsoft.Xna.Framework.Color.Red, 0);
                    var attackedMonster = monsterToAttack as Monster;
                    // HP is read after the hit: a monster still above 0 shakes, and one at 0 or
                    // below fades out.
                    if (attackedMonster.HP > 0) {
                        attackedMonster.SetMonsterAnimationMode(MonsterAnimationMode.Shake);
                    } else {
                        attackedMonster.SetMonsterAnimationMode(MonsterAnimationMode.FadeOut);
                    }
                } else {
                    _battle.BattleMessages.Add(String.Format("{0} missed {1}.", attackingPlayer.Name, monsterToAttack.Name));
                    _battle.FlairManager.AddMovingText("Miss", monsterToAttack, Microsoft.Xna.Framework.Color.Gray, 0);
                }
                // The monster list is refreshed after every attack, whether it hit or missed.
                _battle.UpdateMonstersForMonsterSelection();
            }
        }

        public void Cast() {
            throw new NotImplementedException();
        }

        public void Use() {
            throw new NotImplementedException();
        }

        public void Draw() {
            _battle.MonsterMenuNavigationHelper.Draw(_battle.SpriteBatch);
        }
    }
}
