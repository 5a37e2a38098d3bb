/*
 * Exposes current keyboard, gamepad, button and mouse state, plus the previous mouse state for
 * comparing frames.
 */
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    public interface IInputHandler
    {
        KeyboardHandler KeyboardState { get; }
        GamePadState[] GamePads { get; }
        ButtonHandler ButtonHandler { get; }
        MouseState MouseState { get; }
        MouseState PreviousMouseState { get; }
    }
}
