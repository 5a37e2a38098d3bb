/*
 * A drawable component that overlays a version label and, at Normal debug level or higher, the
 * number of frames drawn during the last second. Update adds up frame time and, once a second,
 * publishes the count that Draw has been raising, then resets it. Each string is drawn twice,
 * first in Color2 at a one-pixel offset and then in Color on top, which gives a shadow effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade
{
    public class FrameRateCounter : DrawableGameComponent
    {
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        TimeSpan elapsedTime = TimeSpan.Zero;

        int frameRate = 0;
        int frameCounter = 0;

        public Vector2 Position { get; set; }
        public Vector2 Position2 { get; set; }
        public Vector2 Position3 { get; set; }
        public Vector2 Position4 { get; set; }
        public Color Color { get; set; }
        public Color Color2 { get; set; }

        public FrameRateCounter(Game game, Vector2 position, Color color, Color color2)
            : base(game)
        {
            content = game.Content;

            this.Position = position;
            // The shadow positions sit one pixel right and down, and the FPS line sits 16 pixels
            // below the label.
            this.Position2 = new Vector2(Position.X + 1, Position.Y + 1);

            this.Position3 = new Vector2(Position.X, Position.Y + 16);
            this.Position4 = new Vector2(Position3.X + 1, Position3.Y + 1);
            
            this.Color = color;
            this.Color2 = color2;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(this.GraphicsDevice);
            spriteFont = content.Load<SpriteFont>("Fonts/FPSFont");
        }

        protected override void UnloadContent()
        {
            // content is the game's own ContentManager, so Unload releases every asset loaded
            // through it, not just this font.
            content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of resetting keeps the overflow: an elapsed 1.016
                // s leaves 0.016 s toward the next window.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Counting in Draw measures rendered frames, so updates whose draw is skipped are not
            // counted.
            frameCounter++;

            spriteBatch.Begin();
            spriteBatch.DrawString(spriteFont, "InDev 0.0.6.0", Position2, Color2);
            spriteBatch.DrawString(spriteFont, "InDev 0.0.6.0", Position, Color);
            if (Game1.DebugLevel >= DebugLevel.Normal)
            {
                string fpsLevel = string.Format("FPS: {0}", frameRate);

                spriteBatch.DrawString(spriteFont, fpsLevel, Position4, Color2);
                spriteBatch.DrawString(spriteFont, fpsLevel, Position3, Color);

            }
            spriteBatch.End();

        }
    }
}
