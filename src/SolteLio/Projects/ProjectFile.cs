/*
 * Describes one project file by its project-relative path. At construction it derives an
 * upper-case extension and a ProjectFileType from that path. It also exposes build settings for a
 * property grid: action, command, output file, patch offset and configuration flags. Attributes
 * hide the path-derived values from the grid and label the editable ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Jcl.Util;

namespace SolteLio.Projects
{
	public class ProjectFile
	{
		List<string> _enabledConfigurations = new List<string>();

		#region Constructor
		public ProjectFile(string relativePath)
		{
			this.RelativePath = relativePath;

			// Both derivations read RelativePath, so it has to be assigned first.
			this.DetermineFileType();
			this.DetermineExtension();
		}
		#endregion

		#region Methods
		private void DetermineExtension()
		{
			string ext = Path.GetExtension(this.RelativePath);
			// A path without an extension, such as "Makefile", yields an empty string and so a
			// null Extension; "gfx/tiles.chr" yields "CHR".
			if (string.IsNullOrEmpty(ext))
				this.Extension = null;
			else
				this.Extension = ext.Substring(1).ToUpper();
		}
		private void DetermineFileType()
		{
			// Upper-casing makes the match case-insensitive, so "Level1.Asm" maps to Asm; unlisted
			// or missing extensions fall to Other.
			switch (Path.GetExtension(this.RelativePath).ToUpper()) {
				case ".NES":
					this.FileType = ProjectFileType.NesRom;
					break;
				case ".BIN":
					this.FileType = ProjectFileType.Bin;
					break;
				case ".ASM":
					this.FileType = ProjectFileType.Asm;
					break;
				case ".GFX":
					this.FileType = ProjectFileType.Gfx;
					break;
				case ".IPS":
					this.FileType = ProjectFileType.Ips;
					break;
				default:
					this.FileType = ProjectFileType.Other;
					break;
			}
		}
		#endregion
		#region Properties
		[Browsable(false)]
		public string Extension { get; private set; }
		[Browsable(false)]
		public string RelativePath { get; private set; }
		[Browsable(false)]
		public ProjectFileType FileType { get; private set; }

		[TypeConverter(typeof(EnumDescConverter))]
		[Description("The action to perform on this file")]
		public ProjectFileAction Action { get; set; }

		[Description("The command to build the file, followed by arguments. If Action is CommandLine, specify the external application. If Action is NativeBuild, specify the builder, or leave this field blank to use the default builder.")]
		public string Command { get; set; }
		[Description("Applies if Action is set to CommandLine. The name of the binary file created by an external program to be patched into the ROM.")]
		[DisplayName("Build output file")]
		public string BuildOutputFile { get; set; }
		/// <summary>
		/// Shown and entered in hex in the property grid.
		/// </summary>
		[DisplayName("Patch offset")]
		[TypeConverter(typeof(HexTypeConverter<int>))]
		[Description("The location to patch the built file to, or zero if the file specifies its own offset.")]
		public int PatchOffset { get; set; }

		/// <summary>
		/// Returns the live backing list, so callers change it in place; nothing here links it to
		/// EnabledForConfiguration, which is stored on its own.
		/// </summary>
		[Browsable(false)]
		public IList<string> EnabledConfigurations { get { return _enabledConfigurations; } }

		[DisplayName("Enabled (current config)")]
		[Description("True if the file will be built or included as content for the current configuration, or false if the file is to be ignored.")]
		public bool EnabledForConfiguration { get; set; }
		#endregion

		#region Update Methods
		/// <summary>
		/// Only the path changes; Extension and FileType keep the values from the constructor, so
		/// renaming "a.asm" to "a.bin" still reports Asm.
		/// </summary>
		public void UpdateFilename(string relativePath)
		{
			this.RelativePath = relativePath;
		}
		#endregion
	}
}
