/*
 * Runs the game's overworld. It keeps the scrolled map, the list of world objects, the ramp and
 * battle-zone polygons and three party members, and each frame it moves, collides, interacts with
 * and draws them. Initialize must run first: it copies map data from a World loaded by
 * WorldBuilder, appends the hard-coded party and switch to that object list, and creates the
 * action queue and textbox messages that Update reads. Update lets pending messages, then queued
 * actions, then the status menu claim the frame before any movement happens. Movement, collision,
 * interaction and drawing all convert between screen and map coordinates through the shared
 * MapPosition offset, and walking inside a battle zone builds up distance toward a randomized
 * threshold that calls StartBattle when random encounters are allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MysticCrusade.Props;
using ClassLibrary;
using ClassLibrary.Equipment;
using ClassLibrary.Items;
using ClassLibrary.Interfaces;
using ClassLibrary.Spells;
using MysticCrusade.Sound;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;
using MysticCrusade.Interfaces;

namespace MysticCrusade
{
    /// <summary>
    /// World instances also serve as plain containers: Initialize reads only Map, MapID,
    /// MapViewport, WorldObjects, RampPoints and BattleZones from the World that WorldBuilder
    /// returns.
    /// </summary>
    public class World
    {
        /// <summary>
        /// Set in Initialize; StartBattle reads BattleSong from it whenever the game has control of
        /// the media player.
        /// </summary>
        private IMusicManager musicManager;

        #region Fields

        // Physical structure of the level.
        public Texture2D Map { get; set; }
        /// <summary>
        /// Source rectangle within Map. Draw scales it by 4, so the scrollable world is
        /// MapViewport.Width * 4 by MapViewport.Height * 4 pixels, which is the size
        /// UpdateWorldMapPosition clamps against.
        /// </summary>
        public Rectangle MapViewport { get; set; }
        /// <summary>
        /// Collision tests and interaction scans walk this list, and in CollisionWithWorldObject
        /// the first hit in the list's current order decides the result; Draw re-sorts it every
        /// frame.
        /// </summary>
        public List<WorldObject> WorldObjects { get; set; }
        public List<RampPointData> RampPoints { get; set; }
        /// <summary>
        /// Set by UpdateCurrentRamp after the player moves. It is null when the player's center is
        /// outside every ramp polygon, and it is passed to Player.GetMovement on the next frame.
        /// </summary>
        public RampPointData CurrentRamp { get; set; }
        public List<BattleZone> BattleZones { get; set; }
        /// <summary>
        /// Null outside every zone. The random branch of StartBattle reads its difficulty limits
        /// and monster list, so it must be non-null there; a forced encounter outside any zone puts
        /// a temporary zone here.
        /// </summary>
        public BattleZone CurrentBattleZone { get; set; }
        /// <summary>
        /// This player's Position is kept relative to the screen: InteractWithStuff adds
        /// MapPosition to reach map coordinates, and SortWorldObjects compares its Y without the
        /// map offset that other objects get. MoveWorldObject runs touch interactions only for this
        /// object.
        /// </summary>
        public Player Player;
        public Player Player2;
        public Player Player3;
        /// <summary>
        /// While its message list is not empty, Update does nothing but wait for select presses,
        /// each of which dismisses the front message.
        /// </summary>
        public TextboxMessagesParcer TextboxMessages;
        public int MapID;


        // Level game state.
        private ContentManager content;

        /// <summary>
        /// Kept after Initialize to load collision points and animations for the hard-coded
        /// objects.
        /// </summary>
        public WorldBuilder WorldBuilder;

        /// <summary>
        /// Created in Initialize; the party, faces, the switch and battle monsters are all loaded
        /// through it.
        /// </summary>
        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// Scroll offset: the map coordinate shown at the top-left of the screen. Subtracting it
        /// turns a map position into a screen position and adding it does the reverse;
        /// UpdateWorldMapPosition changes it and keeps it inside the map.
        /// </summary>
        public Vector2 MapPosition = new Vector2(26, 330);
        /// <summary>
        /// Half-width and half-height of the box around Player.Center() in which the player walks
        /// without scrolling; with a center X of 400, the player ranges from 330 to 470 before the
        /// map moves.
        /// </summary>
        public Vector2 PlayerSandbox = new Vector2(70, 70);
        /// <summary>
        /// Absolute X and Y distance the player has moved inside battle zones since the last
        /// battle; a step of (3, -4) adds 3 and 4. Cleared when a battle starts.
        /// </summary>
        private Vector2 movementDeltaForBattle = Vector2.Zero;
        /// <summary>
        /// Distance threshold for the next random encounter, rerolled by
        /// ResetWorldEncounterMovement after each battle.
        /// </summary>
        private float worldEncouterMovement;
        /// <summary>
        /// Debug counter of broad-phase overlaps, summed over every CollisionWithWorldObject call
        /// and shown and cleared by Draw.
        /// </summary>
        private int totalCloseWorldObjects;

        /// <summary>
        /// Update calls InvokeCurrentAction once per frame while actions are pending, and it skips
        /// all movement and object updates on those frames. The call happens outside every foreach
        /// over WorldObjects, so an action can add or remove objects without breaking an
        /// enumeration in progress.
        /// </summary>
        public GameActionsManager ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects;

        #endregion

        /// <summary>
        /// Starts with empty lists so the collections are not null before Initialize replaces them.
        /// </summary>
        public World()
        {
            WorldObjects = new List<WorldObject>();
            RampPoints = new List<RampPointData>();
            BattleZones = new List<BattleZone>();
        }

        /// <summary>
        /// Loads the world data and sets up the party, actions and messages.
        /// </summary>
        public void Initialize(IServiceProvider serviceProvider, IMusicManager loadedMusicManager)
        {
            //assign music manager
            musicManager = loadedMusicManager;

            // Create a new content manager to load content used just by this world.
            content = new ContentManager(serviceProvider, "Content");

            WorldBuilder = new WorldBuilder(serviceProvider);
            // Only the fields listed below are taken from the loaded world. WorldObjects is
            // assigned as the same list object, so the objects added by LoadHardCodedWorldObjects
            // join the loaded ones.
            World newWorld = WorldBuilder.LoadWorldContentFromFile("poorTownWorldData");
            this.Map = newWorld.Map;
            this.MapID = newWorld.MapID;
            this.MapViewport = newWorld.MapViewport;
            this.WorldObjects = newWorld.WorldObjects;
            this.RampPoints = newWorld.RampPoints;
            this.BattleZones = newWorld.BattleZones;

            // Must run after WorldObjects is assigned above; if it ran earlier, the party and the
            // switch would go into the empty list that the assignment discards.
            LoadHardCodedWorldObjects();

            // Update reads this manager and TextboxMessages every frame, so Update must not run
            // before Initialize.
            ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects = new GameActionsManager();

            TextboxMessages = new TextboxMessagesParcer(serviceProvider);

            // Sets the first encounter threshold before any walking is counted.
            ResetWorldEncounterMovement();
        }

        private void ResetWorldEncounterMovement()
        {
            // Random.Next excludes its upper bound, so the threshold runs from half of
            // Game1.EncounterMovement to just under one and a half times it; with
            // EncounterMovement at 1000 it is 500 through 1499.
            worldEncouterMovement = Game1.Random.Next(Game1.EncounterMovement / 2, Game1.EncounterMovement + Game1.EncounterMovement / 2);
        }

        #region Load

        /// <summary>
        /// Creates the party members with their starting items and equipment.
        /// </summary>
        
        public void LoadHardCodedWorldObjects()
        {
            BluntWeapon branch = new BluntWeapon("Tree Branch", 10, "Tree Branches", "The branch of a tree", 3);

            Clothing cloak = new Clothing("Cloak", 10, "Cloaks", "Similar to a robe", 5);

            // This bag and equipmentBag are each assigned to all three players' properties rather
            // than built again per player.
            ItemBag itemBag = new ItemBag{ Items = new List<ItemCount>{ 
                new ItemCount{ Item = new Potion(), Quantity = 3 }, 
                new ItemCount{ Item = new Grenade(), Quantity = 1 }, 
                new ItemCount{ Item = new Rock(), Quantity = 5 }, 
                new ItemCount{ Item = new FroggyCola(), Quantity = 1 }
            }};

            // Order matters: each player's Weapon and Armor below are the first matching entries
            // in this list.
            ItemBag equipmentBag = new ItemBag { Items = new List<ItemCount>{ 
                new ItemCount{ Item = branch, Quantity = 3 }, 
                new ItemCount{ Item = cloak, Quantity = 3 },                
                new ItemCount{ Item = new BluntWeapon("Knife", 15, "Knives", "Sharp and deadly", 7), Quantity = 1 },
                new ItemCount{ Item = new Clothing("Coat", 15, "Coats", "Great for cold weather", 7), Quantity = 1 }
            }};

            // Only this hero gets collision points loaded; collision tests and the Y sort read
            // CollisionPointData from objects in WorldObjects, and this is the party member placed
            // there.
            this.Player = new Player(content, @"Characters\Hero\Hero", new Vector2(0, 0));
            this.Player.SetTransitionYAxisAndCollisionPoints(WorldBuilder.LoadCollisionPointsForObject(@"Characters\Hero\HeroPropInfo"));
            this.Player.Spells = new List<ISpell> { new Pierce(), new Amend(), new Energize() };
            this.Player.ItemBag = itemBag;
            this.Player.EquipmentBag = equipmentBag;
            // First returns the earliest entry whose item is an IWeapon (the next line does the
            // same for IArmor) and throws InvalidOperationException if no entry matches.
            this.Player.Weapon = (IWeapon)equipmentBag.Items.First(i => i.Item is IWeapon).Item;
            this.Player.Armor = (IArmor)equipmentBag.Items.First(i => i.Item is IArmor).Item;
            // Only this player's InParty is set here; Player2 and Player3 keep whatever InParty
            // value a new Player starts with.
            this.Player.InParty = true;            

            Player2 = new Player(content, @"Characters\Hero\Hero", new Vector2(0, 0));
            Player2.Name = "Lyra";
            Player2.Spells = new List<ISpell> { new Blast(), new Bolt() };
            Player2.ItemBag = itemBag;
            Player2.EquipmentBag = equipmentBag;
            Player2.Weapon = (IWeapon)equipmentBag.Items.First(i => i.Item is IWeapon).Item;
            Player2.Armor = (IArmor)equipmentBag.Items.First(i => i.Item is IArmor).Item;
            Player2.Face = content.Load<Texture2D>("Faces/LyraFace");

            // Player2 and Player3 are never added to WorldObjects, so they are not updated or
            // drawn on the map.
            WorldObjects.Add(Player);            

            Player3 = new Player(content, @"Characters\Hero\Hero", new Vector2(0, 0));
            Player3.Name = "Cason";
            Player3.Spells = new List<ISpell> { new HealParty(), new HealTarget(), new Knockdown() };
            Player3.ItemBag = itemBag;
            Player3.EquipmentBag = equipmentBag;
            Player3.Weapon = (IWeapon)equipmentBag.Items.First(i => i.Item is IWeapon).Item;
            Player3.Armor = (IArmor)equipmentBag.Items.First(i => i.Item is IArmor).Item;
            Player3.Face = content.Load<Texture2D>("Faces/CasonFace");

            // The town's switch, beside the chests: selecting it shows its second texture.
            var townSwitch = new Props.Switch(content, @"Props\Switch", @"Props\SwitchOff", new Vector2(440, 1000));
            // The switch takes both its collision outline and its animation from the chest's prop
            // info file.
            townSwitch.CollisionPointData = WorldBuilder.LoadCollisionPointsForObject(@"Props\ChestPropInfo");
            townSwitch.Animation = WorldBuilder.LoadAnimationForObject(@"Props\ChestPropInfo");
            WorldObjects.Add(townSwitch);

            // Orders objects by the line their feet stand on, Position.Y plus TransitionYAxis,
            // with the difference truncated to int; Draw re-sorts with layer and ID every frame
            // anyway.
            WorldObjects.Sort((wo1, wo2) => (int)((wo1.Position.Y + wo1.CollisionPointData.TransitionYAxis) - (wo2.Position.Y + wo2.CollisionPointData.TransitionYAxis)));
        }

        /// <summary>
        /// Always in the order Player, Player2, Player3; StartBattle hands this list to the battle.
        /// </summary>
        public List<Player> GetPlayersInParty()
        {
            List<Player> playersInParty = new List<Player>();
            if (Player.InParty) playersInParty.Add(Player);

            if (Player2.InParty) playersInParty.Add(Player2);

            if (Player3.InParty) playersInParty.Add(Player3);
            
            return playersInParty;
        }

        /// <summary>
        /// Gives the same count as GetPlayersInParty().Count without building the list.
        /// </summary>
        public int GetTotalPlayersInParty()
        {
            int total = 0;
            if (Player.InParty) total++;

            if (Player2.InParty) total++;

            if (Player3.InParty) total++;

            return total;
        }

        #endregion        

        #region Update        


        /// <summary>
        /// Exactly one branch runs per frame, in priority order: message dismissal, one queued
        /// action, the status menu check, then normal world updating.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (TextboxMessages.TextboxMessages.Count > 0)
            {
                if (Game1.Input.SelectInput())
                {
                    // The else chain means a select press used here cannot also trigger
                    // InteractWithStuff on the same frame.
                    TextboxMessages.TextboxMessages.RemoveAt(0);
                }
            }
            else
            {
                if (ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.HasActionsPending())
                {
                    ActionsToEnvokeWhenItIsSafeToUpdateWorldObjects.InvokeCurrentAction();
                }
                else
                {
                    // Checked only when no message or action is pending; on the frame the menu
                    // opens, nothing moves or updates.
                    bool openStatusMenu = CheckIfStatusMenuButtonWasPressed();

                    if (!openStatusMenu)
                    {
                        // NPCs move before the player, so the player's collision test sees them at
                        // this frame's positions; InteractWithStuff runs after movement so it uses
                        // the updated interaction end point.
                        UpdateNPCs(gameTime);
                        UpdateMovement(gameTime);
                        InteractWithStuff();

                        //update all of the game objects
                        foreach (WorldObject wo in WorldObjects)
                        {
                            // Each object's own Update runs after all movement for the frame.
                            wo.Update(gameTime);
                        }
                    }
                }
            }            
        }

        private bool CheckIfStatusMenuButtonWasPressed()
        {
            // ShowStatus is written on every call, true on the frame the button is pressed and
            // false otherwise; Initialize resets the menu only when it opens.
            bool showStatusMenu = Game1.StatusMenu.ShowStatus = Game1.Input.StatusMenuInput();

            if (showStatusMenu)
            {
                //reset the status menu;
                Game1.StatusMenu.Initialize();
            }
            return showStatusMenu;
        }

        private void UpdateNPCs(GameTime gameTime)
        {            
            foreach (WorldObject wo in WorldObjects)
            {
                // NPCs use the same MoveWorldObject collision handling as the player, and a zero
                // movement skips the call. An NPC never triggers touch interactions because
                // MoveWorldObject limits those to Player.
                NPC npc = wo as NPC;

                if (npc != null)
                {
                    Vector2 movement = npc.GetMovement(gameTime);
                    if (movement != Vector2.Zero)
                        MoveWorldObject(movement, npc);
                }
            }
        }

        /// <summary>
        /// The distance between two given points
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private static float GetDistance(Vector2 point1, Vector2 point2)
        {
            // Euclidean distance computed in double; for (0,0) and (3,4) it returns 5.
            double deltaX = point2.X - point1.X;
            double deltaY = point2.Y - point1.Y;
            return (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }

        private void UpdateMovement(GameTime gameTime)
        {            
            // CurrentRamp is the ramp found after the previous move, so entering a ramp affects
            // movement from the next frame on.
            Vector2 movement = Player.GetMovement(gameTime, CurrentRamp);
            if (movement != Vector2.Zero)
            {                
                // The returned movement is what was actually applied: zero when blocked, one axis
                // zeroed when sliding, or four times larger in collision-skipping debug mode.
                movement = MoveWorldObject(movement, Player);
                // Refreshed after the move so InteractWithStuff, later this frame, tests from the
                // new position.
                Player.UpdatePlayerInteractionEndPoint();

                //check for random encounters only if the player moved
                if (!DebugSkipCollisions())
                {
                    // Reached only when the player asked to move, so the encounter key forces a
                    // battle only while a direction is held, even if the step was fully blocked.
                    // While collisions are skipped, encounters, battle zones and CurrentRamp are
                    // not updated at all.
                    if (Game1.Input.StartRandomEncounter() || movement != Vector2.Zero)
                    {                      
                        //determine if the player is in a battle zone
                        UpdateCurrentBattleZone();

                        // Distance walked outside zones is neither counted nor cleared.
                        if (CurrentBattleZone != null)
                        {
                            movementDeltaForBattle.X += Math.Abs(movement.X);
                            movementDeltaForBattle.Y += Math.Abs(movement.Y);
                        }
                        
                        // A random battle starts only inside a zone, because StartBattle's random
                        // path reads CurrentBattleZone; outside one, only the key forces a battle.
                        if (Game1.Input.StartRandomEncounter() ||                            
                            (Game1.AllowRandomEncounters && CurrentBattleZone != null && (movementDeltaForBattle.X + movementDeltaForBattle.Y > worldEncouterMovement)))
                        {
                            // The temporary zone accepts any total difficulty from 1 to 1000 and
                            // draws from its two named entries; the next UpdateCurrentBattleZone
                            // call replaces it.
                            if (Game1.Input.StartRandomEncounter() && CurrentBattleZone == null) //pressing the key outside of a battle zone forces a battle
                            {
                                CurrentBattleZone = new BattleZone();
                                CurrentBattleZone.MinDifficulty = 1;
                                CurrentBattleZone.MaxDifficulty = 1000;                                
                                CurrentBattleZone.BattleZoneMonsters = new List<BattleZoneMonster> { new BattleZoneMonster("Orc", 1), new BattleZoneMonster("PurpleSnake", 1) };
                            }

                            // Cleared before the battle so the count for the next encounter starts
                            // at zero; the threshold is rerolled right after.
                            this.movementDeltaForBattle = Vector2.Zero;

                            StartBattle(gameTime);                            
                            ResetWorldEncounterMovement();                      
                        }

                        // Runs only on frames where movement was applied or the key was pressed,
                        // so a fully blocked step without the key leaves CurrentRamp unchanged.
                        UpdateCurrentRamp();
                    }
                }
            }
        }

        private void UpdateCurrentRamp()
        {
            // The first polygon in RampPoints that contains the player's center wins, and the loop
            // stops there, so list order decides between overlapping ramps.
            CurrentRamp = null;
            for (int i = 0; i < RampPoints.Count && CurrentRamp == null; i++)
            {
                // PlayerCenterPosOnMap(MapPosition) converts the player's center into the map
                // coordinates in which the polygons are stored.
                CurrentRamp = PointInPoly(Player.PlayerCenterPosOnMap(this.MapPosition), RampPoints[i].RampPoints) ? RampPoints[i] : null;
            }
        }

        private void UpdateCurrentBattleZone()
        {
            // Same first-match rule as UpdateCurrentRamp, applied to BattleZones.
            CurrentBattleZone = null;
            for (int i = 0; i < BattleZones.Count && CurrentBattleZone == null; i++)
            {
                CurrentBattleZone = PointInPoly(Player.PlayerCenterPosOnMap(this.MapPosition), BattleZones[i].BattleZonePoints) ? BattleZones[i] : null;
            }
        }

        /// <summary>
        /// Checks whether the given point lies inside the polygon.
        /// </summary>
        private bool PointInPoly(Vector2 hitPos, List<Vector2> poly)
        {
            // Even-odd crossing test. Every edge is walked, including the one from the last vertex
            // back to the first, because the index wraps to 0 and the loop ends there. An edge
            // that straddles the horizontal line through hitPos toggles inside when it crosses
            // that line at or to the left of hitPos. An empty polygon returns false.
            bool inside = false;
            if (poly.Count > 0)
            {
                Vector2 previous = poly[0];
                bool previousAbove = hitPos.Y >= previous.Y;
                int index = 0;
                do
                {
                    index++;
                    if (index == poly.Count)
                        index = 0;

                    Vector2 current = poly[index];
                    bool currentAbove = hitPos.Y >= current.Y;
                    if (previousAbove != currentAbove)
                    {
                        // Cross-multiplied form of comparing hitPos.X with the edge's X at
                        // hitPos.Y, which avoids a division; comparing with currentAbove corrects
                        // for the sign of previous.Y minus current.Y. For square
                        // (0,0),(10,0),(10,10),(0,10) and point (5,5), the right edge does not
                        // toggle and the left edge from (0,10) to (0,0) does, giving inside true.
                        if (((current.Y - hitPos.Y) * (previous.X - current.X) >= (current.X - hitPos.X) * (previous.Y - current.Y)) == currentAbove)
                            inside = !inside;
                        previousAbove = currentAbove;
                    }
                    previous = current;
                } while (index != 0);
            }
            return inside;
        }

        public void StartBattle(GameTime gameTime, BattleScenario battleScenario = BattleScenario.Random, System.Action envokeAfterWinAction = null)
        {
            // GameHasControl is false when the platform has handed music to the user, and in that
            // case the battle song is not started.
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Play(musicManager.BattleSong);
            }

            List<Monster> monsters = new List<Monster>();

            // Scripted scenarios load fixed monsters; only the default (Random) path uses
            // CurrentBattleZone.
            switch (battleScenario)
            {
                case BattleScenario.Gilda:
                    monsters.Add(new Monster(Content, @"Battle\Monsters\Gilda\GildaStats"));
                    break;
                case BattleScenario.Demon:
                    Monster demon = new Monster(Content, @"Battle\Monsters\Demon\DemonStats");
                    demon.BattleModifiers = new BattleModifiers();
                    // The demon starts with its counter-attack modifier active and with a duration
                    // set to the largest int value.
                    demon.BattleModifiers.CounterAttack.Active = true;
                    demon.BattleModifiers.CounterAttack.Duration = int.MaxValue;
                    monsters.Add(demon);
                    break;
                case BattleScenario.Boss:
                    monsters.Add(new Monster(Content, @"Battle\Monsters\Boss\BossStats"));
                    break;
                default:
                    //This makes sure that no more than 3 monsters are added to the battle and that the battle is not too easy or too hard.

                    int encounterCounter = 0;
                    // Each attempt picks 1 to 3 random monsters, adds more while the total
                    // difficulty is below the zone's minimum, removes random ones while it is
                    // above the maximum, then forces the count into 1 to 3. Attempts repeat until
                    // the total lies within the limits or 10 have been made; after the tenth, the
                    // last list is used even if it is out of range. Example: min 3, max 5, every
                    // entry worth 2: one pick gives 2 and one more is added for 4; three picks
                    // give 6 and one is removed for 4.
                    int battleDifficulty;
                    List<BattleZoneMonster> monsterInfoList;
                    do
                    {
                        // Random.Next(1, 4) yields 1, 2 or 3.
                        int totalMonsters = Game1.Random.Next(1, 4);
                        battleDifficulty = 0;
                        monsterInfoList = new List<BattleZoneMonster>();
                        for (int i = 0; i < totalMonsters; i++)
                        {
                            battleDifficulty += AddRandomMonster(monsterInfoList);
                        }

                        while (battleDifficulty < CurrentBattleZone.MinDifficulty)
                        {
                            battleDifficulty += AddRandomMonster(monsterInfoList);
                        }

                        while(battleDifficulty > CurrentBattleZone.MaxDifficulty)
                        {
                            battleDifficulty -= RemoveRandomMonster(monsterInfoList);
                        }

                        // Adding or removing here can push the total outside the limits again, and
                        // the outer loop's condition then catches that.
                        while(monsterInfoList.Count == 0 || monsterInfoList.Count > 3)
                        {
                            if(monsterInfoList.Count == 0)
                            {
                                battleDifficulty += AddRandomMonster(monsterInfoList);
                            }
                            else
                            {
                                battleDifficulty -= RemoveRandomMonster(monsterInfoList);
                            }
                        }
                        encounterCounter++;
                    } while (encounterCounter < 10 && (battleDifficulty < CurrentBattleZone.MinDifficulty || battleDifficulty > CurrentBattleZone.MaxDifficulty));

                    // Writes the attempt count to the console.
                    System.Console.WriteLine("Total monster picking attempts: " + encounterCounter);
                    foreach(var monsterInfo in monsterInfoList)
                    {
                        // The stat path is built from the entry's name; "Orc" loads
                        // Battle\Monsters\Orc\OrcStats.
                        monsters.Add(new Monster(Content, string.Format(@"Battle\Monsters\{0}\{0}Stats", monsterInfo.Name)));
                    }
                    
                    break;
            }

            //if multiples of the same type of monster, lets count them
            foreach (var grouping in monsters.GroupBy(m => m.Name))
            {
                // Monsters that share a name are numbered in list order, so two Orcs become "Orc
                // 1" and "Orc 2"; a monster whose name is unique keeps it.
                var monsterList = grouping.ToList();
                if (monsterList.Count() > 1)
                {
                    for (int i = 0; i < monsterList.Count(); i++)
                    {
                        monsterList[i].Name = string.Format("{0} {1}", monsterList[i].Name, i + 1);
                    }
                }
            }

            // envokeAfterWinAction is passed through untouched; callers that omit it pass null.
            Game1.Battle.BeginBattle(gameTime, GetPlayersInParty(), monsters, envokeAfterWinAction);            
        }

        private int AddRandomMonster(List<BattleZoneMonster> monsterInfoList)
        {
            // Uniform pick with replacement from the zone's list, so the same entry can be chosen
            // several times; its difficulty is returned so callers keep a running total.
            BattleZoneMonster monsterInformation = CurrentBattleZone.BattleZoneMonsters[Game1.Random.Next(0, CurrentBattleZone.BattleZoneMonsters.Count)];
            monsterInfoList.Add(monsterInformation);
            return monsterInformation.Difficulty;
        }

        private int RemoveRandomMonster(List<BattleZoneMonster> monsterInfoList)
        {
            // Picks a random index, but List.Remove deletes the first entry equal to the chosen
            // one, which for a repeated entry may sit at a different index.
            BattleZoneMonster monsterInformation = monsterInfoList[Game1.Random.Next(0, monsterInfoList.Count)];
            monsterInfoList.Remove(monsterInformation);
            return monsterInformation.Difficulty;
        }

        /// <summary>
        /// Moves the worldObject, bounds checks it and deals with any ramps before finialising the position.
        /// </summary>
        public Vector2 MoveWorldObject(Vector2 movement, WorldObject worldObject)
        {
            InteractiveObject objectHit = null;

            // The move is applied first and collisions are then tested at the new position; each
            // branch below either keeps the move, takes back one axis, or takes back the whole
            // move.
            worldObject.Position += movement;

            if (DebugSkipCollisions())
            {
                // In debug mode the object moves by the original step, while the map scroll and
                // the returned value use four times that step.
                movement *= 4;
                UpdateWorldMapPosition(movement);
            }
            else
            {
                var collisionType = CollisionWithWorldObject(movement, worldObject, ref objectHit);
                if (collisionType == CollisionType.NoCollision)
                {
                    UpdateWorldMapPosition(movement);
                }
                else if (objectHit != null && objectHit.InteractionType == InteractionType.Touch && worldObject == Player)
                {
                    // A player touching a touch-type object triggers its interaction; the position
                    // stays as moved and the map is not scrolled on this frame.
                    InteractWith(objectHit);
                }
                else if (collisionType == CollisionType.CollisionOnYAxis)
                {
                    // Y collision: undo the Y step and retry, so the object slides along X. If
                    // that still collides, restore Y and undo X instead to slide along Y; if both
                    // fail, undo both axes and report no movement.
                    worldObject.Position.Y -= movement.Y;
                    if (CollisionWithWorldObject(movement, worldObject, ref objectHit) ==
                        CollisionType.NoCollision)
                    {
                        movement.Y = 0;
                        UpdateWorldMapPosition(movement);
                    }
                    else
                    {
                        worldObject.Position.Y += movement.Y;
                        worldObject.Position.X -= movement.X;
                        if (CollisionWithWorldObject(movement, worldObject, ref objectHit) == CollisionType.NoCollision)
                        {
                            movement.X = 0;
                            UpdateWorldMapPosition(movement);
                        }
                        else
                        {
                            worldObject.Position.Y -= movement.Y;
                            movement = Vector2.Zero;
                        }
                    }
                }
                else if (collisionType == CollisionType.CollisionOnXAxis)
                {
                    // X collision: undo the X step so the object slides along Y; if it still
                    // collides, undo Y as well so the object ends where it started.
                    worldObject.Position.X -= movement.X;
                    if (CollisionWithWorldObject(movement, worldObject, ref objectHit) == CollisionType.NoCollision)
                    {
                        movement.X = 0;
                        UpdateWorldMapPosition(movement);
                    }
                    else
                    {
                        worldObject.Position.Y -= movement.Y;
                        movement = Vector2.Zero;
                    }
                }
                else
                {
                    // Both axes are blocked, so the whole move is taken back.
                    worldObject.Position -= movement;
                    movement = Vector2.Zero;
                }
            }
            return movement;
        }

        private static bool DebugSkipCollisions()
        {
            // Needs a debug level of at least Normal and shift held down.
            return 
                    (Game1.DebugLevel >= DebugLevel.Normal)
                    && Game1.Input.IsShiftInputDown();
        }

        private void InteractWithStuff()
        {
            if (Game1.Input.SelectInput())
            {
                // The closest candidate wins; null means nothing is in reach, and InteractWith
                // ignores it.
                InteractiveObject objectToInteractWith = null;

               
                foreach (WorldObject wo in WorldObjects)
                {                    
                    if (wo is InteractiveObject)
                    {                        
                        InteractiveObject io = (InteractiveObject)wo;
                        // Only Action-type objects respond to select; Touch-type ones are handled
                        // on contact in MoveWorldObject.
                        if (io.InteractionType == InteractionType.Action)
                        {
                            // The area outline is copied and then offset by the object's Position
                            // into map coordinates, which leaves the object's own list untouched.
                            List<Vector2> interactiveArea = new List<Vector2>(io.GetInteractiveArea());
                            for (int i = 0; i < interactiveArea.Count; i++)
                                interactiveArea[i] = interactiveArea[i] + wo.Position;

                            for (int i = 0; i < interactiveArea.Count; i++)
                            {
                                Vector2 point1 = interactiveArea[i];
                                // Edge i joins point i to point i-1, and edge 0 joins the first
                                // point to the last, so the outline is always tested as closed.
                                Vector2 point2 = interactiveArea[(i == 0) ? interactiveArea.Count - 1 : i - 1];

                                // The reach segment runs from the player's center to its
                                // interaction end point, both shifted by MapPosition into map
                                // coordinates.
                                if (Line.Intersect((Player.PlayerCenterPos() + MapPosition),
                                                    (Player.PlayerInteractionEndPoint + MapPosition), 
                                                    point1, point2))
                                {
                                    // Distance is measured from the object's position to the
                                    // player's position, not to the hit point; when several edges
                                    // of one object hit, the comparison simply reselects it.
                                    if (objectToInteractWith == null || GetDistance(io.GetPosition(), (Player.Position + MapPosition)) < GetDistance(objectToInteractWith.GetPosition(), (Player.Position + MapPosition)))
                                        objectToInteractWith = io;
                                }
                            }
                        }
                    }
                }
                InteractWith(objectToInteractWith);
            }
        }

        private void InteractWith(InteractiveObject interactiveObject)
        {
            if (interactiveObject != null)
            {                      
                // The switch gets false, while doors, NPCs and other interactive world objects
                // receive this World. The first matching type check decides, and any other
                // InteractiveObject is ignored.
                if (interactiveObject is Props.Switch)
                {
                    interactiveObject.InteractWith(false);
                }
                else if (interactiveObject is Door)
                {
                    interactiveObject.InteractWith(this);  
                }
                else if (interactiveObject is NPC)
                {
                    interactiveObject.InteractWith(this);
                }
                else if (interactiveObject is InteractiveWorldObject)
                {
                    interactiveObject.InteractWith(this);
                }
            }
        }

        public void UpdateWorldMapPosition(Vector2 movement)
        {
            //move the map around if the player is getting close to the edge of the sandbox
            if (Player.Position.X < Player.Center().X - PlayerSandbox.X && MapPosition.X > 0)
            {
                // When the player passes the sandbox edge and the map can still scroll that way,
                // the player is pinned to the edge and the map moves instead. With a center X of
                // 400, a player at 475 after a 5-pixel step right is set to 470 and MapPosition.X
                // grows by 5. At a map edge the player keeps walking toward the screen border.
                Player.Position.X = Player.Center().X - PlayerSandbox.X;
                MapPosition.X += movement.X;
            }
            else if (Player.Position.X > Player.Center().X + PlayerSandbox.X && MapPosition.X < (MapViewport.Width * 4) - Game1.BackBufferWidth)
            {
                // The right limit is the scaled map width minus the back buffer width: a 400-pixel
                // viewport drawn at 4 is 1600 wide, so on a 1280-wide screen MapPosition.X stops
                // at 320.
                Player.Position.X = Player.Center().X + PlayerSandbox.X;
                MapPosition.X += movement.X;
            }
            // The vertical rule is the same and is checked independently of the horizontal one.
            if (Player.Position.Y < Player.Center().Y - PlayerSandbox.Y && MapPosition.Y > 0)
            {
                Player.Position.Y = Player.Center().Y - PlayerSandbox.Y;
                MapPosition.Y += movement.Y;
            }
            else if (Player.Position.Y > Player.Center().Y + PlayerSandbox.Y && MapPosition.Y < (MapViewport.Height * 4) - Game1.BackBufferHeight)
            {
                Player.Position.Y = Player.Center().Y + PlayerSandbox.Y;
                MapPosition.Y += movement.Y;
            }

            //bound the map position so it does not move outside of the world

            if (MapViewport.Width * 4 > Game1.BackBufferWidth) //only if the map is actually bigger than the screen
            {
                // Clamping applies only to a map bigger than the screen; a smaller map keeps
                // whatever offset it has.
                if (MapPosition.X < 0) MapPosition.X = 0;
                if (MapPosition.X > (MapViewport.Width * 4) - Game1.BackBufferWidth) MapPosition.X = (MapViewport.Width * 4) - Game1.BackBufferWidth;
            }

            if (MapViewport.Height * 4 > Game1.BackBufferHeight) //only if the map is actually bigger than the screen
            {
                if (MapPosition.Y < 0) MapPosition.Y = 0;
                if (MapPosition.Y > (MapViewport.Height * 4) - Game1.BackBufferHeight) MapPosition.Y = (MapViewport.Height * 4) - Game1.BackBufferHeight;
            }
        }

        /// <summary>
        /// Tests the object's collision outline, at its already moved position, against the
        /// outlines of other visible objects. A broad phase keeps objects whose rectangles overlap,
        /// and a narrow phase tests every edge pair with Line.Intersect. The first intersecting
        /// pair decides the result: it is retested with the Y step taken back, then with the X step
        /// taken back, to tell which axis caused the hit. objectHit is set only on a hit, to the
        /// other object if it is an InteractiveObject, else null.
        /// </summary>
        public CollisionType CollisionWithWorldObject(Vector2 movement, WorldObject worldObject, ref InteractiveObject objectHit)
        {            
            
            Rectangle woRect = worldObject.GetRectangle(MapPosition);
                        
            List<Vector2> woCollisionPoints = new List<Vector2>(worldObject.CollisionPointData.CollisionPoints);
            for (int i = 0; i < woCollisionPoints.Count; i++)
                woCollisionPoints[i] = woCollisionPoints[i] + worldObject.GetPositionOnMap(MapPosition);

            List<WorldObject> closeWorldObjects = new List<WorldObject>();
            foreach(WorldObject closeWo in WorldObjects)
            {
                Rectangle woCloseRect = closeWo.GetRectangle(MapPosition);
                // Rectangle overlap is a cheap filter before the edge tests; the moving object is
                // excluded from its own test.
                if (woRect.Intersects(woCloseRect) && worldObject != closeWo)
                {
                    closeWorldObjects.Add(closeWo);
                }
            }

            // Counted before visibility is checked, so hidden overlapping objects are included.
            totalCloseWorldObjects += closeWorldObjects.Count;
            foreach (WorldObject closeWo in closeWorldObjects)
            {
                // Invisible objects never block.
                if (closeWo.IsVisible)
                {
                    List<Vector2> closeWoCollisionPoints = new List<Vector2>(closeWo.CollisionPointData.CollisionPoints);
                    for (int i = 0; i < closeWoCollisionPoints.Count; i++) 
                        closeWoCollisionPoints[i] = closeWoCollisionPoints[i] + closeWo.GetPositionOnMap(MapPosition);

                    // Open shapes start at 1 so no closing edge from the last point back to the
                    // first is tested; looped shapes start at 0 to include it. Each outline
                    // follows its own object's Loop flag.
                    for (int a = closeWo.CollisionPointData.Loop ? 0 : 1; a < closeWoCollisionPoints.Count; a++)
                    {
                        Vector2 point1 = closeWoCollisionPoints[a];
                        // Edge a joins point a to point a-1, and a = 0 pairs the first point with
                        // the last.
                        Vector2 point2 = closeWoCollisionPoints[(a == 0) ? closeWoCollisionPoints.Count - 1 : a - 1];

                        for (int b = worldObject.CollisionPointData.Loop ? 0 : 1; b < woCollisionPoints.Count; b++)
                        {
                            Vector2 point3 = woCollisionPoints[b];
                            Vector2 point4 = woCollisionPoints[(b == 0) ? woCollisionPoints.Count - 1 : b - 1];

                            if (Line.Intersect(point1, point2, point3, point4)) //collision
                            {
                                // Only this edge's endpoints are shifted back; the object itself
                                // does not move here.
                                point3.Y -= movement.Y;
                                point4.Y -= movement.Y;
                                if (Line.Intersect(point1, point2, point3, point4)) //collision
                                {
                                    point3.Y += movement.Y;
                                    point4.Y += movement.Y;
                                    point3.X -= movement.X;
                                    point4.X -= movement.X;
                                    if (Line.Intersect(point1, point2, point3, point4)) //collision
                                    {
                                        //hit both axis
                                        objectHit = closeWo as InteractiveObject;
                                        // Still colliding with either axis undone means both axes
                                        // are blocked.
                                        return CollisionType.CollisionOnXAndYAxis;
                                    }
                                    else
                                    {
                                        objectHit = closeWo as InteractiveObject;
                                        return CollisionType.CollisionOnXAxis;
                                    }
                                }
                                else
                                {
                                    objectHit = closeWo as InteractiveObject;
                                    return CollisionType.CollisionOnYAxis;
                                }
                            }
                        }
                    }
                }
            }
            return CollisionType.NoCollision;
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draw everything in the level from background to foreground.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)     //the order that things are drawn determines what is over what
        {            
            //just in case the map position floats are all wonky
            Vector2 roundedMapPosition = new Vector2((float)Math.Round(MapPosition.X), (float)Math.Round(MapPosition.Y));

            //sort the world objects so they correlate with the Y Axis
            WorldObjects.Sort((wo1, wo2) => SortWorldObjects(wo1, wo2, roundedMapPosition));

            //draw the things below the map
            foreach (WorldObject wo in WorldObjects.Where(wo => wo.Layer < 0))
                wo.Draw(spriteBatch, roundedMapPosition);

            //draw the map
            spriteBatch.Draw(Map, roundedMapPosition * -1, MapViewport, Color.White, 0, Vector2.Zero, 4, SpriteEffects.None, 0);

            //draw the objects
            foreach (WorldObject wo in WorldObjects.Where(wo => wo.Layer >= 0))
            {
                // Objects with negative Layer were drawn before the map and so appear under it,
                // and the map is drawn at minus the rounded offset with MapViewport scaled by 4.
                // These objects follow in sorted order, and the rounded offset keeps map and
                // objects on the same whole pixels.
                wo.Draw(spriteBatch, roundedMapPosition);                
            }
            
            //draw only the shadows
            foreach (WorldObject wo in WorldObjects)
            {
                //draw the shadow offset by the map
                wo.DrawShadow(spriteBatch, roundedMapPosition);

                //draw the collision points only once per wo                
                if (Game1.DebugLevel >= DebugLevel.Full)
                {
                    // Shadows are drawn in a pass after all objects; the red collision outline and
                    // yellow interactive outline are added only at the Full debug level.
                    DrawCollisionPoints(spriteBatch, wo);
                }
            }

            if (Game1.DebugLevel >= DebugLevel.Full)
            {
                // Ramp and zone outlines appear only at the Full debug level.
                DrawRampPoints(spriteBatch);
                DrawBattleZonePoints(spriteBatch);
            }
           

            // Drawn after the world so the textbox sits on top of it.
            if(TextboxMessages.TextboxMessages.Count > 0)
                 TextboxMessages.Draw(spriteBatch);

            {
                // Debug lines stack upward from y 700, 16 pixels apart; Full-level lines take the
                // lowest slots and Normal-level lines continue above them.
                int common = 700;   //hard code in (100,700) to draw debug stuff
                int line = 16;
                if (Game1.DebugLevel >= DebugLevel.Full)
                {
                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Battle Zone {0}", CurrentBattleZone != null ? "True; Monsters " + CurrentBattleZone.BattleZoneMonsters.Count + "; Min " + CurrentBattleZone.MinDifficulty + "; Max " + CurrentBattleZone.MaxDifficulty : "False"), 
                        new Vector2(100, common), Color.DarkViolet);
                    common -= line;

                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Ramp {0}", CurrentRamp != null), 
                        new Vector2(100, common), Color.Blue);
                    common -= line;

                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Angle: {0}", (int)Player.AngleOfDirection), 
                        new Vector2(100, common), Color.White);
                    
                    common -= line;

                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Close World Objects: {0}", totalCloseWorldObjects), 
                        new Vector2(100, common), Color.White);
                    
                    common -= line;
                }
                if (Game1.DebugLevel >= DebugLevel.Normal)
                {
                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Player Position: {0:####},{1:####} ", Player.Position.X, Player.Position.Y), new Vector2(100, common), Color.White);
                    common -= line;
                    spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Map Position: {0:####},{1:####} ", MapPosition.X, MapPosition.Y), new Vector2(100, common), Color.White);
                    common -= line;
                    // Shows the distance left before an encounter, which is worldEncouterMovement
                    // minus the distance walked in zones.
                    if (Game1.AllowRandomEncounters)
                        spriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("Next Encounters: {0:####} ", worldEncouterMovement - (movementDeltaForBattle.X + movementDeltaForBattle.Y)), new Vector2(100, common), Color.White);
                    else
                        spriteBatch.DrawString(InterfaceUtility.Vera14Font, "Press X to toggle Random Encounters", new Vector2(100, common), Color.White);
                    common -= line;
                }
                // Cleared once per Draw, so the shown count covers every collision test since the
                // previous frame was drawn.
                totalCloseWorldObjects = 0; //reset collision debug counter
            }
        }

        private void DrawRampPoints(SpriteBatch spriteBatch)
        {
            foreach (RampPointData rampPointData in RampPoints)
            {
                // Segments join consecutive points only, with no line from the last point back to
                // the first, although PointInPoly treats the polygon as closed; subtracting
                // MapPosition turns map coordinates into screen coordinates.
                for (int i = 0; i < rampPointData.RampPoints.Count - 1; i++)
                {
                    Vector2 point1 = rampPointData.RampPoints[i] - MapPosition;
                    Vector2 point2 = rampPointData.RampPoints[i + 1] - MapPosition;

                    LineBatch.DrawLine(spriteBatch, Color.Blue, point1, point2);
                }
            }
        }

        private void DrawBattleZonePoints(SpriteBatch spriteBatch)
        {
            foreach (BattleZone battleZone in BattleZones)
            {
                // Same drawing as DrawRampPoints, applied to battle zones.
                for (int i = 0; i < battleZone.BattleZonePoints.Count - 1; i++)
                {
                    Vector2 point1 = battleZone.BattleZonePoints[i] - MapPosition;
                    Vector2 point2 = battleZone.BattleZonePoints[i + 1] - MapPosition;

                    LineBatch.DrawLine(spriteBatch, Color.DarkViolet, point1, point2);
                }
            }
        }

        private void DrawCollisionPoints(SpriteBatch spriteBatch, WorldObject wo)
        {
            // The lists are copied because DrawPoints shifts their points in place.
            List<Vector2> woCollisionPoints = new List<Vector2>(wo.CollisionPointData.CollisionPoints);
            DrawPoints(spriteBatch, wo, woCollisionPoints, Color.Red);
            InteractiveObject io = wo as InteractiveObject;
            if(io != null)
            {
                List<Vector2> woInteractivePoints = new List<Vector2>(io.GetInteractiveArea());
                DrawPoints(spriteBatch, wo, woInteractivePoints, Color.Yellow);
            }            
        }        

        /// <summary>
        /// Rewrites the given list in place, shifting each point by the object's map position minus
        /// MapPosition into screen coordinates, then joins the points the way the collision test
        /// does. Both outlines use the collision data's Loop flag to decide whether the closing
        /// edge is drawn.
        /// </summary>
        private void DrawPoints(SpriteBatch spriteBatch, WorldObject wo, List<Vector2> WoCollisionPoints, Color color)
        {
            for (int i = 0; i < WoCollisionPoints.Count; i++) 
                WoCollisionPoints[i] = WoCollisionPoints[i] + (wo.GetPositionOnMap(MapPosition) - MapPosition);
            
            for (int i = (wo.CollisionPointData.Loop) ? 0 : 1; i < WoCollisionPoints.Count; i++)
            {
                Vector2 point1 = WoCollisionPoints[i];
                Vector2 point2 = WoCollisionPoints[(i == 0) ? WoCollisionPoints.Count - 1 : i - 1];
                LineBatch.DrawLine(spriteBatch, color, point1, point2);
            }
        }

        /// <summary>
        /// Orders world objects by layer, then by the bottom of their Y axis, then by their ID.
        /// </summary>
        /// <param name="wo1"></param>
        /// <param name="wo2"></param>
        /// <returns></returns>
        private int SortWorldObjects(WorldObject wo1, WorldObject wo2, Vector2 roundedMapPostion)
        {
            // A lower Layer sorts first, matching the below-map and above-map passes in Draw.
            int compare = wo1.Layer - wo2.Layer;
            
            if (compare == 0)
            {
                // Within a layer, objects compare by their feet line in screen space: the Player's
                // Y is used as is, while other objects get the map offset subtracted. A player at
                // Y 300 with TransitionYAxis 40 gives 340; a tree at map Y 600 with offset 330 and
                // TransitionYAxis 50 gives 320, so the tree sorts first and the player is drawn
                // over it.
                compare = (int)((wo1 == Player
                                        ? (wo1.Position.Y + wo1.CollisionPointData.TransitionYAxis)
                                        : (wo1.Position.Y + -roundedMapPostion.Y + wo1.CollisionPointData.TransitionYAxis))
                              - (wo2 == Player
                                        ? (wo2.Position.Y + wo2.CollisionPointData.TransitionYAxis)
                                        : (wo2.Position.Y + -roundedMapPostion.Y + wo2.CollisionPointData.TransitionYAxis)));
                if (compare == 0)
                {
                    // The ID tiebreak fixes the order of objects at equal positions, since
                    // List.Sort is not stable and such objects could otherwise swap from frame to
                    // frame.
                    compare = wo1.WorldObjectID - wo2.WorldObjectID;
                }
            }
            return compare;
        }
        #endregion
    }
}
