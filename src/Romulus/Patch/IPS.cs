using System;

namespace Romulus.Patch
{
    /// <summary>IPS patch files.</summary>
    public static class IPS
    {
        /// <summary>Creates an IPS patch that turns original into modified.</summary>
        public static byte[] CreateIPS(byte[] original, byte[] modified)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
