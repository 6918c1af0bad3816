using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolteLio.Projects
{
    /// <summary>
    /// This class encapsulates the options for a particular project file, and is meant
    /// to be passed to a PropertyGrid. A user will bind a FileOptions instance to a
    /// grid when they want to edit a project file.
    /// </summary>
    internal class FileOptions
    {
        private ProjectFile _file;

        [Browsable(false)]
        private ProjectFile File
        {
            get { return _file; }
            set
            {
                // Values are copied into the editable properties only when a file is assigned.
                // Assigning null keeps the previous values.
                _file = value;
                if (_file != null)
                {
                    Action = _file.Action;
                    Command = _file.Command;
                    OutputFile = _file.BuildOutputFile;
                    PatchOffset = _file.PatchOffset;
                }
            }
        }

        [Browsable(false)]
        public string CurrentConfig { get; set; }

        /// <summary>
        /// Specifies the action to take on the project file.
        /// </summary>
        [Description("The action to perform with this file.")]
        public ProjectFileAction Action { get; set; }

        /// <summary>
        /// If the project file's action is CommandLine, this option specifies the command to
        /// perform on the file.
        /// </summary>
        [Description("The command to process this file if the action is \"CommandLine\".")]
        public string Command { get; set; }

        /// <summary>
        /// If the project file's action is CommandLine, this option specifies the output file
        /// name to use when including it.
        /// </summary>
        [Description("The name of the binary file to include if the action is \"CommandLine\".")]
        public string OutputFile { get; set; }

        /// <summary>
        /// 0 is a valid value, meaning the file's default offset.
        /// </summary>
        [Description("The location where the contents of the file are written. Can be 0 if the file has a default offset.")]
        public long PatchOffset { get; set; }

        [Description("True if the file will be processed with the current project configuration.")]
        public bool EnabledInCurrentConfig
        {
            // Unlike the copied properties above, this reads and writes the file's
            // EnabledConfigurations directly.
            get { return File.EnabledConfigurations.Contains(CurrentConfig); }
            set
            {
                // Nothing happens when the value is unchanged or no configuration is selected. So
                // an empty or null name is never added, and the same name is not added twice.
                if (value == EnabledInCurrentConfig || string.IsNullOrEmpty(CurrentConfig))
                    return;

                if (value)
                    File.EnabledConfigurations.Add(CurrentConfig);
                else
                    File.EnabledConfigurations.Remove(CurrentConfig);
            }
        }
    }
}
