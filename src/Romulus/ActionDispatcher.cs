using System;
using System.Collections.Generic;

namespace Romulus
{
    public class ActionEventArgs : EventArgs
    {
        readonly BasicAction action;

        protected ActionEventArgs(BasicAction action)
        {
            this.action = action;
        }

        /// <summary>Gets the action as the specified type, or null if it is not one.</summary>
        public TSub GetAction<TSub>() where TSub : class
        {
            return action as TSub;
        }
    }

    public class ActionEventArgs<T> : ActionEventArgs where T : BasicAction
    {
        public ActionEventArgs(T action)
            : base(action)
        {
            Action = action;
        }

        public T Action { get; private set; }
    }

    /// <summary>Receives the actions run by action queues.</summary>
    public interface IActionDispatcher
    {
        void Dispatch(BasicAction action);
    }

    /// <summary>Passes on the actions of type T that are done, undone or redone.</summary>
    public class ActionDispatcher<T> : IActionDispatcher where T : BasicAction
    {
        public event EventHandler<ActionEventArgs<T>> ActionOccurred;

        protected virtual void OnActionOccurred(ActionEventArgs<T> action)
        {
            ActionOccurred.Raise(this, action);
        }

        void IActionDispatcher.Dispatch(BasicAction action)
        {
            if (action is T)
                OnActionOccurred(new ActionEventArgs<T>((T)action));
        }
    }

    /// <summary>Dispatchers told of the actions of every queue.</summary>
    public static class ActionListener
    {
        public static ICollection<IActionDispatcher> Recipients { get; } = new List<IActionDispatcher>();
    }
}
