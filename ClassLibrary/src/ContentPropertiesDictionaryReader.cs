/*
 * Content reader that XNA's ContentManager uses to turn compiled content of the dictionary type
 * into an object. The XML above shows the source form, with one entry per content ID holding a
 * name, texture and info paths, and a size.
 */
using System;
using Microsoft.Xna.Framework.Content;

//<?xml version="1.0" encoding="utf-8" ?>
//<XnaContent xmlns="http://schemas.microsoft.com/XNA/2006/Game">
//  <Asset Type="ClassLibrary.ContentPropertiesDictionary">
//    <Entry key="0">
//      <ContentID>0</ContentID>
//      <Name>Floor/Ground</Name>
//      <PropInfoPath>BGobjects/Floor_inf</PropInfoPath>
//      <TexturePath>BGobjects/Floor</TexturePath>
//      <Width>50</Width>
//      <Height>50</Height>
//    </Entry>
//    <Entry key="1">
//      <ContentID>1</ContentID>
//      <Name>Wall</Name>
//      <PropInfoPath>BGobjects/Coal_inf</PropInfoPath>
//      <TexturePath>BGobjects/Coal</TexturePath>
//      <Width>49</Width>
//      <Height>60</Height>
//    </Entry>
//  </Asset>
//</XnaContent>

//Define how to read the above xml
namespace ClassLibrary
{
    class ContentPropertiesDictionaryReader : ContentTypeReader<ContentPropertiesDictionary>
    {
        /// <summary>
        /// existingInstance is ignored, so a new dictionary is built on every load, and its
        /// constructor reads the input stream itself.
        /// </summary>
        protected override ContentPropertiesDictionary Read(ContentReader input, ContentPropertiesDictionary existingInstance)
        {
            return new ContentPropertiesDictionary(input);
        }
    }
}
