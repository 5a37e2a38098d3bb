/*
 * Draws one combatant's name inside a fixed-size bordered tag and slides the tag toward a target
 * position. The tag starts at the right edge of the back buffer at the target's height, so it
 * first glides in horizontally. Update moves X and Y independently toward DesiredPosition at
 * AnimationSpeed pixels per second, snaps to the target on overshoot, and rebuilds the border
 * whenever the tag moves. Assigning a new DesiredPosition starts a new slide, and setting Visible
 * to false both freezes the motion and hides the tag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary.Interfaces;
using MysticCrusade.InteractiveControl;

namespace MysticCrusade.VisualControl
{
    public class BattleTimelineCombatant
    {
        #region Freaky Magic Numbers

        public const int BorderHeight = 50, BorderWidth = 150;

        #endregion

        public ICombatant Combatant;  
        public Vector2 Position, DesiredPosition, TextOffset;
        
        /// <summary>
        /// At 400 pixels per second, a tag 280 pixels right of its target arrives in 0.7 seconds.
        /// </summary>
        public readonly Vector2 AnimationSpeed = new Vector2(400f, 400f);

        public bool Visible;

        public TexturedBorder Border;
        public Rectangle BorderViewport;

        public BattleTimelineCombatant(ICombatant combatant, Vector2 startingPosition, IServiceProvider serviceProvider)
        {
            Combatant = combatant;
            Position = new Vector2(Game1.BackBufferWidth, startingPosition.Y);
            DesiredPosition = startingPosition;
            // Centres the name vertically in the 50 pixel border, 15 pixels from its left edge. A
            // name 20 pixels tall gives an offset Y of 25 - 10 = 15.
            TextOffset = new Vector2(15f, BorderHeight / 2f - InterfaceUtility.Vera14Font.MeasureString(combatant.Name).Y / 2);

            BorderViewport = new Rectangle((int)Position.X, (int)Position.Y, BorderWidth, BorderHeight);
            Border = new TexturedBorder(serviceProvider);
            Border.SetPosition(BorderViewport);

            Visible = true;
        }

        public void Update(GameTime gameTime)
        {
            if (Visible)
            {
                if (Position.X != DesiredPosition.X)
                {
                    if (Position.X > DesiredPosition.X)
                    {
                        Position.X -= AnimationSpeed.X * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        // Clamps so a large frame step cannot carry the tag past the target and
                        // make it swing back and forth.
                        if (Position.X < DesiredPosition.X)
                        {
                            Position.X = DesiredPosition.X;
                        }
                    }
                    else if (Position.X < DesiredPosition.X)
                    {
                        Position.X += AnimationSpeed.X * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (Position.X > DesiredPosition.X)
                        {
                            Position.X = DesiredPosition.X;
                        }
                    }
                    // Position is truncated to whole pixels for the border, while the text uses
                    // the float Position, so the two can differ by under a pixel.
                    BorderViewport = new Rectangle((int)Position.X, (int)Position.Y, BorderWidth, BorderHeight);
                    Border.SetPosition(BorderViewport);
                }
                if (Position.Y != DesiredPosition.Y)
                {
                    if (Position.Y > DesiredPosition.Y)
                    {
                        Position.Y -= AnimationSpeed.Y * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (Position.Y < DesiredPosition.Y)
                        {
                            Position.Y = DesiredPosition.Y;
                        }
                    }
                    else if (Position.Y < DesiredPosition.Y)
                    {
                        Position.Y += AnimationSpeed.Y * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (Position.Y > DesiredPosition.Y)
                        {
                            Position.Y = DesiredPosition.Y;
                        }
                    }
                    BorderViewport = new Rectangle((int)Position.X, (int)Position.Y, BorderWidth, BorderHeight);
                    Border.SetPosition(BorderViewport);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Border.Draw(spriteBatch);
                spriteBatch.DrawString(InterfaceUtility.Vera14Font, Combatant.Name, Position + TextOffset, InterfaceUtility.EnabledTextColor());
            }
        }
    }
}
