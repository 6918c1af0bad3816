using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Romulus
{
    /// <summary>Binary serialization of objects to and from byte arrays.</summary>
    public static class Serialization
    {
        public static byte[] SerializeBinary(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <exception cref="System.Runtime.Serialization.SerializationException">The data is not valid.</exception>
        public static object DeserializeBinary(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception ex) when (!(ex is SerializationException))
            {
                // Truncated or garbled data can fail in other ways; callers catch only this type.
                throw new SerializationException("The data is not a valid serialized object.", ex);
            }
        }
    }
}
