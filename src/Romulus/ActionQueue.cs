using System;
using System.Collections.Generic;
using Romulus.Nes;

namespace Romulus
{
    public static class ActionQueue
    {
        public enum ActionState
        {
            NotDone,
            Done,
            Undone,
        }
    }

    /// <summary>An undo/redo queue of actions.</summary>
    public abstract class ActionQueue<TQueue, TAction>
        where TQueue : ActionQueue<TQueue, TAction>
        where TAction : BasicAction
    {
        readonly Rom rom;

        protected ActionQueue(Rom rom)
        {
            this.rom = rom;
        }

        public class ActionArgs : EventArgs
        {
            public ActionArgs(TAction action)
            {
                Action = action;
            }

            public TAction Action { get; private set; }
        }

        /// <summary>Raised after an action is done or redone.</summary>
        public event EventHandler<ActionArgs> ActionDone;
        /// <summary>Raised after an action is undone.</summary>
        public event EventHandler<ActionArgs> ActionUndone;

        /// <summary>Dispatchers told of every action this queue does, undoes or redoes.</summary>
        public IList<IActionDispatcher> ActionDispatchers { get; } = new List<IActionDispatcher>();

        public bool CanUndo { get { throw new NotImplementedException("placeholder, issue C"); } }
        public bool CanRedo { get { throw new NotImplementedException("placeholder, issue C"); } }

        public void Do(TAction action)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public void Undo()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public void Redo()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        /// <summary>Drops the undo and redo history.</summary>
        public void Clear()
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }

    public class BasicActionQueue : ActionQueue<BasicActionQueue, BasicAction>
    {
        /// <param name="rom">The ROM the actions work on; may be null.</param>
        public BasicActionQueue(Rom rom)
            : base(rom)
        {
        }
    }
}
