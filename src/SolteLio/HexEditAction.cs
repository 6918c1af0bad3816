/*
 * Undoable hex-editor edits to a ROM's byte array. SingleByteEdit writes one byte, or one nibble
 * of it. MultiByteEdit writes a contiguous run. Each edit reads the bytes it will overwrite in
 * PerformInit. PerformDo writes the new bytes and PerformUndo writes the old ones back.
 * SingleByteEdit.tryToCombine merges a newer single-byte edit with the older action: an edit at
 * the same offset folds into the newer one, and a full-byte write just past the older edit extends
 * a MultiByteEdit run. Byte buffers carry spare room so that appending usually reuses the same
 * arrays.
 */
using System;


using System.Linq;


using Romulus;



namespace SolteLio

{
    abstract class HexEditAction : BasicAction

    {

        /// <summary>
        /// Start index of the edit within Rom.data.
        /// </summary>
        public int Offset { get; protected set; }

        public abstract int Length { get; }

    }

    class MultiByteEdit : HexEditAction

    {
        /// <summary>
        /// Number of meaningful bytes; oldData and newData may be longer because of spare room.
        /// </summary>
        private int pasteLength;
        private byte[] oldData;
        private byte[] newData;

        public override int Length
        {
            get
            {
                return pasteLength;
            }
        }

        /// <summary>
        /// Only the first length bytes of data are copied; oldData stays null until PerformInit
        /// reads it from the ROM.
        /// </summary>
        public MultiByteEdit(int offset, byte[] data, int length)
        {
            this.Offset = offset;
            pasteLength = length; 
            newData = GetBuffer(length);
            Array.Copy(data, newData, length);
        }

        private static byte[] GetBuffer(int minLength)
        {
            // Adds up to 32 bytes of spare room: 2 gives 4, 10 gives 20, 100 gives 132.
            return new byte[minLength + Math.Min(32, minLength)];
        }

        private MultiByteEdit(MultiByteEdit original, SingleByteEdit append)
        {
            // The appended byte goes at index pasteLength: a run of 3 in 6-byte buffers takes it
            // at index 3 without reallocating.
            int offsetAppended = original.pasteLength;
            pasteLength = original.pasteLength + 1;
            this.Offset = original.Offset;

            oldData = original.oldData;
            if (oldData.Length < pasteLength)
                ExpandArray(ref oldData, pasteLength);

            // The arrays are shared with the original while they fit; a run of 6 in 6-byte buffers
            // needs 7, so ExpandArray builds new 14-byte buffers.
            newData = original.newData;
            if (newData.Length < pasteLength)
                ExpandArray(ref newData, pasteLength);

            oldData[offsetAppended] = (byte)append.OldValue;
            newData[offsetAppended] = (byte)append.NewValue;
        }

        private MultiByteEdit(SingleByteEdit original, SingleByteEdit append)
        {
            pasteLength = 2;
            this.Offset = original.Offset;
            oldData = GetBuffer(pasteLength);
            newData = GetBuffer(pasteLength);
            oldData[0] = (byte)original.OldValue;
            oldData[1] = (byte)append.OldValue;
            newData[0] = (byte)original.NewValue;
            newData[1] = (byte)append.NewValue;
        }

        private static void ExpandArray(ref byte[] buffer, int length)
        {
            byte[] temp = GetBuffer(length);

            // The whole old buffer is copied, spare bytes included, and the ref parameter makes
            // the caller's field point at the new array.
            System.Array.Copy(buffer, temp, buffer.Length);
            buffer = temp;
        }
    
        protected override void PerformInit()
        {
            base.PerformInit();
            // Combined edits arrive with oldData already assembled from their parts, so only a
            // freshly constructed edit reads the ROM here.
            if (oldData == null)
            {
                oldData = GetBuffer(this.Length);
                Array.Copy(this.Rom.data, this.Offset, oldData, 0, pasteLength);
            }
        }

        protected override void PerformDo()
        {
            base.PerformDo();
            Array.Copy(newData, 0, this.Rom.data, this.Offset, this.Length);
        }

        protected override void PerformUndo()
        {
            base.PerformUndo();
            Array.Copy(oldData, 0, this.Rom.data, this.Offset, this.Length);
        }

        internal static MultiByteEdit Combine(MultiByteEdit older, SingleByteEdit newer)
        {
            return new MultiByteEdit(older, newer);
        }

        internal static MultiByteEdit Combine(SingleByteEdit older, SingleByteEdit newer)
        {
            // Only an edit exactly one byte past the older one forms a pair; null signals no
            // merge. The MultiByteEdit overload does no such check, and tryToCombine performs it
            // instead.
            if (newer.Offset != older.Offset + 1)
                return null;

            return new MultiByteEdit(older, newer);
        }
    }

    class SingleByteEdit : HexEditAction
    {
        public int OldValue { get; private set; }
        public int NewValue { get; private set; }

        public override int Length
        {
            get { return 1; }
        }

        /// <summary>
        /// As flags, setHighNibble | setLowNibble equals setByte, so two nibble edits merged at one
        /// offset count as a full-byte write.
        /// </summary>
        [Flags]
        public enum ByteOperation
        {
            setHighNibble = 1,
            setLowNibble = 2,
            setByte = 3
        }

        public ByteOperation Operation { get; private set; }

        public SingleByteEdit(int offset, byte newValue)
        {
            Offset = offset;
            NewValue = newValue;
            Operation = ByteOperation.setByte;

            // With offset 0x1A and value 5 the text reads "Changed $1a to $05".
            SetText("Changed $" + offset.ToString("x") + " to $" + NewValue.ToString("x2"));
        }

        private SingleByteEdit(int offset, int newVal, ByteOperation op)
        {
            this.Offset = offset;
            this.Operation = op;
            NewValue = newVal;
        }

        protected override bool combinedActionMustBeSameType
        {
            get
            {
                return false;
            }
        }

        protected override void PerformInit()
        {
            base.PerformInit();
            OldValue = Rom.data[Offset];

            switch (Operation)
            {
                case ByteOperation.setHighNibble:
                    // The low 4 bits of the given value replace the high nibble: old 0x3C with
                    // value 0xA gives 0xAC.
                    NewValue = OldValue & 0x0F | (NewValue << 4 & 0xF0);
                    break;
                case ByteOperation.setLowNibble:
                    // Old 0x3C with value 7 keeps the high nibble and gives 0x37.
                    NewValue = OldValue & 0xF0 | NewValue & 0x0F;
                    break;
                case ByteOperation.setByte:
                    break;
                default:
                    throw new ArgumentException("Invalid operation in private EditHexByte constructor.");
            }

        }

        protected override void PerformDo()
        {
            base.PerformDo();
            Rom[Offset] = (byte)NewValue;
        }

        protected override void PerformUndo()
        {
            base.PerformUndo();
            Rom[Offset] = (byte)OldValue;
        }

        protected override BasicAction tryToCombine(BasicAction olderAction)
        {
            SingleByteEdit olderEdit = olderAction as SingleByteEdit;
            if (olderEdit != null)
            {
                if (olderEdit.Offset == this.Offset)
                {
                    // The older OldValue is kept, so undoing the merged edit restores the byte
                    // from before both edits.
                    OldValue = olderEdit.OldValue;
                    Operation |= olderEdit.Operation;
                    return this;
                }
                else if (olderEdit.Offset == this.Offset - 1 && this.Operation == ByteOperation.setByte)
                {
                    return MultiByteEdit.Combine(olderEdit, this);
                }
            }

            MultiByteEdit olderMultiEdit = olderAction as MultiByteEdit;
            if (olderMultiEdit != null && this.Operation == ByteOperation.setByte)
            {
                // A run starting at 0x100 with length 3 accepts only an edit at 0x103.
                if (this.Offset == olderMultiEdit.Offset + olderMultiEdit.Length)
                    return MultiByteEdit.Combine(olderMultiEdit, this);
            }

            // Null leaves both actions separate.
            return null;
        }

        public static SingleByteEdit SetHighNibble(int offset, int value)
        {
            // Only the low 4 bits of value take effect when PerformInit applies the nibble.
            return new SingleByteEdit(offset, value, ByteOperation.setHighNibble);
        }

        public static SingleByteEdit SetLowNibble(int offset, int value)
        {
            return new SingleByteEdit(offset, value, ByteOperation.setLowNibble);
        }
    }
}
