/*
 * A two-texture world object that flips between two states when interacted with and returns the
 * resulting state to the caller.
 */
using System.Collections.Generic;
using ClassLibrary;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace MysticCrusade.Props
{
    public class Switch : WorldObject, Interfaces.InteractiveObject
    {
        public Texture2D FirstTexture;
        public Texture2D SecondTexture;

        public bool FirstState = true;

        public InteractionType InteractionType { get; set; }
        public List<GameAction> GameActions { get; set; }

        public Switch(ContentManager content, string contentPath, string secondContentPath, Vector2 position)
            : base(content, contentPath, position)
        {
            InteractionType = ClassLibrary.InteractionType.Action;

            FirstTexture = content.Load<Texture2D>(contentPath);
            SecondTexture = content.Load<Texture2D>(secondContentPath);
        }

        /// <summary>
        /// A bool argument forces that state, and any other argument toggles it. The displayed
        /// texture follows the state, and the new state is returned boxed. Example: starting from
        /// true, a non-bool call shows SecondTexture and returns false.
        /// </summary>
        public object InteractWith(object args)
        {
            if (args.GetType() == typeof(bool))
            {
                FirstState = (bool)args;
            }
            else
            {
                FirstState = !FirstState;
            }

            this.Texture = (FirstState) ? FirstTexture : SecondTexture;

            return FirstState;
        }

        public Vector2 GetPosition()
        {
            return Position;
        }

        public List<Vector2> GetInteractiveArea()
        {
            // The interactive area is the object's collision point set rather than a separate
            // region.
            return CollisionPointData.CollisionPoints;
        }
    }
}
