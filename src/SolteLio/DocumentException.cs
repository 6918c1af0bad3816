/*
 * An Exception subclass that carries only a message.
 */
using System;

namespace SolteLio
{
    public class DocumentException : Exception
    {
        public DocumentException(string message)
            : base(message)
        {
        }
    }
}
