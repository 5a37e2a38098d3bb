using System;
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.Battle
{
    /// <summary>
    /// Holds a moving text together with its remaining delay before it may leave the prep line and
    /// start animating.
    /// </summary>
    class MovingTextTimer
    {
        public MovingText MovingText;
        public float TimeUntilItemMayMoveFromQueueToList;

        public MovingTextTimer(MovingText movingText, float timeUntilItemMayMoveFromQueueToList)
        {
            MovingText = movingText;
            TimeUntilItemMayMoveFromQueueToList = timeUntilItemMayMoveFromQueueToList;
        }
    }

    public class FlairManager
    {
        /// <summary>
        /// Registers the screen position at which a combatant's moving text is centered
        /// </summary>
        public void AddCombatantPosition(ICombatant combatant, Vector2 position)
        {
            // Dictionary.Add throws if the same combatant is registered twice, so each battle
            // needs a fresh set of registrations.
            CombatantPosition.Add(combatant, position);
        }

        internal void AddMovingText(BattleEventInformation battleEventInformation)
        {
            // The text for each combatant is delayed by its index times 0.2s, so the third entry
            // waits 0.4s and the texts rise one after another instead of overlapping.
            for (int i = 0; i < battleEventInformation.CombatantsInvolved.Count(); i++)
            {
                CombatantSpecific combatant = battleEventInformation.CombatantsInvolved[i];

                // Only one text is shown per combatant. HP takes precedence over MP, and MP over
                // the modifier name.
                if (combatant.ModificationToHP != null)
                {
                    int modification = combatant.ModificationToHP.Value;
                    Color color = modification >= 0 ? InterfaceUtility.BeneficialTextColor() :
                                                      InterfaceUtility.NegitiveTextColor();
                    // The sign is shown by the colour, so the number is drawn without it; for
                    // example, -35 appears as "35" in the negative colour.
                    modification = Math.Abs(modification);
                    AddMovingText(modification.ToString(),
                                  combatant.Combatant,
                                  color,
                                  timeUntilItemMayMoveFromQueueToList: i*0.2f);
                }
                else if (combatant.ModificationToMP != null)
                {
                    int modification = combatant.ModificationToMP.Value;
                    // A zero MP change counts as a gain and is drawn in blue.
                    Color color = modification >= 0 ? Color.Blue : Color.Gray;
                    modification = Math.Abs(modification);
                    AddMovingText(modification.ToString(),
                                  combatant.Combatant,
                                  color,
                                  timeUntilItemMayMoveFromQueueToList: i*0.2f);
                }
                else if (combatant.Modifier != null)
                {
                    Color color = combatant.Modifier.Beneficial ? InterfaceUtility.BeneficialTextColor() :
                                                                                                    InterfaceUtility.NegitiveTextColor();
                    AddMovingText(combatant.Modifier.DisplayName,
                                  combatant.Combatant,
                                  color,
                                  timeUntilItemMayMoveFromQueueToList: i*0.2f);
                }

            }
        }

        /// <summary>
        /// Adds a moving text AFTER a combatant calculation has resolved (i.e. the modifier is already applied).
        /// Use this method when the moving text will have only one word (like a modifier name)
        /// </summary>
        public void AddMovingText(string text,
                                  ICombatant combatant,
                                  Color color,
                                  float timeUntilItemMayMoveFromQueueToList = 0f)
        {
            // The text is centred on the registered position by subtracting half its measured
            // size. A combatant that was never registered makes the dictionary lookup throw.
            Vector2 textMeasure = InterfaceUtility.Vera32Font.MeasureString(text);
            AddMovingText(text,
                          new Vector2(CombatantPosition[combatant].X - (textMeasure.X/2.0f),
                                      CombatantPosition[combatant].Y - (textMeasure.Y/2.0f)),
                          color,
                          timeUntilItemMayMoveFromQueueToList);
        }

        /// <summary>
        /// Adds a moving text BEFORE a combatant calculation has resolved (i.e. the modifier is not yet applied).
        /// Use this method when the moving text requires calculating a combatant's hp/mp, or a modifier
        /// </summary>
        public void AddMovingText(string text,
                                  Vector2 startingPosition,
                                  Color color,
                                  float timeUntilItemMayMoveFromQueueToList = 0f)
        {
            Vector2 desiredPosition = startingPosition;
            // For example, text starting at Y = 300 gets 220 as its target, and it is removed from
            // the list once it reaches that target.
            desiredPosition.Y -= 80; //Yep, all moving text pieces will display 80px above where they start

            Color startColor = color;
            // This copy keeps the original colour's RGB with alpha zero and is passed beside the
            // original colour.
            startColor.A = 0; //Set the alpha value to fully transparent
            MovingTextPrepLine.Add(new MovingTextTimer(new MovingText(text,
                                                                      startingPosition,
                                                                      desiredPosition,
                                                                      color,
                                                                      startColor),
                                                        timeUntilItemMayMoveFromQueueToList));
        }

        /// <summary>
        /// Determines what a monster's animation mode should be based off the number of points that monster lost
        /// </summary>
        /// <param name="battleEventInformation"></param>
        public void UpdateMonsterAnimationMode(BattleEventInformation battleEventInformation)
        {
            foreach (CombatantSpecific combatantSpecific in battleEventInformation.CombatantsInvolved)
            {
                Monster monster = combatantSpecific.Combatant as Monster;
                // This runs after the HP change has been applied, so HP at or below zero here
                // means the hit was fatal.
                if (combatantSpecific.ModificationToHP != null &&
                    combatantSpecific.ModificationToHP.Value < 0 &&
                    monster != null)
                {
                    //Trying to hurt a monster
                    if (monster.HP > 0)
                    {
                        monster.SetMonsterAnimationMode(MonsterAnimationMode.Shake);
                    }
                    else
                    {
                        monster.SetMonsterAnimationMode(MonsterAnimationMode.FadeOut);
                    }
                }
            }
        }

        /// <summary>
        /// A combatant moves to the right of their stats, pauses for x seconds, then drifts up.
        /// Then, the text fades away.  The drift up then disapear process takes place as one continuous move.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //Timers governing when elements are allowed to be moved from the prep line, to the list
            float TimeSinceLastFrame = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < MovingTextPrepLine.Count(); i++)
            {
                // Timers count down in real frame time, so the stagger set by the caller is
                // measured in seconds.
                MovingTextPrepLine[i].TimeUntilItemMayMoveFromQueueToList -= TimeSinceLastFrame;
                if (MovingTextPrepLine[i].TimeUntilItemMayMoveFromQueueToList <= 0f)
                {
                    MovingText.Add(MovingTextPrepLine[i].MovingText);
                    MovingTextPrepLine.RemoveAt(i);
                    // RemoveAt shifts the later items down, so the index is stepped back to avoid
                    // skipping the item that moved into this slot.
                    i--; //revisit the slot the next element moved into
                }
            }

            //Finish by removing Animations
            MovingText.RemoveAll(mt => mt.Position == mt.DesiredPosition);

            foreach (MovingText animation in MovingText)
            {
                // Removal happens before this update, so a text that reaches its target this frame
                // is drawn once more and then dropped on the next Update.
                animation.Update(gameTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (MovingText movingText in MovingText)
            {
                movingText.Draw(spriteBatch);
            }
        }

        public Dictionary<ICombatant, Vector2> CombatantPosition = new Dictionary<ICombatant, Vector2>();
        public List<MovingText> MovingText = new List<MovingText>();
        /// <summary>
        /// Entries here are not drawn until their delay runs out and they move to MovingText.
        /// </summary>
        List<MovingTextTimer> MovingTextPrepLine = new List<MovingTextTimer>();
    }
}
