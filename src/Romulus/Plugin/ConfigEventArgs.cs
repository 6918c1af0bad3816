using System;

namespace Romulus.Plugin
{
    public class LoadConfigEventArgs : EventArgs
    {
        public LoadConfigEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        /// <summary>Turns the config bytes back into an object.</summary>
        public object DeserializeBinary()
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }

    public class SaveConfigEventArgs : EventArgs
    {
        /// <summary>The config bytes to store; null until set.</summary>
        public byte[] Data { get; private set; }

        /// <summary>Sets Data to the serialized config object.</summary>
        public void SerializeBinary(object config)
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }
}
