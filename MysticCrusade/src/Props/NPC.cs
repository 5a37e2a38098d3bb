/*
 * A character on the map that wanders about, turns to face the player and runs scripted
 * interactions. When the NPC is visible, InteractWith turns each configured GameAction into an
 * Action and enqueues it on the world's queue of actions to run when it is safe to update world
 * objects. Several of those actions enqueue further steps, so dialogue lines, battles and their
 * aftermath run in sequence. GetMovement is called per frame. It keeps a ScriptedMovement, makes a
 * random one when none exists, steers and steps the NPC with it, and drops it once its time is
 * used up. Facing, movement and drawing all share AngleOfDirection and SpriteAnimation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ClassLibrary;
using ClassLibrary.Interfaces;


namespace MysticCrusade.Props {
    public class NPC : WorldObject, MysticCrusade.Interfaces.InteractiveObject {
        public SpriteAnimation SpriteAnimation;
        /// <summary>
        /// The setter wraps any angle into [-180, 180] degrees by adding or subtracting whole
        /// turns, so 270 becomes -90 and -450 becomes -90. Both 180 and -180 are left as they are.
        /// </summary>
        public double AngleOfDirection {
            get { return _angleOfDirection; }
            set { 
                _angleOfDirection = value;
                while (_angleOfDirection > 180) {
                    _angleOfDirection -= 360;
                }
                while (_angleOfDirection < -180) {
                    _angleOfDirection += 360;
                }
            }
        }
        /// <summary>
        /// 90 degrees points down the screen, because positive y grows downward in the movement and
        /// facing maths below.
        /// </summary>
        private double _angleOfDirection = 90;

        public InteractionType InteractionType { get; set; }
        public List<GameAction> GameActions { get; set; }

        private List<Vector2> InteractiveArea;
        public string Name;

        private ScriptedMovement _scriptedMovement;
        private Vector2 SpriteSpeed = new Vector2(120, 120);
        public bool MovesAroundRandomly = true;
        /// <summary>
        /// This offset from Position is the point that FacePlayer measures the player's direction
        /// from.
        /// </summary>
        private readonly Vector2 center = new Vector2(50, 100);

        public NPC(ContentManager content, string contentPath, Vector2 position) : base(content, contentPath, position) {
            SpriteAnimation = new SpriteAnimation(content, contentPath, new Rectangle(0, 0, 96, 128));
            InteractiveArea = FillInteractiveAreaRect(new Vector2(0, 0), new Vector2(SpriteAnimation.Viewport.Width, SpriteAnimation.Viewport.Height), 16);
        }

        /// <summary>
        /// An empty or null name falls back to the NPC's Name, which is captured now, so later
        /// changes to Name don't affect an action already built. Nothing is shown until the
        /// returned action runs; then it adds "&lt;name&gt; says: &lt;text&gt;" and turns the NPC
        /// and the player toward each other.
        /// </summary>
        public Action AddChatAction(string says, string name = "") {
            if (String.IsNullOrEmpty(name)) {
                name = Name;
            }
            Action newAction = () => {
                Game1.World.TextboxMessages.Add(String.Format("{0} says: {1}", name, says));
                FacePlayer(Game1.World.Player, Game1.World.MapPosition);
                Game1.World.Player.FaceNPC(this, Game1.World.MapPosition);
            };

            return newAction;
        }

        /// <summary>
        /// Party membership is checked when the action is built, not when it runs. With Player2 in
        /// the party this yields a single chat line; otherwise it yields a three-line exchange
        /// added in one step.
        /// </summary>
        public Action AddConditionalBonBonChatAction() {
            if (Game1.World.Player2.InParty) {
                return AddChatAction("Lyra, please be careful. I know this quest is important, but I worry.");
            }

            Action newAction = () => {
                Game1.World.TextboxMessages.TextboxMessages.Add(String.Format("{0} says: {1}", "Bon Bon", "And you are?"));
                Game1.World.TextboxMessages.TextboxMessages.Add(String.Format("{0} says: {1}", "Jeff", "Jeff, of course!"));
                Game1.World.TextboxMessages.TextboxMessages.Add(String.Format("{0} says: {1}", "Bon Bon", "Never heard of you."));

                FacePlayer(Game1.World.Player, Game1.World.MapPosition);
                Game1.World.Player.FaceNPC(this, Game1.World.MapPosition);
            };

            return newAction;
        }

        /// <summary>
        /// Running this action starts the battle at once, not through the queue. The callback
        /// passed to StartBattle queues the dying line first and then the step that hides the NPC,
        /// sets the boss flag and starts the tree transformation, so the line shows before the
        /// change.
        /// </summary>
        public Action AddBossFightAction() {
            Action newAction = () => {
                Game1.World.StartBattle(new GameTime(), BattleScenario.Boss, () => {
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("*Gasp* *Cough Cough* *Wheeze* It appears the journey is over for me. *Dead*"));
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() => {
                        IsVisible = false;
                        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.BossBattleIsOver = true;
                        // First throws if no world object has these unique names.
                        var transformedTreePerson = Game1.World.WorldObjects.First(wo => wo.UniqueName.Equals("TransformedTreePerson")) as NPC;
                        var transformingTree = Game1.World.WorldObjects.First(wo => wo.UniqueName.Equals("TransformingTree"));

                        // The counter is captured by the end-of-frame callback. For counts 0 to 6
                        // the transformed NPC blinks, visible on even counts (0, 2, 4, 6) and
                        // hidden on odd ones. When the count is 7, it stays visible, and the tree
                        // is hidden and its animation stopped.
                        var loops = 0;
                        transformingTree.Animation.ActionToEnvokeAtEndOfFrame = () => {
                            if (loops > 6) {
                                transformedTreePerson.IsVisible = true;
                                transformingTree.IsVisible = false;
                                transformingTree.Animation.Play = false;
                            } else {
                                transformedTreePerson.IsVisible = ((loops % 2) == 0);
                            }

                            loops++;
                        };
                        transformingTree.Animation.Play = true;
                    });
                });
            };

            return newAction;
        }

        /// <summary>
        /// Unlike the boss fight, the battle start is queued behind the chat lines here, so the
        /// dialogue plays out before the fight. The Player3 warning depends on party membership
        /// when the action runs.
        /// </summary>
        public Action AddDemonFightAction() {
            Action newAction = () => {
                Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("Grawr!"));
                if(Game1.World.Player3.InParty){
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("Be careful when attacking demons, they are experts at counter attacking.", Game1.World.Player3.Name));
                }
                Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() => {
                    Game1.World.StartBattle(new GameTime(), BattleScenario.Demon, () => {
                        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("Rwarg..."));
                        Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() => {
                            IsVisible = false;
                            AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.DemonBattleIsOver = true;    
                        });
                    });
                });
            };

            return newAction;
        }

        /// <summary>
        /// The taunt depends on who is missing when the action runs. With neither companion it is
        /// "alone"; with only Player2 missing it names Player2; with only Player3 missing it names
        /// Player3; with both present it is skipped. The battle callback hides the NPC and sets the
        /// flag directly instead of queueing them.
        /// </summary>
        public Action AddGildaEncounterAction(){
            Action newAction = () => {
                if (!Game1.World.Player2.InParty && !Game1.World.Player3.InParty){
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("I can't believe you came alone."));
                }else if(!Game1.World.Player2.InParty){
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction(String.Format("I can't believe you came without {0}.", Game1.World.Player2.Name)));
                }else if(!Game1.World.Player3.InParty){
                    Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction(String.Format("I can't believe you came without {0}.", Game1.World.Player3.Name)));
                }
                Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction("How dare you try and cross this bridge. Let's fight!"));
                Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() => {
                    Game1.World.StartBattle(new GameTime(), BattleScenario.Gilda, () => {
                        IsVisible = false;
                        AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver = true;
                    });
                });
            };

            return newAction;
        }

        Action AddTeleportToTownAction(){
            Action newAction = () => {
                Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(() => {
                    // Both positions are scaled by 4, the same factor Draw uses as the sprite
                    // scale.
                    Door.ChangeMap(3, new Vector2(134, 0)*4, new Vector2(161, 15)*4, 90f);
                });
            };

            return newAction;
        }

        /// <summary>
        /// Nothing runs now: each GameAction adds one queued action in list order, and an invisible
        /// NPC adds none. An unknown action type throws, but the actions already queued for earlier
        /// entries stay in the queue. The return value is always null.
        /// </summary>
        public object InteractWith(object args) {
            if (IsVisible) {
                foreach (var gameAction in GameActions) {
                    switch (gameAction.GameActionType) {
                        case (GameActionType.Chat):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddChatAction(gameAction.Says));
                            break;
                        case (GameActionType.Statement):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddStatementAction(gameAction.Says));
                            break;
                        case (GameActionType.Store):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddOpenStoreAction(gameAction.StoreID));
                            break;
                        case (GameActionType.CasonJoins):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddCasonJoinsAction());
                            break;
                        case (GameActionType.LyraJoins):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddLyraJoinsAction());
                            break;
                        case (GameActionType.BossFight):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddBossFightAction());
                            break;
                        case (GameActionType.DemonFight):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddDemonFightAction());
                            break;
                        case (GameActionType.GildaEncounter):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddGildaEncounterAction());
                            break;
                        case (GameActionType.ConditionalBonBonChat):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddConditionalBonBonChatAction());
                            break;
                        case (GameActionType.TeleportToTown):
                            Game1.World.ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.ActionsQueue.Enqueue(AddTeleportToTownAction());
                            break;
                        default:
                            throw new NotImplementedException(String.Format("Oops... no code found for action type {0}.", gameAction.GameActionType));
                    }
                }
            }

            return null;
        }

        internal void FacePlayer(Player player, Vector2 mapPosition) {
            // The y difference is flipped (NPC minus player) because screen y grows downward.
            // Atan2(x, y) measures from straight up, and subtracting 90 converts that to the
            // cos/sin convention of ScriptedMovement. For example, a player to the right gives
            // Atan2(d, 0) = 90, so the angle is 0; a player below gives 180 - 90 = 90; a player to
            // the left gives -90 - 90 = -180.
            var vectorDisplacement = new Vector2(player.PlayerCenterPosOnMap(mapPosition).X - GetCenterOfNPC().X, GetCenterOfNPC().Y - player.PlayerCenterPosOnMap(mapPosition).Y);
            AngleOfDirection = Math.Atan2(vectorDisplacement.X, vectorDisplacement.Y) * (180 / Math.PI) - 90;
            SpriteAnimation.AnimateTexture(AngleOfDirection, Vector2.Zero);
            Texture = SpriteAnimation.Texture;
        }

        public Vector2 GetPosition() {
            return Position;
        }

        public Vector2 GetCenterOfNPC() {
            return Position + center;
        }

        public List<Vector2> GetInteractiveArea() {
            return InteractiveArea;
        }

        public Vector2 GetMovement(GameTime gameTime) {
            // An NPC that may not wander gets a permanent standstill: zero speeds and a
            // TimeSpan.MaxValue lifetime that frame times do not use up in practice.
            if (_scriptedMovement == null && !MovesAroundRandomly) {//If there's no move, if it's not allowed to move around randomly
                _scriptedMovement = new ScriptedMovement(TimeSpan.MaxValue, 0, 0);
            }else if (_scriptedMovement == null) {//if there's no move, and it can move around randomly, make one. Create some randomness for how the NPCs will move around.
                // The roll is 0 to 99: 0 to 39 stands still (40%), 40 to 69 walks forward (30%),
                // 70 to 79 turns right, 80 to 89 turns left and 90 to 99 turns around (10% each).
                // The 45-degree turns are never picked by this roll.
                var rand = Game1.Random.Next(0, 100);
                ScriptedMovementType movementType;
                if (rand < 40) {
                    movementType = ScriptedMovementType.StandingStill;
                } else if (rand < 70) {
                    movementType = ScriptedMovementType.Forward;
                } else if (rand < 80) {
                    movementType = ScriptedMovementType.Turn90Right;
                } else if (rand < 90) {
                    movementType = ScriptedMovementType.Turn90Left;
                } else {
                    movementType = ScriptedMovementType.Turn180;
                }

                // The lifetime is 1 or 2 seconds plus 0 to 999 ms, so 1.000 to 2.999 s. Only
                // Forward and StandingStill use it.
                var lifeTime = new TimeSpan(0, 0, 0, Game1.Random.Next(1, 3), Game1.Random.Next(0, 1000));
                switch (movementType) {
                    case ScriptedMovementType.Forward:
                        _scriptedMovement = new ScriptedMovement(lifeTime, 0, 100);
                        break;
                    case ScriptedMovementType.Turn45Right:
                        // At 100 degrees per second, 450, 900 and 1800 ms turn about 45, 90 and
                        // 180 degrees. Turns also move at speed 100, so the NPC walks an arc, and
                        // a turn-around always goes to the right, because positive turning speed
                        // raises the angle.
                        _scriptedMovement = new ScriptedMovement(new TimeSpan(0, 0, 0, 0, 450), 100, 100);
                        break;
                    case ScriptedMovementType.Turn45Left:
                        _scriptedMovement = new ScriptedMovement(new TimeSpan(0, 0, 0, 0, 450), -100, 100);
                        break;
                    case ScriptedMovementType.Turn90Right:
                        _scriptedMovement = new ScriptedMovement(new TimeSpan(0, 0, 0, 0, 900), 100, 100);
                        break;
                    case ScriptedMovementType.Turn90Left:
                        _scriptedMovement = new ScriptedMovement(new TimeSpan(0, 0, 0, 0, 900), -100, 100);
                        break;
                    case ScriptedMovementType.Turn180:
                        _scriptedMovement = new ScriptedMovement(new TimeSpan(0, 0, 0, 0, 1800), 100, 100);
                        break;
                    case ScriptedMovementType.StandingStill:
                        _scriptedMovement = new ScriptedMovement(lifeTime, 0, 0);
                        break;
                }
            }

            // The NPC turns first and then moves along the new heading. The movement of the frame
            // in which the lifetime expires is still returned, and a new movement is chosen on the
            // next call.
            AngleOfDirection = _scriptedMovement.GetAngleOfDirection(gameTime, AngleOfDirection);
            var movement = _scriptedMovement.GetMovement(gameTime, AngleOfDirection);
            
            this.SpriteAnimation.AnimateTexture(AngleOfDirection, movement);
            Texture = this.SpriteAnimation.Texture;

            if (_scriptedMovement.DecrementTime(gameTime.ElapsedGameTime)) {
                _scriptedMovement = null;
            }

            return movement;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 mapPosition) {
            if (IsVisible) {
                // The world position is shifted by the map offset and drawn at 4 times scale,
                // using the current animation frame.
                spriteBatch.Draw(SpriteAnimation.Texture, Position + mapPosition * -1, SpriteAnimation.GetViewport(), Color.White, 0, new Vector2(0, 0), 4, 0, 0);
            }
        }
    }
}
