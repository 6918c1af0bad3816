/*
 * Exercises the Romulus model code: IPS patch creation, header editing through the HeaderEditor
 * form, pattern table drawing, table file round trips and guarded binary deserialization. Private
 * controls and methods are reached by reflection through Field and Call, so a renamed member
 * breaks these tests at run time rather than at compile time. The IPS test checks CreateIPS
 * against ApplyIps, a small applier kept in the test itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Romulus;
using Romulus.Nes;
using Romulus.Patch;
using Romulus.Plugin;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    public class RomulusModelTests
    {
        /// <summary>
        /// Reads a private instance field by name; GetField returns null for an unknown name, so a
        /// misspelt control name shows up as a NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes a private instance method the same way; anything the method throws arrives
        /// wrapped in TargetInvocationException.
        /// </summary>
        static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>Applies an IPS patch the way a plain patcher does: records until the "EOF" offset, growing the file.</summary>
        static byte[] ApplyIps(byte[] rom, byte[] patch)
        {
            var result = new List<byte>(rom);
            // Starts after the five-byte "PATCH" header. Each record is a 24-bit big-endian offset
            // and a 16-bit big-endian size, followed by the data; for example, 00 00 03 00 01 xx
            // writes xx at offset 3.
            for (int p = 5; ; )
            {
                int offset = patch[p] << 16 | patch[p + 1] << 8 | patch[p + 2];
                if (offset == 0x454F46) return result.ToArray();
                int size = patch[p + 3] << 8 | patch[p + 4];
                p += 5;
                while (result.Count < offset + size) result.Add(0);
                for (int i = 0; i < size; i++) result[offset + i] = patch[p++];
            }
        }

        [Fact]
        public void IpsPatchAppliedToOriginalGivesModified()
        {
            // Large enough that offset 0x454F46 lies inside the file; the fixed seed keeps the
            // content, and so the patch, the same on every run.
            var original = new byte[0x460000];
            new Random(7).NextBytes(original);
            var modified = (byte[])original.Clone();
            // The nine appended bytes are zeros past the end of original, so the patch must carry
            // them too, because SequenceEqual also compares lengths.
            Array.Resize(ref modified, original.Length + 9);
            // A run longer than one record, one starting at the offset that reads as "EOF", and a lone byte.
            for (int i = 0x20000; i < 0x43000; i++) modified[i] ^= 0x5A;
            // XOR with 0xFF changes every byte, so the difference begins exactly at the EOF
            // offset; a record starting there would make the applier stop early.
            for (int i = 0x454F46; i < 0x454F50; i++) modified[i] ^= 0xFF;
            modified[3] ^= 1;

            byte[] patch = IPS.CreateIPS(original, modified);

            Assert.Equal("PATCH", System.Text.Encoding.ASCII.GetString(patch, 0, 5));
            Assert.True(modified.SequenceEqual(ApplyIps(original, patch)));
        }

        [Fact]
        public void HeaderEditsLandInInesBitsAndReachOtherWorkingCopies()
        {
            // A 16-byte header followed by one 16 KB PRG bank; the magic number written
            // little-endian yields the bytes 4E 45 53 1A checked below.
            var image = new byte[16 + 0x4000];
            new NesHeader(image, 0).MagicNumber = 0x1A53454E;
            var doc = new RomDocument(image);
            var first = new HeaderEditor();
            var second = new HeaderEditor();
            ((IRomEditorComponent)first).LoadRomFrom(doc);
            ((IRomEditorComponent)second).LoadRomFrom(doc);

            Field<CheckBox>(first, "chkBattery").Checked = true;
            Field<CheckBox>(first, "chkPalFlag").Checked = true;
            Field<CheckBox>(first, "chkSram").Checked = false;
            Field<CheckBox>(first, "chkPlaychoice").Checked = true;
            Field<RadioButton>(first, "radFourscreen").Checked = true;
            Field<NumericUpDown>(first, "nudMapper").Value = 71;
            Field<ComboBox>(first, "cboPal").SelectedIndex = 2;
            Field<TextBox>(first, "txtPrgCount").Text = "300";
            // Control edits reach only the first editor's working copy; the root stays untouched
            // until CommitChanges.
            Assert.Equal(0, doc.RootRom.data[6]);

            doc.CommitChanges(first.Rom);
            // Byte 4 is 300 mod 256 = 44. Byte 6 is 0x7A: mapper 71 is 0x47, and its low nibble
            // becomes 0x70, plus four-screen 0x08 and battery 0x02. Byte 7 is 0x42: the mapper's
            // high nibble 0x40 plus PlayChoice 0x02. Byte 9 holds the PAL flag, and byte 10 is
            // 0x12: the value 2 chosen in cboPal, with 0x10 for no SRAM.
            Assert.Equal(new byte[] { 0x4E, 0x45, 0x53, 0x1A, 44, 0, 0x7A, 0x42, 0, 1, 0x12 }, doc.RootRom.data.Take(11));

            byte[] kept = second.Rom.data;
            doc.UpdateWorkingCopy(second.Rom);
            ((IRomEditorComponent)second).NotifyExternalChanges();
            // UpdateWorkingCopy refreshes the second editor's bytes in place, so references held
            // to the array stay valid. NotifyExternalChanges then reloads its controls from those
            // bytes.
            Assert.Same(kept, second.Rom.data);
            Assert.True(Field<RadioButton>(second, "radFourscreen").Checked);
            Assert.Equal("Camerica", Field<Label>(second, "lblMapperName").Text);
            Assert.Equal(PalMode.PAL, second.Header.PalFlagB);

            // Four-screen wins over the vertical bit; Horizontal clears both.
            kept[6] = 0x09;
            // 0x09 sets both the vertical bit 0x01 and the four-screen bit 0x08.
            Assert.Equal(Mirroring.FourScreen, second.Rom.Header.Mirroring);
            second.Rom.Header.Mirroring = Mirroring.Horizontal;
            // Header writes through to the same array that kept refers to.
            Assert.Equal(0, kept[6]);
        }

        [Fact]
        public void PatternTableDrawsSlotsSixteenToARowInThePalettesColours()
        {
            // Pixel (6,5) of the tile has colour 3, pixel (7,0) colour 2.
            var tile = new byte[16];
            // Tiles use two planes of eight bytes, with bit 7 as the leftmost pixel. Bit 1 set in
            // row 5 of both planes (bytes 5 and 13) is x=6 with colour 3; bit 0 of byte 8 is row 0
            // of the high plane, x=7 with colour 2.
            tile[5] = tile[13] = 0x02;
            tile[8] = 0x01;
            // Slot 17 of the pattern table is column 1, row 1.
            var table = new PatternTable(false);
            table.BeginWrite();
            table.LoadTiles(tile, 0, 17, 1);
            table.EndWrite();
            new[] { Color.Black, Color.Red, Color.Lime, Color.Blue }.ApplyToBitmap(table.PatternImage);
            // Slot 17 is column 17 % 16 = 1 and row 17 / 16 = 1, hence the 8-pixel offset on both
            // axes; colour 3 is the fourth entry, Blue.
            Assert.Equal(Color.Blue.ToArgb(), table.PatternImage.GetPixel(8 + 6, 8 + 5).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), table.PatternImage.GetPixel(8 + 7, 8).ToArgb());
        }

        [Fact]
        public void ExportedTableImportsWithSameMappings()
        {
            // Starts empty, so only the five mappings below exist; they include a control
            // character, a non-ASCII character and the last byte value.
            var table = new SingleByteTable(useDefaultTable: false);
            table.Map(0x01, '=');
            table.Map(0x20, ' ');
            table.Map(0x0A, '\r');
            table.Map(0x80, 'あ');
            table.Map(0xFF, 'z');
            var editor = new TableEditor();
            editor.SetTableList(new TableCollection { new TableCollection.Entry(table, "t") }, 0);
            string file = Path.GetTempFileName();
            try
            {
                using (var writer = new TableWriter(file)) Call(editor, "ExportTable", writer);
                SingleByteTable back;
                using (var reader = new TableReader(file)) back = (SingleByteTable)Call(editor, "ImportTable", reader);
                // All 256 bytes are compared, so unmapped bytes must also read back the same after
                // import, not only the five mapped ones.
                for (int b = 0; b < 256; b++) Assert.Equal(table.CharFromByte((byte)b), back.CharFromByte((byte)b));
            }
            finally
            {
                // Runs even when an assert fails, so the temporary file is always removed.
                File.Delete(file);
            }
        }

        [Fact]
        public void BadSerializedDataThrowsSerializationException()
        {
            byte[] data = Serialization.SerializeBinary(new HexEditUIConfig());
            // A zero root object id in the stream header fails inside the formatter with another exception type.
            data[1] = 0;
            // DeserializeBinary has to surface that inner failure as a SerializationException.
            Assert.Throws<SerializationException>(() => Serialization.DeserializeBinary(data));
            // A framework class that no editor configuration is made of is refused, not created.
            Assert.Throws<SerializationException>(() => Serialization.DeserializeBinary(Serialization.SerializeBinary(new System.Collections.Hashtable())));
        }
    }
}
