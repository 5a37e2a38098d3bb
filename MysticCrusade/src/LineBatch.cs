/*
 * Draws straight lines with a SpriteBatch by rotating and stretching a single white pixel; Init
 * must run before any DrawLine call.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MysticCrusade
{
    public static class LineBatch
    {
        static Texture2D _empty_texture;

        static bool _set_data = false;

        public static void Init(GraphicsDevice device)
        {
            _empty_texture = new Texture2D(device, 1, 1, false, SurfaceFormat.Color);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2)
        {
            DrawLine(batch, color, point1, point2, 0);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2, float Layer)
        {
            // The pixel is filled white on first use, so the color passed to Draw tints it to
            // exactly that color.
            if (!_set_data)
            {
                _empty_texture.SetData(new Color[] { Color.White });
                _set_data = true;
            }

            float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
            float distance = (point2 - point1).Length();

            // Example: (0,0) to (3,4) gives a distance of 5 and an angle of about 0.93 rad.
            // Scaling X by 5 stretches the pixel into a one-pixel-thick line that starts at
            // point1, because the origin is zero.
            batch.Draw(_empty_texture, point1, null, color, angle, Vector2.Zero, new Vector2(distance, 1), SpriteEffects.None, Layer);
        }
    }
}
