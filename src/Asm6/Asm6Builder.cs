using System.IO;
using System.Linq;
using Romulus.Plugin;
using SolteLio.Projects;

namespace Asm6 {
    /// <summary>
    /// Builds an ASM project file with the asm6 assembler and hands the labels it defines to the build's debug labels.
    /// </summary>
    public class Asm6Builder : IBuilder {
        string filename;

        /// <summary>The file's project-relative path; INCLUDE and INCBIN are found beside it.</summary>
        public string Filename { set { filename = value; } }
        /// <summary>Not used: no asm6 option is taken from the file's Command.</summary>
        public string Arguments { set { } }

        public void PerformBuild(IBuildHost host, Stream source, Stream output, string args, out int defaultOffset) {
            defaultOffset = -1;
            var assembler = new Assembler(source, filename, host.FileDirectory);
            bool built = assembler.Assemble(output);
            foreach (Assembler.Error error in assembler.Errors)
                host.AddError(BuildError.MakeFileError(error.File, error.Line, error.Message));
            if (!built)
                return;

            // The output is patched at the file's offset (zero when unset, as there is no default offset); a bank
            // is a 16 KiB part of the ROM after its 16-byte header.
            int patchOffset = ((ProjectBuilder)host).Project.Files.First(f => f.RelativePath == filename).PatchOffset;
            foreach (Assembler.Symbol label in assembler.Labels) {
                if (label.Value >= 0 && label.Value < 0x8000)
                    ((BankLabels)host.Labels.Ram).AddLabel(label.Value, 0, label.Name, "");
                else if (label.Offset >= 0)
                    ((BankLabelList)host.Labels.Banks).GetBank((patchOffset + label.Offset - 16) / 0x4000).AddLabel(label.Value, 0, label.Name, "");
            }
        }
    }
}
