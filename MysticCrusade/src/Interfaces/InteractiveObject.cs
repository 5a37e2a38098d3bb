/*
 * Contract for objects that can be interacted with: a handler, its interaction type and actions, a
 * position, and the positions making up its interactive area.
 */
using System.Collections.Generic;
using ClassLibrary;
using Microsoft.Xna.Framework;

namespace MysticCrusade.Interfaces
{
    public interface InteractiveObject
    {
        object InteractWith(object args);
        InteractionType InteractionType { get; set; }
        List<GameAction> GameActions { get; set; }
        Vector2 GetPosition();
        List<Vector2> GetInteractiveArea();
    }
}
