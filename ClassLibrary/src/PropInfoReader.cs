/*
 * Content pipeline reader that creates a new PropInfo from its ContentReader for each load.
 */
using Microsoft.Xna.Framework.Content;

namespace ClassLibrary {
    class PropInfoReader : ContentTypeReader<PropInfo>
    {
        protected override PropInfo Read(ContentReader input, PropInfo existingInstance)
        {
            return new PropInfo(input);
        }
    }
}
