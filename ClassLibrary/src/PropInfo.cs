/*
 * Bundles a prop's collision shape with its animation settings, built either empty or from
 * compiled content. The collision part uses the same record layout as a world map's collision
 * shapes and is followed directly by the animation fields.
 */
namespace ClassLibrary
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    /// <summary> Stores the information for the props in XNB and XML file for reading </summary>
    public class PropInfo
    {
        #region Fields

        /// <summary> Contains the collision information </summary>
        public CollisionPointData CollisionPointData;

        /// <summary> Contains the animation information </summary>
        public Animation Animation;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropInfo"/> class.
        /// </summary>
        public PropInfo()
        {
            // Creates empty parts so callers can set fields on both without null checks.
            this.CollisionPointData = new CollisionPointData();
            this.Animation = new Animation();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropInfo"/> class.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        internal PropInfo(ContentReader reader)
        {
            this.CollisionPointData = new CollisionPointData();
            this.Animation = new Animation();

            int pointCount = 0;
            Rectangle rectangle = new Rectangle();

            // Collision layout: TransitionYAxis, Loop, point count and points, then the rectangle
            // as X, Y, Width and Height, assigned once filled because Rectangle is a struct.
            this.CollisionPointData.TransitionYAxis = reader.ReadSingle();
            this.CollisionPointData.Loop = reader.ReadBoolean();
            pointCount = reader.ReadInt32();
            for (int index = 0; index < pointCount; index++)
            {
                this.CollisionPointData.CollisionPoints.Add(reader.ReadVector2());
            }

            rectangle.X = reader.ReadInt32();
            rectangle.Y = reader.ReadInt32();
            rectangle.Width = reader.ReadInt32();
            rectangle.Height = reader.ReadInt32();

            this.CollisionPointData.CollisionPointsRectangle = rectangle;


            // Animation layout in order: frame count, scroll flag, orientation as an int, height,
            // width per frame, loop flag, milliseconds between frames and play flag.
            this.Animation.Frames = reader.ReadInt32();
            this.Animation.Scroll = reader.ReadBoolean();
            this.Animation.Orientation = (ScrollingDirection)reader.ReadInt32();
            this.Animation.Height = reader.ReadInt32();
            this.Animation.WidthPerFrame = reader.ReadInt32();
            this.Animation.Loop = reader.ReadBoolean();
            this.Animation.MillisecondsBetweenFrames = reader.ReadInt32();
            this.Animation.Play = reader.ReadBoolean();
        }

        #endregion
    }
}
