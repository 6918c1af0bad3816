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

        readonly Stack<TAction> undoStack = new Stack<TAction>();
        readonly Stack<TAction> redoStack = new Stack<TAction>();

        public bool CanUndo { get { return undoStack.Count > 0; } }
        public bool CanRedo { get { return redoStack.Count > 0; } }

        /// <summary>
        /// Does the action and clears the redo history. Listeners are told of the action passed here; it
        /// is then offered the previous action to merge with, and a merged result replaces both without
        /// being done again.
        /// </summary>
        public void Do(TAction action)
        {
            action.Rom = rom;
            action.Do(false);
            redoStack.Clear();
            TAction older = undoStack.Count > 0 ? undoStack.Peek() : null;
            undoStack.Push(action);
            Dispatch(action);
            ActionDone.Raise(this, new ActionArgs(action));

            TAction combined = older != null ? action.CombineWith(older) as TAction : null;
            if (combined != null)
            {
                undoStack.Pop();
                undoStack.Pop();
                combined.Rom = rom;
                combined.State = ActionQueue.ActionState.Done;
                combined.Initialized = true;
                undoStack.Push(combined);
            }
        }

        public void Undo()
        {
            TAction action = undoStack.Pop();
            action.Undo();
            redoStack.Push(action);
            Dispatch(action);
            ActionUndone.Raise(this, new ActionArgs(action));
        }

        public void Redo()
        {
            TAction action = redoStack.Pop();
            action.Do(true);
            undoStack.Push(action);
            Dispatch(action);
            ActionDone.Raise(this, new ActionArgs(action));
        }

        /// <summary>Drops the undo and redo history.</summary>
        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }

        void Dispatch(TAction action)
        {
            foreach (IActionDispatcher dispatcher in ActionDispatchers)
                dispatcher.Dispatch(action);
            foreach (IActionDispatcher dispatcher in ActionListener.Recipients)
                dispatcher.Dispatch(action);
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
