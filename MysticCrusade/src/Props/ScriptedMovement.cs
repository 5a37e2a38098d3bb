/*
 * A timed steering command. Each frame it turns a heading by the turning speed in degrees per
 * second and turns that heading into a displacement at the movement speed, until DecrementTime
 * reports that the lifetime is used up.
 */
using System;
using Microsoft.Xna.Framework;

namespace MysticCrusade.Props {
    public class ScriptedMovement {
        private TimeSpan _lifeTime = new TimeSpan(0, 0, 2);
        private int _turningSpeed = 100;
        private int _movementSpeed = 100;

        public ScriptedMovement(TimeSpan lifeTime, int turningSpeed, int movementSpeed) {
            _lifeTime = lifeTime;
            _turningSpeed = turningSpeed;
            _movementSpeed = movementSpeed;
        }

        public bool DecrementTime(TimeSpan elapsedGameTime) {
            _lifeTime -= elapsedGameTime;

            // This returns true once the lifetime reaches zero or goes below it, and an overshoot
            // in the last frame is allowed.
            return (_lifeTime <= TimeSpan.Zero);
        }

        public double GetAngleOfDirection(GameTime gameTime, double angleOfDirection) {
            angleOfDirection += _turningSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            return angleOfDirection;
        }

        public Vector2 GetMovement(GameTime gameTime, double AngleOfDirection) {
            // For example, angle 90, speed 100 and a 0.016 s frame give about (0, 1.6), a step
            // down the screen.
            var vx = _movementSpeed * (float)Math.Cos(AngleOfDirection * (Math.PI / 180));
            var vy = _movementSpeed * (float)Math.Sin(AngleOfDirection * (Math.PI / 180));
            return new Vector2(vx, vy) * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
