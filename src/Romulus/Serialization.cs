using System;

namespace Romulus
{
    /// <summary>Binary serialization of objects to and from byte arrays.</summary>
    public static class Serialization
    {
        public static byte[] SerializeBinary(object obj)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <exception cref="System.Runtime.Serialization.SerializationException">The data is not valid.</exception>
        public static object DeserializeBinary(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
