using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.VisualControl;

namespace MysticCrusade.Battle
{
    /// <summary>
    /// The turn order down the right edge of the battle screen: one panel per combatant, the one
    /// who acts next on top. Panels slide to their new places when the order changes, and the
    /// fallen are hidden.
    /// </summary>
    public class BattleTimeline
    {
        private const float Left = Game1.BackBufferWidth - BattleTimelineCombatant.BorderWidth, Top = 150;

        public List<BattleTimelineCombatant> BattleTimelineCombatants = new List<BattleTimelineCombatant>();

        public void Initialize(List<CombatantState> turns, IServiceProvider serviceProvider)
        {
            BattleTimelineCombatants = turns.Select((turn, i) =>
                new BattleTimelineCombatant(turn.Combatant, SlotPosition(i), serviceProvider)).ToList();
        }

        public void UpdateTimeline(List<CombatantState> turns)
        {
            foreach (var battleTimelineCombatant in BattleTimelineCombatants)
            {
                var index = turns.FindIndex(turn => turn.Combatant == battleTimelineCombatant.Combatant);
                battleTimelineCombatant.Visible = index >= 0;
                if (index >= 0)
                {
                    battleTimelineCombatant.DesiredPosition = SlotPosition(index);
                }
            }
        }

        private static Vector2 SlotPosition(int index)
        {
            return new Vector2(Left, Top + index * BattleTimelineCombatant.BorderHeight);
        }

        public void Update(GameTime gameTime)
        {
            foreach (var battleTimelineCombatant in BattleTimelineCombatants)
            {
                battleTimelineCombatant.Update(gameTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var battleTimelineCombatant in BattleTimelineCombatants)
            {
                battleTimelineCombatant.Draw(spriteBatch);
            }
        }
    }
}
