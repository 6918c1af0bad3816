namespace SolteLio
{
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using System.Security;
	using Crownwood.Magic.Docking;
	using Romulus;
	using Romulus.Nes;

    using FastColoredTextBoxNS;

    /// <summary>
    /// The failure types vary from 'Unknown Error' to 'File/Path too long'
    /// </summary>
    public enum FileErrorType
    {
        /// <summary>No error on input file</summary>
        None = 0,
        /// <summary>Must be something wrong with my plugin, maybe send me an email!<para>Yep, it's an 'Unhandled Exception'</para></summary>
        UnknownError,
        /// <summary>That file path can't be used! it has invalid characters! (or is null)</summary>
        Invalid_Path,
        /// <summary>I couldn't find that file! try another!</summary>
        Not_Found,
        /// <summary>Something ate my files... or the Cat got all over my lap... In other words, I couldn't load it.</summary>
        IO_Error,
        /// <summary>Access to the data is not allowed(directory up high probably)<para>Windows Protection :)</para></summary>
        Security_Error,
        /// <summary>The directory specified could not be found</summary>
        Directory_Not_Found,
        /// <summary>You do not have the permissions to access this file</summary>
        Unauthorized_Access,
        /// <summary>The path of the file is too long (I must be on my ICS)<para>Please keep the path around 248 characters +/- 21</para></summary>
        Path_Too_Long
    }
}
