/*
 * Ends a won battle by sliding a gold "You Win" caption down from above the top edge toward the
 * middle, then settling rewards in one pass once the animation flag is off. Monster EXP is summed
 * and every player gets the full amount, with fallen players raised to 1 HP first and each level
 * gained grown through LevelUp. All gold and rolled loot go to the first player. The summary text
 * is added to the battle messages, the battle is marked as no longer in progress, and any
 * after-win action is queued on the world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MysticCrusade.Battle
{
    public class WinBattleState : IBattleState
    {
        /// <summary>
        /// Shared battle whose flags, frame timing, combatants and sprite batch this state reads
        /// and changes.
        /// </summary>
        private Battle _battle;
        private float finalTextYPosition;
        private Vector2 currentTextPosition;
        /// <summary>
        /// Slide speed in pixels per second, since Update multiplies it by the frame's elapsed
        /// seconds.
        /// </summary>
        private float yDelta = 800;
        private string text = "You Win";

        public WinBattleState(Battle battle)
        {
            _battle = battle;
            Initialize();
        }

        public void Initialize()
        {
            // With the flag cleared here, the reward block in Update runs on the first call unless
            // other code sets the flag to true first.
            _battle.IsWinAnimationActive = false;
            // The caption is centred on x 640 and starts one text height above y 0, so it begins
            // off the top; its stop line puts its middle on y 360. For a caption 120 tall that is
            // a start of -120 and a stop of 300, about 0.53 s of sliding at 800 px/s.
            float x = 640f - InterfaceUtility.Vera96Font.MeasureString(text).X / 2;
            finalTextYPosition = 360f - InterfaceUtility.Vera96Font.MeasureString(text).Y / 2;
            currentTextPosition = new Vector2(x, -InterfaceUtility.Vera96Font.MeasureString(text).Y);
        }

        public void Update()
        {
            // While the flag is on, the caption moves down by speed times elapsed time; the step
            // is added before the next check, so it can pass the stop line by up to one frame's
            // step before the flag is cleared.
            if (_battle.IsWinAnimationActive)
            {
                if (currentTextPosition.Y < finalTextYPosition)
                {
                    currentTextPosition.Y += yDelta * (float)(_battle.GameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    _battle.IsWinAnimationActive = false;
                }
            }
            // This is not an else, so on the frame the slide finishes the rewards are handed out
            // in the same call.
            if (!_battle.IsWinAnimationActive)
            {
                var exp = _battle.Monsters.Sum(m => m.EXP);

                var expHud = new StringBuilder();
                expHud.AppendFormat("Gained {0} EXP.\n", exp);

                foreach (var p in _battle.Players)
                {
                    // Fallen players are set to 1 HP so they still take part in the EXP share.
                    if (p.HP <= 0)
                    {
                        p.HP = 1;
                    }

                    // Each player starts from the whole battle EXP. EXP resets to 0 on every
                    // level, so the goal is the amount needed within the current level. Example:
                    // level 1, 0 EXP, 25 gained: goal 10 is met, leaving 15 at level 2; goal 40 is
                    // not met, so EXP ends at 15. The do-while runs at least once, so a gain of 0
                    // adds nothing.
                    int leftoverEXP = exp;
                    do
                    {
                        int expGoalForNextLevel = p.GetExpGoalForNextLevel();
                        if (p.EXP + leftoverEXP >= expGoalForNextLevel)
                        {
                            leftoverEXP = p.EXP + leftoverEXP - expGoalForNextLevel;
                            p.EXP = 0;
                            p.Level += 1;
                            LevelUp(p);
                            // RevivePlayer is called once per level gained, after LevelUp has
                            // raised the maxima.
                            _battle.RevivePlayer(p);
                            expHud.AppendFormat("{0} Leveled up! {0} is now level {1}.\n", p.Name, p.Level);
                        }
                        else
                        {
                            p.EXP += leftoverEXP;
                            leftoverEXP = 0;
                        }
                    } while (leftoverEXP > 0);
                }

                List<ClassLibrary.Items.ItemCount> loot = new List<ClassLibrary.Items.ItemCount>();
                int gold = 0;

                // Gold is summed per monster, and each loot entry of each monster is rolled on its
                // own.
                foreach (var m in _battle.Monsters)
                {
                    gold += m.Gold;
                    foreach (var item in m.Loot.Items)
                    {
                        // roll is 1..100 and must be strictly below LootChance. So a chance of 50
                        // drops 49% of the time, and 1 or less never drops.
                        var roll = Game1.Random.Next(100) + 1;
                        if (roll < item.LootChance)
                        {
                   
                            // Drops are merged by item Name with quantities added, so the same
                            // item from several monsters is listed once.
                            if (loot.Any(i => i.Item.Name == item.Item.Name))
                            {
                                loot.First(i => i.Item.Name == item.Item.Name).Quantity += item.Quantity;
                            }
                            else
                            {
                                loot.Add(new ClassLibrary.Items.ItemCount(item));
                            }
                        }
                    }
                }

                // All gold and items go to the first player; First() throws if Players is empty.
                _battle.Players.First().Gold += gold;
                expHud.AppendFormat("Found {0} Gold\n", gold);

                foreach (var item in loot)
                {
                    // A quantity of exactly 1 uses the singular name, any other quantity the
                    // plural.
                    if (item.Quantity == 1)
                    {
                        expHud.AppendFormat("Found {0} {1}.\n", item.Quantity, item.Item.Name);
                    }
                    else
                    {
                        expHud.AppendFormat("Found {0} {1}.\n", item.Quantity, item.Item.NamePlural);
                    }

                    // Added to an existing bag entry with the same Name, otherwise stored as a new
                    // entry.
                    if (_battle.Players.First().ItemBag.Items.Any(i => i.Item.Name == item.Item.Name))
                    {
                        _battle.Players.First().ItemBag.Items.First(i => i.Item.Name == item.Item.Name).Quantity += item.Quantity;
                    }
                    else
                    {
                        _battle.Players.First().ItemBag.Items.Add(new ClassLibrary.Items.ItemCount(item));
                    }
                }

                _battle.BattleMessages.Add(expHud.ToString());
                _battle.BattleInProgress = false;
                // The action is put on the world's queue instead of being invoked from inside the
                // battle update.
                if (_battle.EnvokeAfterWinAction != null)
                {
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(_battle.EnvokeAfterWinAction);
                }
            }
        }

        /// <summary>
        /// Raises each stat by 5% rounded up, so any stat above 0 gains at least 1 and a stat of 0
        /// stays 0: MaxHP 30 gains 1.5, rounded to 2, making 32; SPD 10 gains 0.5, rounded to 1,
        /// making 11. Current HP and MP are not touched here.
        /// </summary>
        private void LevelUp(Player player)
        {
            player.MaxHP += (int)(Math.Ceiling(player.MaxHP * 0.05));
            player.MaxMP += (int)(Math.Ceiling(player.MaxMP * 0.05));
            player.SPD += (int)(Math.Ceiling(player.SPD * 0.05));
            player.STR += (int)(Math.Ceiling(player.STR * 0.05));
            player.WIS += (int)(Math.Ceiling(player.WIS * 0.05));
            
        }

        public void ChooseTurn()
        {
            throw new NotImplementedException();
        }

        public void Attack()
        {
            throw new NotImplementedException();
        }

        public void Back()
        {
            throw new NotImplementedException();
        }

        public void Spell()
        {
            throw new NotImplementedException();
        }

        public void Item()
        {
            throw new NotImplementedException();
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
            // Draws the caption in gold at its current slide position with the battle's sprite
            // batch.
            _battle.SpriteBatch.DrawString(InterfaceUtility.Vera96Font, text, currentTextPosition, Color.Gold);
        }
    }
}
