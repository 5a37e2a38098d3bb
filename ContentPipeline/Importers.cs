/*
 * Reads each JSON data file at content build time into a plain content class made of public
 * fields. Each importer subclass uses the ContentImporter attribute to tie a file extension to one
 * of these classes. The pass-through processor hands the object on unchanged to the matching
 * ContentTypeWriter, which serialises it. A field missing from the JSON keeps its initializer
 * value.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using ClassLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace MysticCrusade.ContentPipeline
{
    /// <summary>
    /// Reads a JSON data file into T: enums by name, points as [x, y].
    /// </summary>
    public abstract class JsonImporter<T> : ContentImporter<T>
    {
        /// <summary>
        /// IncludeFields is needed because every content class uses public fields, which
        /// System.Text.Json skips by default. Options is static inside a generic class, so each
        /// closed JsonImporter&lt;T&gt; builds its own instance. JsonStringEnumConverter also
        /// accepts integer enum values unless told otherwise.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter(), new Vector2Converter() }
        };

        /// <summary>
        /// Reads the whole file as text and deserialises it in one call, without using the importer
        /// context. Malformed JSON throws JsonException, and a bare null literal yields a null
        /// result.
        /// </summary>
        public override T Import(string filename, ContentImporterContext context)
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(filename), Options);
        }

        private class Vector2Converter : JsonConverter<Vector2>
        {
            public override Vector2 Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
            {
                // The reader is positioned on the start of the array, so the value is read as a
                // float array. For example, [12.5, 40] becomes Vector2(12.5, 40). Extra numbers
                // are ignored, and fewer than two throws IndexOutOfRangeException.
                var xy = JsonSerializer.Deserialize<float[]>(ref reader, options);
                return new Vector2(xy[0], xy[1]);
            }

            /// <summary>
            /// Mirrors Read by emitting [x, y]. Import never calls it, but JsonConverter requires
            /// it.
            /// </summary>
            public override void Write(Utf8JsonWriter writer, Vector2 value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, new[] { value.X, value.Y }, options);
            }
        }
    }

    /// <summary>
    /// PassThroughProcessor returns the imported object unchanged, so the ContentTypeWriter for
    /// ContentPropertiesDictionary receives exactly what the JSON held.
    /// </summary>
    [ContentImporter(".dictionary", DisplayName = "Content Properties Dictionary", DefaultProcessor = "PassThroughProcessor")]
    public class ContentPropertiesDictionaryImporter : JsonImporter<ContentPropertiesDictionary>
    {
    }

    [ContentImporter(".world", DisplayName = "World Data", DefaultProcessor = "PassThroughProcessor")]
    public class WorldDataImporter : JsonImporter<WorldDataContent>
    {
    }

    [ContentImporter(".propinfo", DisplayName = "Prop Info", DefaultProcessor = "PassThroughProcessor")]
    public class PropInfoImporter : JsonImporter<PropInfoContent>
    {
    }

    [ContentImporter(".monster", DisplayName = "Monster", DefaultProcessor = "PassThroughProcessor")]
    public class MonsterImporter : JsonImporter<MonsterContent>
    {
    }

    /// <summary>One world map as WorldDataReader reads it.</summary>
    public class WorldDataContent
    {
        public int MapID;
        /// <summary>
        /// Initialized lists let a file that omits a key still produce an empty list, which the
        /// writer records as a count of zero.
        /// </summary>
        public List<StampData> Stamps = new List<StampData>();
        public List<CollisionPointData> Collisions = new List<CollisionPointData>();
        public List<RampPointData> Ramps = new List<RampPointData>();
        public List<BattleZone> BattleZones = new List<BattleZone>();
    }

    /// <summary>A prop's collision shape and animation as PropInfoReader reads them.</summary>
    public class PropInfoContent
    {
        public CollisionPointData CollisionPointData = new CollisionPointData();
        public AnimationContent Animation = new AnimationContent();
    }

    public class AnimationContent
    {
        /// <summary>
        /// Defaults to one frame when the JSON leaves Frames out.
        /// </summary>
        public int Frames = 1;
        public bool Scroll;
        /// <summary>
        /// Read from JSON by name, but the writer stores it as an int.
        /// </summary>
        public ScrollingDirection Orientation;
        public int Height;
        public int WidthPerFrame;
        public bool Loop;
        public int MillisecondsBetweenFrames;
        public bool Play;
    }

    /// <summary>A monster's stats as MonsterReader reads them; spells and items go by name.</summary>
    public class MonsterContent
    {
        public string Name;
        public int MaxHP, HP, MaxMP, MP, STR, WIS, SPD, Gold, EXP, Level;
        /// <summary>
        /// These have no initializer, and WriteEquipment reads their fields with no presence flag,
        /// so the JSON must supply both.
        /// </summary>
        public EquipmentContent Weapon, Armor;
        public List<string> Spells = new List<string>();
        /// <summary>
        /// ItemBag and Loot share ItemCountContent, and each entry gets its own presence flag when
        /// written.
        /// </summary>
        public List<ItemCountContent> ItemBag = new List<ItemCountContent>();
        public List<ItemCountContent> Loot = new List<ItemCountContent>();
        public List<MonsterMoveContent> MonsterMoves = new List<MonsterMoveContent>();
        public string ContentImagePath;
    }

    public class EquipmentContent
    {
        public string Class;
        public string Name;
        public int Value;
    }

    public class ItemCountContent
    {
        public int Quantity;
        public int LootChance;
        public string Item;
    }

    public class MonsterMoveContent
    {
        public MonsterMoveType Type;
        public int Chance;
        /// <summary>
        /// Either may be absent. The writer puts a bool flag in front of each, so null is a valid
        /// value here.
        /// </summary>
        public string Spell;
        public ItemCountContent Item;
    }
}
