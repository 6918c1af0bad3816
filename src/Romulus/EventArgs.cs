using System;

namespace Romulus
{
    /// <summary>Event data carrying a single value.</summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>Event data through which a handler returns a value to the party that raised the event.</summary>
    public class ReturnEventArgs<T> : EventArgs
    {
        public T ReturnValue { get; set; }
    }

    /// <summary>Event data naming an item by its index.</summary>
    public class IndexEventArgs : EventArgs
    {
        public IndexEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    public delegate void EventType<T>(object sender, EventArgs<T> e);
}
