/*
 * Checks that a build assembles an asm6 Native_Build source into the ROM image at the file's
 * PatchOffset, and writes label files to the Bin folder. A failing source should instead give
 * per-line errors and no output. The Build helper creates a fresh project in a temp folder and
 * attaches src/game.asm with the given command and offset. It then runs a Release ProjectBuilder
 * and passes back the image and the Bin path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Romulus.Plugin;
using SolteLio;
using SolteLio.Projects;
using Xunit;

namespace SuiteNES.Tests
{
    /// <summary>Launch building a project's ASM file with the asm6 builder.</summary>
    public class Asm6BuilderTests
    {
        /// <summary>Builds a 32 KiB PRG project holding src/game.asm as Launch does; gives the image (null on failure) and the Bin folder.</summary>
        static ProjectBuilder Build(string source, string command, int patchOffset, out byte[] image, out string bin)
        {
            // Each call gets its own folder, so the two tests share no files.
            string dir = Path.Combine(Path.GetTempPath(), "asm6b-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "src"));
            File.WriteAllText(Path.Combine(dir, "src", "inc.asm"), "nmi: rti\n");
            // 16 header bytes, 2 PRG banks (0x8000) and 1 CHR bank (0x2000) give 40976 bytes.
            var rom = new byte[16 + 0x8000 + 0x2000];
            // After the iNES magic, bytes 4 and 5 give 2 PRG banks and 1 CHR bank.
            new byte[] { 0x4E, 0x45, 0x53, 0x1A, 2, 1 }.CopyTo(rom, 0);
            Project project = Project.FromByteArray("Game", rom, true);
            project.SaveProjectTo(Path.Combine(dir, "Game.spj"));
            ProjectFile file = project.CreateFile(Path.Combine("src", "game.asm"), Encoding.ASCII.GetBytes(source));
            file.Action = ProjectFileAction.Native_Build;
            file.Command = command;
            file.PatchOffset = patchOffset;
            // The file is given the same configuration as the builder's Configuration below.
            file.EnabledConfigurations.Add("Release");

            bin = project.GetFolderPath(Project.ProjectFolders.Bin, true);
            var builder = new ProjectBuilder(project) { Configuration = "Release", DebugOutputPath = bin, DebugOutputFilename = "Game.NES" };
            image = builder.PerformBuild();
            return builder;
        }

        [Fact]
        public void LaunchAssemblesTheFileAtItsOffsetAndWritesItsLabels()
        {
            byte[] image;
            string bin;
            // The file goes at the last 4 bytes of bank 0 ($BFFC), so reset starts bank 1.
            ProjectBuilder builder = Build("ptr = $10\n .enum $300\nbuf: .dsb 4\n .ende\n .org $BFFC\nvec: .dw reset, 0\n" +
                "reset: lda #1\n sta ptr\n include inc.asm\n", null, 0x400C, out image, out bin);

            Assert.Empty(builder.Errors);
            // 0x400C is 16 header bytes plus 0x3FFC, which is $BFFC in bank 0. Traced: .dw $C000
            // gives 00 C0 and .dw 0 gives 00 00; then lda #1 is A9 01, sta $10 (zero page) is 85
            // 10, and the included rti is 40.
            Assert.Equal(new byte[] { 0x00, 0xC0, 0, 0, 0xA9, 0x01, 0x85, 0x10, 0x40 }, image.Skip(0x400C).Take(9));
            // Labels below $8000 (ptr and the .enum buffer) go to the .ram.nl file; ROM labels go
            // to the file of their bank.
            Assert.Equal(new[] { "$0010#ptr#", "$0300#buf#" }, File.ReadAllLines(Path.Combine(bin, "Game.NES.ram.nl")));
            Assert.Equal(new[] { "$BFFC#vec#" }, File.ReadAllLines(Path.Combine(bin, "Game.NES.0.nl")));
            // nmi lands at $C000 + 2 (lda) + 2 (sta) = $C004.
            Assert.Equal(new[] { "$C000#reset#", "$C004#nmi#" }, File.ReadAllLines(Path.Combine(bin, "Game.NES.1.nl")));
        }

        [Fact]
        public void LaunchReportsEachMistakeWithItsLineAndBuildsNothing()
        {
            byte[] image;
            string bin;
            ProjectBuilder builder = Build(" .org $8000\n lda nowhere\n nop\n bne $9000\n", "asm6", 0x10, out image, out bin);

            Assert.Null(image);
            string file = Path.Combine("src", "game.asm");
            Assert.Equal(new[] { file + ":2:Unknown label 'nowhere'.", file + ":4:Branch out of range." },
                builder.Errors.Select(e => string.Join(":", e.Fields.Select(f => f.Value))));
            // Without the failure, Bin would hold a ROM and its label files; here it stays empty.
            Assert.Empty(Directory.GetFiles(bin));
        }
    }
}
