/*
 * A first-in, first-out queue of deferred actions; each InvokeCurrentAction call runs at most the
 * oldest one and does nothing when the queue is empty.
 */
using System;
using System.Collections.Generic;

namespace MysticCrusade
{
    public class GameActionsManager
    {
        public Queue<Action> ActionsQueue = new Queue<Action>();

        public void InvokeCurrentAction()
        {
            if (HasActionsPending())
            {
                ActionsQueue.Dequeue().Invoke();
            }
        }

        public bool HasActionsPending()
        {
            return ActionsQueue.Count > 0;
        }
    }
}
