/*
 * Content pipeline reader that creates a new Monster from its ContentReader for each load,
 * ignoring the existing instance passed in.
 */
using ClassLibrary.Interfaces;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ClassLibrary {
    class MonsterReader : ContentTypeReader<Monster>
    {
        protected override Monster Read(ContentReader input, Monster existingInstance)
        {
            return new Monster(input);
        }
    }
}
