using System.Collections.Generic;
using System.IO;

namespace Romulus.Plugin
{
    /// <summary>The party running a build, passed to builders.</summary>
    public interface IBuildHost
    {
        void AddError(BuildError error);
        string FileDirectory { get; }
        IAddressLabels Labels { get; }
    }

    /// <summary>A plugin that compiles one project file into bytes.</summary>
    public interface IBuilder
    {
        /// <summary>The project-relative path of the file to build.</summary>
        string Filename { set; }
        string Arguments { set; }
        /// <param name="defaultOffset">Where to patch the output into the ROM, or -1 for none.</param>
        void PerformBuild(IBuildHost host, Stream source, Stream output, string args, out int defaultOffset);
    }

    /// <summary>A builder whose output goes to several places in the ROM.</summary>
    public interface IMultiPatchBuilder : IBuilder
    {
        IList<PatchSegment> GetPatchSegments();
    }

    /// <summary>A part of a builder's output and the ROM offset it goes to.</summary>
    public struct PatchSegment
    {
        public PatchSegment(int start, int length, int patchOffset)
        {
            Start = start;
            Length = length;
            PatchOffset = patchOffset;
        }

        /// <summary>Offset in the builder's output.</summary>
        public int Start { get; private set; }
        public int Length { get; private set; }
        /// <summary>ROM offset; negative means the file's offset is used.</summary>
        public int PatchOffset { get; private set; }
    }

    /// <summary>Debug labels collected during a build.</summary>
    public interface IAddressLabels
    {
        object Ram { get; }
        object Banks { get; }
    }
}
