/*
 * Lays out and drives the row of party status panels shown during battle, and defines the floating
 * text used for battle feedback. StatusDisplayContainer owns one StatusDisplay per player plus a
 * MenuNavigationHelper. Initialize must run before the selection methods, which build a one-row
 * menu over the living players whose A and B actions call back into the battle's current state.
 * MovingText slides a string towards a target position at a decelerating speed while blending its
 * color channels towards an end color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ClassLibrary.Interfaces;
using MysticCrusade.InteractiveControl;

namespace MysticCrusade.Battle
{
    public class StatusDisplayContainer
    {
        public List<StatusDisplay> statusDisplays;
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Menu laid over the panels; each selection method replaces its states, and Draw renders
        /// it after the panels.
        /// </summary>
        public MenuNavigationHelper MenuNavigationHelper;

        public StatusDisplayContainer(IServiceProvider serviceProvider)
        {
            statusDisplays = new List<StatusDisplay>();
            this.serviceProvider = serviceProvider;
            MenuNavigationHelper = new MenuNavigationHelper();
        }

        /// <summary>
        /// Panels are 206 pixels apart and centered on x = 640: with three players the leftmost x
        /// is 640 - 3*206/2 = 331, giving 331, 537 and 743. Each panel starts at y 757 with
        /// topPosition as its desired y.
        /// </summary>
        public void Initialize(List<ICombatant> players, float topPosition)
        {
            // The dropped panels' own content is unloaded before they are replaced.
            statusDisplays.ForEach(s => s.Content.Unload());
            statusDisplays.Clear();
            float centerPosition = 640f;
            float leftmostStatusBoxDrawPosition = centerPosition - ((players.Count * 206f) / 2.0f);
            for (int i = 0; i < players.Count(); i++)
            {
                StatusDisplay statusDisplay = null;

                statusDisplay = new StatusDisplay(serviceProvider, players[i]);

                // IndexOf equals i unless the same combatant is listed twice, in which case both
                // panels get the first one's position.
                statusDisplay.TopLeftPosition = new Vector2(leftmostStatusBoxDrawPosition + players.IndexOf(players[i]) * 206f, 757f);
                statusDisplay.DesiredTopLeftPosition = new Vector2(leftmostStatusBoxDrawPosition + players.IndexOf(players[i]) * 206f, topPosition);

                statusDisplays.Add(statusDisplay);
            }
        }

        public void UpdatePlayersForPlayerSpellSelection(Battle battle)
        {
            // The grid has one row and a column per living player, so players at 0 HP get no
            // entry; j packs entries left to right without gaps, e.g. with four players and the
            // second at 0 HP the columns hold the first, third and fourth.
            MenuStateGroup[,] states = new MenuStateGroup[1, statusDisplays.Count(p => p.Player.HP > 0)];

            int j = 0;
            for (int i = 0; i < statusDisplays.Count(); i++)
            {
                StatusDisplay statusDisplay = statusDisplays[i];

                if (statusDisplay.Player.HP > 0)
                {
                    MenuStateGroup partyMember = new MenuStateGroup(MenuNavigationHelper, statusDisplay.TopLeftPosition, 158f);
                    // Captured per iteration, so each entry's A action targets the player of its
                    // own panel.
                    ICombatant activePlayer = statusDisplay.Player;

                    // Target is set first so the current state's Cast sees the chosen player; the
                    // menu's active entry is cleared afterwards.
                    partyMember.AButtonAction = () =>
                        {
                            battle.Target = activePlayer;

                            battle.BattleState.Cast();

                            MenuNavigationHelper.ActiveState = null;
                        };

                    partyMember.BButtonAction = () => battle.BattleState.Back();

                    states[0, j] = partyMember;

                    j++;
                }
            }

            MenuNavigationHelper.SetStates(states, false);
        }

        /// <summary>
        /// Same layout as the spell version, but the A action calls Use, which in an item-targeting
        /// state spends the item on the chosen player.
        /// </summary>
        public void UpdatePlayersForPlayerItemSelection(Battle battle)
        {
            MenuStateGroup[,] states = new MenuStateGroup[1, statusDisplays.Count(p => p.Player.HP > 0)];

            int j = 0;
            for (int i = 0; i < statusDisplays.Count(); i++)
            {
                StatusDisplay statusDisplay = statusDisplays[i];

                if (statusDisplay.Player.HP > 0)
                {
                    MenuStateGroup partyMember = new MenuStateGroup(MenuNavigationHelper, statusDisplay.TopLeftPosition, 158f);
                    ICombatant activePlayer = statusDisplay.Player;

                    partyMember.AButtonAction = () =>
                    {
                        battle.Target = activePlayer;

                        battle.BattleState.Use();

                        MenuNavigationHelper.ActiveState = null;
                    };

                    partyMember.BButtonAction = () => battle.BattleState.Back();

                    states[0, j] = partyMember;

                    j++;
                }
            }

            MenuNavigationHelper.SetStates(states, false);
        }

        /// <summary>
        /// Selects only the panel whose player is the given combatant, compared by reference; a
        /// combatant with no panel leaves every panel unselected.
        /// </summary>
        public void SetActivePlayer(ICombatant combatant)
        {
            foreach (var statusDisplay in statusDisplays)
            {
                statusDisplay.IsSelected = statusDisplay.Player == combatant;
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (var statusDisplay in statusDisplays)
            {
                statusDisplay.Update(gameTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch, bool highlightActivePlayer)
        {
            foreach (var statusDisplay in statusDisplays)
            {
                statusDisplay.Draw(spriteBatch, highlightActivePlayer);
            }

            MenuNavigationHelper.Draw(spriteBatch);
        }
    }

    /// <summary>
    /// Floating text that moves each axis independently towards DesiredPosition and blends its
    /// color towards DesiredColor, one step per Update.
    /// </summary>
    public class MovingText
    {
        public string Text;
        public Vector2 AnimationSpeed;
        public Vector2 AnimationSpeedChangeOverTime;
        public Vector2 Position;
        public Vector2 DesiredPosition;
        public int ColorChangeSpeed;
        /// <summary>
        /// The colors are also kept as 0..1 float vectors so each frame can take fractional steps
        /// that byte channels could not store.
        /// </summary>
        public Vector4 FatColor;
        public Vector4 FatDesiredColor;
        public Color Color;
        public Color DesiredColor;
        public SpriteFont SpriteFont;

        /// <summary>
        /// Speed starts at 150 pixels per second on each axis and drops by 150 per second, so it is
        /// 75 after 0.5 s and settles at the floor of 10 after about 0.93 s. A ColorChangeSpeed of
        /// 1 lets a channel cross the full 0..1 range in one second.
        /// </summary>
        public MovingText(string text, Vector2 startingPosition, Vector2 endingPosition, Color color, Color endingColor)
        {
            Text = text;
            Position = startingPosition;
            DesiredPosition = endingPosition;
            Color = color;
            DesiredColor = endingColor;
            FatColor = color.ToVector4();
            FatDesiredColor = endingColor.ToVector4();
            SpriteFont = InterfaceUtility.Vera32Font;
            AnimationSpeed = new Vector2(150, 150);
            ColorChangeSpeed = 1;
            AnimationSpeedChangeOverTime = new Vector2(-150, -150);
        }

        public void Update(GameTime gameTime)
        {
            // Speed is reduced before moving and never falls below 10, so the text keeps
            // approaching its target instead of stalling.
            AnimationSpeed.X = Math.Max(10, AnimationSpeed.X + AnimationSpeedChangeOverTime.X * (float)gameTime.ElapsedGameTime.TotalSeconds);
            AnimationSpeed.Y = Math.Max(10, AnimationSpeed.Y + AnimationSpeedChangeOverTime.Y * (float)gameTime.ElapsedGameTime.TotalSeconds);

            // Moving in the X direction
            if (Position.X != DesiredPosition.X)
            {
                // Each step is clamped at DesiredPosition so a long frame cannot overshoot; once
                // equal, that axis stops moving.
                if (Position.X > DesiredPosition.X)
                {
                    Position.X -= AnimationSpeed.X * (float)gameTime.ElapsedGameTime.TotalSeconds;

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
            }

            // Moving in the Y direction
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
            }

            // Because || short-circuits, only the first channel still off target in W, X, Y, Z
            // order is stepped in a frame, so alpha finishes before red, green and blue start.
            bool colorChange = false;
            colorChange = colorChange || ApplyTransition(ref FatColor.W, FatDesiredColor.W, ColorChangeSpeed, gameTime);
            colorChange = colorChange || ApplyTransition(ref FatColor.X, FatDesiredColor.X, ColorChangeSpeed, gameTime);
            colorChange = colorChange || ApplyTransition(ref FatColor.Y, FatDesiredColor.Y, ColorChangeSpeed, gameTime);
            colorChange = colorChange || ApplyTransition(ref FatColor.Z, FatDesiredColor.Z, ColorChangeSpeed, gameTime);

            // Color is rebuilt only when a channel moved, and multiplying by W premultiplies
            // alpha, e.g. a W of 0.5 halves every channel.
            if (colorChange)
                Color = new Color(FatColor) * FatColor.W;
        }

        /// <summary>
        /// Steps one channel towards its target by animationSpeed times the frame time, clamping at
        /// the target; it returns whether the channel differed at the start, so it still reports
        /// true on the frame it lands.
        /// </summary>
        private bool ApplyTransition(ref float editableValue, float desiredValue, float animationSpeed, GameTime gameTime)
        {
            bool colorChange = editableValue != desiredValue;
            if (colorChange)
            {
                if (editableValue > desiredValue)
                {
                    editableValue -= animationSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (editableValue < desiredValue)
                    {
                        editableValue = desiredValue;
                    }
                }
                else if (editableValue < desiredValue)
                {
                    editableValue += animationSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (editableValue > desiredValue)
                    {
                        editableValue = desiredValue;
                    }
                }
            }

            return colorChange;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(SpriteFont, Text, Position, Color);
        }
    }

}
