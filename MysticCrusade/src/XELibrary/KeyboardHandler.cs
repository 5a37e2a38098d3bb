using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// The keyboard of this frame and of the frame before, so that a key held over many frames is
    /// pressed only once.
    /// </summary>
    public class KeyboardHandler
    {
        private KeyboardState prevKeyboardState;
        private KeyboardState keyboardState;

        public void Update(KeyboardState state)
        {
            prevKeyboardState = keyboardState;
            keyboardState = state;
        }

        public bool IsKeyDown(Keys key)
        {
            return keyboardState.IsKeyDown(key);
        }

        public bool WasKeyPressed(Keys key)
        {
            return keyboardState.IsKeyDown(key) && prevKeyboardState.IsKeyUp(key);
        }
    }
}
