/*
 * Exposes the XNA songs for the main menu, gameplay and battles.
 */
using Microsoft.Xna.Framework.Media;

namespace MysticCrusade.Sound
{
    public interface IMusicManager
    {
        Song MainMenuSong { get; }
        Song GameplaySong { get; }
        Song BattleSong { get; }
    }
}
