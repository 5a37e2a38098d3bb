/*
 * Models the party member used both on the field and in battle, holding combat stats, EXP, level,
 * items and gold, and moving with keyboard or gamepad input. GetMovement turns held directions or
 * the left thumbstick into a per-frame pixel step, and bends it through ApplyRampEffect when a
 * ramp is given. That step then updates the facing angle and the sprite animation. The facing
 * angle, kept within -180 to 180 degrees, places the interaction point ahead of the player and is
 * reset by FaceNPC. Sprite drawing uses Position in screen space at 4x scale, while the rectangle
 * and map-position helpers add the map offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ClassLibrary;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ClassLibrary.Interfaces;
using ClassLibrary.Equipment;
using ClassLibrary.Items;

namespace MysticCrusade
{
    public class Player : WorldObject, ICombatant
    {
        public SpriteAnimation SpriteAnimation;

        public string Name { get; set; }

        public int MaxHP { get; set; }
        public int HP { get; set; }
        public int MaxMP { get; set; }
        public int MP { get; set; }
        public int STR { get; set; }
        public int WIS { get; set; }
        public int SPD { get; set; }
        public IWeapon Weapon { get; set; }
        public IArmor Armor { get; set; }

        public int EXP { get; set; }
        public int Level { get; set; }
        public List<ISpell> Spells { get; set; }
        public ItemBag ItemBag { get; set; }
        public int Gold { get; set; }

        public BattleModifiers BattleModifiers { get; set; }
        public int TimeUntilNextTurn { get; set; }
        public int InitialPosition { get; set; }
        public ItemBag EquipmentBag { get; set; }

        /// <summary>
        /// Position plus the fixed center offset; unlike PlayerCenterPosOnMap, no map offset is
        /// added.
        /// </summary>
        public Vector2 PlayerCenterPos()
        {
            return Position + center;
        }

        private readonly Vector2 center = new Vector2(50, 100);
        private double _angleOfDirection = 90;
        public double AngleOfDirection
        {
            get { return _angleOfDirection; }
            set
            {
                // The loops assign through the property, so each step re-enters this setter; the
                // net effect wraps the value into -180..180, so 270 becomes -90 and -200 becomes
                // 160.
                _angleOfDirection = value;
                while (AngleOfDirection > 180) AngleOfDirection -= 360;
                while (AngleOfDirection < -180) AngleOfDirection += 360;
            }
        }

        /// <summary>
        /// Pixels per second on each axis at a multiplier of 1.
        /// </summary>
        public Vector2 SpriteSpeed = new Vector2(346, 346);
        /// <summary>
        /// Distance in pixels from the sprite center to the interaction point.
        /// </summary>
        private int LengthFromPlayerCenterToInteractionEndPoint = 35;

        public Player()
        {
        }

        public Player(ContentManager content, string contentPath, Vector2 position) : base(content, contentPath, position)
        {
            SpriteAnimation = new SpriteAnimation(content, contentPath, new Rectangle(0, 0, 96, 128));
            // The shadow asset name is the sprite's content path with "Shadow" appended.
            SpriteAnimation.ShadowTexture = content.Load<Texture2D>(string.Format("{0}Shadow", contentPath));
            // Center() reads SpriteAnimation's viewport, so this has to come after SpriteAnimation
            // is created above.
            Position = Center();

            Name = "Jeff";
            MaxHP = 30;
            HP = 30;
            MaxMP = 10;
            MP = 10;
            STR = 10;
            WIS = 10;
            SPD = 10;
            EXP = 0;
            Level = 1;
            Gold = 100;

            Face = content.Load<Texture2D>("Faces/JeffFace");
            FaceViewport = new Rectangle(0, 0, 48, 48);
        }

        /// <summary>
        /// Top-left position that puts the middle of the sprite viewport at (640, 360).
        /// </summary>
        public Vector2 Center()
        {
            return new Vector2(640f - SpriteAnimation.Viewport.Width / 2f,
                360f - SpriteAnimation.Viewport.Height / 2f);
        }

        public Texture2D Face;
        public Rectangle FaceViewport;

        public bool InParty;

        public Vector2 PlayerCenterPosOnMap(Vector2 mapPosition)
        {
            return GetPositionOnMap(mapPosition) + center;
        }

        public Vector2 GetMovement(GameTime gameTime, RampPointData ramp)
        {
            Vector2 movement = Vector2.Zero;
            float xMultiplier = 0;
            float yMultiplier = 0;

            if (Game1.Input.IsLeftInputDown())
            {
                xMultiplier = -1;
            }

            // Right is tested after left, so holding both moves right.
            if (Game1.Input.IsRightInputDown())
            {
                xMultiplier = 1;
            }

            if (Game1.Input.IsUpInputDown())
            {
                yMultiplier = -1;
                if (Game1.Input.IsLeftInputDown())
                {
                    // A diagonal pulls both axes 0.25 toward zero: up-left becomes (-0.75, -0.75),
                    // about 1.06 long rather than 1.41, so diagonals are only slightly faster than
                    // straight moves.
                    xMultiplier += 0.25f;
                    yMultiplier += 0.25f;
                }
                else if (Game1.Input.IsRightInputDown())
                {
                    xMultiplier -= 0.25f;
                    yMultiplier += 0.25f;
                }
            }

            if (Game1.Input.IsDownInputDown())
            {
                yMultiplier = 1;
                if (Game1.Input.IsLeftInputDown())
                {
                    xMultiplier += 0.25f;
                    yMultiplier -= 0.25f;
                }

                else if (Game1.Input.IsRightInputDown())
                {
                    xMultiplier -= 0.25f;
                    yMultiplier -= 0.25f;
                }
            }

            // The thumbstick is read only when the direction inputs gave nothing; its Y is negated
            // because stick up is positive while screen y grows downward.
            if (xMultiplier == 0 && yMultiplier == 0)
            {
                var thumbsticks = Game1.Input.GamePads[0].ThumbSticks;
                xMultiplier = thumbsticks.Left.X;
                yMultiplier = -Game1.Input.GamePads[0].ThumbSticks.Left.Y;
            }
            ApplyRampEffect(ramp, ref xMultiplier, ref yMultiplier);
            // Example: at 346 px/s, a 1/60 s frame and a multiplier of 1, the step is about 5.8
            // px.
            movement.X += SpriteSpeed.X * (float)(gameTime.ElapsedGameTime.TotalSeconds) * xMultiplier;
            movement.Y += SpriteSpeed.Y * (float)(gameTime.ElapsedGameTime.TotalSeconds) * yMultiplier;

            // The angle changes only while moving, so standing still keeps the last facing. Atan2
            // in screen axes gives 0 for right and 90 for down, which is why the default of 90
            // faces down.
            if (movement.X != 0 || movement.Y != 0)
            {
                AngleOfDirection = Math.Atan2(movement.Y, movement.X) * (180 / Math.PI);
            }
            SpriteAnimation.AnimateTexture(AngleOfDirection, movement);

            return movement;
        }

        private static void ApplyRampEffect(RampPointData ramp, ref float xMultiplier, ref float yMultiplier)
        {
            // With no ramp, the multipliers pass through unchanged. On sloped ramps the input is
            // first rotated by ramp.Angle, which Math.Cos and Math.Sin take as radians.
            if (ramp != null)
            {
                if (ramp.Type != RampType.Straight)
                {
                    float rotatedX = (float)(xMultiplier * Math.Cos(ramp.Angle) - yMultiplier * Math.Sin(ramp.Angle));
                    yMultiplier = (float)(xMultiplier * Math.Sin(ramp.Angle) + yMultiplier * Math.Cos(ramp.Angle));
                    xMultiplier = rotatedX;
                }

                switch (ramp.Type)
                {
                    case RampType.TopOnLeft:
                        // The Y test reads the already scaled X, whose sign the scaling keeps, so
                        // both axes get the same factor: moving right is 1.5 times faster, while
                        // moving left or straight up or down is divided by 1.5.
                        xMultiplier = xMultiplier > 0 ? xMultiplier * 1.5f : xMultiplier / 1.5f;
                        yMultiplier = xMultiplier > 0 ? yMultiplier * 1.5f : yMultiplier / 1.5f;
                        break;
                    case RampType.TopOnRight:
                        // Mirror of TopOnLeft: rightward movement is slowed, while leftward and
                        // purely vertical movement is sped up.
                        xMultiplier = xMultiplier > 0 ? xMultiplier / 1.5f : xMultiplier * 1.5f;
                        yMultiplier = xMultiplier > 0 ? yMultiplier / 1.5f : yMultiplier * 1.5f;
                        break;
                    case RampType.Straight:
                        // Straight ramps are not rotated: moving down is 1.5 times faster and
                        // moving up is divided by 1.5.
                        yMultiplier = yMultiplier > 0 ? yMultiplier * 1.5f : yMultiplier / 1.5f;
                        break;
                    default:
                        break;
                }
            }
        }

        internal void UpdatePlayerInteractionEndPoint()
        {
            // 0.017453292519 is pi/180, turning the degree angle into radians; at 90 degrees the
            // point lies 35 px straight below the center.
            float xOfEndpoint = PlayerCenterPos().X + LengthFromPlayerCenterToInteractionEndPoint *
                (float)(Math.Cos(AngleOfDirection * 0.017453292519));
            float yOfEndpoint = PlayerCenterPos().Y + LengthFromPlayerCenterToInteractionEndPoint *
                (float)(Math.Sin(AngleOfDirection * 0.017453292519));

            PlayerInteractionEndPoint = new Vector2(xOfEndpoint, yOfEndpoint);
        }

        public Vector2 PlayerInteractionEndPoint;

        /// <summary>
        /// Drawn at Position with the sprite's viewport and 4x scale so the shadow lines up with
        /// the sprite; mapPosition is not used.
        /// </summary>
        public override void DrawShadow(SpriteBatch spriteBatch, Vector2 mapPosition)
        {
            spriteBatch.Draw(SpriteAnimation.ShadowTexture, Position, SpriteAnimation.GetViewport(), Color.White, 0f, Vector2.Zero, 4f, SpriteEffects.None, 0);
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 mapPosition)
        {
            spriteBatch.Draw(SpriteAnimation.Texture, Position, SpriteAnimation.GetViewport(), Color.White, 0f,
                Vector2.Zero, 4f, SpriteEffects.None, 0);

            DrawInteractionLine(spriteBatch);
        }

        private void DrawInteractionLine(SpriteBatch spriteBatch)
        {
            // The line is drawn only at debug level Normal or above.
            if (Game1.DebugLevel >= DebugLevel.Normal)
            {
                LineBatch.DrawLine(spriteBatch, Color.Black, PlayerCenterPos(), PlayerInteractionEndPoint);
            }
        }

        public override Rectangle GetRectangle(Vector2 mapPosition)
        {
            // The collision rectangle is moved by Position plus the map offset and grown by 3 px
            // on every side; a collision rectangle (10, 20, 30, 40) at offset (100, 200) gives
            // (107, 217, 36, 46).
            return new Rectangle((int)(Position + mapPosition).X + CollisionPointData.CollisionPointsRectangle.Left - 3,
                (int)(Position + mapPosition).Y + CollisionPointData.CollisionPointsRectangle.Top - 3,
                CollisionPointData.CollisionPointsRectangle.Width + 6,
                CollisionPointData.CollisionPointsRectangle.Height + 6);
        }

        public override Vector2 GetPositionOnMap(Vector2 mapPosition)
        {
            return Position + mapPosition;
        }

        internal void FaceNPC(Props.NPC npc, Vector2 mapPosition)
        {
            // The Y difference is reversed so that up is positive, and Atan2 takes X first, giving
            // 0 for straight up; subtracting 90 maps this onto the GetMovement convention. An NPC
            // to the right gives 90, so 0 (right); an NPC below gives 180, so 90 (down).
            Vector2 directionVector = new Vector2(npc.GetCenterOfNPC().X - this.PlayerCenterPosOnMap(mapPosition).X,
                PlayerCenterPosOnMap(mapPosition).Y - npc.GetCenterOfNPC().Y);
            AngleOfDirection = Math.Atan2(directionVector.X, directionVector.Y) * (180 / Math.PI) - 90;
            // A zero step only picks the facing frame, which is then copied into Texture.
            SpriteAnimation.AnimateTexture(AngleOfDirection, Vector2.Zero);
            this.Texture = SpriteAnimation.Texture;
        }

        /// <summary>
        /// EXP needed within the current level, 10 times Level squared: 10 at level 1, 40 at level
        /// 2, 90 at level 3. WinBattleState resets EXP to 0 at each level gained, so this is not a
        /// running total.
        /// </summary>
        internal int GetExpGoalForNextLevel()
        {
            return 10 * (int)Math.Round(Math.Pow(Level, 2));
        }
    }
}
