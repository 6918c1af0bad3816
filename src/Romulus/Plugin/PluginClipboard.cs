using System;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>The system clipboard, with private formats for binary data and patterns.</summary>
    public class PluginClipboard : IPluginClipboard
    {
        public void BeginWrite()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public void EndWrite()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public void SetText(string text)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public string GetText()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public bool HasText { get { throw new NotImplementedException("placeholder, issue C"); } }

        public void SetBinary(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public byte[] GetBinary()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public bool HasBinary { get { throw new NotImplementedException("placeholder, issue C"); } }

        public void SetPatterns(PatternData patterns)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public PatternData GetPatterns()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        public bool HasPatterns { get { throw new NotImplementedException("placeholder, issue C"); } }
    }
}
