/*
 * Serialises the imported content objects into the compiled content stream, one ContentTypeWriter
 * per content class. Each Write emits fields in a fixed order, and GetRuntimeReader and
 * GetRuntimeType name the runtime reader and type as assembly-qualified strings. Any change to
 * order or type here must be matched by that reader. Lists are written as a count followed by the
 * items, and optional values as a bool flag followed by the value. Layout holds the pieces that
 * several writers share.
 */
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace MysticCrusade.ContentPipeline
{
    /// <summary>
    /// One writer per reader of ClassLibrary; each writes the fields in the order its reader reads
    /// them. Bounding rectangles are worked out from the points.
    /// </summary>
    internal static class Layout
    {
        /// <summary>
        /// Writes the count and then each point as a Vector2. After that come four ints: left, top,
        /// width and height of the points' bounding box.
        /// </summary>
        public static void WritePoints(ContentWriter output, List<Vector2> points)
        {
            output.Write(points.Count);
            foreach (var point in points)
            {
                output.Write(point);
            }
            // The empty-list guards matter because Min and Max throw on an empty sequence, so an
            // empty list writes four zeros. The int cast truncates, so a minimum X of 10.7 gives a
            // left of 10.
            var left = points.Count == 0 ? 0 : (int)points.Min(p => p.X);
            var top = points.Count == 0 ? 0 : (int)points.Min(p => p.Y);
            output.Write(left);
            output.Write(top);
            // Width is the truncated maximum minus the truncated minimum. For example, points
            // (10,20) and (30,5) give left 10, top 5, width 20 and height 15.
            output.Write(points.Count == 0 ? 0 : (int)points.Max(p => p.X) - left);
            output.Write(points.Count == 0 ? 0 : (int)points.Max(p => p.Y) - top);
        }

        public static void WriteCollision(ContentWriter output, CollisionPointData collision)
        {
            // The two flags come before the point block, and the reader must take them in this
            // order.
            output.Write(collision.TransitionYAxis);
            output.Write(collision.Loop);
            WritePoints(output, collision.CollisionPoints);
        }

        /// <summary>
        /// A false flag alone stands for no spell, so a null name is never passed to Write.
        /// </summary>
        public static void WriteSpell(ContentWriter output, string spell)
        {
            output.Write(spell != null);
            if (spell != null)
            {
                output.Write(spell);
            }
        }

        /// <summary>
        /// Same flag-then-value pattern as WriteSpell. A true flag is followed by Quantity,
        /// LootChance and Item, in that order.
        /// </summary>
        public static void WriteItemCount(ContentWriter output, ItemCountContent itemCount)
        {
            output.Write(itemCount != null);
            if (itemCount != null)
            {
                output.Write(itemCount.Quantity);
                output.Write(itemCount.LootChance);
                output.Write(itemCount.Item);
            }
        }

        /// <summary>
        /// Each entry carries its own flag, so a null entry is written as a single false.
        /// </summary>
        public static void WriteItemBag(ContentWriter output, List<ItemCountContent> itemBag)
        {
            output.Write(itemBag.Count);
            itemBag.ForEach(itemCount => WriteItemCount(output, itemCount));
        }

        /// <summary>
        /// No presence flag is written, so equipment must be non-null.
        /// </summary>
        public static void WriteEquipment(ContentWriter output, EquipmentContent equipment)
        {
            output.Write(equipment.Class);
            output.Write(equipment.Name);
            output.Write(equipment.Value);
        }
    }

    [ContentTypeWriter]
    public class ContentPropertiesDictionaryWriter : ContentTypeWriter<ContentPropertiesDictionary>
    {
        /// <summary>
        /// Writes the entry count, then for each entry its key, ContentID, three strings, Width and
        /// Height. Null strings become empty strings, so the reader gets an empty string where the
        /// JSON had nothing.
        /// </summary>
        protected override void Write(ContentWriter output, ContentPropertiesDictionary value)
        {
            output.Write(value.Count);
            foreach (var entry in value)
            {
                output.Write(entry.Key);
                output.Write(entry.Value.ContentID);
                output.Write(entry.Value.Name ?? string.Empty);
                output.Write(entry.Value.TexturePath ?? string.Empty);
                output.Write(entry.Value.PropInfoPath ?? string.Empty);
                output.Write(entry.Value.Width);
                output.Write(entry.Value.Height);
            }
        }

        /// <summary>
        /// This must match the reader's full type name and its assembly name. If either is renamed
        /// without updating this string, loading fails at run time.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.ContentPropertiesDictionaryReader, ClassLibrary";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.ContentPropertiesDictionary, ClassLibrary";
        }
    }

    [ContentTypeWriter]
    public class PropInfoWriter : ContentTypeWriter<PropInfoContent>
    {
        /// <summary>
        /// Writes the collision block first, then the eight animation fields in the reader's order,
        /// with Orientation cast to int.
        /// </summary>
        protected override void Write(ContentWriter output, PropInfoContent value)
        {
            Layout.WriteCollision(output, value.CollisionPointData);
            var animation = value.Animation;
            output.Write(animation.Frames);
            output.Write(animation.Scroll);
            output.Write((int)animation.Orientation);
            output.Write(animation.Height);
            output.Write(animation.WidthPerFrame);
            output.Write(animation.Loop);
            output.Write(animation.MillisecondsBetweenFrames);
            output.Write(animation.Play);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.PropInfoReader, ClassLibrary";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.PropInfo, ClassLibrary";
        }
    }

    [ContentTypeWriter]
    public class WorldDataWriter : ContentTypeWriter<WorldDataContent>
    {
        /// <summary>
        /// Writes MapID, then four count-prefixed sections in a fixed order: stamps, collisions,
        /// ramps and battle zones.
        /// </summary>
        protected override void Write(ContentWriter output, WorldDataContent value)
        {
            output.Write(value.MapID);
            output.Write(value.Stamps.Count);
            foreach (var stamp in value.Stamps)
            {
                // Enums are stored as ints, so reordering enum members changes what existing
                // content means.
                output.Write((int)stamp.StampDataType);
                output.Write(stamp.StampID);
                output.Write(stamp.Layer);
                output.Write(stamp.X);
                output.Write(stamp.Y);
                output.Write((int)stamp.StampInteractionType);
                output.Write(stamp.MapID);
                output.Write(stamp.MapPosition);
                output.Write(stamp.PlayerPosition);
                output.Write(stamp.Direction);
                output.Write(stamp.Name);
                // The action count goes first, because each action's length depends on its type.
                output.Write(stamp.GameActions.Count);
                stamp.GameActions.ForEach(action => WriteGameAction(output, action));
                output.Write((int)stamp.OnLoad);
                output.Write(stamp.UniqueName);
            }

            output.Write(value.Collisions.Count);
            value.Collisions.ForEach(collision => Layout.WriteCollision(output, collision));

            output.Write(value.Ramps.Count);
            foreach (var ramp in value.Ramps)
            {
                // Each ramp writes its type as an int and its angle, followed by its point block
                // with bounding box.
                output.Write((int)ramp.Type);
                output.Write(ramp.Angle);
                Layout.WritePoints(output, ramp.RampPoints);
            }

            output.Write(value.BattleZones.Count);
            foreach (var battleZone in value.BattleZones)
            {
                // Each zone writes its difficulty range and its count-prefixed monster names and
                // difficulties, then its polygon points.
                output.Write(battleZone.MinDifficulty);
                output.Write(battleZone.MaxDifficulty);
                output.Write(battleZone.BattleZoneMonsters.Count);
                foreach (var monster in battleZone.BattleZoneMonsters)
                {
                    output.Write(monster.Name);
                    output.Write(monster.Difficulty);
                }
                Layout.WritePoints(output, battleZone.BattleZonePoints);
            }
        }

        /// <summary>
        /// Writes the type code first and then only the fields that type uses. Chat and Statement
        /// write Says; Store writes StoreID; TreasureChest writes five fields. Any other type
        /// writes just its code, so the reader must read nothing further for it.
        /// </summary>
        private static void WriteGameAction(ContentWriter output, GameAction action)
        {
            output.Write((int)action.GameActionType);
            switch (action.GameActionType)
            {
                case GameActionType.Chat:
                case GameActionType.Statement:
                    output.Write(action.Says);
                    break;
                case GameActionType.Store:
                    output.Write(action.StoreID);
                    break;
                case GameActionType.TreasureChest:
                    output.Write(action.Says);
                    output.Write(action.TreasureID);
                    output.Write((int)action.TreasureType);
                    output.Write(action.TreasureName);
                    output.Write(action.EmptyTreasureMessage);
                    break;
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.WorldDataReader, ClassLibrary";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.WorldData, ClassLibrary";
        }
    }

    [ContentTypeWriter]
    public class MonsterWriter : ContentTypeWriter<MonsterContent>
    {
        /// <summary>
        /// The order follows the reader, not the field declarations: EXP and Level are declared
        /// next to Gold but written after Loot.
        /// </summary>
        protected override void Write(ContentWriter output, MonsterContent value)
        {
            output.Write(value.Name);
            output.Write(value.MaxHP);
            output.Write(value.HP);
            output.Write(value.MaxMP);
            output.Write(value.MP);
            output.Write(value.STR);
            output.Write(value.WIS);
            output.Write(value.SPD);
            output.Write(value.Gold);
            Layout.WriteEquipment(output, value.Weapon);
            Layout.WriteEquipment(output, value.Armor);
            output.Write(value.Spells.Count);
            // The spell count comes first, then each name behind its own presence flag.
            value.Spells.ForEach(spell => Layout.WriteSpell(output, spell));
            Layout.WriteItemBag(output, value.ItemBag);
            Layout.WriteItemBag(output, value.Loot);
            output.Write(value.EXP);
            output.Write(value.Level);
            output.Write(value.MonsterMoves.Count);
            // Each move writes its type as an int and its chance, followed by an optional spell
            // and an optional item count.
            foreach (var move in value.MonsterMoves)
            {
                output.Write((int)move.Type);
                output.Write(move.Chance);
                Layout.WriteSpell(output, move.Spell);
                Layout.WriteItemCount(output, move.Item);
            }
            output.Write(value.ContentImagePath);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.MonsterReader, ClassLibrary";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "ClassLibrary.Monster, ClassLibrary";
        }
    }
}
