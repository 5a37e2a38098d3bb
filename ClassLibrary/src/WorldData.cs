/*
 * Reads one world map from compiled content in a single pass: the map ID, then stamps with their
 * game actions, collision shapes, ramps and battle zones, each section a count followed by that
 * many records. Every field is read in a fixed order, so the writer and this reader must change
 * together, since one misplaced read shifts all data after it. Treasure-chest actions turn their
 * stored names into items through Monster's static factories.
 */
namespace ClassLibrary
{
  using Equipment;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Content;
  using System.Collections.Generic;

  /// <summary>
  /// Container for the sections of one map; all its lists are created by the reader constructor,
  /// not where they are declared.
  /// </summary>
  public class WorldData
  {
    #region Fields

    /// <summary> The map identifier. </summary>
    public int MapID;

    /// <summary> The stamp data list. </summary>
    public List<StampData> StampDataList;

    /// <summary> The world collision point data list. </summary>
    public List<CollisionPointData> WorldCollisionPointDataList;

    /// <summary> The world ramp point data list. </summary>
    public List<RampPointData> WorldRampPointDataList;

    /// <summary> The world battle zone list. </summary>
    public List<BattleZone> WorldBattleZoneList;

    /// <summary> The viewport. </summary>
    public Rectangle Viewport;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="WorldData" /> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public WorldData(ContentReader reader)
    {
      // Lists are created before reading so a section with a count of 0 still leaves an empty list
      // rather than null.
      this.StampDataList = new List<StampData>();
      this.WorldCollisionPointDataList = new List<CollisionPointData>();
      this.WorldRampPointDataList = new List<RampPointData>();
      this.WorldBattleZoneList = new List<BattleZone>();

      this.MapID = reader.ReadInt32();
      int stampCount = reader.ReadInt32();
      for (int index = 0; index < stampCount; index++)
      {
        // Stamp record order: type, ID, layer, X, Y, interaction type, target map ID, map
        // position, player position, direction, name, action count with actions, OnLoad type and
        // unique name.
        StampData stampData = new StampData();

        //read in StampDataType
        stampData.StampDataType = (StampDataType)reader.ReadInt32();

        //read in stampID
        stampData.StampID = reader.ReadInt32();
        stampData.Layer = reader.ReadInt32();

        //read in X and Y
        stampData.X = reader.ReadSingle();
        stampData.Y = reader.ReadSingle();

        //read in stamp interaction type
        stampData.StampInteractionType = (InteractionType)reader.ReadInt32();

        //read in stamp MapID
        stampData.MapID = reader.ReadInt32();

        //read in stamp MapPosition
        stampData.MapPosition = reader.ReadVector2();

        //read in stamp PlayerPosition
        stampData.PlayerPosition = reader.ReadVector2();

        //read in stamp direction
        stampData.Direction = reader.ReadSingle();

        //read in stamp name
        stampData.Name = reader.ReadString();

        //read in stamp actions
        int gameActionCount = reader.ReadInt32();
        for (int actionIndex = 0; actionIndex < gameActionCount; actionIndex++)
        {
          // Actions differ in length by type, so LoadGameAction must consume exactly what was
          // written for each one before the next field is read.
          GameAction action = LoadGameAction(reader);
          stampData.GameActions.Add(action);
        }

        //read in stamp OnLoad
        stampData.OnLoad = (GameActionType)reader.ReadInt32();

        //read in stamp UniqueName
        stampData.UniqueName = reader.ReadString();

        this.StampDataList.Add(stampData);
      }

      int collisionPointsCount = reader.ReadInt32();
      for (int index = 0; index < collisionPointsCount; index++)
      {
        // Collision record order: TransitionYAxis, Loop, point count and points, then the bounding
        // rectangle as X, Y, Width, Height; PropInfo reads the same layout for its collision data.
        CollisionPointData collisionPointData = new CollisionPointData();
        // Rectangle is a struct, so it is filled as a local and assigned once complete.
        Rectangle rectangle = new Rectangle();

        //read in TransitionYAxis
        collisionPointData.TransitionYAxis = reader.ReadSingle();

        //read in Loop
        collisionPointData.Loop = reader.ReadBoolean();

        //read in CollisionPoints
        int pointCount = reader.ReadInt32();
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
          collisionPointData.CollisionPoints.Add(reader.ReadVector2());
        }

        //read in X and Y for CollisionRectangle on the point data.
        rectangle.X = reader.ReadInt32();
        rectangle.Y = reader.ReadInt32();

        //read in Width and Height for CollisionRectangle on the point data.
        rectangle.Width = reader.ReadInt32();
        rectangle.Height = reader.ReadInt32();

        collisionPointData.CollisionPointsRectangle = rectangle;

        this.WorldCollisionPointDataList.Add(collisionPointData);
      }

      int rampPointsCount = reader.ReadInt32();
      for (int index = 0; index < rampPointsCount; index++)
      {
        // Ramp records share the collision layout, except that type and angle take the place of
        // TransitionYAxis and Loop.
        RampPointData rampPointData = new RampPointData();
        Rectangle rectangle = new Rectangle();

        //read in Type
        rampPointData.Type = (RampType)reader.ReadInt32();

        //read in Angle
        rampPointData.Angle = reader.ReadSingle();

        //read in CollisionPoints
        int pointCount = reader.ReadInt32();
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
          rampPointData.RampPoints.Add(reader.ReadVector2());
        }

        //read in X and Y for CollisionRectangle on the point data.
        rectangle.X = reader.ReadInt32();
        rectangle.Y = reader.ReadInt32();

        //read in Width and Height for CollisionRectangle on the point data.
        rectangle.Width = reader.ReadInt32();
        rectangle.Height = reader.ReadInt32();

        rampPointData.RampPointsRectangle = rectangle;

        this.WorldRampPointDataList.Add(rampPointData);
      }

      //read in battle zones
      int battleZonesCount = reader.ReadInt32();
      for (int index = 0; index < battleZonesCount; index++)
      {
        // Battle zone record: minimum and maximum difficulty, the candidate monsters as name and
        // difficulty pairs, then the zone's outline points and bounding rectangle.
        BattleZone battleZone = new BattleZone();
        Rectangle rectangle = new Rectangle();

        battleZone.MinDifficulty = reader.ReadInt32();
        battleZone.MaxDifficulty = reader.ReadInt32();

        int monsterCount = reader.ReadInt32();
        for (int i = 0; i < monsterCount; i++)
        {
          BattleZoneMonster battleZoneMonster = new BattleZoneMonster();
          battleZoneMonster.Name = reader.ReadString();
          battleZoneMonster.Difficulty = reader.ReadInt32();
          battleZone.BattleZoneMonsters.Add(battleZoneMonster);
        }

        //read in CollisionPoints
        int pointCount = reader.ReadInt32();
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
          battleZone.BattleZonePoints.Add(reader.ReadVector2());
        }

        //read in X and Y for CollisionRectangle on the point data.
        rectangle.X = reader.ReadInt32();
        rectangle.Y = reader.ReadInt32();

        //read in Width and Height for CollisionRectangle on the point data.
        rectangle.Width = reader.ReadInt32();
        rectangle.Height = reader.ReadInt32();

        battleZone.BattleZonePointsRectangle = rectangle;

        this.WorldBattleZoneList.Add(battleZone);
      }
    }

    /// <summary>
    /// Loads the game action.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>Game Action.</returns>
    private static GameAction LoadGameAction(ContentReader reader)
    {
      // The type decides what follows: Chat and Statement carry text, Store carries a store ID,
      // and TreasureChest carries text, ID, treasure type, name and an empty-chest message. Any
      // other type reads nothing more and keeps default fields.
      GameAction action = new GameAction();
      action.GameActionType = (GameActionType)reader.ReadInt32();

      switch (action.GameActionType)
      {
        case GameActionType.Chat:
          action.Says = reader.ReadString();
          break;
        case GameActionType.Statement:
          action.Says = reader.ReadString();
          break;
        case GameActionType.Store:
          action.StoreID = reader.ReadInt32();
          break;
        case GameActionType.TreasureChest:
          action.Says = reader.ReadString();
          action.TreasureID = reader.ReadInt32();
          action.TreasureType = (TreasureType)reader.ReadInt32();
          action.TreasureName = reader.ReadString();
          action.EmptyTreasureMessage = reader.ReadString();
          // Item names go through SimpleItemFactory and equipment names through
          // SimpleEquipmentFactory, both throwing on unknown names; any other treasure type leaves
          // Treasure unset.
          switch (action.TreasureType)
          {
            case TreasureType.Item:
              action.Treasure = Monster.SimpleItemFactory(action.TreasureName);
              break;
            case TreasureType.Equipment:
              action.Treasure = Monster.SimpleEquipmentFactory(action.TreasureName);
              break;
          }
          break;
      }

      return action;
    }

    #endregion Methods
  }
}
