using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using Common;
using SolteLio;

namespace Asm6
{
	public class FILE : IDisposable {
		public readonly Stream stream;
		public readonly StreamReader reader;
		public readonly StreamWriter writer;
		public readonly bool textMode;

		/// <summary>
		/// Only text mode creates a reader or writer, and only for the access asked for; otherwise
		/// they stay null.
		/// </summary>
		public FILE(Stream stream, FileAccess access, bool textMode) {
			this.textMode = textMode;
			this.stream = stream;
			if (textMode) {
				if (access == FileAccess.Read || access == FileAccess.ReadWrite) {
					reader = new StreamReader(stream);
				}
				if (access == FileAccess.ReadWrite || access == FileAccess.Write) {
					writer = new StreamWriter(stream);
				}
			}
		}

		public void Dispose() {
			GC.SuppressFinalize(this);
			// The writer goes first, so the text it still buffers reaches the stream.
			if (writer != null) {
				writer.Dispose();
			}
			if (stream != null) {
				stream.Dispose();
			}
			if (reader != null) {
				reader.Dispose();
			}
		}
		~FILE() {
			Dispose();
		}

		/// <summary>
		/// Call this after moving the stream under a reader, or it returns text buffered from the
		/// old position.
		/// </summary>
		internal void DiscardBufferedData() {
			if (reader != null) {
				reader.DiscardBufferedData();
			}
		}

		internal void Flush() {
			if (writer != null) {
				writer.Flush();
			}
		}
	}
}
