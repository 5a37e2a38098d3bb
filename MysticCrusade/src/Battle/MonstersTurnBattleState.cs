/*
 * Battle state that runs a monster's turn. Each Update filters the monster's moves down to those
 * it can afford and draws one by weighted chance. It then dispatches the action through the
 * battle's current state to Attack, Spell or Item. Each of those applies its effect, logs messages
 * and floating text, delays the acting turn by the action's time, and switches to the state for
 * the next turn. A pending counter-attack, set from outside through public fields, replaces the
 * normal move for one Update. Menu-style actions throw NotImplementedException.
 */
using System;
using ClassLibrary;
using Microsoft.Xna.Framework;
using System.Linq;
using System.Collections.Generic;
using ClassLibrary.Interfaces;
using ClassLibrary.Items;


namespace MysticCrusade.Battle
{
    public class MonstersTurnBattleState : IBattleState
    {

        /// <summary>
        /// Set by Update and read by Spell and Item, so those two must run only after Update has
        /// chosen a move in the same turn.
        /// </summary>
        private MonsterMove ChosenMonsterMove;
        private Battle _battle;
        /// <summary>
        /// CounterAttack, AttackingMonster and PlayerToAttack are set from outside. While
        /// CounterAttack is true, the next Update performs that single attack instead of a normal
        /// move and then clears all three.
        /// </summary>
        public bool CounterAttack;
        public Monster AttackingMonster;
        public Player PlayerToAttack;

        public MonstersTurnBattleState(Battle battle)
        {
            this._battle = battle;
        }

        public void Update()
        {
            if (this.CounterAttack)
            {
                
                this._battle.BattleMessages.Add(string.Format("{0} counter attacks {1}!", AttackingMonster.Name, PlayerToAttack.Name));
                // The attack runs through the battle's MonstersTurnBattleState instance, not this.
                // No AddTimeUntilNextStep is called before the next turn is picked.
                this._battle.MonstersTurnBattleState.MonsterAttacksPlayer(this.AttackingMonster, this.PlayerToAttack);

                

                Turn currentTurn = this._battle.WaitUntilNextTurn();
                this._battle.BattleState = this._battle.SimpleBattleStateFactory(currentTurn);
                // The flag and references are cleared after the state switch, so this instance
                // holds no pending counter-attack for its next use.
                CounterAttack = false;
                AttackingMonster = null;
                PlayerToAttack = null;
                return;
            }

            var monster = this._battle.Turns.First().Combatant as Monster;

            // A move qualifies if it is an attack, a spell whose ManaCost is no more than the
            // monster's current MP, or an item whose quantity is above zero. Any other type is
            // excluded.
            var validMonsterMoves = monster.MonsterMoves.Where(mm =>
                                                                 {
                                                                     if (mm.Type == MonsterMoveType.Attack) return true;
                                                                     if (mm.Type == MonsterMoveType.Spell && mm.Spell.ManaCost <= monster.MP) return true;
                                                                     if (mm.Type == MonsterMoveType.Item && mm.ItemCount.Quantity > 0) return true;

                                                                     return false;
                                                                 }).ToList();

            ChosenMonsterMove = ChooseMonsterMove(validMonsterMoves);

            // The chosen action is dispatched through the battle's current BattleState rather than
            // called on this instance directly.
            switch (ChosenMonsterMove.Type)
            {
                case MonsterMoveType.Item:
                    this._battle.BattleState.Item();
                    break;
                case MonsterMoveType.Spell:
                    this._battle.BattleState.Spell();
                    break;
                default:
                    this._battle.BattleState.Attack();
                    break;
            }
        }

        /// <summary>
        /// Weighted pick: each move owns a band of width Chance within [0, total). With chances 50,
        /// 30 and 20 the total is 100. A roll of 65 fails 65 &lt; 50, so subtotal becomes 50, then
        /// passes 65 &lt; 80, choosing the second move. An empty list gives a total of 0, no loop
        /// pass and a null result.
        /// </summary>
        private MonsterMove ChooseMonsterMove(List<MonsterMove> validMonsterMoves)
        {
            MonsterMove chosenMove = null;

            var chanceTotal = validMonsterMoves.Sum(mm => mm.Chance);
            var chosen = Game1.Random.Next(0, chanceTotal);
            var subtotal = 0;

            for (int i = 0; i < validMonsterMoves.Count() && chosenMove == null; i++)
            {
                if (chosen < validMonsterMoves[i].Chance + subtotal)
                {
                    chosenMove = validMonsterMoves[i];
                }
                subtotal += validMonsterMoves[i].Chance;
            }
            return chosenMove;
        }

        public void ChooseTurn()
        {
            throw new NotImplementedException();
        }

        public void Attack()
        {
            var monster = this._battle.Turns.First().Combatant as Monster;
            if (monster == null) return;
            // Players are widened to ICombatant for the monster's choice. If the result is not a
            // Player, the method returns before any message, time or state change.
            var target = monster.ChooseWhichPlayerToAttack(this._battle.Players.ToList().ConvertAll(x => (ICombatant)x)) as Player;
            if (target == null) return;

            this._battle.BattleMessages.Add(string.Format("{0} Attacks!", monster.Name));
            MonsterAttacksPlayer(monster, target);

            // The weapon's TimeToUse delays this monster's turn before the next turn is picked.
            this._battle.Turns.First().AddTimeUntilNextStep(monster.Weapon.TimeToUse);

            Turn currentTurn = this._battle.WaitUntilNextTurn();
            this._battle.BattleState = this._battle.SimpleBattleStateFactory(currentTurn);
        }

        public void MonsterAttacksPlayer(Monster monster, Player playerToAttack)
        {

            int damage = monster.Weapon.Attack(monster, playerToAttack);
            // Weapon.Attack returns -1 for a miss. Any other value is logged as damage and shown
            // in red over the player; a miss shows grey Miss text.
            if (damage != -1)
            {
                this._battle.BattleMessages.Add(string.Format("{0} did {1} damage to {2}.", monster.Name, damage, playerToAttack.Name));
                this._battle.FlairManager.AddMovingText(damage.ToString(), playerToAttack, Color.Red);
            }
            else
            {
                this._battle.BattleMessages.Add(string.Format("{0} missed {1}.", monster.Name, playerToAttack.Name));
                this._battle.FlairManager.AddMovingText("Miss", playerToAttack, Color.Gray);
            }
        }

        public void Back()
        {
            throw new NotImplementedException();
        }

        public void Spell()
        {
            var monster = this._battle.Turns.First().Combatant as Monster;
            if (monster == null) return;

            var selectedSpell = ChosenMonsterMove.Spell;
            // MP is paid before the spell resolves, whichever branch then runs. Update already
            // ensured that ManaCost does not exceed MP.
            monster.MP -= selectedSpell.ManaCost;

            var targetAllSpell = selectedSpell as ITargetAllSpell;
            var targetOneSpell = selectedSpell as ITargetOneSpell;

            // A spell implementing both interfaces is handled as target-all. It receives the
            // caster, then the living players, then the living monsters.
            if (targetAllSpell != null)
            {
                BattleEventInformation battleEventInformation = targetAllSpell.Activate(monster, this._battle.AlivePlayers, this._battle.AliveMonsters);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Casts {1}!\n{2}", monster.Name, selectedSpell.Name, battleEventInformation.Message));
            }
            else if (targetOneSpell != null && targetOneSpell.TargetsTeam == Team.CurrentTeam)
            {
                // When the spell targets Team.CurrentTeam, the target is chosen from the full
                // Monsters list, not AliveMonsters. Any other single-target spell picks a player.
                var target = monster.ChooseWhichMonsterToInteractWith(this._battle.Monsters.ToList().ConvertAll(x => (ICombatant)x)) as Monster;
                BattleEventInformation battleEventInformation = targetOneSpell.Activate(monster, target);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Casts {1}!\n{2}", monster.Name, selectedSpell.Name, battleEventInformation.Message));
            }
            else if (targetOneSpell != null)
            {
                var target = monster.ChooseWhichPlayerToAttack(this._battle.Players.ToList().ConvertAll(x => (ICombatant)x)) as Player;
                BattleEventInformation battleEventInformation = targetOneSpell.Activate(monster, target);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Casts {1}!\n{2}", monster.Name, selectedSpell.Name, battleEventInformation.Message));
            }

            // Called after every branch, so monster selection reflects whatever the spell just
            // did.
            this._battle.UpdateMonstersForMonsterSelection();

            this._battle.Turns.First().AddTimeUntilNextStep(selectedSpell.TimeToUse);

            Turn currentTurn = this._battle.WaitUntilNextTurn();
            this._battle.BattleState = this._battle.SimpleBattleStateFactory(currentTurn);
        }

        public void Item()
        {
            var monster = this._battle.Turns.First().Combatant as Monster;
            if (monster == null) return;

            // The ItemCount belongs to the move, so this spends the monster's own stock. At zero
            // the move stays in the list but fails the Quantity > 0 filter in Update.
            var itemCount = ChosenMonsterMove.ItemCount;
            itemCount.Quantity -= 1;

            var targetAllItem = itemCount.Item as ITargetAllItem;
            var targetOneItem = itemCount.Item as ITargetOneItem;

            if (targetAllItem != null)
            {
                // The argument order here is players then monsters, the reverse of the call in
                // ItemAllSelectionBattleState.Use, which passes monsters first.
                BattleEventInformation battleEventInformation = targetAllItem.Activate(this._battle.AlivePlayers, this._battle.AliveMonsters);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Uses {1}!\n{2}", monster.Name, itemCount.Item.Name, battleEventInformation.Message));
            }
            else if (targetOneItem != null && targetOneItem.TargetsTeam == Team.CurrentTeam)
            {
                // Same-team items choose from every monster in Monsters. Otherwise a player is
                // chosen as the target.
                var target = monster.ChooseWhichMonsterToInteractWith(this._battle.Monsters.ToList().ConvertAll(x => (ICombatant)x)) as Monster;
                BattleEventInformation battleEventInformation = targetOneItem.Activate(target);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Uses {1}!\n{2}", monster.Name, itemCount.Item.Name, battleEventInformation.Message));
            }
            else if (targetOneItem != null)
            {
                var target = monster.ChooseWhichPlayerToAttack(this._battle.Players.ToList().ConvertAll(x => (ICombatant)x)) as Player;
                BattleEventInformation battleEventInformation = targetOneItem.Activate(target);
                this._battle.FlairManager.AddMovingText(battleEventInformation);
                this._battle.BattleMessages.Add(string.Format("{0} Uses {1}!\n{2}", monster.Name, itemCount.Item.Name, battleEventInformation.Message));
            }

            this._battle.UpdateMonstersForMonsterSelection();

            this._battle.Turns.First().AddTimeUntilNextStep(itemCount.Item.TimeToUse);

            Turn currentTurn = this._battle.WaitUntilNextTurn();
            this._battle.BattleState = this._battle.SimpleBattleStateFactory(currentTurn);
        }

        public void Run()
        {
            throw new NotImplementedException();
        }

        public void Select()
        {
            throw new NotImplementedException();
        }

        public void Cast()
        {
            throw new NotImplementedException();
        }

        public void Use()
        {
            throw new NotImplementedException();
        }

        public void Draw()
        {
            throw new NotImplementedException();
        }
    }
}
