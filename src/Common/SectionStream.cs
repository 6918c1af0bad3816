/*
 * Presents a fixed-length window of another stream as a stream of its own, with positions counted
 * from where the base stream stood at construction. Reads and writes pass through to the base
 * stream, while relativeOffset tracks progress so reads stop at the window's end and overlong
 * writes are refused. Seeking adds baseOffset to turn section positions into absolute ones.
 */
using System;
using System.IO;

namespace Common
{
	/// <summary>
	/// Provides a <see cref="Stream"/> interface to a section of another <see cref="Stream"/>.
	/// </summary>
	internal class SectionStream :Stream
	{
		private Stream baseStream;
		/// <summary>
		/// Stays zero when the base stream cannot seek, so positions then match the base stream's
		/// own.
		/// </summary>
		private long baseOffset;
		private long sectionSize;
		/// <summary>
		/// Bytes consumed within the section; Read, Write, Seek and the Position setter keep it
		/// current.
		/// </summary>
		private long relativeOffset;

		/// <summary>
		/// Creates a new SectionStream that begins at the base stream's current position.
		/// </summary>
		/// <param name="baseStream">The stream to base this stream on.</param>
		/// <param name="size">The size of the section.</param>
		public SectionStream(Stream baseStream, long size)
		{
			this.baseStream = baseStream;
			this.sectionSize = size;

			if (baseStream.CanSeek)
				this.baseOffset = baseStream.Position;
		}

		public override bool CanRead
		{
			get { return baseStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return baseStream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return baseStream.CanWrite; }
		}

		public override void Flush()
		{
			baseStream.Flush();
		}

		public override long Length
		{
			get { return this.sectionSize; }
		}

		public override long Position
		{
			get { return this.baseStream.Position - this.baseOffset; }
			set
			{
				this.baseStream.Position = value + this.baseOffset;
				this.relativeOffset = value;
			}
		}

		public bool EndOfSection
		{
			get { return (relativeOffset == sectionSize); }
		}

		public long RemainingBytes
		{
			get { return (sectionSize - relativeOffset); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			long remaining = (sectionSize - this.relativeOffset);
			// Clamps the request to what is left: with size 10 and offset 7, a request for 5 reads
			// at most 3.
			long countl = Math.Min(count, remaining);

			if (countl < 1)
				return 0;

			int read = this.baseStream.Read(buffer, offset, (int)countl);
			this.relativeOffset += read;
			return read;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			// Makes offset section-relative; End with -2 on a 10-byte section gives 8, landing at
			// baseOffset + 8.
			if (origin == SeekOrigin.Current)
				offset += this.relativeOffset;
			else if (origin == SeekOrigin.End)
				offset += this.sectionSize;
			baseStream.Seek(offset + this.baseOffset, SeekOrigin.Begin);
			this.relativeOffset = offset;
			return this.relativeOffset;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException(
				"Invalid operation: attempted to set length on a SectionStream.");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			long remaining = (this.sectionSize - this.relativeOffset);

			// A write that would cross the section's end is refused whole rather than truncated.
			if (remaining < count)
				throw new ArgumentException("Attempted to write beyond end of stream.");

			baseStream.Write(buffer, offset, count);
			this.relativeOffset += count;
		}
	}
}
