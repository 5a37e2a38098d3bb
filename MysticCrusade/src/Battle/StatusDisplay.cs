/*
 * Draws one combatant's status panel: its name, HP and MP, plus one active battle modifier at a
 * time. Update slides the panel upward toward DesiredTopLeftPosition and, once per DurationLength
 * seconds, asks the combatant's BattleModifiers for the next modifier to show. Draw raises the
 * panel 20 pixels when it is selected and the caller asks for highlighting.
 */
using System;
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary;

namespace MysticCrusade.Battle
{
    public class StatusDisplay
    {
        /// <summary>
        /// Speed in pixels per second, applied only as an upward movement in Update.
        /// </summary>
        public const float AnimationSpeed = 400;

        /// <summary>
        /// Seconds each modifier stays on screen before the next one is fetched.
        /// </summary>
        public const double DurationLength = 1;

        public Texture2D statusDisplay;

        public ContentManager Content
        {
            get
            {
                return content;
            }
        }

        private ContentManager content;
        public Vector2 TopLeftPosition;

        public Vector2 DesiredTopLeftPosition;

        public bool IsSelected;

        public ICombatant Player;

        public ModifierData StatusEffect;

        /// <summary>
        /// Starts at 0, so the first Update drops it below zero and fetches a modifier immediately.
        /// </summary>
        public double DurationUntilNextStatusEffectDisplays = 0;

        public StatusDisplay(IServiceProvider serviceProvider, ICombatant player)
        {
            this.content = new ContentManager(serviceProvider, "Content");

            this.statusDisplay = Content.Load<Texture2D>("Battle/StatusDisplay");
            this.Player = player;
        }

        public void Update(GameTime gameTime)
        {
            // The panel only moves upward. If the step passes the target, it snaps to the target.
            // From y = 700 toward 690 at 0.0167 s per frame, it moves to about 693.3, then snaps
            // to 690. A target below the current position is reached on the first step.
            if (DesiredTopLeftPosition.Y != TopLeftPosition.Y)
            {
                TopLeftPosition.Y -= (float)gameTime.ElapsedGameTime.TotalSeconds * AnimationSpeed;

                if (DesiredTopLeftPosition.Y > TopLeftPosition.Y)
                {
                    TopLeftPosition.Y = DesiredTopLeftPosition.Y;
                }
            }

            DurationUntilNextStatusEffectDisplays -= gameTime.ElapsedGameTime.TotalSeconds;
            if (DurationUntilNextStatusEffectDisplays < 0)
            {
                DurationUntilNextStatusEffectDisplays = DurationLength;
                // Whatever GetNextModifierInTheList returns is shown until the next swap. Draw
                // skips the modifier line while StatusEffect is null.
                StatusEffect = this.Player.BattleModifiers.GetNextModifierInTheList();
            }
        }

        public void Draw(SpriteBatch spriteBatch, bool highlightActivePlayer)
        {
            // The 20-pixel lift applies only when the panel is selected and the caller passes
            // true. Battle.Draw passes false while messages are queued.
            var adjustedPosition = IsSelected && highlightActivePlayer ? TopLeftPosition + new Vector2(0, -20) : TopLeftPosition;
            spriteBatch.Draw(statusDisplay, adjustedPosition, Color.White);
            spriteBatch.DrawString(InterfaceUtility.Vera32Font, Player.Name, adjustedPosition + new Vector2(12, 10), Color.Black);
            spriteBatch.DrawString(InterfaceUtility.Vera16Font, "HP", adjustedPosition + new Vector2(12, 66), Color.Black);
            spriteBatch.DrawString(InterfaceUtility.Vera16Font, string.Format("{0}/{1}", Player.HP, Player.MaxHP), adjustedPosition + new Vector2(46, 66), Color.Black);
            spriteBatch.DrawString(InterfaceUtility.Vera16Font, "MP", adjustedPosition + new Vector2(12, 96), Color.Black);
            spriteBatch.DrawString(InterfaceUtility.Vera16Font, string.Format("{0}/{1}", Player.MP, Player.MaxMP), adjustedPosition + new Vector2(46, 96), Color.Black);

            if (StatusEffect != null)
            {
                // Beneficial modifiers use the beneficial text colour, and all others use the
                // negative colour.
                var modifierColor = StatusEffect.Beneficial ? InterfaceUtility.BeneficialTextColor() : InterfaceUtility.NegitiveTextColor();
                spriteBatch.DrawString(InterfaceUtility.Vera16Font, StatusEffect.DisplayName, adjustedPosition + new Vector2(12, 117), modifierColor);
            }
        }
    }
}
