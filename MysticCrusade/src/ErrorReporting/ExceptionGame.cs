using System;
using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ErrorReporting
{
    /// <summary>
    /// The crash screen: shows the exception that stopped the game, with its stack trace, and
    /// closes on Escape or the pad's Back. It sends no report anywhere.
    /// </summary>
    public class ExceptionGame : Game
    {
        private readonly Exception exception;
        private readonly GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private SpriteFont font;

        public ExceptionGame(Exception exception)
        {
            this.exception = exception;
            // MonoGame DesktopGL deletes a disposed game's GL context in the next game's run loop,
            // after SDL has been shut down and started again, which crashes; the failed game's
            // context went with its SDL session, so it is dropped from that queue here.
            ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = MysticCrusade.Game1.BackBufferWidth;
            graphics.PreferredBackBufferHeight = MysticCrusade.Game1.BackBufferHeight;
            Content.RootDirectory = "Content";
            Console.Error.WriteLine(exception);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>(@"Fonts/Vera14");
        }

        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) || GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Back))
            {
                Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkBlue);
            spriteBatch.Begin();
            spriteBatch.DrawString(font, "The game has stopped because of an error. Press Escape to close.", new Vector2(20, 20), Color.White);
            spriteBatch.DrawString(font, exception.GetType().FullName + ": " + exception.Message, new Vector2(20, 60), Color.Yellow);
            spriteBatch.DrawString(font, exception.StackTrace ?? string.Empty, new Vector2(20, 100), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
