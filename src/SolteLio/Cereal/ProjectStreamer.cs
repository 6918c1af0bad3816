/*
 * Wraps a stream for reading or writing project data. The private constructor is reached through
 * ReadFromStream or WriteToStream, which create only a BinaryReader or only a BinaryWriter over
 * the stream, alongside a BinaryFormatter that uses DataBinder. A reusable revision buffer holds
 * raw blocks, either read from this stream or copied into it from another one. Dispose closes the
 * stream, reader and writer unless LeaveStreamOpen is set.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using System.Linq;
using Romulus;

namespace SolteLio.Cereal {
    internal class ProjectStreamer : IDisposable {
        public enum StreamMode {
            Read,
            Write
        }

        public Stream Stream { get; private set; }
        public BinaryReader Reader { get; set; }
        public BinaryWriter Writer { get; set; }

        public BinaryFormatter Formatter { get; set; }
        public byte[] RevisionBuffer { get; private set; }

        public bool LeaveStreamOpen { get; set; }

        public StreamMode Mode { get; set; }
        ProjectStreamer(StreamMode mode, Stream s) {
            Stream = s;
            Formatter = new BinaryFormatter { Binder = new DataBinder() };
            RevisionBuffer = new byte[1];
            if(mode == StreamMode.Read) {
                Reader = new BinaryReader(s);
            } else if(mode == StreamMode.Write) {
                Writer = new BinaryWriter(s);
            }
        }


        /// <summary>
        /// Fills the start of RevisionBuffer; a count short of sizeInBytes means the data ended
        /// early.
        /// </summary>
        public void ReadRevisionData(int sizeInBytes) {
            CheckRevisionBufferSize(sizeInBytes);
            int read = Stream.BlockingRead(RevisionBuffer, 0, sizeInBytes);
            if(read != sizeInBytes) {
                throw new RevisionFileException("Encountered end of data unexpectedly.");
            }
        }

        /// <summary>
        /// Grows to at least double the current size: length 1 asked for 5 becomes 5, and length 8
        /// asked for 9 becomes 16. Old contents are dropped.
        /// </summary>
        void CheckRevisionBufferSize(int sizeInBytes) {
            if(sizeInBytes > RevisionBuffer.Length) {
                int size = Math.Max(RevisionBuffer.Length * 2, sizeInBytes);
                RevisionBuffer = new byte[size];
            }
        }

        /// <summary>
        /// Copies exactly sizeInBytes from source into this stream through RevisionBuffer, and
        /// throws before writing if source runs short.
        /// </summary>
        public void WriteRevisionFromStream(Stream source, int sizeInBytes) {
            CheckRevisionBufferSize(sizeInBytes);
            int read = source.BlockingRead(RevisionBuffer, 0, sizeInBytes);
            if(read != sizeInBytes) {
                throw new RevisionFileException("Encountered end of data unexpectedly.");
            }
            Stream.Write(RevisionBuffer, 0, sizeInBytes);
        }

        public static ProjectStreamer ReadFromStream(Stream s) {
            return new ProjectStreamer(StreamMode.Read, s);
        }

        public static ProjectStreamer WriteToStream(Stream s) {
            return new ProjectStreamer(StreamMode.Write, s);
        }

        public void Dispose() {
            GC.SuppressFinalize(this);
            Dispose(false);
        }

        /// <summary>
        /// Managed objects are only touched on the Dispose path, since during finalization they may
        /// already be finalized. Nulling them makes a second Dispose do nothing.
        /// </summary>
        private void Dispose(bool finalizing) {
            if(!finalizing) {
                if(!LeaveStreamOpen) {
                    if(Stream != null) Stream.Dispose();
                    if(Reader != null) Reader.Close();
                    if(Writer != null) Writer.Close();
                }
                Stream = null;
                Reader = null;
                Writer = null;
                Formatter = null;
            }
        }

        ~ProjectStreamer() {
            Dispose(true);
        }

    }
}
