/*
 * Implements IPluginClipboard over the Windows Forms clipboard. Writes are staged: BeginWrite
 * creates a data object, each Set call adds one format to it, and EndWrite puts it on the system
 * clipboard in one step, so the Set methods are called only between the two. Reads go straight to
 * the system clipboard, and binary data and patterns are kept under the two private format names.
 */
using System;
using System.Windows.Forms;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>The system clipboard, with private formats for binary data and patterns.</summary>
    public class PluginClipboard : IPluginClipboard
    {
        const string BinaryFormat = "Romulus.Binary";
        const string PatternFormat = "Romulus.PatternData";

        /// <summary>The formats gathered since BeginWrite, put on the clipboard together by EndWrite.</summary>
        DataObject pending;

        public void BeginWrite()
        {
            pending = new DataObject();
        }

        public void EndWrite()
        {
            // The true argument keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(pending, true);
            pending = null;
        }

        public void SetText(string text)
        {
            pending.SetText(text);
        }

        public string GetText()
        {
            return Clipboard.GetText();
        }

        public bool HasText { get { return Clipboard.ContainsText(); } }

        public void SetBinary(byte[] data)
        {
            pending.SetData(BinaryFormat, data);
        }

        public byte[] GetBinary()
        {
            return Clipboard.GetData(BinaryFormat) as byte[];
        }

        public bool HasBinary { get { return Clipboard.ContainsData(BinaryFormat); } }

        public void SetPatterns(PatternData patterns)
        {
            pending.SetData(PatternFormat, patterns);
        }

        public PatternData GetPatterns()
        {
            return Clipboard.GetData(PatternFormat) as PatternData;
        }

        public bool HasPatterns { get { return Clipboard.ContainsData(PatternFormat); } }
    }
}
