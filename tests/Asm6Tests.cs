/*
 * Checks the assembler by feeding it source text from memory and comparing the bytes it emits, its
 * error list and its label list. A temporary directory is built once for the class. It holds a sub
 * folder of include and binary files that the test sources refer to by relative paths. Run
 * assembles and checks that the success flag matches an empty error list. Hex puts an origin of
 * $8000 in front, requires that no errors occur, and formats the output as spaced hex pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Asm6;
using Xunit;

namespace SuiteNES.Tests
{
    /// <summary>The rules of the asm6 port that the ASM builder rests on.</summary>
    public class Asm6Tests
    {
        /// <summary>
        /// Static, so the folder exists before any test calls Run, and every test shares the same
        /// include files.
        /// </summary>
        static readonly string Dir = MakeDir();

        static string MakeDir()
        {
            // A new GUID in the name keeps repeated or parallel runs from sharing a folder.
            string dir = Path.Combine(Path.GetTempPath(), "asm6-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllBytes(Path.Combine(dir, "sub", "data.bin"), new byte[] { 1, 2, 3, 4, 5 });
            // part.asm takes bytes 2 and 3 of data.bin (offset 1, length 2), then includes
            // more.asm by a bare name. more.asm takes data.bin from offset 3 to the end. Together
            // they give 02 03 04 05.
            File.WriteAllText(Path.Combine(dir, "sub", "part.asm"), " incbin \"data.bin\", 1, 2\n include more.asm\n");
            File.WriteAllText(Path.Combine(dir, "sub", "more.asm"), " .incbin data.bin, 3\n");
            // bad.asm fails on its own second line with an unfinished operand, so its error must
            // carry the included file's name and line.
            File.WriteAllText(Path.Combine(dir, "sub", "bad.asm"), " nop\n lda (\n");
            return dir;
        }

        static Assembler Run(string source, out byte[] bin)
        {
            // The third argument is the folder main.asm is taken to live in, so relative include
            // paths resolve under Dir.
            var asm = new Assembler(new MemoryStream(Encoding.ASCII.GetBytes(source)), "main.asm", Dir);
            var output = new MemoryStream();
            bool ok = asm.Assemble(output);
            // In every test, Assemble's result must agree with whether any error was recorded.
            Assert.Equal(asm.Errors.Count == 0, ok);
            bin = output.ToArray();
            return asm;
        }

        static string Hex(string source)
        {
            // With .org $8000, absolute operands such as jmp one come out as 00 80.
            var asm = Run(" .org $8000\n" + source, out byte[] bin);
            Assert.Empty(asm.Errors.Select(e => e.Line + ": " + e.Message));
            // BitConverter gives "A9-10"; swapping the dashes gives the "A9 10" form the
            // expectations use.
            return BitConverter.ToString(bin).Replace('-', ' ');
        }

        [Theory]
        [InlineData("lda #$10", "A9 10")]
        [InlineData("lda $10", "A5 10")]
        [InlineData("lda $10,x", "B5 10")]
        [InlineData("ldx $10,Y", "B6 10")]
        [InlineData("lda $1234", "AD 34 12")]
        [InlineData("lda $1234,X", "BD 34 12")]
        [InlineData("lda $10,y", "B9 10 00")]
        [InlineData("sta ($10,X)", "81 10")]
        [InlineData("lda ( $10 ),y", "B1 10")]
        [InlineData("jmp ($1234)", "6C 34 12")]
        [InlineData("lda ($10)+1,x", "B5 11")]
        [InlineData("asl a", "0A")]
        [InlineData("lsr", "4A")]
        [InlineData("inx", "E8")]
        public void AddressingModes(string line, string bytes)
        {
            // "lda $10,y" takes the three-byte absolute,Y form B9 10 00, since LDA has no
            // zero-page,Y form. "lda ($10)+1,x" shows that parentheses followed by more expression
            // are grouping, not indirection.
            Assert.Equal(bytes, Hex(" " + line));
        }

        [Fact]
        public void BranchesForwardAndBack()
        {
            // Offsets count from the byte after the branch. bne at $8001 goes back to $8000: $8000
            // - $8003 = -3 = FD. beq at $8003 skips the one nop, giving 01.
            Assert.Equal("CA D0 FD F0 01 EA 60", Hex("back: dex\n bne back\n beq fwd\n nop\nfwd: rts"));
        }

        [Fact]
        public void ZeroPageOnlyWhenKnownAndFitting()
        {
            // var is unknown in the first pass; big does not fit; STX has no absolute,Y form.
            Assert.Equal("A5 20 AD 00 02 A5 20 96 20", Hex(" lda var\n lda big\n lda $0020\n stx var,y\nvar = $20\nbig = $200"));
            // Shrinking lda var moves target below $100, which shrinks lda target: passes go on until target settles.
            Run(" .org $FA\n lda target\n lda var\ntarget: rts\nvar = $20", out byte[] bin);
            // Settled layout: lda target at $FA and lda var at $FC, both two bytes. That puts
            // target at $FE, below $100, hence A5 FE.
            Assert.Equal("A5 FE A5 20 60", BitConverter.ToString(bin).Replace('-', ' '));
        }

        [Fact]
        public void LocalLabelsBelongToTheLastGlobalLabel()
        {
            // Each @loop is scoped to the global label above it, so the two loops do not clash.
            var asm = Run(" .org $8000\none: ldx #2\n@loop: dex\n bne @loop\ntwo: ldy #2\n@loop: dey\n bne @loop\n jmp one", out byte[] bin);
            Assert.Equal("A2 02 CA D0 FD A0 02 88 D0 FD 4C 00 80", BitConverter.ToString(bin).Replace('-', ' '));
            // Only global labels are listed, with their address and their offset in the output:
            // two sits at $8005, offset 5.
            Assert.Equal(new[] { "one=8000@0", "two=8005@5" }, asm.Labels.Select(l => $"{l.Name}={l.Value:X}@{l.Offset}"));
        }

        [Theory]
        [InlineData("1+2*3", 7)]
        [InlineData("(1+2)*3", 9)]
        [InlineData("7-2-1", 4)]
        [InlineData("17%5*2", 4)]
        [InlineData("2+3<<1", 10)]
        [InlineData("$100>>4", 0x10)]
        [InlineData("3==1<2", 0)]
        [InlineData("3!=3||2>=2&&1<=0", 0)]
        [InlineData("1|6&3^1", 3)]
        [InlineData("1||0&&0", 1)]
        [InlineData("-2+5", 3)]
        [InlineData("<$12FF+1", 0x100)]
        [InlineData(">$1234", 0x12)]
        [InlineData("~0&$F", 15)]
        [InlineData("!0+!5", 1)]
        [InlineData("$10|%101", 0x15)]
        [InlineData("'A'+1", 0x42)]
        [InlineData("$-$8000+1", 1)]
        public void ExpressionPrecedence(string expression, int value)
        {
            // .dw is little-endian, so the low byte comes first; 0x100 must read "00 01".
            // "<$12FF+1" giving 0x100 shows that unary < binds tighter than +. "$-$8000+1" uses $
            // as the current address $8000.
            Assert.Equal($"{value & 0xFF:X2} {value >> 8:X2}", Hex(" .dw " + expression));
        }

        [Fact]
        public void DataAndPlacementDirectives()
        {
            // Running count: 17 bytes precede .align 4, which pads 00 00 00 to offset 20. .pad
            // $8018 then fills four $EE. .org $801A, 9 fills two 09. .base $C000 moves addresses
            // but not output, so here = $C000 (00 C0). .enum places v1 at $200 and v2 at $202
            // without emitting, so .dw v2 gives 02 02.
            Assert.Equal("01 41 42 00 34 12 FF FF 07 07 02 01 02 01 AB CD EF 00 00 00 EE EE EE EE 09 09 00 C0 02 02 AA",
                Hex(" .db 1, \"AB\", 0\n .dw $1234, -1\n .dsb 2, 7\n .dsw 2, $102\n hex ABCD EF\n .align 4\n fillvalue $EE\n" +
                    " .pad $8018\n .org $801A, 9\n .base $C000\nhere: .dw here\n .enum $200\nv1: .dsb 2\nv2: .dsb 1\n .ende\n .dw v2\n tax"));
        }

        [Fact]
        public void IncludeAndIncbinResolveAgainstTheIncludingFile()
        {
            // sub/part.asm is found relative to main.asm's folder, but the data.bin and more.asm
            // named inside it are found relative to sub.
            Assert.Equal("02 03 04 05 60", Hex(" include \"sub/part.asm\"\n rts"));
            // A file written in text mode holds its text once it is closed.
            var written = new MemoryStream();
            using (var file = new FILE(written, FileAccess.Write, true)) file.writer.Write("nop");
            Assert.Equal("nop", Encoding.ASCII.GetString(written.ToArray()));
        }

        [Fact]
        public void Conditionals()
        {
            // Expected 02 03 05 06. X == 1 takes the elseif. ifdef X holds. Y is never defined, so
            // the ifndef Y body runs and its inner if 0 takes else (05). The ifdef Y block is
            // skipped with its nested if, and its else gives 06.
            Assert.Equal("02 03 05 06", Hex("X = 1\n if X == 2\n .db 1\n elseif X == 1\n .db 2\n else\n .db 9\n endif\n ifdef X\n .db 3\n endif\n" +
                " ifndef Y\n if 0\n .db 9\n else\n .db 5\n endif\n endif\n ifdef Y\n .db 9\n if 1\n .db 9\n else\n .db 9\n endif\n else\n .db 6\n endif"));
        }

        [Fact]
        public void MacrosWithParametersReptAndEqu()
        {
            // The label w in wait is unique per expansion, so each bpl goes back to its own bit
            // (FB). equ substitutes text: two*2 becomes 1+1*2 = 3. rept inside a macro repeats
            // with the macro's argument (09 09).
            Assert.Equal("A9 05 8D 00 02 A9 07 8D 01 02 2C 02 20 10 FB 2C 02 20 10 FB 01 02 03 03 09 09",
                Hex(" .macro store value, dest\n lda #value\n sta dest\n endm\n store 5, $200\n store 7, $201\n" +
                    " macro wait\nw: bit $2002\n bpl w\n endm\n wait\n wait\n" +
                    "n = 1\n rept 3\n .db n\nn = n + 1\n endr\ntwo equ 1+1\n .db two*2\n" +
                    " macro twice v\n rept 2\n .db v\n endr\n endm\n twice 9"));
        }

        [Fact]
        public void ErrorsNameFileAndLineAndAllAreReported()
        {
            // Assembly keeps going past errors and reports every one: the unknown label, a branch
            // back over 200 bytes, the .error text, and the bad included file.
            var asm = Run(" .org $8000\n lda nowhere\n nop\nfar: .dsb 200\n bne far\n .error \"stop here\"\n include sub/bad.asm\n lda #1", out byte[] bin);
            Assert.Equal(new[] { "main.asm:2:Unknown label 'nowhere'.", "main.asm:5:Branch out of range.", "main.asm:6:stop here",
                Path.Combine("sub", "bad.asm") + ":2:Incomplete expression." },
                asm.Errors.Select(e => $"{e.File}:{e.Line}:{e.Message}"));
            // Any error leaves the output stream empty.
            Assert.Empty(bin);
        }
    }
}
