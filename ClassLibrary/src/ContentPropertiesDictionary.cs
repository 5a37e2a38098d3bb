/*
 * Holds ContentProperties keyed by an integer content key, built empty, with a starting capacity,
 * or read entry by entry from compiled content.
 */
namespace ClassLibrary
{
    using Microsoft.Xna.Framework.Content;
    using System.Collections.Generic;

    /// <summary>
    /// Information for loading content and putting onto the map.
    /// </summary>
    public class ContentPropertiesDictionary : Dictionary<int, ContentProperties>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentPropertiesDictionary"/> class.
        /// </summary>
        public ContentPropertiesDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentPropertiesDictionary"/> class.
        /// </summary>
        /// <param name="capacity">
        /// The capacity.
        /// </param>
        public ContentPropertiesDictionary(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// For instance content reader for format.
        /// </summary>
        /// <param name="reader">The contentreader.</param>
        public ContentPropertiesDictionary(ContentReader reader)
        {
            // Layout after the leading count, per entry: key, ContentID, Name, TexturePath,
            // PropInfoPath, Width, Height; the reads must stay in this order to match the data. A
            // count of zero yields an empty dictionary.
            int count = reader.ReadInt32();
            for (int index = 0; index < count; index++)
            {
                int contentKey = reader.ReadInt32();
                ContentProperties value = new ContentProperties();
                value.ContentID = reader.ReadInt32();
                value.Name = reader.ReadString();
                value.TexturePath = reader.ReadString();
                value.PropInfoPath = reader.ReadString();
                value.Width = reader.ReadInt32();
                value.Height = reader.ReadInt32();
                // Dictionary.Add throws ArgumentException if the data repeats a key, so keys in
                // the content must be unique.
                this.Add(contentKey, value);
            }
        }

        #endregion
    }
}
