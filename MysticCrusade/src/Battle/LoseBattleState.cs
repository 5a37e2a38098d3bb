/*
 * Shows the defeat screen. "You Lost" in the 96-point font slides down from above the screen to
 * the vertical centre while the battle's lost-animation flag is set. Once the flag is false, a
 * select press revives the players and ends the battle; every other action is a no-op.
 */
using System;
using Microsoft.Xna.Framework;

namespace MysticCrusade.Battle
{
    public class LoseBattleState : IBattleState
    {
        Battle _battle;
        String text = "You Lost";
        float finalTextYPosition;
        Vector2 currentTextPosition;
        float yDelta = 400;

        public LoseBattleState(Battle battle)
        {
            _battle = battle;
            Initialize();
        }

        public void Initialize()
        {
            _battle.IsLostAnimationActive = false;

            // The text is centred on x 640 and comes to rest centred on y 360; it starts one text
            // height above 0, so it begins off screen.
            float xPosition = 640 - InterfaceUtility.Vera96Font.MeasureString(text).X / 2;
            finalTextYPosition = 360 - InterfaceUtility.Vera96Font.MeasureString(text).Y/2;
            currentTextPosition = new Vector2(xPosition, -InterfaceUtility.Vera96Font.MeasureString(text).Y);
        }

        public void Update()
        {
            if (_battle.IsLostAnimationActive)
            {
                
                if (currentTextPosition.Y < finalTextYPosition)
                {
                    // The text moves 400 pixels per second scaled by frame time, so a 1/60 s frame
                    // drops it about 6.7 pixels; it can pass the final Y by up to one step before
                    // the flag clears.
                    currentTextPosition.Y += yDelta * (float)(_battle.GameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    _battle.IsLostAnimationActive = false;
                }
            }

            // This check runs whenever the flag is false, including right after Initialize cleared
            // it.
            if (!_battle.IsLostAnimationActive && MysticCrusade.Game1.Input.SelectInput())
            {
                _battle.RevivePlayers();
                _battle.BattleInProgress = false;
            }
        }

        public void ChooseTurn()
        {
        }

        public void Attack()
        {
        }

        public void Back()
        {
        }

        public void Spell()
        {
        }

        public void Item()
        {
        }

        public void Run()
        {
        }

        public void Select()
        {
        }

        public void Cast()
        {
        }

        public void Use()
        {
        }

        public void Draw()
        {
            _battle.SpriteBatch.DrawString(
                InterfaceUtility.Vera96Font, 
                text,
                currentTextPosition, 
                Color.DarkRed);
        }
    }
}
