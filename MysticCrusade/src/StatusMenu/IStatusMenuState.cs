/*
 * Contract for each status-menu screen: setup, per-frame update and draw, plus moves to the item,
 * spell, equipment and save screens or back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.StatusMenu
{
    public interface IStatusMenuState
    {
        void Initialize();
        void Update(GameTime gameTime);
        void GoToItem();
        void GoToSpell();
        void GoToEquipment();
        void GoToSave();
        void Back();
        void Draw(SpriteBatch spriteBatch);
    }
}
