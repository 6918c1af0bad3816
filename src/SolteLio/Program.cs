using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Romulus;
using SolteLio.Config;

namespace SolteLio
{
    /// <summary>Starts SuiteNES and provides application-wide services: configuration, folders, the error log and info windows.</summary>
    static class Program
    {
        public enum ErrorType
        {
            Error,
            Note,
        }

        /// <summary>Application folders, created when first asked for.</summary>
        public class ProgramFileSystem
        {
            readonly FilePath root;

            public ProgramFileSystem(string rootPath)
            {
                root = rootPath;
            }

            FilePath Folder(string name)
            {
                FilePath path = root.Combine(name);
                Directory.CreateDirectory(path);
                return path;
            }

            public FilePath TemporaryProjectPath { get { return Folder("TempProjects"); } }
            public string TemporaryFilePath { get { return Folder("Temp"); } }
            public FilePath PluginModuleFolderPath { get { return Folder("Plugins"); } }
            public string PluginManagerConfigFilePath { get { return Folder("Plugins").Combine("plugins.dat"); } }
            public FilePath ErrorLogDirectory { get { return Folder("Logs"); } }
            public string ConfigurationFilePath { get { return Folder("Config").Combine("SuiteNES.config.xml"); } }

            public FilePath GetTempFileName()
            {
                return ((FilePath)TemporaryFilePath).Combine(Path.GetRandomFileName());
            }
        }

        static SuitenesConfig _Configuration;
        static HashSet<string> shownFeatureWarnings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static ProgramFileSystem FileSystem { get; } = new ProgramFileSystem(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SuiteNES"));

        public static SuitenesConfig Configuration
        {
            get
            {
                if (_Configuration == null) _Configuration = LoadConfiguration();
                return _Configuration;
            }
        }

        public static Version SuiteNesVersion { get { return Assembly.GetExecutingAssembly().GetName().Version; } }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            _Configuration = LoadConfiguration();
            SolteLio.PluginManager.Load();
            Application.ThreadException += OnThreadException;
            var main = new Form1();
            try
            {
                // Mono lets an exception from a menu shortcut escape Application.Run, where Windows
                // raises ThreadException: it is shown the same way and the main window runs on.
                while (!main.IsDisposed)
                {
                    try
                    {
                        Application.Run(main);
                    }
                    catch (Exception ex)
                    {
                        OnThreadException(main, new System.Threading.ThreadExceptionEventArgs(ex));
                    }
                }
            }
            finally
            {
                SolteLio.PluginManager.RunProgramExitCleanup();
            }
        }

        /// <summary>Logs an exception that escaped an event handler and shows its message, so the program goes on.</summary>
        internal static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            LogError("Unhandled exception.", e.Exception);
            MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Reads the configuration file, or gives the default configuration when there is none or it can't be read.</summary>
        internal static SuitenesConfig LoadConfiguration()
        {
            string path = FileSystem.ConfigurationFilePath;
            if (File.Exists(path))
            {
                try
                {
                    using (var file = File.OpenRead(path))
                    {
                        return (SuitenesConfig)SuitenesConfig.GetSerializer().Deserialize(file);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    LogError("Could not read the configuration file; the default configuration is used.", ex);
                }
            }
            return SuitenesConfig.GetDefaultConfiguration();
        }

        public static void SaveConfiguration()
        {
            // The configuration is read before the file is opened for writing, since a first read loads it from that file.
            SuitenesConfig configuration = Configuration;
            using (var file = File.Create(FileSystem.ConfigurationFilePath))
            {
                SuitenesConfig.GetSerializer().Serialize(file, configuration);
            }
        }

        public static void LogError(string message, Exception ex, ErrorType type = ErrorType.Error)
        {
            string entry = DateTime.Now.ToString("s") + " " + type + ": " + message + Environment.NewLine;
            if (ex != null) entry += ex.ToString() + Environment.NewLine;
            File.AppendAllText(FileSystem.ErrorLogDirectory.Combine("errors.log"), entry);
        }

        public static void ShowRtfInfo(string title, string rtf)
        {
            var box = new RichTextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            ShowInfoWindow(title, box);
            // Set once the box is shown: Mono gives a box's whole text its Font when the handle is
            // created, which drops the bold and, with a kerned font, throws from the layout.
            box.Rtf = rtf;
        }

        /// <param name="monospace">True to show the text in a fixed-width font, which keeps tables lined up.</param>
        public static void ShowTextInfo(string title, string text, bool monospace)
        {
            var box = new TextBox { ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = !monospace, Dock = DockStyle.Fill, Text = text, BackColor = SystemColors.Window };
            if (monospace) box.Font = new Font(FontFamily.GenericMonospace, 9f);
            ShowInfoWindow(title, box);
        }

        static void ShowInfoWindow(string title, Control content)
        {
            var form = new Form { Text = title, Size = new Size(520, 420), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false };
            form.Controls.Add(content);
            form.Show();
        }

        /// <summary>Warns that a feature is incomplete, once per key in each run.</summary>
        public static void ShowIncompleteFeatureWarning(string key, string message)
        {
            if (shownFeatureWarnings.Add(key))
            {
                MessageBox.Show(message, "Incomplete feature", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
