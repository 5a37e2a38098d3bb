/*
 * Draws a resizable framed panel from four textures. One corner image is flipped into all four
 * corners, a top strip is flipped for the bottom edge, a left strip is flipped for the right edge,
 * and a background is stretched over the interior. The constructor loads the textures through its
 * own ContentManager rooted at Content. SetPosition lays out nine destination rectangles from a
 * bounding rectangle, and Draw renders them. SetPosition must run before Draw, because until then
 * every destination rectangle is zero-sized.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.VisualControl
{
    public class TexturedBorder
    {
        private Texture2D TopLeftCorner { get; set; }
        private Texture2D TopSlice { get; set; }
        private Texture2D LeftSlice { get; set; }
        private Texture2D BackgroundTexture { get; set; }

        /// <summary>
        /// Source regions: corners use a 16x16 area, each edge strip samples a single 1-pixel
        /// column or row stretched along its edge, and the background samples one pixel stretched
        /// over the interior.
        /// </summary>
        private readonly Rectangle TopLeftCornerViewport = new Rectangle(0, 0, 16, 16);
        private readonly Rectangle TopSliceViewport = new Rectangle(0, 0, 1, 16);
        private readonly Rectangle LeftSliceViewport = new Rectangle(0, 0, 16, 1);
        private readonly Rectangle BackgroundTextureViewport = new Rectangle(0, 0, 1, 1);

        private Rectangle TopLeftDestinationRect;
        private Rectangle TopRightDestinationRect;
        private Rectangle BottomLeftDestinationRect;
        private Rectangle BottomRightDestinationRect;

        private Rectangle TopDestinationRect;
        private Rectangle LeftDestinationRect;
        private Rectangle BottomDestinationRect;
        private Rectangle RightDestinationRect;

        private Rectangle BackgroundRect;

        public TexturedBorder(IServiceProvider serviceProvider)
        {
            ContentManager contentManager = new ContentManager(serviceProvider, "Content");

            TopLeftCorner = contentManager.Load<Texture2D>("Border/TopLeftCorner");
            TopSlice = contentManager.Load<Texture2D>("Border/TopSlice");
            LeftSlice = contentManager.Load<Texture2D>("Border/LeftSlice");
            BackgroundTexture = contentManager.Load<Texture2D>("Border/BackgroundTexture");
        }

        /// <summary>
        /// The layout reserves 16 pixels of corner on each side. For position (100, 50, 200, 120)
        /// the corners sit at x 100 and 284 and y 50 and 154. The top and bottom edges start at x
        /// 116 with width 168, and the left and right edges start at y 66 with height 88. The
        /// background is (116, 66, 168, 88). Widths or heights under 32 make edge and background
        /// sizes negative.
        /// </summary>
        public void SetPosition(Rectangle position)
        {
            this.TopLeftDestinationRect = new Rectangle(position.X, position.Y,
                TopLeftCornerViewport.Width, TopLeftCornerViewport.Height);

            this.TopRightDestinationRect = new Rectangle(position.X + position.Width - TopLeftCornerViewport.Width, position.Y,
                TopLeftCornerViewport.Width, TopLeftCornerViewport.Height);

            this.BottomLeftDestinationRect = new Rectangle(position.X,
                position.Y + position.Height - TopLeftCornerViewport.Height,
                TopLeftCornerViewport.Width, TopLeftCornerViewport.Height);

            this.BottomRightDestinationRect = new Rectangle(position.X + position.Width - TopLeftCornerViewport.Width,
                position.Y + position.Height - TopLeftCornerViewport.Height,
                TopLeftCornerViewport.Width, TopLeftCornerViewport.Height);

            this.TopDestinationRect = new Rectangle(position.X + TopLeftDestinationRect.Width, position.Y,
                position.Width - (TopLeftDestinationRect.Width * 2), TopSliceViewport.Height);

            // The bottom edge's Y offset uses the loaded TopSlice texture's height, while its
            // drawn height uses the 16-pixel viewport.
            this.BottomDestinationRect = new Rectangle(position.X + TopLeftDestinationRect.Width, position.Y + position.Height - (TopSlice.Height),
                position.Width - (TopLeftDestinationRect.Width * 2), TopSliceViewport.Height);

            this.LeftDestinationRect = new Rectangle(position.X, (position.Y + TopLeftCornerViewport.Height),
                LeftSliceViewport.Width, position.Height - (TopLeftCornerViewport.Height * 2));

            this.RightDestinationRect = new Rectangle(position.X + position.Width - LeftSliceViewport.Width, (position.Y + TopLeftCornerViewport.Height),
                LeftSliceViewport.Width, position.Height - (TopLeftCornerViewport.Height * 2));

            this.BackgroundRect = new Rectangle(position.X + TopLeftCornerViewport.Width, position.Y + TopLeftCornerViewport.Height,
                position.Width - (TopLeftCornerViewport.Width * 2), position.Height - (TopLeftCornerViewport.Height * 2));
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(TopLeftCorner, TopLeftDestinationRect, TopLeftCornerViewport, Color.White);
            // All four corners use the same top-left image, mirrored: horizontally for top-right,
            // vertically for bottom-left, and both ways for bottom-right.
            spriteBatch.Draw(TopLeftCorner, TopRightDestinationRect, TopLeftCornerViewport, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(TopLeftCorner, BottomLeftDestinationRect, TopLeftCornerViewport, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipVertically, 0f);
            spriteBatch.Draw(TopLeftCorner, BottomRightDestinationRect, TopLeftCornerViewport, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0f);

            spriteBatch.Draw(TopSlice, TopDestinationRect, TopSliceViewport, Color.White);
            // The top strip flipped vertically serves as the bottom edge.
            spriteBatch.Draw(TopSlice, BottomDestinationRect, TopSliceViewport, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipVertically, 0f);

            spriteBatch.Draw(LeftSlice, LeftDestinationRect, LeftSliceViewport, Color.White);
            // The left strip flipped horizontally serves as the right edge.
            spriteBatch.Draw(LeftSlice, RightDestinationRect, LeftSliceViewport, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);

            // The background rectangle lies wholly inside the border ring, so it does not cover
            // the edges even though it is drawn last.
            spriteBatch.Draw(this.BackgroundTexture, this.BackgroundRect, this.BackgroundTextureViewport, Color.White);

        }
    }
}
