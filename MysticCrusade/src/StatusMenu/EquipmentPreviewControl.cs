/*
 * Shows, for each party member, how a candidate piece of equipment would change their stats.
 * SetPlayerPositions lays members out left to right and builds one PlayerPositionData for each.
 * SetEquipment then computes each member's DEF or ATK difference, and Draw renders each face
 * beside its difference text. GetWidth returns the same total span SetPlayerPositions uses, so
 * callers can size or centre the row first. Positions must be set before SetEquipment or Draw have
 * anything to work on.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ClassLibrary.Interfaces;
using ClassLibrary.Equipment;
using ClassLibrary;
namespace MysticCrusade.StatusMenu
{
    public class EquipmentPreviewControl
    {
        const int marginBetweenPlayers = 150;

        private PlayerPositionData _playerData;
        private PlayerPositionData _player2Data;
        private PlayerPositionData _player3Data;

        /// <summary>
        /// Each member in the party adds 239, plus 150 when a later member follows. With all three
        /// present that is 239+150+239+150+239 = 1017; with only the first and third it is
        /// 239+150+239 = 628.
        /// </summary>
        public int GetWidth()
        {
            var width = 0;
            if (Game1.World.Player.InParty)
            {
                width = width + 239;
                if (Game1.World.Player2.InParty || Game1.World.Player3.InParty)
                {
                    width = width + marginBetweenPlayers;
                }
            }

            if (Game1.World.Player2.InParty)
            {
                width = width + 239;
                if (Game1.World.Player3.InParty)
                {
                    width = width + marginBetweenPlayers;
                }
            }

            if (Game1.World.Player3.InParty)
            {
                width = width + 239;
            }

            return width;
        }

        /// <summary>
        /// Follows the same spacing as GetWidth: starting at X=0 with all three in the party,
        /// members sit at X 0, 389 and 778, and Y is unchanged.
        /// </summary>
        public void SetPlayerPositions(Vector2 position)
        {
            // Data for a member who left the party is cleared, so no old preview stays in place.
            _playerData = _player2Data = _player3Data = null;
            if (Game1.World.Player.InParty)
            {
                _playerData = new PlayerPositionData(position, Game1.World.Player);
                position.X = position.X + 239;

                if (Game1.World.Player2.InParty || Game1.World.Player3.InParty)
                {
                    position.X = position.X + marginBetweenPlayers;
                }
            }

            if (Game1.World.Player2.InParty)
            {
                _player2Data = new PlayerPositionData(position, Game1.World.Player2);
                position.X = position.X + 239;

                if (Game1.World.Player3.InParty)
                {
                    position.X = position.X + marginBetweenPlayers;
                }
            }

            if (Game1.World.Player3.InParty)
            {
                _player3Data = new PlayerPositionData(position, Game1.World.Player3);
            }
        }

        /// <summary>
        /// Members not in the party have null data and are skipped.
        /// </summary>
        public void SetEquipment(IItem equipment)
        {
            if (_playerData != null)
            {
                _playerData.SetEquipmentEffect(equipment);
            }

            if (_player2Data != null)
            {
                _player2Data.SetEquipmentEffect(equipment);
            }

            if (_player3Data != null)
            {
                _player3Data.SetEquipmentEffect(equipment);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (_playerData != null)
            {
                _playerData.Draw(spriteBatch);
            }

            if (_player2Data != null)
            {
                _player2Data.Draw(spriteBatch);
            }

            if (_player3Data != null)
            {
                _player3Data.Draw(spriteBatch);
            }
        }
    }

    internal class PlayerPositionData
    {
        /// <summary>
        /// Matches the per-member width that EquipmentPreviewControl adds as the literal 239.
        /// </summary>
        public const int widthOfOnePlayer = 239;

        public Player Player;
        public Vector2 FacePosition;
        public Vector2 EquipmentPosition;
        public string EquipmentEffect;
        public Color Color;

        public PlayerPositionData(Vector2 position, Player player)
        {
            FacePosition = new Vector2(position.X, position.Y);
            EquipmentPosition = new Vector2(position.X + 50, position.Y);//offset to start after face
            this.Player = player;
        }

        /// <summary>
        /// Armor is checked first, so an item that is both armor and weapon is compared as armor.
        /// The difference is the new value minus the currently equipped one. BaseDef 5 against 3
        /// gives "+2 DEF" in the enabled color, 3 against 5 gives "-2 DEF" in the negative color,
        /// and equal values give "+0 DEF". An item that is neither leaves the previous text and
        /// color in place.
        /// </summary>
        public void SetEquipmentEffect(IItem equipment)
        {
            var armor = equipment as IArmor;
            var weapon = equipment as IWeapon;

            if (armor != null)
            {
                var diff = armor.BaseDef - Player.Armor.BaseDef;

                if (diff >= 0)
                {
                    EquipmentEffect = string.Format("+{0} DEF", diff);
                    Color = InterfaceUtility.EnabledTextColor();
                }
                else
                {
                    EquipmentEffect = string.Format("{0} DEF", diff);
                    Color = InterfaceUtility.NegitiveTextColor();
                }
            }
            else
            {
                if (weapon != null)
                {
                    var diff = weapon.BaseDamage - Player.Weapon.BaseDamage;

                    if (diff >= 0)
                    {
                        EquipmentEffect = string.Format("+{0} ATK", diff);
                        Color = InterfaceUtility.EnabledTextColor();
                    }
                    else
                    {
                        EquipmentEffect = string.Format("{0} ATK", diff);
                        Color = InterfaceUtility.NegitiveTextColor();
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The face is drawn from the FaceViewport source rectangle at full scale and without
            // tint, with the effect text offset to its right.
            spriteBatch.Draw(Player.Face, FacePosition, Player.FaceViewport, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(InterfaceUtility.Vera32Font, EquipmentEffect, EquipmentPosition, Color);
        }
    }
}
