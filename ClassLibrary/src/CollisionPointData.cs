/*
 * Holds one collision shape: a list of points, a bounding rectangle used to cut down point checks,
 * a transition Y value and a Loop flag. The copy constructor gives the copy its own point list.
 */
namespace ClassLibrary
{
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;

    /// <summary>Floor Data </summary>
    public class CollisionPointData
    {
        #region Fields

        /// <summary> Where to load next map</summary>
        public float TransitionYAxis;

        /// <summary> All points to collide with</summary>
        public List<Vector2> CollisionPoints = new List<Vector2>();

        /// <summary> Does player transition from top to bottom ofVerticalBorder </summary>
        public bool Loop = true;

        /// <summary> Square rectangle  to decrease collision checking loops </summary>
        public Rectangle CollisionPointsRectangle;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves TransitionYAxis at 0, CollisionPoints empty and Loop true; loaders such as
        /// WorldData and PropInfo fill the fields afterwards.
        /// </summary>
        public CollisionPointData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollisionPointData" /> class by copying the original.
        /// </summary>
        /// <param name="original">The original.</param>
        public CollisionPointData(CollisionPointData original)
        {
            this.TransitionYAxis = original.TransitionYAxis;
            this.Loop = original.Loop;

            // Vector2 and Rectangle are structs, so points and the rectangle are copied by value,
            // and the new list means adding or removing points on one object leaves the other
            // unchanged.
            foreach (Vector2 originalPoint in original.CollisionPoints)
            {
                this.CollisionPoints.Add(new Vector2(originalPoint.X, originalPoint.Y));
            }

            this.CollisionPointsRectangle =
                new Rectangle(
                    original.CollisionPointsRectangle.X,
                    original.CollisionPointsRectangle.Y,
                    original.CollisionPointsRectangle.Width,
                    original.CollisionPointsRectangle.Height);
        }

        #endregion
    }
}
