/*
 * Runs PluginManager against the program's real plug-in folder, temporary folder and config file.
 * The fields snapshot both folders' entries and the config bytes at construction. Dispose deletes
 * every entry added since then, restores or removes the config, clears the manager's cached config
 * through reflection and loads again. Plug-ins are compiled during the test from a C# template
 * with CodeDOM, one uniquely named assembly per call, and the web-installer tests serve them from
 * a local HttpListener.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Romulus.Plugin;
using SolteLio;
using SolteLio.PluginDialog;
using Xunit;

namespace SuiteNES.Tests
{
    /// <summary>Runs against the real plug-in folder and config, and puts both back as they were.</summary>
    public class PluginManagerTests : IDisposable
    {
        /// <summary>
        /// Every NAME is replaced: in the assembly attribute, in the editor name "NAME editor" and
        /// in the class NAMEEditor. The class implements IEditorComponent with empty members.
        /// </summary>
        const string PluginSource = @"
[assembly: Romulus.Plugin.PluginAssembly(Name = ""NAME"", Author = ""Tester"", Copyright = ""(c) 2024 Tester"")]
[Romulus.Plugin.EditorPlugin(""NAME editor"")]
public class NAMEEditor : System.Windows.Forms.UserControl, Romulus.Plugin.IEditorComponent
{
    public void SetHost(Romulus.Plugin.IEditorHost host) { }
    public void Initialize() { }
    public object GetProxy(System.Type proxyType) { return null; }
}";
        /// <summary>
        /// Created only when a plug-in is built, and removed in Dispose along with the other new
        /// entries.
        /// </summary>
        readonly string buildDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string configPath = Program.FileSystem.PluginManagerConfigFilePath;
        readonly byte[] savedConfig;
        /// <summary>
        /// Taken by field initializers, before the constructor's Load, so anything present before
        /// this test is kept.
        /// </summary>
        readonly string[] pluginEntries = Directory.GetFileSystemEntries(Program.FileSystem.PluginModuleFolderPath);
        readonly string[] tempEntries = Directory.GetFileSystemEntries(Program.FileSystem.TemporaryFilePath);

        public PluginManagerTests()
        {
            // Null records that no config existed, so Dispose deletes the one the test wrote.
            savedConfig = File.Exists(configPath) ? File.ReadAllBytes(configPath) : null;
            PluginManager.Load();
        }

        public void Dispose()
        {
            // Entries added since construction, in both folders, plus the build folder.
            foreach (var entry in Directory.GetFileSystemEntries(Program.FileSystem.PluginModuleFolderPath).Except(pluginEntries)
                .Concat(Directory.GetFileSystemEntries(Program.FileSystem.TemporaryFilePath).Except(tempEntries)).Concat(new[] { buildDir }))
            {
                // Entries that are not folders are deleted as files; the config path is skipped
                // here because it is restored just below.
                if (Directory.Exists(entry)) Directory.Delete(entry, true);
                else if (entry != configPath) File.Delete(entry);
            }
            if (savedConfig != null) File.WriteAllBytes(configPath, savedConfig);
            else File.Delete(configPath);
            // The cached static config is cleared so that Load reads the restored file instead of
            // the copy in memory.
            typeof(PluginManager).GetField("_Config", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            PluginManager.Load();
        }

        /// <summary>Compiles a plug-in assembly with one editor; each name gives a new assembly identity.</summary>
        string BuildPlugin(string name)
        {
            Directory.CreateDirectory(buildDir);
            // References System, Windows Forms and the assembly that defines IEditorComponent,
            // which are all that the template uses.
            var options = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", typeof(IEditorComponent).Assembly.Location },
                Path.Combine(buildDir, name + ".dll"));
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(options, PluginSource.Replace("NAME", name));
            // A compile error fails the test here rather than later, during installation.
            Assert.Empty(results.Errors);
            return options.OutputAssembly;
        }

        static string UniqueName()
        {
            // Loaded assemblies stay in the process, so each test uses a name no earlier test
            // loaded: "Tiny" plus 8 hex digits.
            return "Tiny" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all descendants by name; Single throws unless exactly one control has it.
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void InstalledPluginIsListedWithItsEditorAndInformation()
        {
            // A file without editor plug-ins is refused and leaves no copy behind.
            Assert.Equal(PluginManager.InstallPluginResult.Status.ExecutableDoesNotContainPlugins, PluginManager.InstallPlugin(typeof(IEditorComponent).Assembly.Location).Result);
            // The refused install left the plug-in folder exactly as it was.
            Assert.Equal(pluginEntries, Directory.GetFileSystemEntries(Program.FileSystem.PluginModuleFolderPath));
            string name = UniqueName();
            var result = PluginManager.InstallPlugin(BuildPlugin(name));
            // Writes the config so the installed plug-in is recorded.
            PluginManager.Save();

            Assert.Equal(PluginManager.InstallPluginResult.Status.Installed, result.Result);
            Assert.True(File.Exists(Path.Combine(Program.FileSystem.PluginModuleFolderPath, name + ".dll")));
            var editor = result.Plugin.EditorPlugins.Single();
            Assert.Equal(name + " editor", editor.Name);
            Assert.Equal(name + "Editor", PluginManager.GetEditorType(editor).Name);
            // A built-in editor, registered without an assembly, gives its type too.
            Assert.Equal(typeof(PaletteEditor), PluginManager.GetEditorType(new EditorPluginInfo(null, typeof(PaletteEditor))));

            using (var form = new PluginForm())
            {
                // Shown so the list is filled and can be drawn.
                form.Show();
                var list = Find<PluginListBox>(form, "PluginList");
                var titles = list.Items.Cast<PluginListboxItem>().Select(i => i.Assembly.Name).ToList();
                Assert.Equal("SuiteNES", titles[0]);
                Assert.Contains(name, titles);

                // In a list that scrolls, the version is drawn at the right inside its item's 3-pixel frame.
                form.Height = 120;
                var item = list.GetItemRectangle(0);
                using (var image = new System.Drawing.Bitmap(list.Width, list.Height))
                {
                    list.DrawToBitmap(image, new System.Drawing.Rectangle(System.Drawing.Point.Empty, image.Size));
                    // Scans rows 2 to 19 for dark pixels (brightness below 0.3) and takes the
                    // rightmost column that has one. The version text must end between 10 and 4
                    // pixels inside the item's right edge.
                    Assert.InRange(Enumerable.Range(0, image.Width).Last(x => Enumerable.Range(2, 18).Any(y => image.GetPixel(x, y).GetBrightness() < 0.3)), item.Right - 10, item.Right - 4);
                }

                list.SelectedIndex = titles.IndexOf(name);
                string info = Find<RichTextBox>(form, "PluginInfoBox").Text;
                // The "(c)" in the attribute is shown as "©".
                Assert.Contains("© 2024 Tester", info);
                Assert.Contains("•\t" + name + " editor", info);
            }

            // Loading the plug-in again finds its assembly already loaded, also once its file is gone;
            // a plug-in neither loaded nor on disk fails.
            File.Delete(result.Plugin.AssemblyPath);
            // The file is gone, but the assembly is already loaded, so this call must not throw.
            result.Plugin.LoadAssembly();
            Assert.Throws<PluginAssembly.PluginLoadException>(() => new PluginAssembly { AssemblyPath = Path.Combine(buildDir, "Gone.dll") }.LoadAssembly());
        }

        [Fact]
        public void QueuedPluginIsUninstalledAtNextLoad()
        {
            var plugin = PluginManager.InstallPlugin(BuildPlugin(UniqueName())).Plugin;
            PluginManager.QueuePluginForRemoval(plugin);
            PluginManager.Save();
            // Queuing and saving leave the file in place until the next load.
            Assert.True(File.Exists(plugin.AssemblyPath));

            PluginManager.Load();

            Assert.False(File.Exists(plugin.AssemblyPath));
            Assert.DoesNotContain(PluginManager.PluginAssemblies, p => p.AssemblyPath == plugin.AssemblyPath);
        }

        /// <summary>Serves files from a listener on this machine and runs the web installer on the package.</summary>
        PluginWebInstaller WebInstall(string name, Func<byte[], byte[]> packageHash, string manifest = "", string folder = "")
        {
            byte[] dll = File.ReadAllBytes(BuildPlugin(name));
            // Tests pass the true MD5 through or corrupt it before it goes into the manifest.
            byte[] hash = packageHash(MD5.Create().ComputeHash(dll));
            // The default manifest lists one plug-in file at folder + name.dll, with its MD5 as
            // uppercase hex digits without dashes.
            manifest = manifest != "" ? manifest : "<PluginPackage><Files><PluginFile><RelativePath>" + folder + name + ".dll</RelativePath><MD5_Hash>"
                + BitConverter.ToString(hash).Replace("-", "") + "</MD5_Hash><IsPluginAssembly>true</IsPluginAssembly></PluginFile></Files></PluginPackage>";
            var files = new Dictionary<string, byte[]> { { name + ".pkg", System.Text.Encoding.UTF8.GetBytes(manifest) }, { name + ".dll", dll } };

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var context = listener.GetContext();
                            byte[] body;
                            // Files are looked up by the last path segment only, so "pkg/NAME.pkg"
                            // and a "sub/" or "../" prefix all reach the same entries. Unknown
                            // names get 404 with no body.
                            context.Response.StatusCode = files.TryGetValue(Path.GetFileName(context.Request.Url.AbsolutePath), out body) ? 200 : 404;
                            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();

                var installer = new PluginWebInstaller(new Uri(root + "pkg/" + name + ".pkg"));
                bool done = false;
                // Success and failure both end the wait below.
                installer.InstallComplete += (s, e) => done = true;
                installer.InstallFailed += (s, e) => done = true;
                installer.BeginInstall();
                var clock = Stopwatch.StartNew();
                // Pumps messages for up to 20 seconds, since the installer's events arrive through
                // the message loop.
                while (!done && clock.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.True(done);
                return installer;
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("sub/")]
        public void WebInstallerDownloadsCheckedPackageAndInstallsIt(string folder)
        {
            string name = UniqueName();
            var installer = WebInstall(name, hash => hash, "", folder);

            Assert.Equal(PluginWebInstaller.Errors.None, installer.ErrorStatus);
            var plugin = installer.InstalledPlugins.Single();
            // The package gets its own folder, named after it, and the file keeps its relative
            // path inside that folder.
            Assert.Equal(Path.Combine(Program.FileSystem.PluginModuleFolderPath, name, folder + name + ".dll"), plugin.AssemblyPath);
            // A fresh load must find the installed plug-in from the saved config.
            PluginManager.Load();
            Assert.Contains(PluginManager.PluginAssemblies, p => p.AssemblyPath == plugin.AssemblyPath);
        }

        /// <summary>
        /// The three cases, in order: the hash is corrupted; the manifest is truncated; the file's
        /// path climbs out of the package folder.
        /// </summary>
        [Theory]
        [InlineData("", "", "File_MD5_does_not_match")]
        [InlineData("<PluginPackage><Files>", "", "Could_not_parse_package_file")]
        [InlineData("", "../", "File_download_failed")]
        public void WebInstallerRefusesBadHashOrManifest(string manifest, string folder, string error)
        {
            string name = UniqueName();
            // Flipping the lowest bit of the first hash byte makes the MD5 check fail whenever the
            // manifest is the default one.
            var installer = WebInstall(name, hash => { hash[0] ^= 1; return hash; }, manifest, folder);

            Assert.Equal(error, installer.ErrorStatus.ToString());
            Assert.Empty(installer.InstalledPlugins);
            // A failed install leaves no package folder behind.
            Assert.False(Directory.Exists(Path.Combine(Program.FileSystem.PluginModuleFolderPath, name)));
            // A file that the package puts outside its folder is not written.
            Assert.False(File.Exists(Path.Combine(Program.FileSystem.TemporaryFilePath, name + ".dll")));
        }
    }
}
