/*
 * Represents one selectable menu entry that shows either a line of text or a delegated IMenuState
 * drawing, plus a pointer arrow while the entry is active. Each constructor fixes the entry height
 * from the font's measured text, from an image viewport, or from the delegate's height, and then
 * places the arrow against that height. Per frame, Update swings the arrow's X back and forth only
 * while IsActive is true. Draw paints the content and then the arrow.
 */
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MysticCrusade.InteractiveControl
{
    public class MenuState
    {
        #region Private
        #region Data Members
        /// <summary>
        /// xDelta moves at xDeltaDelta pixels per second between roughly xMinDelta and xMaxDelta.
        /// At 9 per second, one 3 pixel sweep takes a third of a second, so a full swing takes
        /// about two thirds.
        /// </summary>
        private const float xDeltaDelta = 9f, xMaxDelta = 3f, xMinDelta = 0f;
        private float xDelta;
        private bool increasingXDelta = true;
        /// <summary>
        /// Only Y is set up front. X stays at Position.X until the first Update made while the
        /// entry is active.
        /// </summary>
        private Vector2 ArrowPosition;
        #endregion
        #endregion

        #region Public
        #region Data Members
        public Vector2 Position { get; set; }
        public string Text { get; set; }
        public SpriteFont TextFont { get; set; }
        public Color Color { get; set; }
        public IMenuState SelfDrawingMenuState { get; set; }
        public Rectangle? ImageViewport { get; set; }
        public float MenuItemHeight { get; set; }
        public bool IsActive { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Leaves Text empty, so Draw shows only the arrow unless SelfDrawingMenuState is assigned
        /// later.
        /// </summary>
        public MenuState(float menuItemHeight)
        {
            Position = Vector2.Zero;
            Text = string.Empty;
            Color = Color.White;
            TextFont = InterfaceUtility.Vera40Font;
            MenuItemHeight = menuItemHeight;
            InitializeArrowPosition();
        }

        public MenuState(Vector2 position, float menuItemHeight)
        {
            Position = position;
            Text = string.Empty;
            Color = Color.White;
            TextFont = InterfaceUtility.Vera40Font;
            MenuItemHeight = menuItemHeight;
            InitializeArrowPosition();
        }

        public MenuState(Vector2 position, string text, Color color)
        {
            Position = position;
            Text = text;
            Color = color;
            TextFont = InterfaceUtility.Vera40Font;
            MenuItemHeight = TextFont.MeasureString(Text).Y;
            InitializeArrowPosition();
        }

        public MenuState(Vector2 position, string text, Color color, SpriteFont textFont)
        {
            Position = position;
            Text = text;
            Color = color;
            TextFont = textFont;
            MenuItemHeight = TextFont.MeasureString(Text).Y;
            InitializeArrowPosition();
        }

        /// <summary>
        /// Initialize receives the final Position before Height is read. Text stays null, so Draw
        /// falls through to the delegate.
        /// </summary>
        public MenuState(Vector2 position, IMenuState selfDrawingMenuState, Rectangle? imageViewport)
        {
            Position = position;
            SelfDrawingMenuState = selfDrawingMenuState;
            SelfDrawingMenuState.Initialize(Position);
            ImageViewport = imageViewport;
            MenuItemHeight = (ImageViewport.HasValue ? ImageViewport.Value.Height : SelfDrawingMenuState.Height);
            InitializeArrowPosition();
        }

        /// <summary>
        /// Centres the arrow vertically in the entry, lifts it 4 pixels and rounds to whole pixels.
        /// For example, height 48 and arrow height 20 give Position.Y + 14 - 4 = Position.Y + 10.
        /// Call it again after changing Position or MenuItemHeight, since nothing else moves the
        /// arrow's Y.
        /// </summary>
        public void InitializeArrowPosition()
        {
            ArrowPosition = Position;
            ArrowPosition.Y = (float)System.Math.Round(Position.Y + (MenuItemHeight - InterfaceUtility.ArrowViewport.Height) / 2 - 4);
        }

        public void Update(GameTime gameTime)
        {
            if (IsActive)
            {
                if (increasingXDelta)
                {
                    xDelta += xDeltaDelta * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // The comparison is inclusive, so xDelta passes the limit by one frame's step
                    // before the direction flips.
                    increasingXDelta = (xDelta <= xMaxDelta);
                }
                else
                {
                    xDelta -= xDeltaDelta * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    increasingXDelta = (xDelta <= xMinDelta);
                }
                // A larger xDelta pushes the arrow further left of the arrow-width gap in front of
                // the entry.
                ArrowPosition.X = Position.X - InterfaceUtility.ArrowViewport.Width - xDelta;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Non-empty text takes precedence over the delegate.
            if (!string.IsNullOrEmpty(Text))
            {
                spriteBatch.DrawString(TextFont, Text, Position, Color);
            }
            else if (SelfDrawingMenuState != null)
            {
                SelfDrawingMenuState.Draw(spriteBatch);
            }
            if (IsActive)
            {
                spriteBatch.Draw(InterfaceUtility.Arrow, ArrowPosition, InterfaceUtility.ArrowViewport, Color.White);
            }
        }
        #endregion
        #endregion
    }
}
