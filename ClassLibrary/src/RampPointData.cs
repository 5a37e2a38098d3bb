/*
 * Shape data for one map ramp: its angle, orientation, outline points and bounding rectangle. The
 * copy constructor gives the copy its own point list, so editing one ramp's points leaves the
 * other unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ClassLibrary
{
    public class RampPointData
    {
        public float Angle;
        public RampType Type;
        public List<Vector2> RampPoints = new List<Vector2>();
        public Rectangle RampPointsRectangle;

        public RampPointData() {}
        public RampPointData(RampPointData original)
        {
            Type = original.Type;
            Angle = original.Angle;
            foreach (Vector2 rampPoint in original.RampPoints)
            {
                RampPoints.Add(rampPoint);
            }
            RampPointsRectangle = original.RampPointsRectangle;

        }
    }
}
