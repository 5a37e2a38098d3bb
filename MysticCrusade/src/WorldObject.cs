/*
 * Models a placed map object: an optional texture and Animation at a world Position, collision
 * data, a visibility flag and an OnLoad rule. ProcessOnLoadAction turns the OnLoad rule and the
 * game-wide progress flags into visibility, and for NPCs into facing and wandering settings. The
 * Add...Action methods build closures that, when run later, show text, open a store, or add a
 * party member and set those same flags, so a later load hides the recruited character. Update and
 * Draw do nothing for hidden objects or ones without an Animation, and Draw converts world to
 * screen coordinates by subtracting the map position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary;
using ClassLibrary.Interfaces;
using ClassLibrary.Items;

namespace MysticCrusade
{
    public class WorldObject
    {
        public string UniqueName = string.Empty;
        public int WorldObjectID;
        public Texture2D Texture;
        public Vector2 Position = Vector2.Zero;
        public bool IsVisible = true;
        public int Layer;
        public CollisionPointData CollisionPointData;
        public Animation Animation;
        public GameActionType OnLoad;

        public WorldObject()
        {
            
        }

        /// <summary>
        /// Loads the texture only. Animation stays null, so Draw shows nothing until one is
        /// assigned.
        /// </summary>
        public WorldObject(ContentManager content, string contentPath, Vector2 position)
        {
            Texture = content.Load<Texture2D>(contentPath);
            Position = position;
        }

        #region Methods

        public void SetTransitionYAxisAndCollisionPoints(CollisionPointData transitionYAxisAndCollisionPoints)
        {
            CollisionPointData = transitionYAxisAndCollisionPoints;
        }

        public void Update(GameTime gameTime)
        {
            if(Animation != null && IsVisible == true)
            {
                Animation.Update(gameTime);
            }
        }

        public virtual void DrawShadow(SpriteBatch spriteBatch, Vector2 mapPosition)
        {

        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 mapPosition)
        {
            if(Texture != null && Animation != null && IsVisible == true)
            {
                // Adding mapPosition * -1 subtracts the map scroll. For example, an object at
                // (500, 300) on a map scrolled to (200, 100) draws at (300, 200).
                Animation.Draw(spriteBatch, Texture, Position + (mapPosition * -1));
            }
        }

        /// <summary>
        /// Grows the collision rectangle by 3 pixels on every side and places it at Position, in
        /// world coordinates; mapPosition does not affect this base version. CollisionPointData
        /// must be set first. Example: collision rect (10, 20, 30, 40) at Position (100, 100) gives
        /// (107, 117, 36, 46).
        /// </summary>
        public virtual Rectangle GetRectangle(Vector2 mapPosition)
        {
            return new Rectangle((int)Position.X + CollisionPointData.CollisionPointsRectangle.Left - 3, (int)Position.Y + CollisionPointData.CollisionPointsRectangle.Top - 3, CollisionPointData.CollisionPointsRectangle.Width + 6, CollisionPointData.CollisionPointsRectangle.Height + 6);
        }

        public virtual Vector2 GetPositionOnMap(Vector2 mapPosition)
        {
            return Position;
        }

        /// <summary>
        /// Decides the object's state at load from OnLoad. The Cason, Demon and Gilda cases cast
        /// directly to Props.NPC and so require this object to be one, since the cast throws
        /// otherwise. Hide and the boss case use "as" and skip the NPC settings for other objects.
        /// </summary>
        internal void ProcessOnLoadAction()
        {
            switch(OnLoad)
            {
                case GameActionType.Hide:
                    IsVisible = false;
                    Props.NPC hiddenNpc = this as Props.NPC;
                    if (hiddenNpc != null)
                    {
                        hiddenNpc.MovesAroundRandomly = false;
                        hiddenNpc.AngleOfDirection = 90;
                    }
                    break;
                // Wandering is switched off whether or not Cason has joined; only visibility
                // depends on the flag.
                case GameActionType.HideIfCasonIsInParty:
                    Props.NPC casonNpc = (Props.NPC)this;
                    casonNpc.MovesAroundRandomly = false;
                    if (AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.CasonHasJoinedTheParty == true)
                    {
                        IsVisible = false;
                    }
                    break;
                case GameActionType.HideIfLyraIsInParty:
                    if (AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.LyraHasJoinedTheParty == true)
                    {
                        IsVisible = false;
                    }

                    break;
                case GameActionType.HideIfBossFightIsOver:
                    Props.NPC bossNpc = this as Props.NPC;
                    // Facing and wandering are fixed only for the object named Boss, but any
                    // object with this rule hides once the boss battle is over.
                    if (bossNpc != null && UniqueName == "Boss")
                    {
                        bossNpc.MovesAroundRandomly = false;
                        bossNpc.AngleOfDirection = 180;
                    }
                    if (AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.BossBattleIsOver == true)
                    {
                        IsVisible = false;
                    }
                    break;
                // Hidden by default and shown only after the boss battle, the inverse of the
                // previous case.
                case GameActionType.ShowIfBossFightIsOver:
                    IsVisible = false;
                    if(AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.BossBattleIsOver == true)
                    {
                        IsVisible = true;
                    }
                    break;
                case GameActionType.HideIfDemonFightIsOver:
                    Props.NPC demonNpc = (Props.NPC)this;
                    demonNpc.MovesAroundRandomly = false;
                    demonNpc.AngleOfDirection = 90;
                    if (AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.DemonBattleIsOver == true)
                    {
                        IsVisible = false;
                    }
                    break;
                case GameActionType.HideIfGildaFightIsOver:
                    Props.NPC gildaNpc = (Props.NPC)this;
                    gildaNpc.MovesAroundRandomly = false;
                    gildaNpc.AngleOfDirection = 0;
                    if(AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.GildaBattleIsOver == true)
                    {
                        gildaNpc.IsVisible = false;    
                    }
                    break;
                default:
                    
                    break;
            }
        }
        
        #endregion

        #region Actions

        /// <summary>
        /// The message is queued on the world's textbox list when the action runs, not when it is
        /// built.
        /// </summary>
        public System.Action AddStatementAction(string says)
        {
            return () =>
            {
                Game1.World.TextboxMessages.Add(says);
            };
        }

        public System.Action AddOpenStoreAction(int storeID)
        {
            return () =>
            {
                // The store ID is checked only when the action runs, so an unknown ID throws then
                // rather than here. ID 1 opens a store stocking five items for the player.
                switch (storeID)
                {
                    case 1:
                        Game1.Store.Initialize(new System.Collections.Generic.List<IItem>() { new Rock(), new Potion(), new Grenade(), new JuggaJuice(), new FroggyCola() }, Game1.World.Player);
                        break;
                    default:
                        throw new System.NotImplementedException("Oops... that store does not exist.");
                }                
            };
        }

        /// <summary>
        /// The flag makes the HideIfCasonIsInParty on-load case hide this object on later loads. The lambda
        /// captures this object.
        /// </summary>
        public System.Action AddCasonJoinsAction()
        {
            return () =>
                {
                    Game1.World.Player3.InParty = true;
                    IsVisible = false;
                    AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.CasonHasJoinedTheParty = true;
                };
        }

        /// <summary>
        /// Works like AddCasonJoinsAction for Player2, and also clears ShowMissingLyraStatement
        /// when run.
        /// </summary>
        public System.Action AddLyraJoinsAction()
        {
            return () =>
                {
                    Game1.World.Player2.InParty = true;
                    IsVisible = false;
                    AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.LyraHasJoinedTheParty = true;
                    AMeaningfulNameThatMeansAllTheVariablesThatHoldTheStateOfObjectsInTheGameAreStoredHere.ShowMissingLyraStatement = false;
                };
        }

        /// <summary>
        /// Returns a closed outline of the rectangle (five points, with topLeft repeated), followed
        /// by points on horizontal and then vertical lines every step inside it. Each new point
        /// goes on the side chosen by the parity of the list count, so consecutive points alternate
        /// sides. step must be positive, or the loops never end when the box has height or width.
        /// </summary>
        protected System.Collections.Generic.List<Vector2> FillInteractiveAreaRect(Vector2 topLeft, Vector2 bottomRight, float step) {
            var retVal = new System.Collections.Generic.List<Vector2>
			             {
			                 topLeft,
			                 new Vector2(topLeft.X, bottomRight.Y),
			                 bottomRight,
			                 new Vector2(bottomRight.X, topLeft.Y),
			                 topLeft
			             };

            float y = topLeft.Y;
            // The strict < keeps lines off the far edge, which the outline already covers.
            // Example: (0,0) to (10,10) with step 4 adds (10,4) and (0,8), then (4,10) and (8,0),
            // for nine points in all.
            while (y + step < bottomRight.Y) {
                y += step;
                retVal.Add(new Vector2(retVal.Count % 2 == 0 ? topLeft.X : bottomRight.X, y));
            }

            float x = topLeft.X;
            while (x + step < bottomRight.X) {
                x += step;
                retVal.Add(new Vector2(x, retVal.Count % 2 == 0 ? topLeft.Y : bottomRight.Y));
            }

            return retVal;
        }

        #endregion
    }
}
