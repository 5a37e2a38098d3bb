/*
 * Lets the XNA content pipeline load WorldData assets by passing the ContentReader to a WorldData
 * constructor. existingInstance is ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ClassLibrary {
    class WorldDataReader : ContentTypeReader<WorldData>
    {
        protected override WorldData Read(ContentReader input, WorldData existingInstance)
        {
            return new WorldData(input);
        }
    }
}
