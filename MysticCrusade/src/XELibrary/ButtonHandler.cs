using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// The game pads of this frame and of the frame before, so that a held button is pressed only
    /// once.
    /// </summary>
    public class ButtonHandler
    {
        private readonly GamePadState[] prevGamePadsState = new GamePadState[4];
        private readonly GamePadState[] gamePadsState = new GamePadState[4];

        public void Update(GamePadState[] gamePads)
        {
            gamePadsState.CopyTo(prevGamePadsState, 0);
            gamePads.CopyTo(gamePadsState, 0);
        }

        public bool WasButtonPressed(PlayerIndex playerIndex, Buttons button)
        {
            int index = (int)playerIndex;
            return gamePadsState[index].IsButtonDown(button) && prevGamePadsState[index].IsButtonUp(button);
        }
    }
}
