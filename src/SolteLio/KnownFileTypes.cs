namespace SolteLio
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using System.Security;
	using Crownwood.Magic.Docking;
	using Romulus;
	using Romulus.Nes;

    using FastColoredTextBoxNS;

    /// <summary>
    /// Values are explicit, so members can be added without shifting existing numbers.
    /// </summary>
    public enum KnownFileTypes
    {
        /// <summary>
        /// Below zero, so default(KnownFileTypes) is Unknown, not None; None must be assigned
        /// explicitly.
        /// </summary>
        None = -1,
        /// <summary>Not exactly a failing grade, but this is an unknown file type</summary>
        Unknown = 0,
        /// <summary>SuiteNES Projects, see: SolteLio.Cereal namespace</summary>
        SuiteNesProject = 1,
        /// <summary>Nintendo Entertainment System cartridge image</summary>
        NesRom = 2,
        /// <summary>Text Assembly, for assembling and disassembling with games64tass</summary>
        Asm = 3,
        /// <summary>The graphics format, Al(atest) S(equence) of T(iles) on a N(intendo) E(ntertainment) S(ystem)</summary>
        Gfx = 4,
        /// <summary>It's a binary file! yay!</summary>
        Bin = 5,
        /// <summary>A bitmap image</summary>
        Bitmap = 6
    }
	
}
