using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
                    return new BinaryFormatter { Binder = new DataBinder() }.Deserialize(stream);
                }
            }
            catch (Exception ex) when (!(ex is SerializationException))
            {
                // Truncated or garbled data can fail in other ways; callers catch only this type.
                throw new SerializationException("The data is not a valid serialized object.", ex);
            }
        }
    }

    /// <summary>Binds only the types that saved data is made of: primitives, strings, value types,
    /// arrays and lists of these, and the types of Romulus and of the assemblies built on it (the
    /// application and its plug-ins). Any other type in the data ends deserialization with an
    /// exception before an object of it is created.</summary>
    public sealed class DataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type != null && IsAllowedType(type)) return type;
            throw new SerializationException("Unexpected type in serialized data: " + typeName);
        }

        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray) return IsAllowedType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowedType(type.GetGenericArguments()[0]);
            if (type.IsValueType || type == typeof(string)) return true;
            Assembly romulus = typeof(DataBinder).Assembly;
            return type.Assembly == romulus ||
                type.Assembly.GetReferencedAssemblies().Any(a => a.Name == romulus.GetName().Name);
        }
    }
}
