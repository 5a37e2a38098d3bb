/*
 * Models a door: the first interaction plays its animation once, and when the loop ends a map
 * change is queued for each Door-type game action. The change goes onto the world's safe-update
 * action queue instead of running inside the animation callback, because ChangeMap replaces the
 * world's object list. ChangeMap loads the target map ID and copies its map, viewport, objects,
 * ramp points and battle zones into the current world. It then re-adds the existing player object,
 * placing and facing it from the door's stored destination fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ClassLibrary;
using MysticCrusade.Interfaces;

namespace MysticCrusade.Props
{
    public class Door : WorldObject, InteractiveObject
    {
        /// <summary>
        /// The destination map ID, followed by the map offset, player position and facing angle
        /// that ChangeMap applies on arrival.
        /// </summary>
        public int MapID;
        public Vector2 MapPosition;
        public Vector2 PlayerPosition;
        public float Direction;
        /// <summary>
        /// Latches on the first interaction so that later interactions don't queue more
        /// transitions; nothing here resets it.
        /// </summary>
        public bool Activated;

        private List<Vector2> InteractiveArea;

        public Door(Animation animation)
        {
            this.Animation = animation;
            // The area spans one frame's width and the full animation height, computed once from
            // the animation passed in.
            this.InteractiveArea = FillInteractiveAreaRect(new Vector2(0, 0), new Vector2(Animation.WidthPerFrame, Animation.Height), 16);
        }

        public ClassLibrary.InteractionType InteractionType
        {
            get; set;
        }

        public List<ClassLibrary.GameAction> GameActions { get; set; }

        public object InteractWith(object args)
        {
            if (!Activated)
            {
                Activated = true;
                Animation.ActionToEnvokeAtEndOfLoop = () =>
                {
                    foreach (GameAction action in GameActions)
                    {
                        if (action.GameActionType == ClassLibrary.GameActionType.Door)
                        {
                            // Deferred through the world's queue rather than called here, since
                            // ChangeMap swaps out the object list the door itself belongs to.
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() =>
                            {
                                Door.ChangeMap(MapID, MapPosition, PlayerPosition, Direction);
                            });
                        }
                        else
                        {
                            // Only Door is handled; any other action type throws when
                            // the animation ends.
                            throw new NotImplementedException(
                                string.Format("Oops... no code found for action type {0}.", action.GameActionType));
                        }
                    }
                };
                Animation.PlayAnimation();
            }
            return null;
        }

        public static void ChangeMap(int mapID, Vector2 mapPosition, Vector2 playerPosition, float direction)
        {
            World world = Game1.World;
            if (world != null)
            {
                // First throws if there is no Player in the list. The player is taken from the old
                // list before it is replaced, and added to the new one below, so the same instance
                // survives the swap.
                WorldObject player = world.WorldObjects.First(wo => wo as Player != null);

                World newMap = world.WorldBuilder.LoadWorldContentFromFile(mapID);
                world.Map = newMap.Map;
                world.MapID = newMap.MapID;
                world.MapViewport = newMap.MapViewport;
                world.WorldObjects = newMap.WorldObjects;
                world.WorldObjects.Add(player);
                world.MapPosition = mapPosition;
                world.Player.Position = playerPosition;
                world.Player.AngleOfDirection = direction;
                // Zero movement makes SpriteAnimation choose the standing column and reset its
                // stride totals. The resulting texture is then copied onto the player.
                world.Player.SpriteAnimation.AnimateTexture(direction, Vector2.Zero);
                world.Player.Texture = world.Player.SpriteAnimation.Texture;
                world.RampPoints = newMap.RampPoints;
                world.BattleZones = newMap.BattleZones;
            }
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
