/*
 * Describes one content entry by ID, name, texture and info paths, width and height; its text form
 * is the texture path.
 */
using System;

namespace ClassLibrary
{
    public class ContentProperties
    {
        public int ContentID;

        public String Name { get; set; }

        public String TexturePath { get; set; }

        public String PropInfoPath { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public override string ToString()
        {
            return TexturePath;
        }
    }
}
