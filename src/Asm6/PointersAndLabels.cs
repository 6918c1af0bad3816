/*
 * Emulates C pointers over arrays. pChar and p<T> pair an array with an index, and pointer
 * arithmetic returns new values that share the same array, so a write through one pointer is seen
 * through every pointer into that buffer. Character buffers are NUL-terminated: FromString
 * reserves the extra slot and ToString stops at the first '\0'. Label is a symbol-table record,
 * and LinkItem is a list node that owns a character buffer.
 */
using System;

namespace Asm6 {
    public struct pChar {
        public pChar(char[] data, int index) {
            array = data;
            this.index = index;
        }

        public pChar(char[] data) {
            array = data;
            index = 0;
        }

        private readonly char[] array;
        private readonly int index;
        /// <summary>
        /// EmptyString points at a one-character buffer holding only '\0', so its ToString is
        /// empty; Null is left at the default value, with no buffer.
        /// </summary>
        public static readonly pChar EmptyString;
        public static readonly pChar Null;
        static char[] magicalPointerString;

        /// <summary>
        /// Points at index 1 of a private buffer, and == compares buffer identity, so it never
        /// equals a pointer into any other array.
        /// </summary>
        public static pChar magicalPointer1;

        public char Value {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public char[] Buffer {
            get { return array; }
        }

        public int Index {
            get { return index; }
        }

        /// <summary>
        /// Indexes relative to the current position, so p[-1] reads the character before it.
        /// </summary>
        public char this[int i] {
            get { return array[i + index]; }
            set { array[i + index] = value; }
        }

        /// <summary>
        /// The buffer is one char longer than the string and that last slot stays '\0': for "ab" it
        /// holds 'a', 'b', '\0'.
        /// </summary>
        public static pChar FromString(string data) {
            if(data == null) return Null;
            char[] buffer = new char[data.Length + 1];
            data.CopyTo(0, buffer, 0, data.Length);
            return new pChar(buffer);
        }

        /// <summary>
        /// The result has one more slot than the input, left as the default pChar, for which IsNull
        /// is true.
        /// </summary>
        public static pChar[] FromStringArray(string[] data) {
            if(data == null) return new pChar[0];
            pChar[] result = new pChar[data.Length + 1];
            for(int i = 0; i < data.Length; i++) {
                result[i] = FromString(data[i]);
            }
            return result;
        }

        public static implicit operator pChar(char[] buffer) {
            return new pChar(buffer);
        }

        /// <summary>
        /// Unlike FromString, this adds no '\0' slot, so ToString reads to the end of the buffer.
        /// </summary>
        public static explicit operator pChar(string buffer) {
            return new pChar(buffer.ToCharArray());
        }

        public static pChar operator ++(pChar value) {
            return new pChar(value.array, value.index + 1);
        }

        public static pChar operator --(pChar value) {
            return new pChar(value.array, value.index - 1);
        }

        public static pChar operator +(pChar value, int amount) {
            return new pChar(value.array, value.index + amount);
        }

        public static pChar operator -(pChar value, int amount) {
            return new pChar(value.array, value.index - amount);
        }

        /// <summary>
        /// Gives the distance in elements, as C pointer subtraction does.
        /// </summary>
        public static int operator -(pChar value, pChar value2) {
            if(value.Buffer != value2.Buffer) {
                throw new InvalidOperationException("Can not perform arithmetic between two pointers that reference different buffers.");
            }
            return value.index - value2.index;
        }

        public override int GetHashCode() {
            unchecked {
                return Buffer.GetHashCode() ^ index.GetHashCode();
            }
        }

        /// <summary>
        /// Equality is by array reference and index, not by contents, so the same text in two
        /// buffers compares unequal.
        /// </summary>
        public static bool operator ==(pChar a, pChar b) {
            return a.array == b.array && a.index == b.index;
        }

        public static bool operator !=(pChar a, pChar b) {
            return !(a == b);
        }

        /// <summary>
        /// Only the default value qualifies; a null array with a nonzero index is neither null nor
        /// IsSomething.
        /// </summary>
        public bool IsNull {
            get { return array == null && index == 0; }
        }

        public bool IsSomething {
            get { return array != null; }
        }

        public bool IsValid {
            get { return array != null && index >= 0 && index < array.Length; }
        }

        /// <summary>
        /// Returns text from the current position up to the first '\0', or to the end if there is
        /// none. For 'a', 'b', '\0' at index 1 it finds '\0' at 2 and returns "b". At an index
        /// equal to the length it returns "", and beyond that it returns null.
        /// </summary>
        public override string ToString() {
            if(array == null) return null;
            if(index < 0 || index > array.Length) return null;
            // count is an absolute position in the buffer, so the length is count minus Index.
            int count = Array.IndexOf(Buffer, '\0', Index);
            if(count < 0) return new string(Buffer, Index, Buffer.Length - Index);
            return new string(Buffer, Index, count - Index);
        }

        static pChar() {
            EmptyString = new pChar(new char[1]);

            magicalPointerString = "!Magic values stored in pointers sounds like a bad idea to me!".ToCharArray();
            magicalPointer1 = new pChar(magicalPointerString, 1);
        }
    }

    /// <summary>
    /// Generic counterpart of pChar for any element type, with the same arithmetic and equality but
    /// no string conversion.
    /// </summary>
    struct p<T> {

        T[] array;
        int index;
        public static readonly p<T> Null;

        public int Index {
            get {
                return index;
            }
        }

        public T[] Buffer {
            get {
                return array;
            }
        }

        public p(T[] data, int index) {
            array = data;
            this.index = index;
        }

        public p(T[] data) {
            array = data;
            index = 0;
        }

        public T Value {
            get {
                return array[index];
            }
            set {
                array[index] = value;
            }
        }

        public T this[int i] {
            get {
                return array[i + index];
            }
            set {
                array[i + index] = value;
            }
        }

        public override int GetHashCode() {
            unchecked {
                return array.GetHashCode() ^ index.GetHashCode();
            }
        }

        public static implicit operator p<T>(T[] buffer) {
            return new p<T>(buffer);
        }

        public static p<T> operator ++(p<T> value) {
            return new p<T>(value.array, value.index + 1);
        }

        public static p<T> operator --(p<T> value) {
            return new p<T>(value.array, value.index - 1);
        }

        public static p<T> operator +(p<T> value, int amount) {
            return new p<T>(value.array, value.index + amount);
        }

        public static p<T> operator -(p<T> value, int amount) {
            return new p<T>(value.array, value.index - amount);
        }

        public static bool operator ==(p<T> a, p<T> b) {
            return a.array == b.array && a.index == b.index;
        }

        public static bool operator !=(p<T> a, p<T> b) {
            return !(a == b);
        }

        public bool IsNull {
            get { return array == null && index == 0; }
        }

        public bool IsValid {
            get { return array != null && index >= 0 && index < array.Length; }
        }
    }

    public class Label {
        public pChar name;
        public int value;
        public LinkItem line;
        public labeltypes type;
        public bool used;
        public int pass;
        public int scope;
        public Label link; /* points to next local version */

        public Assembler.icfn func;
        public Assembler.Op[] opcodes;
    }

    /// <summary>
    /// The int constructor allocates a zero-filled buffer, so its text reads as empty until
    /// characters are written.
    /// </summary>
    public class LinkItem {
        /// <summary>
        /// A single shared instance with a one-character buffer, so reference comparison identifies
        /// it.
        /// </summary>
        public static readonly LinkItem MagicalPointer1 = new LinkItem(1);

        public LinkItem(int bufferSize) {
            buffer = new pChar(new char[bufferSize]);
        }

        public LinkItem(pChar buffer) {
            this.buffer = buffer;
        }

        public LinkItem next;
        public pChar buffer;
    }
}
