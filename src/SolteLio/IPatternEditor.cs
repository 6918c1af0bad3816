namespace SolteLio
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Security;
    using Crownwood.Magic.Docking;
    using Romulus.Nes;

    /// <summary>
    /// An interface for communicating with the Pattern Editor. This is used by the
    /// Palette Editor so the two can communicate.
    /// </summary>
    public interface IPatternEditor
    {
		/// <summary>
		/// The palette editor calls this; offset is a pHRom, the type IPaletteEditor takes.
		/// </summary>
		void LoadPaletteFrom(pHRom offset);
    }//end interface
}//end namespace
