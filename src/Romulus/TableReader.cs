/*
 * Reads and writes table files made of text lines. Each line is a run of hex byte pairs, an '=',
 * and the text those bytes stand for, and a leading '/' marks an end token. TableReader yields one
 * TableEntry per well-formed line and skips every other line. TableWriter writes lines in the
 * plain HEX=text form. Each class owns its stream until disposed.
 */
using System;
using System.IO;
using System.Text;

namespace Romulus
{
    /// <summary>Reads the entries of a .tbl file: lines of HEX=text, and /HEX=text for end tokens.</summary>
    public class TableReader : IDisposable
    {
        readonly StreamReader reader;

        public TableReader(string filename)
        {
            // The UTF-8 default gives way to any byte order mark found at the start of the file.
            reader = new StreamReader(filename, Encoding.UTF8, true);
        }

        /// <summary>Reads the next entry; returns false at the end of the file. Lines that are not entries are skipped.</summary>
        public bool ReadEntry(ref TableEntry entry)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                bool terminator = line.StartsWith("/");
                int start = terminator ? 1 : 0;
                // The first '=' ends the hex, so the text may itself hold '='; e.g. '/FF00=a=b'
                // gives a terminator with bytes FF 00 and text 'a=b'.
                int equals = line.IndexOf('=', start);
                // Lines are skipped if nothing comes before the '=', the digit count is odd, or a
                // digit reads as negative.
                byte[] hex = equals > start ? ParseHex(line.Substring(start, equals - start)) : null;
                if (hex == null) continue;

                entry.EntryType = terminator ? TableEntryType.MultiByteTerminator : TableEntryType.NormalMapping;
                entry.Hex = hex;
                entry.Text = line.Substring(equals + 1);
                return true;
            }
            return false;
        }

        static byte[] ParseHex(string digits)
        {
            if (digits.Length % 2 != 0) return null;
            var result = new byte[digits.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                int high = digits[i * 2].GetHexVal(), low = digits[i * 2 + 1].GetHexVal();
                if (high < 0 || low < 0) return null;
                // Two digits make one byte, e.g. 'A1' gives 10 << 4 | 1 = 0xA1.
                result[i] = (byte)(high << 4 | low);
            }
            return result;
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }

    /// <summary>Writes the entries of a .tbl file.</summary>
    public class TableWriter : IDisposable
    {
        readonly StreamWriter writer;

        public TableWriter(string filename)
        {
            // Overwrites any existing file, writing UTF-8 with no byte order mark.
            writer = new StreamWriter(filename, false, new UTF8Encoding(false));
        }

        public void WriteEntry(byte[] hex, string text)
        {
            // BitConverter gives uppercase pairs joined by dashes, so bytes 0A FF with text 'x'
            // become '0AFF=x'.
            writer.WriteLine(BitConverter.ToString(hex).Replace("-", "") + "=" + text);
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }
}
