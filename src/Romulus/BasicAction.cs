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

        protected void SetText(string text)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        /// <summary>Called once, before the action is first done.</summary>
        protected virtual void PerformInit()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void PerformDo()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void PerformUndo()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        /// <summary>Whether tryToCombine is only offered older actions of this action's own type.</summary>
        protected virtual bool combinedActionMustBeSameType { get { throw new NotImplementedException("placeholder, issue C"); } }

        /// <summary>Returns an action that replaces the older action and this one, or null to keep both.</summary>
        protected virtual BasicAction tryToCombine(BasicAction olderAction)
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }
}
