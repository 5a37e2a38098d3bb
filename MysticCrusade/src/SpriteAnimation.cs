/*
 * Picks which cell of a 4x4 sprite sheet to show for a character: rows are facing directions and
 * columns are step poses. AnimateTexture turns a facing angle into a Direction row and adds up
 * absolute movement to alternate between the two stride columns, returning to the standing column
 * when movement stops. GetViewport turns the chosen row and column into a source rectangle, so it
 * reflects the most recent AnimateTexture call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace MysticCrusade
{
    public class SpriteAnimation
    {
        //  num elements y:  4   south
        //                       east
        //                       west
        //                       north
        //  num elements x:  4 

        public Texture2D Texture;
        public Texture2D ShadowTexture;
        public Rectangle Viewport;
        public int Slide;
        public Direction Direction;
        public ContentManager Content { get { return _content; } }
        ContentManager _content;


        /// <summary>
        /// Running total of absolute movement since the character last stood still; it is reset
        /// whenever movement is zero.
        /// </summary>
        public Vector2 movementDeltas = Vector2.Zero;

        public SpriteAnimation()
        { }

        public SpriteAnimation(ContentManager content, string path, Rectangle viewport)
        {
            _content = content;
            Texture = Content.Load<Texture2D>(path);
            Viewport = viewport;
        }

        public void AnimateTexture(double angleOfDirection, Vector2 movement)
        {
            //This function affects both rotation and sprite animation.

            this.Direction = GetDirection(angleOfDirection);
            movementDeltas.Y += Math.Abs(movement.Y);
            movementDeltas.X += Math.Abs(movement.X);
            // Every 180 units of travel is one stride cycle: the first 90 use column 0 and the
            // next 90 use column 2. For example, a total of 200 gives 200 % 180 = 20, so column 0.
            int slideCheck = (int)(movementDeltas.X + movementDeltas.Y) % 180;
            if (movement == Vector2.Zero)
            {
                Slide = 1;
                movementDeltas = Vector2.Zero;
            }
            else if (slideCheck < 90)
                Slide = 0;
            else
                Slide = 2; //1 is standing, 0 and 2 are slides to the sides.  It makes it more lively
        }

        public Rectangle GetViewport()
        {
            // Each cell is a quarter of Viewport's width and height, and Viewport's X and Y are
            // ignored. For example, a 128x128 Viewport with Slide 2 and a row value of 3 gives
            // (257/4=64, 385/4=96, 32, 32).
            return new Rectangle(((Viewport.Width * Slide) + 1)/4, ((Viewport.Height * (int)Direction) + 1) / 4, Viewport.Width/4, Viewport.Height/4);
        }


        /// <summary>
        /// Angle bands: (-135, -44.9] is North, (-44.9, 44.9] is East, (44.9, 135] is South, and
        /// anything else, including values beyond ±135 and NaN, falls through to West.
        /// </summary>
        private Direction GetDirection(double angleOfDirection)
        {
            #region direction code

            //set the spriteanimation to where we are facing.  four sets of directionsd

            if (angleOfDirection > -135 && angleOfDirection <= -44.9)
                return Direction.North;
            else if (angleOfDirection > -44.9 && angleOfDirection <= 44.9)
                return Direction.East;
            else if (angleOfDirection > 44.9 && angleOfDirection <= 135)
                return Direction.South;
            else
                return Direction.West;
            #endregion
        }
    }
}
