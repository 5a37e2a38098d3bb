/*
 * Holds the shared fonts, arrow sprite and text colours for the interface as static members.
 * Initialize loads them through its own ContentManager rooted at "Content", so it must run before
 * any font or the arrow is used; until then those fields are null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;

namespace MysticCrusade
{
    public static class InterfaceUtility
    {
        public static SpriteFont Vera14Font;
        public static SpriteFont Vera16Font;
        public static SpriteFont Vera22Font;
        public static SpriteFont Vera32Font;
        public static SpriteFont Vera36Font;
        public static SpriteFont Vera40Font;
        public static SpriteFont Vera96Font;

        public static Texture2D Arrow;
        public static Rectangle ArrowViewport;

        public static void Initialize(IServiceProvider serviceProvider)
        {
            ContentManager content = new ContentManager(serviceProvider, "Content");

            Vera14Font = content.Load<SpriteFont>("Fonts/Vera14");
            Vera16Font = content.Load<SpriteFont>("Fonts/Vera16");
            Vera22Font = content.Load<SpriteFont>("Fonts/Vera22");
            Vera32Font = content.Load<SpriteFont>("Fonts/Vera32");
            Vera36Font = content.Load<SpriteFont>("Fonts/Vera36");
            Vera40Font = content.Load<SpriteFont>("Fonts/Vera40");
            Vera96Font = content.Load<SpriteFont>("Fonts/Vera96");

            Arrow = content.Load<Texture2D>("Arrow");
            // The source rectangle covers the top-left 16x16 pixels of the arrow texture.
            ArrowViewport = new Rectangle(0, 0, 16, 16);
        }

        public static Color DisabledTextColor()
        {
            // Each colour helper returns a fixed colour, so callers share one palette from this
            // class.
            return Color.Gainsboro;
        }

        public static Color EnabledTextColor()
        {
            return Color.White;
        }

        public static Color BeneficialTextColor()
        {
            return Color.Green;
        }

        public static Color NegitiveTextColor()
        {
            return Color.Red;
        }

        internal static Color HeaderEnabledTextColor()
        {
            return Color.WhiteSmoke;
        }
    }
}
