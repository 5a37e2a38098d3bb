/*
 * Runs one turn-based battle as a state machine. The Battle object owns one instance of each
 * battle state, and each state is constructed with a reference back to it. Every command method
 * forwards to whichever state BattleState currently holds. BeginBattle must run before Update or
 * Draw: it stores the combatants, resets modifiers, builds the monster menu and the flair anchor
 * points, then enters BeginBattleState and calls ChooseTurn. WaitUntilNextTurn advances the shared
 * turn clock over Turns and reports the outcome, and SimpleBattleStateFactory maps that outcome to
 * the next state object. While battle messages are queued, Update only lets the player dismiss
 * them, and Draw shows them in place of the menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClassLibrary;
using ClassLibrary.Interfaces;
using ClassLibrary.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MysticCrusade.InteractiveControl;
using MysticCrusade.VisualControl;

namespace MysticCrusade.Battle
{
    public class Battle
    {
        Random _random = new Random();

        public BeginBattleState BeginBattleState;

        public ContentManager Content { get; set; }

        public List<Monster> Monsters { get; set; }

        public List<Player> Players { get; set; }

        /// <summary>
        /// Builds a new list on each read by filtering Monsters to HP above 0 and casting to
        /// ICombatant, so adding to or removing from the result never changes Monsters itself.
        /// </summary>
        public List<ICombatant> AliveMonsters
        {
            get
            {
                return Monsters.Where(m => m.HP > 0).ToList().ConvertAll(x => (ICombatant)x);
            }
        }

        public List<ICombatant> AlivePlayers
        {
            get { return Players.Where(m => m.HP > 0).ToList().ConvertAll(x => (ICombatant)x); }
        }

        public ItemMonsterSelectionBattleState ItemMonsterSelectionBattleState;

        public ItemPlayerSelectionBattleState ItemPlayerSelectionBattleState;

        public ItemAllSelectionBattleState ItemAllSelectionBattleState;

        public ItemSelectionBattleState ItemSelectionBattleState;

        public LoseBattleState LoseBattleState;

        public MonsterSelectionBattleState MonsterSelectionBattleState;

        public MonstersTurnBattleState MonstersTurnBattleState;

        public PlayersTurnBattleState PlayersTurnBattleState;

        public SpellMonsterSelectionBattleState SpellMonsterSelectionBattleState;

        public SpellPlayerSelectionBattleState SpellPlayerSelectionBattleState;

        public SpellAllSelectionBattleState SpellAllSelectionBattleState;

        public SpellSelectionBattleState SpellSelectionBattleState;

        public WinBattleState WinBattleState;

        /// <summary>
        /// Current state. Every public command method delegates to it, so it must be assigned
        /// (BeginBattle does this) before any of them is called, or the call throws
        /// NullReferenceException.
        /// </summary>
        public IBattleState BattleState;

        /// <summary>
        /// One entry per combatant in the turn order. WaitUntilNextTurn re-sorts it on every call
        /// and drops entries whose combatant has HP of 0 or less.
        /// </summary>
        public List<CombatantState> Turns;

        /// <summary>
        /// Total game time. Should be same time sequence used in main game loop.
        /// </summary>
        public GameTime GameTime;

        public SpriteBatch SpriteBatch;

        public TextboxMessagesParcer BattleMessages;

        public StatusDisplayContainer StatusDisplayContainer;

        public bool BattleInProgress;

        /// <summary>
        /// Target is written by the monster menu's A-button actions just before the current state's
        /// Select, Cast or Use runs, so those states can read the chosen monster here.
        /// </summary>
        public ICombatant Target;

        public ICombatant Caster;

        public ISpell SelectedSpell;

        public ItemCount SelectedItem;

        /// <summary>
        /// Using a 16:9 aspect ratio. Client is always 1280x720. Use relative values so it's
        /// easy to scale things.
        /// </summary>
        public TexturedBorder LargeMenu;
        public Rectangle LargeMenuViewport = new Rectangle(53, 5, 1174, 472);

        public TexturedBorder Menu;
        /// <summary>
        /// Shares its left edge, top and width with LargeMenuViewport but is only 139 tall.
        /// LargeMenu ends at y = 5 + 472 = 477, so InfoBorder starts one pixel lower at 478, and
        /// ExitBorder starts at 478 + 83 + 1 = 562.
        /// </summary>
        public Rectangle MenuViewport = new Rectangle(53, 5, 1174, 139);


        public TexturedBorder ExitBorder;
        public Rectangle ExitBorderViewport = new Rectangle(53, 562, 300, 83);


        public TexturedBorder InfoBorder;
        public Rectangle InfoBorderViewport = new Rectangle(53, 478, 1174, 83);
        /// <summary>
        /// Text origin for the info bar, placed 20 pixels right of and 10 pixels below InfoBorder's
        /// top-left corner at (53, 478).
        /// </summary>
        public Vector2 InfoViewport = new Vector2(73, 488);
        public string InfoBarMessage = String.Empty;

        Texture2D _background;
        Rectangle _backgroundViewport;
        Color _backgroundColor;

        public IServiceProvider ServiceProvider;

        public MenuNavigationHelper MagicOrItemMenuNavigationHelper;
        public MenuNavigationHelper MonsterMenuNavigationHelper;
        public MenuNavigationHelper TargetAllMenuNavigationHelper;

        public FlairManager FlairManager;

        public BattleTimeline BattleTimeline;

        /// <summary>
        /// True while the battle runs or any message is still queued, so the last messages stay on
        /// screen after BattleInProgress is cleared.
        /// </summary>
        public bool ShowBattle()
        {
            return BattleInProgress || BattleMessages.TextboxMessages.Count > 0;
        }

        public Battle(IServiceProvider serviceProvider)
        {
            // Alpha starts at 0, so the background begins fully transparent and Update fades it
            // in.
            _backgroundColor = new Color(255, 255, 255, 0);
            ServiceProvider = serviceProvider;

            Content = new ContentManager(ServiceProvider, "Content");

            Menu = new TexturedBorder(serviceProvider);
            Menu.SetPosition(MenuViewport);

            // A single texture stretched over _backgroundViewport and tinted with _backgroundColor
            // in Draw, so only the tint's alpha controls how visible the background is.
            _background = Content.Load<Texture2D>("Battle/transparentPixel");
            StatusDisplayContainer = new StatusDisplayContainer(ServiceProvider);

            LargeMenu = new TexturedBorder(serviceProvider);
            LargeMenu.SetPosition(LargeMenuViewport);

            ExitBorder = new TexturedBorder(serviceProvider);
            ExitBorder.SetPosition(ExitBorderViewport);

            InfoBorder = new TexturedBorder(serviceProvider);
            InfoBorder.SetPosition(InfoBorderViewport);

            MagicOrItemMenuNavigationHelper = new MenuNavigationHelper();
            MonsterMenuNavigationHelper = new MenuNavigationHelper();
            TargetAllMenuNavigationHelper = new MenuNavigationHelper();
            BattleMessages = new TextboxMessagesParcer(serviceProvider);
            // Each state receives this Battle so it can read and change the shared fields,
            // including which state BattleState points to.
            BeginBattleState = new BeginBattleState(this);
            ItemMonsterSelectionBattleState = new ItemMonsterSelectionBattleState(this);
            ItemPlayerSelectionBattleState = new ItemPlayerSelectionBattleState(this);
            ItemAllSelectionBattleState = new ItemAllSelectionBattleState(this);
            ItemSelectionBattleState = new ItemSelectionBattleState(this);
            LoseBattleState = new LoseBattleState(this);
            MonsterSelectionBattleState = new MonsterSelectionBattleState(this);
            MonstersTurnBattleState = new MonstersTurnBattleState(this);
            PlayersTurnBattleState = new PlayersTurnBattleState(this);
            SpellMonsterSelectionBattleState = new SpellMonsterSelectionBattleState(this);
            SpellPlayerSelectionBattleState = new SpellPlayerSelectionBattleState(this);
            SpellAllSelectionBattleState = new SpellAllSelectionBattleState(this);
            SpellSelectionBattleState = new SpellSelectionBattleState(this);
            WinBattleState = new WinBattleState(this);
            BattleTimeline = new BattleTimeline();

            SetLayout();
        }

        
        /// <summary>
        /// Sizes the background to the full Game1.Viewport. Call it again after the viewport
        /// changes, because the rectangle is only computed here and in the constructor.
        /// </summary>
        public void SetLayout()
        {
            _backgroundViewport = new Rectangle(0, 0, Game1.Viewport.Width, Game1.Viewport.Height);
        }

        /// <summary>
        /// Unlike Update(GameTime), this overload skips the fade, the message queue and the
        /// animation updates, and only forwards to the current state.
        /// </summary>
        public void Update()
        {
            BattleState.Update();
        }

        public void ChooseTurn()
        {
            BattleState.ChooseTurn();
        }

        public void Attack()
        {
            BattleState.Attack();    
        }

        public void Back()
        {
            BattleState.Back();
        }

        public void Spell()
        {
            BattleState.Spell();
        }

        public void Item()
        {
            BattleState.Item();
        }

        public void Run()
        {
            BattleState.Run();
        }

        public void Select()
        {
            BattleState.Select();
        }

        public void Cast()
        {
            BattleState.Cast();
        }

        public void Use()
        {
            BattleState.Use();
        }

        internal void BeginBattle(GameTime gameTime, List<Player> players, List<Monster> monsters, Action envokeAfterWinAction)
        {
            // A new FlairManager is created for each battle, so anchor positions registered in a
            // previous battle are discarded.
            FlairManager = new FlairManager();
            // Resets the alpha so the background fades in again for this battle.
            _backgroundColor.A = 0;
            EnvokeAfterWinAction = envokeAfterWinAction;
            
            WinBattleState.Initialize();
            LoseBattleState.Initialize();
            PlayersTurnBattleState.Initialize();

            GameTime = gameTime;
            // With one monster the message uses its name; otherwise it uses the count, so three
            // monsters give "Battle against 3 monsters!".
            if (monsters.Count == 1)
            {
                BattleMessages.Add(String.Format("Battle against {0}!", monsters.First().Name));
            }
            else
            {
                BattleMessages.Add("Battle against " + monsters.Count + " monsters!");
            }

            Monsters = monsters;
            Players = players;

            // Players always start with fresh modifiers. Monsters keep any modifiers they already
            // carry, and the ?? only fills in missing ones.
            foreach (var player in Players)
            {
                player.BattleModifiers = new BattleModifiers();
            }

            foreach (var monster in Monsters)
            {
                monster.BattleModifiers = monster.BattleModifiers ?? new BattleModifiers();
                monster.SetMonsterAnimationMode(MonsterAnimationMode.FadeIn);
            }

            // Builds the monster menu first, because the next loop reads each menu cell's position
            // to place that monster's flair anchor.
            UpdateMonstersForMonsterSelection();
            for (var i = 0; i < MonsterMenuNavigationHelper.States.Count; i++)
            {
                // The anchor is the centre of the cell image: Position plus half of ImageViewport.
                // With two living monsters, startX = 640 - 800/2 = 240, so the second cell sits at
                // x = 640, and a 300-wide image centres it at x = 790.
                var state = MonsterMenuNavigationHelper.States[i].States.First();
                FlairManager.AddCombatantPosition(
                    Monsters[i],
                    new Vector2(
                        state.Position.X + state.ImageViewport.Value.Width / 2,
                        state.Position.Y + state.ImageViewport.Value.Height / 2));
            }

            StatusDisplayContainer.Initialize(players.ConvertAll(x => (ICombatant)x), 557);
            for(var i = 0; i < StatusDisplayContainer.statusDisplays.Count; i++)
            {
                var display = StatusDisplayContainer.statusDisplays[i];
                // Uses DesiredTopLeftPosition rather than the current position, so the anchor is
                // where the panel comes to rest, not where it is while StatusDisplay.Update is
                // still sliding it.
                FlairManager.AddCombatantPosition(
                    players[i],
                    new Vector2(
                        display.DesiredTopLeftPosition.X + 82,
                        display.DesiredTopLeftPosition.Y + 72));
            }
            
            // BattleState must be set before ChooseTurn, because ChooseTurn only forwards to it.
            BattleState = BeginBattleState;
            ChooseTurn();
            // The timeline is initialised after ChooseTurn, so it starts from whatever Turns holds
            // once the begin state has chosen.
            BattleTimeline.Initialize(Turns, ServiceProvider);
            BattleInProgress = true;
        }

        /// <summary>
        /// Builds a one-row menu with one cell per monster whose HP is above 0, spaced 400 pixels
        /// apart. nextIndex packs living monsters into consecutive columns, while i keeps each
        /// monster's on-screen slot. With three monsters and a dead middle one, startX = 640 -
        /// 1200/2 = 40, and the two cells sit at x = 40 and x = 840. Its A button stores the
        /// monster in Target and calls the state's Select.
        /// </summary>
        public void UpdateMonstersForMonsterSelection()
        {
            var menu = new MenuStateGroup[1, Monsters.Count(m => m.HP > 0)];
            var startX = 640 - Monsters.Count * 400 / 2;
            var nextIndex = 0;

            for (var i = 0; i < Monsters.Count; i++)
            {
                if (Monsters[i].HP > 0)
                {
                    var box = new MenuStateGroup(
                         MonsterMenuNavigationHelper,
                        new Vector2(startX + i * 400, 190),
                        Monsters[i],
                        Monsters[i].TextureViewport);

                    // Copies the monster into a local before the lambda captures it. The lambda
                    // runs after the loop has finished, when i no longer indexes this monster.
                    var mon = Monsters[i];
                    box.AButtonAction = () =>
                    {
                        Target = mon;
                        this.BattleState.Select();
                    };
                    box.BButtonAction = () => BattleState.Back();
                    menu[0, nextIndex] = box;
                    nextIndex++;
                }
            }

            MonsterMenuNavigationHelper.SetStates(menu, false);
            // Cleared after SetStates so that no cell is active in the rebuilt menu.
            MonsterMenuNavigationHelper.ActiveState = null;
        }


        /// <summary>
        /// Same layout and filtering as UpdateMonstersForMonsterSelection, but the A button calls
        /// the state's Cast after setting Target.
        /// </summary>
        public void UpdateMonstersForSpellMonsterSelection()
        {
            var menu = new MenuStateGroup[1, Monsters.Count(m => m.HP > 0)];
            var startX = 640 - Monsters.Count * 400 / 2;
            var nextIndex = 0;

            for (var i = 0; i < Monsters.Count; i++)
            {
                if (Monsters[i].HP > 0)
                {
                    var box = new MenuStateGroup(
                         MonsterMenuNavigationHelper,
                        new Vector2(startX + i * 400, 190),
                        Monsters[i],
                        Monsters[i].TextureViewport);

                    var mon = Monsters[i];
                    box.AButtonAction = () =>
                    {
                        Target = mon;
                        this.BattleState.Cast();
                    };
                    box.BButtonAction = () => BattleState.Back();
                    menu[0, nextIndex] = box;
                    nextIndex++;
                }
            }

            MonsterMenuNavigationHelper.SetStates(menu, false);
            MonsterMenuNavigationHelper.ActiveState = null;
        }

        /// <summary>
        /// Same layout and filtering again, but the A button calls the state's Use after setting
        /// Target.
        /// </summary>
        public void UpdateMonstersForItemMonsterSelection()
        {
            var menu = new MenuStateGroup[1, Monsters.Count(m => m.HP > 0)];
            var startX = 640 - Monsters.Count * 400 / 2;
            var nextIndex = 0;

            for (var i = 0; i < Monsters.Count; i++)
            {
                if (Monsters[i].HP > 0)
                {
                    var box = new MenuStateGroup(
                         MonsterMenuNavigationHelper,
                        new Vector2(startX + i * 400, 190),
                        Monsters[i],
                        Monsters[i].TextureViewport);

                    var mon = Monsters[i];
                    box.AButtonAction = () =>
                    {
                        Target = mon;
                        this.BattleState.Use();
                    };
                    box.BButtonAction = () => BattleState.Back();
                    menu[0, nextIndex] = box;
                    nextIndex++;
                }
            }

            MonsterMenuNavigationHelper.SetStates(menu, false);
            MonsterMenuNavigationHelper.ActiveState = null;
        }


        public void Update(GameTime gameTime)
        {
            GameTime = gameTime;

            // Alpha rises by 1000 per second of elapsed time until it reaches 255. At about 0.0167
            // s per frame it gains roughly 17 per frame, so the fade completes in about 0.26 s.
            if (_backgroundColor.A < 255)
            {
                var nextValue = _backgroundColor.A + gameTime.ElapsedGameTime.TotalSeconds * 1000;
                // Math.Min caps the value at 255 before Convert.ToByte, which would throw
                // OverflowException above 255.
                _backgroundColor.A = Convert.ToByte(Math.Min(255, nextValue));
            }
            
            // While any message is queued, the battle state is not updated. Each select press
            // removes only the front message.
            if(BattleMessages.TextboxMessages.Count() > 0)
            {
                if(Game1.Input.SelectInput())
                {
                    BattleMessages.TextboxMessages.RemoveAt(0);
                }
            }
            else if (BattleInProgress)
            {
                BattleState.Update();
            }

            if (Game1.Input.KeyboardState.WasKeyPressed(Keys.M))
            {
                foreach (var battleTimelineCombatant in BattleTimeline.BattleTimelineCombatants)
                {
                    battleTimelineCombatant.DesiredPosition = new Vector2(Game1.Random.Next(0, 1130), Game1.Random.Next(0, 670));
                }

                FlairManager.AddMovingText("Test", new Vector2(640, 360), Color.Red, 0);
            }

            // Monsters, timeline, status panels and flair keep animating every frame, even while
            // messages pause the state machine.
            foreach (var monster in Monsters)
            {
                monster.Update(GameTime);
            }
            BattleTimeline.Update(GameTime);
            StatusDisplayContainer.Update(GameTime);
            FlairManager.Update(GameTime);
        }

        /// <summary>
        /// Discards the first character in the list as well as any other characters who have the same turn wait time.
        /// </summary>
        /// <returns></returns>
        public Turn WaitUntilNextTurn()
        {
            // After sorting, the front entry has the shortest wait, and that wait becomes the time
            // step. Waits of 30, 50 and 30 give a step of 30 and leave 0, 20 and 0. Ties are then
            // ordered by InitialPosition.
            Turns.Sort(
                (c1, c2) => CompareCombatantState(c1, c2));
            int periodOfTime = Turns.First().Combatant.TimeUntilNextTurn;

            Turns.ForEach(cs =>
            {
                cs.Combatant.TimeUntilNextTurn -= periodOfTime;
                // Modifiers age by the same step as the turn clock, so their durations are
                // measured in the same units as TimeUntilNextTurn.
                cs.Combatant.BattleModifiers.UpdateModifers(periodOfTime);
            });
            // Dead combatants are dropped only after time has advanced. When no combatant remains
            // alive, no player is made active.
            Turns = Turns.Where(c => c.Combatant.HP > 0).ToList();

            // The front entry after filtering is passed as the active combatant, or null if no
            // entry remains.
            StatusDisplayContainer.SetActivePlayer(Turns.FirstOrDefault()?.Combatant);
            BattleTimeline.UpdateTimeline(Turns);

            if (Monsters != null && Players != null)
            {
                // If both sides are wiped out, the lose branch is checked first and wins.
                if (!Monsters.Any(m => m.HP > 0) || !Players.Any(p => p.HP > 0))
                {
                    StatusDisplayContainer.SetActivePlayer(null);

                    if (!Players.Any(p => p.HP > 0))
                    {
                        // The result is also recorded in IsLostAnimationActive or
                        // IsWinAnimationActive, which the other states can read through the public
                        // properties.
                        IsLostAnimationActive = true;
                        return Turn.Lose;
                    }
                    else
                    {
                        IsWinAnimationActive = true;
                        return Turn.Win;
                    }
                }
            }

            // The front of the sorted list decides whose turn it is. Any Player gives PlayersTurn,
            // and every other combatant gives MonstersTurn.
            if (Turns.First().Combatant is Player)
            {
                return Turn.PlayersTurn;
            }
            else 
            {
                return Turn.MonstersTurn;
            }
        }

        /// <summary>
        /// Returns a negative, zero or positive difference for List.Sort: the shorter wait sorts
        /// first, and equal waits fall back to the lower InitialPosition.
        /// </summary>
        private int CompareCombatantState(CombatantState c1, CombatantState c2)
        {
            var compare = c1.Combatant.TimeUntilNextTurn - c2.Combatant.TimeUntilNextTurn;

            if (compare == 0)
            {
                compare = c1.Combatant.InitialPosition - c2.Combatant.InitialPosition;
            }

            return compare;
        }

        /// <summary>
        /// Reuses the state instances built in the constructor. Only PlayersTurnBattleState is
        /// re-initialised before it is returned, and any other Turn value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IBattleState SimpleBattleStateFactory(Turn turn)
        {
            if (turn == Turn.PlayersTurn)
            {
                PlayersTurnBattleState.Initialize();
                return PlayersTurnBattleState;
            }
            else if (turn == Turn.MonstersTurn)
            {
                return MonstersTurnBattleState;
            }
            else if (turn == Turn.Win)
            {
                return WinBattleState;
            }
            else if (turn == Turn.Lose)
            {
                return LoseBattleState;
            }
            else
            {
                throw new ArgumentOutOfRangeException("turn");
            }
        }

        public bool IsLostAnimationActive { get; set; }

        public bool IsWinAnimationActive { get; set; }

        public Action EnvokeAfterWinAction { get; set; }
        
        public void Draw(SpriteBatch spriteBatch)
        {
            if (BattleInProgress || BattleMessages.TextboxMessages.Count > 0)
            {
                SpriteBatch = spriteBatch;
                SpriteBatch.Draw(_background, _backgroundViewport, _backgroundColor);
                
                // The spell and item monster-selection states draw the monster row themselves. In
                // every other state, MonsterSelectionBattleState draws it.
                if (BattleState == SpellMonsterSelectionBattleState ||
                    BattleState == ItemMonsterSelectionBattleState)
                {
                    BattleState.Draw();
                }
                else
                {
                    MonsterSelectionBattleState.Draw();
                    foreach (var monster in Monsters)
                    {
                        // The menu holds only monsters with HP above 0, so this loop separately
                        // draws any monster still in FadeOut mode.
                        if (monster.MonsterAnimationMode == MonsterAnimationMode.FadeOut)
                        {
                            monster.Draw(SpriteBatch);
                        }
                    }
                }
                
                // The win or lose state draws over the monsters but under the messages, status
                // panels and flair.
                if (BattleState == WinBattleState || BattleState == LoseBattleState)
                {
                    BattleState.Draw();
                    
                }

                
                // While messages are shown, the status panels are drawn without raising the active
                // player, and no menu is drawn.
                if (BattleMessages.TextboxMessages.Count > 0)
                {
                    BattleMessages.Draw(SpriteBatch);
                    StatusDisplayContainer.Draw(SpriteBatch, false);
                    BattleTimeline.Draw(SpriteBatch);
                }

                else
                {
                    // The player-turn menu stays drawn underneath the spell and item selection
                    // menus, which are drawn after the panels and timeline.
                    if (BattleState == PlayersTurnBattleState
                        || BattleState == SpellSelectionBattleState
                        || BattleState == ItemSelectionBattleState)
                    {
                        PlayersTurnBattleState.Draw();
                    }

                    StatusDisplayContainer.Draw(SpriteBatch, true);
                    BattleTimeline.Draw(SpriteBatch);

                    if (BattleState == SpellSelectionBattleState
                        || BattleState == ItemSelectionBattleState
                        || BattleState == SpellAllSelectionBattleState
                        || BattleState == ItemAllSelectionBattleState)
                    {
                        BattleState.Draw();
                    }
                }

                FlairManager.Draw(SpriteBatch);

                DrawDebugStuff(SpriteBatch);
            }
        }

        /// <summary>
        /// At DebugLevel Full or higher, draws the current state's name and each turn entry stacked
        /// upward 18 pixels apart from y = 700, so the third entry appears at y = 664.
        /// </summary>
        private void DrawDebugStuff(SpriteBatch SpriteBatch)
        {
            if (Game1.DebugLevel >= DebugLevel.Full)
            {
                SpriteBatch.DrawString(InterfaceUtility.Vera14Font, BattleState.ToString(), new Vector2(100, 700), Color.White);
                for (int i = 0; i < Turns.Count; i++)
                {
                    SpriteBatch.DrawString(InterfaceUtility.Vera14Font, string.Format("{0:9}: {1,3}", Turns[i].Combatant.Name, Turns[i].Combatant.TimeUntilNextTurn), new Vector2(1130, 700 - i * 18), Color.White);
                }
            }
        }

        /// <summary>
        /// Sets HP and MP to their maximums for every player in Players. BattleModifiers are left
        /// untouched.
        /// </summary>
        internal void RevivePlayers()
        {
            foreach (var player in Players)
            {
                RevivePlayer(player);
            }
        }

        internal void RevivePlayer(Player player)
        {
            player.HP = player.MaxHP;
            player.MP = player.MaxMP;
        }

    }
}
