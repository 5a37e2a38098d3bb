/*
 * A game component that loads the main menu, gameplay and battle songs once, at construction, from
 * the game's content manager and exposes them as read-only properties.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace MysticCrusade.Sound
{
    public class MusicManager: GameComponent, IMusicManager
    {
        public MusicManager(Game game) : base(game)
        {
            MainMenuSong = game.Content.Load<Song>("Music\\ArcOfDawn");
            GameplaySong = game.Content.Load<Song>("Music\\DreamInGreen");
            BattleSong = game.Content.Load<Song>("Music\\AngryMod");
        }

        public Song MainMenuSong { get; private set; }

        public Song GameplaySong { get; private set; }

        public Song BattleSong { get; private set; }
    }
}
