/*
 * Holds fixed reference texts for a few NES mappers, one read-only static property each. Each
 * property builds its text on every read by passing its lines to Lines. Every text starts with a
 * title line naming the board and the mapper number, then an empty line, then the notes. Only
 * mappers 0, 1, 2, 3, 4, 7, 9, 11 and 66 have a text here. No state is shared, so the properties
 * can be read in any order.
 */
namespace SolteLio
{
    /// <summary>
    /// Mapper documentation texts, one static string property per mapper, named "_" and the mapper
    /// number in three digits (_004). HeaderEditor finds them by reflection.
    /// </summary>
    class MapperDocs
    {
        /// <summary>
        /// Joins the lines with CR LF and adds no break after the last one, so Lines("A", "", "B")
        /// yields "A\r\n\r\nB": three lines with a blank one between them. CR LF is the pair that a
        /// multiline Windows Forms TextBox shows as a line break, and a bare LF would not break
        /// there.
        /// </summary>
        static string Lines(params string[] lines)
        {
            return string.Join("\r\n", lines);
        }

        /// <summary>
        /// Every get builds a new string and nothing is cached, which costs little for texts this
        /// short.
        /// </summary>
        internal static string _000
        {
            get
            {
                // The empty string after the title is what puts a blank line between the title and
                // the notes, here and in every other text.
                return Lines("NROM (mapper 0)", "",
                    "No bank switching.",
                    "PRG: 16 KB (mirrored at $8000 and $C000) or 32 KB at $8000-$FFFF.",
                    "CHR: 8 KB at PPU $0000-$1FFF.",
                    "Mirroring: fixed, as set in the header.");
            }
        }

        internal static string _001
        {
            get
            {
                // Continuation lines are indented with spaces so the register columns line up;
                // they align only when the text is shown in a fixed-width font.
                return Lines("MMC1 / SxROM (mapper 1)", "",
                    "Registers are loaded serially: five writes to $8000-$FFFF, bit 0 first.",
                    "A write with bit 7 set clears the shift register. The address of the",
                    "fifth write picks the register:",
                    "  $8000-$9FFF  control: bits 0-1 mirroring (0,1 one-screen, 2 vertical,",
                    "               3 horizontal), bits 2-3 PRG mode, bit 4 CHR mode (4/8 KB)",
                    "  $A000-$BFFF  CHR bank 0",
                    "  $C000-$DFFF  CHR bank 1 (4 KB mode only)",
                    "  $E000-$FFFF  PRG bank; bit 4 disables PRG RAM",
                    "PRG mode 3 (the power-on mode): 16 KB bank at $8000, last bank at $C000.",
                    "PRG RAM (often battery-backed): $6000-$7FFF.");
            }
        }

        internal static string _002
        {
            get
            {
                return Lines("UxROM (mapper 2)", "",
                    "Write $8000-$FFFF: selects the 16 KB PRG bank at $8000-$BFFF.",
                    "$C000-$FFFF: fixed to the last PRG bank.",
                    "CHR: 8 KB RAM.",
                    "The original boards have bus conflicts: write a value equal to the ROM",
                    "byte at the written address.");
            }
        }

        internal static string _003
        {
            get
            {
                return Lines("CNROM (mapper 3)", "",
                    "Write $8000-$FFFF: selects the 8 KB CHR bank.",
                    "PRG: 16 or 32 KB, not switched.",
                    "Bus conflicts on the original boards.");
            }
        }

        internal static string _004
        {
            get
            {
                // Like _001 and _009, this text is laid out as an address column followed by a
                // description, so its spacing matters in the same way.
                return Lines("MMC3 / TxROM (mapper 4)", "",
                    "  $8000 (even)  bank select: bits 0-2 register R0-R7, bit 6 PRG mode,",
                    "                bit 7 CHR A12 inversion",
                    "  $8001 (odd)   bank data for the selected register",
                    "  $A000 (even)  mirroring: 0 vertical, 1 horizontal",
                    "  $A001 (odd)   PRG RAM protect",
                    "  $C000/$C001   IRQ latch / IRQ reload",
                    "  $E000/$E001   IRQ disable / IRQ enable",
                    "R0-R1: 2 KB CHR banks, R2-R5: 1 KB CHR banks, R6-R7: 8 KB PRG banks.",
                    "The second-to-last and last 8 KB PRG banks are fixed.",
                    "The IRQ counter counts scanlines (rises of PPU A12).");
            }
        }

        internal static string _007
        {
            get
            {
                return Lines("AxROM (mapper 7)", "",
                    "Write $8000-$FFFF: bits 0-2 select the 32 KB PRG bank at $8000,",
                    "bit 4 selects which nametable is used (one-screen mirroring).",
                    "CHR: 8 KB RAM.");
            }
        }

        internal static string _009
        {
            get
            {
                return Lines("MMC2 / PxROM (mapper 9)", "",
                    "  $A000-$AFFF  8 KB PRG bank at $8000 (the last three are fixed)",
                    "  $B000-$BFFF  4 KB CHR bank at $0000 while latch 0 is $FD",
                    "  $C000-$CFFF  4 KB CHR bank at $0000 while latch 0 is $FE",
                    "  $D000-$DFFF  4 KB CHR bank at $1000 while latch 1 is $FD",
                    "  $E000-$EFFF  4 KB CHR bank at $1000 while latch 1 is $FE",
                    "  $F000-$FFFF  mirroring: 0 vertical, 1 horizontal",
                    "A latch changes when the PPU fetches tile $FD or $FE from its half.");
            }
        }

        /// <summary>
        /// Mappers 11 and 66 both switch a 32 KB PRG bank and an 8 KB CHR bank with one write;
        /// their texts differ only in which bits of the written value pick each bank.
        /// </summary>
        internal static string _011
        {
            get
            {
                return Lines("Color Dreams (mapper 11)", "",
                    "Write $8000-$FFFF: bits 0-1 select the 32 KB PRG bank,",
                    "bits 4-7 select the 8 KB CHR bank.");
            }
        }

        internal static string _066
        {
            get
            {
                return Lines("GxROM (mapper 66)", "",
                    "Write $8000-$FFFF: bits 4-5 select the 32 KB PRG bank,",
                    "bits 0-1 select the 8 KB CHR bank.");
            }
        }
    }
}
