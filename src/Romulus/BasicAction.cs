using System;
using Romulus.Nes;

namespace Romulus
{
    /// <summary>An undoable action, run by an action queue.</summary>
    public abstract class BasicAction
    {
        protected BasicAction()
        {
        }

        /// <summary>The ROM of the queue that runs this action; set by the queue.</summary>
        public Rom Rom { get; internal set; }
        public ActionQueue.ActionState State { get; internal set; }
        /// <summary>True when the action is being done again after an undo.</summary>
        public bool Redone { get; internal set; }
        /// <summary>A description for the undo list.</summary>
        public string Text { get; private set; }

        /// <summary>True once PerformInit has run, or for a merged action that needs none.</summary>
        internal bool Initialized { get; set; }

        protected void SetText(string text)
        {
            Text = text;
        }

        /// <summary>Called once, before the action is first done.</summary>
        protected virtual void PerformInit()
        {
        }

        protected virtual void PerformDo()
        {
        }

        protected virtual void PerformUndo()
        {
        }

        /// <summary>Whether tryToCombine is only offered older actions of this action's own type.</summary>
        protected virtual bool combinedActionMustBeSameType { get { return true; } }

        /// <summary>Returns an action that replaces the older action and this one, or null to keep both.</summary>
        protected virtual BasicAction tryToCombine(BasicAction olderAction)
        {
            return null;
        }

        /// <summary>Does or redoes the action for its queue; PerformInit runs only before the first PerformDo.</summary>
        internal void Do(bool redo)
        {
            if (!Initialized)
            {
                PerformInit();
                Initialized = true;
            }
            PerformDo();
            State = ActionQueue.ActionState.Done;
            Redone = redo;
        }

        internal void Undo()
        {
            PerformUndo();
            State = ActionQueue.ActionState.Undone;
            Redone = false;
        }

        /// <summary>Offers the older action to tryToCombine when the types allow it.</summary>
        internal BasicAction CombineWith(BasicAction olderAction)
        {
            if (combinedActionMustBeSameType && olderAction.GetType() != GetType())
                return null;
            return tryToCombine(olderAction);
        }
    }
}
