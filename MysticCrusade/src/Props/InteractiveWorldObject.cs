/*
 * Gives a world prop one or more scripted reactions. When it is interacted with, each of its
 * GameActions queues a closure on the world's action queue. Those closures later award an item,
 * open a treasure chest, or hide the prop. Static flags held outside the object record what has
 * already happened, so repeated interactions show a different message or do nothing. The
 * interactive area is derived once from the animation's frame size.
 */
using ClassLibrary;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MysticCrusade.Props
{
    public class InteractiveWorldObject : WorldObject, Interfaces.InteractiveObject
    {
        List<Vector2> InteractiveArea;

        public InteractiveWorldObject(Animation animation)
        {
            this.Animation = animation;

            // The area spans one animation frame from the origin; it is built by
            // FillInteractiveAreaRect with 16 as its last argument.
            InteractiveArea = FillInteractiveAreaRect(new Vector2(0, 0), new Vector2(Animation.WidthPerFrame, Animation.Height), 16);
        }

        public InteractionType InteractionType { get; set; }
        public List<GameAction> GameActions { get; set; }

        /// <summary>
        /// Nothing changes during this call, because each action only enqueues work. The closures
        /// re-read Game1.World when they run and do nothing if it is null. Each closure captures
        /// its own gameAction, since a C# foreach variable is fresh per iteration. The method
        /// always returns null.
        /// </summary>
        public object InteractWith(object args)
        {
            foreach (var gameAction in GameActions)
            {
                switch (gameAction.GameActionType)
                {
                    case GameActionType.EasterEgg:
                        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(
                             () =>
                             {
                                 var world = Game1.World;
                                 if (world != null)
                                 {
                                     // The flag makes the egg a one-time reward: later
                                     // interactions add neither an item nor a message.
                                     if (!AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.FoundEasterEgg)
                                     {
                                         AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.FoundEasterEgg = true;

                                         // The first Player among the world objects receives the
                                         // reward; First throws if there is none.
                                         Player player = world.WorldObjects.First(wo => (wo as Player) != null) as Player;

                                         world.TextboxMessages.Add("Found a hidden Easter Egg...");
                                         player.ItemBag.Items.Add(new ClassLibrary.Items.ItemCount { Item = new ClassLibrary.Items.EasterEgg(), Quantity = 1 });
                                     }
                                 }
                             }
                        );
                        break;
                    case GameActionType.TreasureChest:
                        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(
                             () =>
                             {
                                 var world = Game1.World;
                                 if (world != null)
                                 {
                                     // Each chest is tracked by its TreasureID. The first
                                     // interaction gives the treasure and the Says text, and every
                                     // later one shows EmptyTreasureMessage instead.
                                     if (!AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.TreasureChest[gameAction.TreasureID])
                                     {
                                         AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.TreasureChest[gameAction.TreasureID] = true;

                                         Player player = world.WorldObjects.First(wo => (wo as Player) != null) as Player;

                                         world.TextboxMessages.Add(gameAction.Says);

                                         switch (gameAction.TreasureType)
                                         {
                                             case TreasureType.Item:
                                                 // Items stack by runtime type: a treasure whose type
                                                 // the bag already holds raises that entry's
                                                 // Quantity, for example from 2 to 3, rather than
                                                 // adding a new entry.
                                                 var item = player.ItemBag.Items.FirstOrDefault(ic => ic.Item.GetType() == gameAction.Treasure.GetType());
                                                 if (item != null)
                                                 {
                                                     item.Quantity = item.Quantity + 1;
                                                 }
                                                 else
                                                 {
                                                     player.ItemBag.Items.Add(new ClassLibrary.Items.ItemCount { Item = gameAction.Treasure, Quantity = 1 });
                                                 }
                                                 break;
                                             case TreasureType.Equipment:
                                                 // Equipment stacks by Name instead of by type.
                                                 var equipment = player.EquipmentBag.Items.FirstOrDefault(ic => ic.Item.Name == gameAction.Treasure.Name);
                                                 if (equipment != null)
                                                 {
                                                     equipment.Quantity = equipment.Quantity + 1;
                                                 }
                                                 else
                                                 {
                                                     player.EquipmentBag.Items.Add(new ClassLibrary.Items.ItemCount { Item = gameAction.Treasure, Quantity = 1 });
                                                 }
                                                 break;
                                         }
                                     }
                                     else
                                     {
                                         world.TextboxMessages.Add(gameAction.EmptyTreasureMessage);
                                     }
                                 }
                             }
                        );
                        break;
                    case GameActionType.Hide:
                        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(
                          () =>
                          {
                              var world = Game1.World;
                              if (world != null)
                              {
                                  // The message is shown only once, but the object is hidden on
                                  // every run of this action.
                                  if (AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.ShowMissingLyraStatement)
                                  {
                                      AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.ShowMissingLyraStatement = false;
                                      world.TextboxMessages.Add("Jeff suddenly feels like he left someone behind in town.");
                                  }
                                  
                                  IsVisible = false;
                              }
                          }
                      );
                        break;
                    default:
                        // An unknown action type throws at once. Actions earlier in the list have
                        // already been queued; later ones are not.
                        throw new NotImplementedException(string.Format("Oops... no code found for action type {0}.", gameAction.GameActionType));
                };

            }

            return null;
        }

        public Vector2 GetPosition()
        {
            return Position;
        }

        public List<Vector2> GetInteractiveArea()
        {
            return InteractiveArea;
        }
    }
}
