using System;

namespace Romulus
{
    /// <summary>Null-safe event raising: an event without subscribers is simply not raised.</summary>
    public static class Extension_EventHandler
    {
        /// <summary>
        /// The event is copied into the parameter, so a subscriber leaving between the check and
        /// the call cannot make it null.
        /// </summary>
        public static void Raise(this EventHandler handler, object sender)
        {
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        public static void Raise(this EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
                handler(sender, e);
        }

        public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
        {
            if (handler != null)
                handler(sender, e);
        }
    }
}
