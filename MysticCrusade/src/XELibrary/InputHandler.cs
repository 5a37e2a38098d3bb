/*
 * Polls the keyboard, four game pads and the mouse once per frame and answers named input
 * questions from that snapshot. The constructor registers the component as the IInputHandler
 * service. Update shifts the current state into the previous one, so the Pressed queries are true
 * only on the frame a key or button goes down. Update must run before the queries in each frame.
 * Every combined query checks player one's pad only.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// Reads the keyboard, the game pads and the mouse once a frame and names the game's inputs.
    /// Keys are listed under Controls in the README.
    /// </summary>
    public class InputHandler : GameComponent, IInputHandler
    {
        private readonly KeyboardHandler keyboard = new KeyboardHandler();
        private readonly ButtonHandler buttonHandler = new ButtonHandler();
        /// <summary>
        /// This array is refilled each frame. ButtonHandler copies it into its own arrays, so
        /// overwriting it next frame leaves the stored previous state intact.
        /// </summary>
        private readonly GamePadState[] gamePads = new GamePadState[4];
        private MouseState mouseState;
        private MouseState prevMouseState;

        public InputHandler(Game game)
            : base(game)
        {
            // Other code finds this instance through Game.Services by the IInputHandler type.
            game.Services.AddService(typeof(IInputHandler), this);
        }

        public KeyboardHandler KeyboardState { get { return keyboard; } }
        /// <summary>
        /// Returns the live array that Update overwrites, not a copy.
        /// </summary>
        public GamePadState[] GamePads { get { return gamePads; } }
        public ButtonHandler ButtonHandler { get { return buttonHandler; } }
        public MouseState MouseState { get { return mouseState; } }
        public MouseState PreviousMouseState { get { return prevMouseState; } }

        /// <summary>
        /// The keyboard handler moves its old state to previous inside its own Update. The mouse
        /// does the same here, before it is polled again.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            keyboard.Update(Keyboard.GetState());
            for (int i = 0; i < gamePads.Length; i++)
            {
                gamePads[i] = GamePad.GetState((PlayerIndex)i);
            }
            buttonHandler.Update(gamePads);
            prevMouseState = mouseState;
            mouseState = Mouse.GetState();

            base.Update(gameTime);
        }

        /// <summary>
        /// Edge test on either device: Enter held for three frames returns true only on the first
        /// of them.
        /// </summary>
        private bool Pressed(Keys key, Buttons button)
        {
            return keyboard.WasKeyPressed(key) || buttonHandler.WasButtonPressed(PlayerIndex.One, button);
        }

        /// <summary>
        /// Level test: true on every frame the key or button is held. gamePads[0] is player one's
        /// pad.
        /// </summary>
        private bool Down(Keys key, Buttons button)
        {
            return keyboard.IsKeyDown(key) || gamePads[0].IsButtonDown(button);
        }

        /// <summary>
        /// Select takes Enter, Space or pad A. Space has no pad counterpart, so it is checked on
        /// its own.
        /// </summary>
        public bool SelectInput() { return Pressed(Keys.Enter, Buttons.A) || keyboard.WasKeyPressed(Keys.Space); }
        public bool BackInput() { return Pressed(Keys.Back, Buttons.B); }
        public bool EscapeInput() { return Pressed(Keys.Escape, Buttons.Back); }
        public bool StatusMenuInput() { return Pressed(Keys.Tab, Buttons.Start); }
        public bool LeftBumperInput() { return Pressed(Keys.Q, Buttons.LeftShoulder); }
        public bool RightBumperInput() { return Pressed(Keys.E, Buttons.RightShoulder); }
        /// <summary>
        /// Keyboard only: F has no pad button.
        /// </summary>
        public bool StartRandomEncounter() { return keyboard.WasKeyPressed(Keys.F); }
        public bool ToggleRandomEncounter() { return Pressed(Keys.X, Buttons.X); }

        // With includeThumbStick the left stick pushed that way counts as the pad's direction.
        public bool UpInput(bool includeThumbStick) { return Pressed(Keys.Up, Buttons.DPadUp) || (includeThumbStick && buttonHandler.WasButtonPressed(PlayerIndex.One, Buttons.LeftThumbstickUp)); }
        public bool DownInput(bool includeThumbStick) { return Pressed(Keys.Down, Buttons.DPadDown) || (includeThumbStick && buttonHandler.WasButtonPressed(PlayerIndex.One, Buttons.LeftThumbstickDown)); }
        public bool LeftInput(bool includeThumbStick) { return Pressed(Keys.Left, Buttons.DPadLeft) || (includeThumbStick && buttonHandler.WasButtonPressed(PlayerIndex.One, Buttons.LeftThumbstickLeft)); }
        public bool RightInput(bool includeThumbStick) { return Pressed(Keys.Right, Buttons.DPadRight) || (includeThumbStick && buttonHandler.WasButtonPressed(PlayerIndex.One, Buttons.LeftThumbstickRight)); }

        /// <summary>
        /// These held-state checks ignore the thumbstick, unlike the pressed variants above.
        /// </summary>
        public bool IsUpInputDown() { return Down(Keys.Up, Buttons.DPadUp); }
        public bool IsDownInputDown() { return Down(Keys.Down, Buttons.DPadDown); }
        public bool IsLeftInputDown() { return Down(Keys.Left, Buttons.DPadLeft); }
        public bool IsRightInputDown() { return Down(Keys.Right, Buttons.DPadRight); }
        /// <summary>
        /// Either Shift key counts, and there is no pad equivalent.
        /// </summary>
        public bool IsShiftInputDown() { return keyboard.IsKeyDown(Keys.LeftShift) || keyboard.IsKeyDown(Keys.RightShift); }
    }
}
