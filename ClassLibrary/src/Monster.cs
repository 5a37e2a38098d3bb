/*
 * Represents a battle enemy with its stats, gear, spells, item and loot bags, special moves and
 * sprite. The ContentReader constructor reads a compiled monster field by field, and the public
 * constructor loads such an asset through a ContentManager, copies its values onto a fresh
 * instance and loads the texture its ContentImagePath names. In battle, Initialize fixes the home
 * position, SetMonsterAnimationMode starts a 500 millisecond shake or fade, Update advances it
 * each frame and Draw renders the sprite. Static factories turn item and equipment names into new
 * objects and are also used by the world loader for treasure.
 */
namespace ClassLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Equipment;
    using Items;
    using Interfaces;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Spells;

    /// <summary> Monster object </summary>
    public class Monster : ICombatant, IMenuState
    {
        #region Fields

        /// <summary> Random number generator. </summary>
        public static Random Random = new Random();

        /// <summary> Where the image stored. </summary>
        public string ContentImagePath;

        /// <summary> Original menu position of monster image. </summary>
        public Vector2 OriginalMenuPosition;

        /// <summary> Position of monster image. </summary>
        public Vector2 Position;

        /// <summary> Color of monster image. </summary>
        public Color MonsterColor;

        /// <summary>  Animation mode for battles. </summary>
        public MonsterAnimationMode MonsterAnimationMode;

        /// <summary> The countdown. </summary>
        private double _countDown;

        #endregion

        #region Auto Properties
        /// <summary> Name of monster. </summary> 
        /// <value>
        ///   Name.
        /// </value>
        public string Name { get; set; }
        
        /// <summary> Max HP of monster. </summary>
        public int MaxHP { get; set; }

        /// <summary> Current HP of monster. </summary>
        public int HP { get; set; }

        /// <summary> Max MP of monster. </summary>
        public int MaxMP { get; set; }

        /// <summary> Current MP of monster. </summary>
        public int MP { get; set; }

        /// <summary> Strength of monster. </summary>
        public int STR { get; set; }

        /// <summary> Wisdom of monster. </summary>
        public int WIS { get; set; }

        /// <summary> Speed of monster. </summary>
        public int SPD { get; set; }

        /// <summary> Weapon of monster. </summary>
        public IWeapon Weapon { get; set; }

        /// <summary> Armor of monster. </summary>
        public IArmor Armor { get; set; }

        /// <summary> Spells of monster. </summary>
        public List<ISpell> Spells { get; set; }

        /// <summary> Item bag of monster. </summary>
        public ItemBag ItemBag { get; set; }

        /// <summary> Loot bag of monster. </summary>
        public ItemBag Loot { get; set; }

        /// <summary> 
        /// Experience points of monster. 
        /// </summary>
        public int EXP { get; set; }

        /// <summary>
        /// Level of monster.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Gold of monster.
        /// </summary>
        public int Gold { get; set; }

        /// <summary>
        /// Battle modifiers for monster.
        /// </summary>
        public BattleModifiers BattleModifiers { get; set; }

        /// <summary>
        /// Time until the monster's next turn.
        /// </summary>
        public int TimeUntilNextTurn { get; set; }

        /// <summary>
        /// Initial position for monster in party.
        /// </summary>
        public int InitialPosition { get; set; }

        /// <summary>
        /// Monster special moves.
        /// </summary>
        public List<MonsterMove> MonsterMoves { get; set; }

        /// <summary>
        /// Texture for monster loaded from file.
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Texture viewport.
        /// </summary>
        public Rectangle TextureViewport { get; set; }
        #endregion
        #region Constructor
        /// <summary> 
        /// Initializes a new instance of the <see cref="Monster"/> class.  
        /// </summary>
        /// <param name="content">Content loader.</param>
        /// <param name="xmlPath">
        /// Contains all the data for this monster.
        /// </param>
        public Monster(ContentManager content, string xmlPath)
        {
            // ContentManager.Load returns its cached asset when the same name is loaded again, so
            // all Monsters made from one xmlPath start from one shared template object.
            Monster monsterLoadedFromXML = content.Load<Monster>(xmlPath);

            // Fixed 227 by 340 frame; the Height property reports this value, not the texture's
            // own height.
            TextureViewport = new Rectangle(0, 0, 227, 340);

            this.Name = monsterLoadedFromXML.Name;
            this.MaxHP = monsterLoadedFromXML.MaxHP;
            this.HP = monsterLoadedFromXML.HP;
            this.MaxMP = monsterLoadedFromXML.MaxMP;
            this.MP = monsterLoadedFromXML.MP;
            this.STR = monsterLoadedFromXML.STR;
            this.WIS = monsterLoadedFromXML.WIS;
            this.SPD = monsterLoadedFromXML.SPD;
            // Weapon, Armor and Spells are assigned by reference, so instances made from the same
            // template share these objects and the same Spells list. The bags and moves below get
            // new objects per instance instead.
            this.Weapon = monsterLoadedFromXML.Weapon;
            this.Armor = monsterLoadedFromXML.Armor;
            this.Spells = monsterLoadedFromXML.Spells;
            this.ItemBag = new ItemBag(monsterLoadedFromXML.ItemBag);
            this.Loot = new ItemBag(monsterLoadedFromXML.Loot);
            this.EXP = monsterLoadedFromXML.EXP;
            this.Level = monsterLoadedFromXML.Level;
            this.Gold = monsterLoadedFromXML.Gold;
            // Capacity matches the template's move count, and each move goes through the
            // MonsterMove constructor so this instance holds its own move objects.
            this.MonsterMoves = new List<MonsterMove>(monsterLoadedFromXML.MonsterMoves.Count());
            MonsterMove monsterMove;
            foreach (MonsterMove move in monsterLoadedFromXML.MonsterMoves)
            {
                monsterMove = new MonsterMove(move);
                this.MonsterMoves.Add(monsterMove);
            }
            // The texture path is taken from the template's ContentImagePath; this instance's own
            // ContentImagePath field is left unset by this constructor.
            this.Texture = content.Load<Texture2D>(monsterLoadedFromXML.ContentImagePath);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void Initialize(Vector2 position)
        {
            // Both positions start at the given point because Update shakes Position around
            // OriginalMenuPosition and snaps back to it, so call this before animating or drawing.
            // White makes the sprite draw untinted and fully opaque.
            this.OriginalMenuPosition = position;
            this.Position = position;
            this.MonsterColor = Color.White;
        }

        /// <summary>
        /// Items the switch.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>An IItem</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        private IItem ItemSwitch(XElement element)
        {
            // Maps the element's Name attribute to a fresh item. A missing Name attribute makes
            // Attribute return null, so reading Value throws NullReferenceException; an unknown
            // name throws NotImplementedException. The Easter Egg key contains a space.
            IItem item;

            switch (element.Attribute("Name").Value)
            {
                case "Grenade":
                    item = new Grenade();
                    break;
                case "FroggyCola":
                    item = new FroggyCola();
                    break;
                case "Potion":
                    item = new Potion();
                    break;
                case "JuggaJuice":
                    item = new JuggaJuice();
                    break;
                case "RecordedSpeech":
                    item = new RecordedSpeech();
                    break;
                case "Rock":
                    item = new Rock();
                    break;
                case "Easter Egg":
                    item = new EasterEgg();
                    break;
                default:
                    throw new NotImplementedException("Item name not found in xml named " + element.Attribute("Name"));
            }

            return item;
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <returns>
        /// Height of monster.
        /// </returns>
        public int Height
        {
            get { return this.TextureViewport.Height; }
        }

        /// <summary>
        /// Sets the monster animation mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void SetMonsterAnimationMode(MonsterAnimationMode mode)
        {
            // Each animated mode arms a 500 millisecond countdown that Update consumes, and FadeIn
            // also zeroes alpha so the first frame is invisible. Static sets no countdown, so a
            // countdown already running keeps ticking while Update leaves the sprite alone until
            // it runs out.
            this.MonsterAnimationMode = mode;
            switch (this.MonsterAnimationMode)
            {
                case MonsterAnimationMode.Shake:
                    this._countDown = 500;
                    break;
                case MonsterAnimationMode.FadeIn:
                    this._countDown = 500;
                    this.MonsterColor.A = 0;
                    break;
                case MonsterAnimationMode.FadeOut:
                    this._countDown = 500;
                    break;
            }
        }

        /// <summary>
        /// Updates the monster animation.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(GameTime gameTime)
        {
            // Applies the effect while time remains and then subtracts the frame's elapsed
            // milliseconds, so the effect lasts about 500 ms of game time whatever the frame rate.
            if (this._countDown > 0.0)
            {
                switch (this.MonsterAnimationMode)
                {
                    case MonsterAnimationMode.Shake:
                        // The shake range shrinks with the countdown: integer division by 50 gives
                        // offsets of -10..10 pixels at 500 ms and -2..2 at 120 ms, and
                        // Random.Next's upper bound is exclusive, hence the +1. Offsets are added
                        // to OriginalMenuPosition, not the last Position, so the sprite never
                        // drifts.
                        this.Position = this.OriginalMenuPosition
                                        + new Vector2(Random.Next(-((int)this._countDown / 50), ((int)this._countDown / 50) + 1), Random.Next(-((int)this._countDown / 50), ((int)this._countDown / 50) + 1));
                        break;
                    case MonsterAnimationMode.FadeIn:
                        // Alpha rises linearly from 0 to 255; with 250 ms left it is (250/500)*255
                        // = 127.5, truncated to 127 by the byte cast.
                        this.MonsterColor.A = (byte)(((500d - this._countDown) / 500) * byte.MaxValue);
                        break;
                    case MonsterAnimationMode.FadeOut:
                        // Alpha falls linearly from 255 toward 0; with 100 ms left it is
                        // (100/500)*255 = 51.
                        this.MonsterColor.A = (byte)((this._countDown / 500) * byte.MaxValue);
                        break;
                    case MonsterAnimationMode.Static:
                        break;
                }

                this._countDown -= gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else
            {
                // Once the countdown is zero or below, every call restores the home position, full
                // white and Static mode, including after a FadeOut, which leaves alpha at 255
                // again.
                this.Position = this.OriginalMenuPosition;
                this.MonsterColor = Color.White;
                this.MonsterAnimationMode = MonsterAnimationMode.Static;
            }
        }

        /// <summary>Draws the indicated framework.</summary>
        /// <param name="spriteBatch">The batch to be drawn.</param>  
        public void Draw(SpriteBatch spriteBatch)
        {
            // Draws the whole texture at Position tinted by MonsterColor; TextureViewport is not
            // passed as a source rectangle.
            spriteBatch.Draw(this.Texture, this.Position, this.MonsterColor);
        }

        /// <summary>
        /// Chooses which player to attack.
        /// </summary>
        /// <param name="Players">The players.</param>
        /// <returns>
        /// ICombatant.
        /// </returns>
        public ICombatant ChooseWhichPlayerToAttack(List<ICombatant> Players)
        {
            // Picks uniformly among combatants with HP above zero. At least one must be alive:
            // with none, Random.Next(0, 0) returns 0 and indexing the empty array throws
            // IndexOutOfRangeException.
            ICombatant[] livingPlayers = Players.Where(p => p.HP > 0).ToArray();

            int playerToAttack = Random.Next(0, livingPlayers.Count());

            return livingPlayers[playerToAttack];
        }

        /// <summary>
        /// Chooses which monster to interact with.
        /// </summary>
        /// <param name="monsters">The monsters.</param>
        /// <returns>Monster's who is interacted with.</returns>
        public ICombatant ChooseWhichMonsterToInteractWith(List<ICombatant> monsters)
        {
            // Same uniform pick among living combatants as the player choice above, with the same
            // need for at least one combatant with HP above zero.
            ICombatant[] livingMonsters = monsters.Where(m => m.HP > 0).ToArray();

            int monsterToInteractWith = Random.Next(0, livingMonsters.Count());

            return livingMonsters[monsterToInteractWith];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Monster"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal Monster(ContentReader reader)
        {
            // Both lists are created first because the spell and move loops below add to them. The
            // reads after this must match the compiled layout exactly: name, HP and MP pairs, STR,
            // WIS, SPD, Gold, weapon, armor, spells, item bag, loot, EXP, Level, moves and image
            // path.
            this.Spells = new List<ISpell>();
            this.MonsterMoves = new List<MonsterMove>();

            this.Name = reader.ReadString();
            this.MaxHP = reader.ReadInt32();
            this.HP = reader.ReadInt32();
            this.MaxMP = reader.ReadInt32();
            this.MP = reader.ReadInt32();
            this.STR = reader.ReadInt32();
            this.WIS = reader.ReadInt32();
            this.SPD = reader.ReadInt32();
            this.Gold = reader.ReadInt32();
            // A weapon is stored as class name, item name and base damage, and only BluntWeapon is
            // accepted; any other class throws. The item name doubles as plural and info with a
            // cost of 0, and BluntWeapon appends s to the plural, so Club becomes Clubs.
            string weaponClass = reader.ReadString();
            string weaponName = reader.ReadString();
            int weaponBaseDamage = reader.ReadInt32();
            switch (weaponClass)
            {
                case "BluntWeapon":
                    this.Weapon = new BluntWeapon(
                        weaponName,
                        weaponBaseDamage,
                        weaponName,
                        weaponName,
                        0);
                    break;
                default:
                    throw new NotImplementedException("Weapon name not found in xnb" + weaponClass);
            }

            // Armor follows the same class, name and value pattern, and only Clothing is accepted.
            string armorClass = reader.ReadString();
            string armorName = reader.ReadString();
            int armorDefense = reader.ReadInt32();
            switch (armorClass)
            {
                case "Clothing":
                    this.Armor = new Clothing(
                        armorName,
                        armorDefense,
                        armorName,
                        armorName,
                        0);
                    break;
                default:
                    throw new NotImplementedException("Armor name not found in xnb" + armorClass);
            }

            // Each spell slot starts with a presence flag, so a slot whose flag is false adds null
            // to Spells.
            int spellCount = reader.ReadInt32();
            for (int index = 0; index < spellCount; index++)
            {
                ISpell spell = Monster.ReadSpell(reader);
                this.Spells.Add(spell);
            }

            // Item bag and loot share one layout and are read back to back.
            this.ItemBag = Monster.ReadItemBag(reader);
            this.Loot = Monster.ReadItemBag(reader);

            this.EXP = reader.ReadInt32();
            this.Level = reader.ReadInt32();

            int monsterMoveCount = reader.ReadInt32();
            for (int index = 0; index < monsterMoveCount; index++)
            {
                // Each move is its type as an int, a chance, an optional spell and an optional
                // item count, each optional part guarded by its own flag.
                MonsterMove monsterMove = new MonsterMove();
                monsterMove.Type = (MonsterMoveType)reader.ReadInt32();
                monsterMove.Chance = reader.ReadInt32();
                monsterMove.Spell = Monster.ReadSpell(reader);
                monsterMove.ItemCount = Monster.ReadItemCount(reader);
                this.MonsterMoves.Add(monsterMove);
            }

            // Only the path is read here; the public constructor loads the texture from it.
            this.ContentImagePath = reader.ReadString();
        }

        /// <summary>
        /// Reads the spell.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>A spell</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        private static ISpell ReadSpell(ContentReader reader)
        {
            ISpell spell = null;
            // A false flag means nothing else was written for this spell, so null is returned
            // without reading a name; a true flag followed by an unknown name throws
            // NotImplementedException.
            bool hasSpell = reader.ReadBoolean();
            if (hasSpell)
            {
                string spellName = reader.ReadString();

                switch (spellName)
                {
                    case "Amend":
                        spell = new Amend();
                        break;
                    case "Blast":
                        spell = new Blast();
                        break;
                    case "Bolt":
                        spell = new Bolt();
                        break;
                    case "Energize":
                        spell = new Energize();
                        break;
                    case "HealParty":
                        spell = new HealParty();
                        break;
                    case "HealTarget":
                        spell = new HealTarget();
                        break;
                    case "Knockdown":
                        spell = new Knockdown();
                        break;
                    case "Pierce":
                        spell = new Pierce();
                        break;
                    case "Tire":
                        spell = new Tire();
                        break;
                    default:
                        throw new NotImplementedException("Spell name not found in xnb " + spellName);
                }
            }

            return spell;
        }

        /// <summary>
        /// Reads the item bag.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>Item bag.</returns>
        private static ItemBag ReadItemBag(ContentReader reader)
        {
            // A bag is a count followed by that many flagged ItemCount entries, and an entry whose
            // flag is false is added to Items as null.
            ItemBag itemBag = new ItemBag();
            itemBag.Items = new List<ItemCount>();
            int itemCount = reader.ReadInt32();

            for (int index = 0; index < itemCount; index++)
            {
                ItemCount item = ReadItemCount(reader);
                itemBag.Items.Add(item);
            }

            return itemBag;
        }

        /// <summary>
        /// Reads the item count.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>An item count.</returns>
        private static ItemCount ReadItemCount(ContentReader reader)
        {
            ItemCount itemCount = null;
            // After a true flag the layout is quantity, loot chance and item type name, and the
            // name goes through SimpleItemFactory, so an unknown name throws.
            bool hasItem = reader.ReadBoolean();
            if (hasItem)
            {
                itemCount = new ItemCount();
                itemCount.Quantity = reader.ReadInt32();
                itemCount.LootChance = reader.ReadInt32();
                string itemType = reader.ReadString();
                itemCount.Item = SimpleItemFactory(itemType);
            }

            return itemCount;
        }

        /// <summary>
        /// creates new items.
        /// </summary>
        /// <param name="IItemType">Type of the I item.</param>
        /// <returns>A new item.</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static IItem SimpleItemFactory(string IItemType)
        {
            // Returns a new object on every call, so callers never share item instances. Names
            // must match exactly, including the space in Easter Egg; anything else throws
            // NotImplementedException.
            IItem item = null;

            switch (IItemType)
            {
                case "Grenade":
                    item = new Grenade();
                    break;
                case "FroggyCola":
                    item = new FroggyCola();
                    break;
                case "Potion":
                    item = new Potion();
                    break;
                case "JuggaJuice":
                    item = new JuggaJuice();
                    break;
                case "Rock":
                    item = new Rock();
                    break;
                case "RecordedSpeech":
                    item = new RecordedSpeech();
                    break;
                case "Easter Egg":
                    item = new EasterEgg();
                    break;
                default:
                    throw new NotImplementedException("Item not found in xnb named " + IItemType);
            }
            return item;
        }


        /// <summary>
        /// Simples the equipment factory.
        /// </summary>
        /// <param name="IItemType">Type of the I item.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public static IItem SimpleEquipmentFactory(string IItemType)
        {
            // Builds a new Clothing or BluntWeapon with fixed stats for each of four names, and
            // any other name throws NotImplementedException. WorldData uses this for equipment
            // treasure.
            IItem item = null;

            switch (IItemType)
            {
                case "Coat":
                    item = new Clothing("Coat", 15, "Coats", "Great for cold weather", 7);
                    break;
                case "Metal Jacket":
                    item = new Clothing(
                        "Metal Jacket",
                        20,
                        "Full Metal Jackets",
                        "Seven-six-two millimeter. Full, metal, jacket.",
                        20);
                    break;
                case "Knife":
                    item = new BluntWeapon(
                        "Knife",
                        15,
                        "Knives",
                        "Sharp and deadly",
                        7);
                    break;
                case "Boom Stick":
                    item = new BluntWeapon(
                        "Boom Stick",
                        20,
                        "Boom Sticks",
                        "ThunderGun",
                        10);
                    break;
                default:
                    throw new NotImplementedException("Equipment not found in xnb named " + IItemType);
            }
            return item;
        }

        #endregion
    }
}
