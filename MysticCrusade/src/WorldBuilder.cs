/*
 * Builds game worlds from compiled map data through its own ContentManager rooted at "Content".
 * The constructor loads the background and prop lookup dictionaries. Every world built after that
 * looks up map textures and sizes in Backgrounds, and each placed object's texture and PropInfo in
 * Props. LoadWorldContentFromFile reads a WorldData asset and turns it into a World in this order:
 * invisible collision objects, ramp points, battle zones, then one object per stamp, made by stamp
 * type into a static prop, interactive prop, door or NPC. Object IDs follow that order.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ClassLibrary;

namespace MysticCrusade
{
    public class WorldBuilder
    {
        /// <summary>
        /// Loads every asset this builder uses, including the map and object textures handed to the
        /// worlds.
        /// </summary>
        ContentManager content;
        public ContentManager Content { get { return content; } }
        /// <summary>
        /// Folder and asset names; the loaders join them with a backslash, as in
        /// "Dictionaries\BackgroundDictionary".
        /// </summary>
        string _dictionaries = "Dictionaries";
        string _backgroundDictionary = "BackgroundDictionary";
        string _propDictionary = "PropDictionary";
        string _worldData = "WorldData";

        /// <summary>
        /// Both dictionaries are replaced by the loaded assets in the constructor, so these empty
        /// instances never reach a caller.
        /// </summary>
        public ContentPropertiesDictionary Backgrounds = new ContentPropertiesDictionary();
        public ContentPropertiesDictionary Props = new ContentPropertiesDictionary();
        

        /// <summary>
        /// Loading happens in the constructor, so a missing dictionary asset makes construction
        /// throw.
        /// </summary>
        public WorldBuilder(IServiceProvider serviceProvider)
        {
            content = new ContentManager(serviceProvider, "Content");
            FillDictionaries();
        }

        private void FillDictionaries()
        {
            FillBackgroundDictionary();
            FillWorldObjectDictionary();
        }

        private void FillWorldObjectDictionary()
        {
            Props = Content.Load<ContentPropertiesDictionary>(string.Format(@"{0}\{1}", _dictionaries, _propDictionary));
        }

        private void FillBackgroundDictionary()
        {
            Backgrounds = Content.Load<ContentPropertiesDictionary>(string.Format(@"{0}\{1}", _dictionaries, _backgroundDictionary));
        }

        public World LoadWorldContentFromFile(int mapID)
        {
            // The data asset name is the background entry's Name plus "WorldData": a Name of
            // "Town" would load "WorldData\TownWorldData".
            return LoadWorldContentFromFile(string.Format("{0}{1}", Backgrounds[mapID].Name, _worldData));
        }
        public World LoadWorldContentFromFile(string dataFileName)
        {
            var world = new World();
            var worldData = ReadFromWorldDataFile(string.Format(@"{0}\{1}", _worldData, dataFileName));

            world.MapID = worldData.MapID;
            // The map texture and the viewport's width and height come from the Backgrounds entry
            // for the data's own MapID.
            world.Map = content.Load<Texture2D>(Backgrounds[worldData.MapID].TexturePath);
            world.MapViewport = new Rectangle(0, 0, Backgrounds[worldData.MapID].Width, Backgrounds[worldData.MapID].Height);
            // Each collision point set becomes an untextured, unanimated object at the origin,
            // placed by its collision data alone; these objects are given no WorldObjectID here.
            foreach (var p in worldData.WorldCollisionPointDataList)
            {
                WorldObject staticObject = new WorldObject();
                staticObject.Texture = null;
                staticObject.Position = Vector2.Zero;
                staticObject.CollisionPointData = p;
                staticObject.Animation = null;
                world.WorldObjects.Add(staticObject);
            }

            // Ramp points and battle zones are each wrapped in a new runtime object built from
            // their data entry.
            foreach (var p in worldData.WorldRampPointDataList)
            {
                world.RampPoints.Add(new RampPointData(p));
            }

            foreach (var p in worldData.WorldBattleZoneList)
            {
                world.BattleZones.Add(new BattleZone(p));
            }

            foreach (var sd in worldData.StampDataList)
            {
                // Both come from the stamp's PropInfo asset; the animation is a new Animation for
                // each stamp.
                CollisionPointData collisionPointData = LoadCollisionPointsForObject(Props[sd.StampID].PropInfoPath);
                Animation animation = LoadAnimationForObject(Props[sd.StampID].PropInfoPath);

                // Stamp types other than these three match no case and add nothing, though their
                // PropInfo is still loaded above.
                switch (sd.StampDataType)
                {
                    case StampDataType.Prop:
                        // Props with game actions become interactive objects; the rest become
                        // plain world objects.
                        if (sd.GameActions.Any())
                        {
                            MysticCrusade.Props.InteractiveWorldObject interactiveWorldObject = new MysticCrusade.Props.InteractiveWorldObject(animation);
                            // The ID is the list count just before Add, so it equals the object's
                            // index in WorldObjects, counting the collision objects added earlier:
                            // after five of those, the first stamp gets ID 5.
                            interactiveWorldObject.WorldObjectID = world.WorldObjects.Count; 
                            interactiveWorldObject.Texture = content.Load<Texture2D>(Props[sd.StampID].TexturePath);
                            interactiveWorldObject.Layer = sd.Layer;
                            interactiveWorldObject.Position = new Vector2(sd.X, sd.Y);
                            interactiveWorldObject.CollisionPointData = collisionPointData;
                            interactiveWorldObject.InteractionType = sd.StampInteractionType;
                            interactiveWorldObject.GameActions = sd.GameActions;
                            interactiveWorldObject.OnLoad = sd.OnLoad;
                            interactiveWorldObject.UniqueName = sd.UniqueName;
                            // Called only after OnLoad and the other fields are set, just before
                            // the object is added.
                            interactiveWorldObject.ProcessOnLoadAction();
                            world.WorldObjects.Add(interactiveWorldObject);
                        }
                        else
                        {
                            WorldObject staticObject = new WorldObject();
                            staticObject.WorldObjectID = world.WorldObjects.Count; 
                            staticObject.Texture = content.Load<Texture2D>(Props[sd.StampID].TexturePath);
                            staticObject.Layer = sd.Layer;
                            staticObject.Position = new Vector2(sd.X, sd.Y);
                            staticObject.CollisionPointData = collisionPointData;
                            staticObject.Animation = animation;
                            staticObject.OnLoad = sd.OnLoad;
                            staticObject.UniqueName = sd.UniqueName;
                            staticObject.ProcessOnLoadAction();
                            world.WorldObjects.Add(staticObject);
                        }
                        break;
                    case StampDataType.Door:
                        // Besides the prop fields, a door takes the stamp's MapID, MapPosition,
                        // PlayerPosition and Direction.
                        var door = new MysticCrusade.Props.Door(animation);
                            door.WorldObjectID = world.WorldObjects.Count; 
                            door.Texture = content.Load<Texture2D>(Props[sd.StampID].TexturePath);
                            door.Layer = sd.Layer;
                            door.Position = new Vector2(sd.X, sd.Y);
                            door.CollisionPointData = collisionPointData;
                            door.InteractionType = sd.StampInteractionType;
                            door.GameActions = sd.GameActions;
                            door.MapID = sd.MapID;
                            door.MapPosition = sd.MapPosition;
                            door.PlayerPosition = sd.PlayerPosition;
                            door.Direction = sd.Direction;
                            door.OnLoad = sd.OnLoad;
                            door.UniqueName = sd.UniqueName;
                            door.ProcessOnLoadAction();
                            world.WorldObjects.Add(door);
                        break;
                    case StampDataType.NPC:
                        // The NPC gets its texture path and position through its constructor
                        // rather than through Texture and Position.
                        var npc =  new MysticCrusade.Props.NPC(content, Props[sd.StampID].TexturePath, new Vector2(sd.X, sd.Y));
                        npc.WorldObjectID = world.WorldObjects.Count; 
                        npc.Layer = sd.Layer;
                            npc.CollisionPointData = collisionPointData;
                            npc.Animation = animation;
                            npc.Name = sd.Name;
                            npc.InteractionType = sd.StampInteractionType;
                            npc.GameActions = sd.GameActions;
                            npc.OnLoad = sd.OnLoad;
                            npc.UniqueName = sd.UniqueName;
                            npc.ProcessOnLoadAction();
                            world.WorldObjects.Add(npc);
                            break;
                }
            }

            return world;
        }

        /// <summary>
        /// ContentManager returns the cached instance when the same asset name is loaded again.
        /// </summary>
        private WorldData ReadFromWorldDataFile(string path)
        {
            return Content.Load<WorldData>(path);
        }

        /// <summary>
        /// Only the collision part of the prop's PropInfo is returned; LoadAnimationForObject reads
        /// the same asset for the animation.
        /// </summary>
        public CollisionPointData LoadCollisionPointsForObject(string path)
        {
            return Content.Load<PropInfo>(path).CollisionPointData;
        }

        public Animation LoadAnimationForObject(string path)
        {
            return new Animation(Content.Load<PropInfo>(path).Animation);
        }



    }
}
