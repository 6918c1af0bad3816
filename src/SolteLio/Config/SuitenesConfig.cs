/*
 * Holds the settings that can be edited in a property grid and read or written as XML. The only
 * setting is a list of folders to search for executables. The static serializer is built on first
 * use and shared by every caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;

namespace SolteLio.Config
{
	public class SuitenesConfig
	{
		static XmlSerializer serializer;

		/// <summary>
		/// The property exposes only a getter, so callers and XmlSerializer add entries to this one
		/// list instance and never replace it.
		/// </summary>
		List<string> _PathIncludes = new List<string>();

		public SuitenesConfig()
		{
		}

		[DisplayName("PATH includes")]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[Category("File System")]
		[DescriptionAttribute("A list of folders to look in for executables. Add folders that contain common utilities that you would like to use to build files.")]
		public List<string> PathIncludes
		{
			get
			{
				return this._PathIncludes;
			}
		}

		public static XmlSerializer GetSerializer() {
			// Building an XmlSerializer is costly, so it is made once here and reused on later
			// calls.
			if (serializer == null) {
				serializer = new XmlSerializer(typeof(SuitenesConfig));
			}
			return SuitenesConfig.serializer;
		}

		internal static SuitenesConfig GetDefaultConfiguration()
		{
			return new SuitenesConfig();
		}

	}
}
