/*
 * Menu panel contract: placed at a position, reports its height, and draws itself with a sprite
 * batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ClassLibrary.Interfaces
{
    public interface IMenuState
    {
        void Initialize(Vector2 Position);
        int Height { get; }
        void Draw(SpriteBatch spriteBatch);
    }
}
