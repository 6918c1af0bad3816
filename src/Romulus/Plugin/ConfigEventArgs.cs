using System;
using System.Runtime.Serialization;

namespace Romulus.Plugin
{
    public class LoadConfigEventArgs : EventArgs
    {
        public LoadConfigEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        /// <summary>Turns the config bytes back into an object, or null when they cannot be read.</summary>
        public object DeserializeBinary()
        {
            try
            {
                return Serialization.DeserializeBinary(Data);
            }
            catch (SerializationException)
            {
                return null;
            }
        }
    }

    public class SaveConfigEventArgs : EventArgs
    {
        /// <summary>The config bytes to store; null until set.</summary>
        public byte[] Data { get; private set; }

        /// <summary>Sets Data to the serialized config object.</summary>
        public void SerializeBinary(object config)
        {
            Data = Serialization.SerializeBinary(config);
        }
    }
}
