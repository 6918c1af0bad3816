/*
 * Manages plugins through three panels stacked on one form: a list of installed plugin assemblies
 * with an RTF description, an embedded browser showing a plugin gallery, and a web-install
 * progress panel. A file chosen from disk is passed to PluginManager, and the resulting plugin is
 * added to the list. Removal queues the assembly and drops it from the list, and both paths then
 * save the manager. A gallery link ending in ".pkg" cancels the navigation and starts a
 * PluginWebInstaller, whose events drive the progress panel. Its complete or failed handler
 * unwires and disposes it, and OK returns to the browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using Romulus;
using System.Drawing.Imaging;
using SolteLio.Properties;

namespace SolteLio.PluginDialog
{
    public partial class PluginForm : Form
    {
        /// <summary>
        /// Start page loaded into the browser panel, and also the reference whose scheme and server
        /// IsGalleryUri compares package links against.
        /// </summary>
        const string PluginUrl = "http://plugin-gallery.example/suitenes/shopping/";

        /// <summary>
        /// Install in progress; it is set by InstallPluginFromWeb and nulled by
        /// DestroyWebInstaller, which is why the Cancel handler checks it for null before aborting.
        /// </summary>
        PluginWebInstaller webInstaller;
        bool browserLoaded;
        /// <summary>
        /// Source address read by DownloadPluginWorkker_DoWork.
        /// </summary>
        Uri DownloadUri;
        /// <summary>
        /// Temporary path the worker downloaded into; passed to PluginManager.InstallPlugin when
        /// the worker completes.
        /// </summary>
        string DownloadedFilename;
        /// <summary>
        /// Name passed along with the downloaded file: the last URI segment when there is one,
        /// otherwise the temporary path itself.
        /// </summary>
        string PreferredPluginFilename;

        public PluginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Skips assemblies already queued for removal, since removal only completes later and they
        /// would otherwise reappear when the dialog is reopened.
        /// </summary>
        private void PluginForm_Load(object sender, EventArgs e)
        {
            foreach (PluginAssembly assemb in PluginManager.PluginAssemblies)
            {
                if (!assemb.IsQueuedForRemoval) PluginList.AddPlugin(assemb);
            }
        }

        private void PluginList_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSelectedPluginInfo();
        }
        /// <summary>
        /// Clears the info box when SelectedIndex is -1, which is the state the remove handler sets
        /// before deleting an item.
        /// </summary>
        private void RefreshSelectedPluginInfo()
        {
            if (PluginList.SelectedIndex >= 0)
            {
                var generator = new PluginRtfGenerator(((PluginListboxItem)PluginList.SelectedItem).Assembly);
                PluginInfoBox.Rtf = generator.GenerateRtf();
            }
            else PluginInfoBox.Clear();

        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Installed and MissingPluginMetadata both add a non-null plugin and select the last item,
        /// which raises SelectedIndexChanged and fills the info box; every other status only shows
        /// a message. Save runs after every outcome once the dialog returns OK.
        /// </summary>
        private void btnInstallPlugin_Click(object sender, EventArgs e)
        {
            if (PluginOpener.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var installResult = PluginManager.InstallPlugin(PluginOpener.FileName);
                if (installResult.Result == PluginManager.InstallPluginResult.Status.Installed)
                {
                    if (installResult.Plugin != null)
                    {
                        PluginList.AddPlugin(installResult.Plugin);
                        PluginList.SelectedIndex = PluginList.Items.Count - 1;
                    }
                }
                else if (installResult.Result == PluginManager.InstallPluginResult.Status.MissingPluginMetadata)
                {
                    if (installResult.Plugin != null)
                    {
                        PluginList.AddPlugin(installResult.Plugin);
                        PluginList.SelectedIndex = PluginList.Items.Count - 1;
                    }
                    MessageBox.Show("Plug-ins were installed, but the file was missing some plug-in information.");
                }
                else
                {
                    switch (installResult.Result)
                    {
                        case PluginManager.InstallPluginResult.Status.ExecutableDoesNotContainPlugins:
                            MessageBox.Show("The specified file did not contain any plug-ins.");
                            break;
                        // FileNotFound and FileLoadError share one message, with the exception
                        // text appended only when Error is set.
                        case PluginManager.InstallPluginResult.Status.FileNotFound:
                        case PluginManager.InstallPluginResult.Status.FileLoadError:
                            if (installResult.Error != null) MessageBox.Show("The specified file could not be loaded: " + installResult.Error.Message, "Plugin Error");
                            else MessageBox.Show("The specified file could not be loaded.", "Plugin Error");
                            break;
                        case PluginManager.InstallPluginResult.Status.BadImageFormat:
                            MessageBox.Show("The specified file was not a valid executable file.", "Plugin Error");
                            break;
                        // UnspecifiedError and any status not listed above land here, and the
                        // message then includes the exception's type name.
                        case PluginManager.InstallPluginResult.Status.UnspecifiedError:
                        default:
                            if (installResult.Error != null) MessageBox.Show("An error occurred. The plug-in may not have installed properly." + Environment.NewLine + Environment.NewLine + "(" + installResult.Error.GetType().ToString() + ") " + installResult.Error.Message, "Plugin Error");
                            else MessageBox.Show("An unspecified error occurred. The plug-in may not have installed properly.", "Plugin Error");
                            break;
                    }
                }
                PluginManager.Save();
            }
        }
        /// <summary>
        /// Relies on a selected item existing when the list raises this event.
        /// </summary>
        private void PluginList_RemoveButtonClicked(object sender, EventArgs e)
        {
            var result = MessageBox.Show("Click OK to uninstall the plug-in. The uninstallation will be completed next time SuiteNES is started.", "Remove Plugin?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            if (result == DialogResult.OK)
            {
                PluginManager.QueuePluginForRemoval(((PluginListboxItem)PluginList.SelectedItem).Assembly);
                // The index is captured before the selection is cleared; clearing it first raises
                // SelectedIndexChanged and empties the info box before the item is removed.
                var selIndex = PluginList.SelectedIndex;
                PluginList.SelectedIndex = -1;
                PluginList.Items.RemoveAt(selIndex);
                PluginManager.Save();
            }
        }

        private void btnGetPlugin_Click(object sender, EventArgs e)
        {
            Program.ShowIncompleteFeatureWarning("gallery plugins buggy", "The plugin gallery and the hosted plugins are still under development and may be buggy.");
            
            // The two toolbar buttons act as tabs, so their Checked states are always set as a
            // pair.
            PluginBrowserPanel.BringToFront();
            PluginBrowserPanel.Show();
            PluginListPanel.Hide();
            btnPluginList.Checked = false;
            btnGetPlugin.Checked = true;
            // The gallery page is only requested while browserLoaded is false.
            if (!browserLoaded) 
                Browser.Navigate(PluginUrl);
        }

        private void btnPluginList_Click(object sender, EventArgs e)
        {
            PluginListPanel.SendToBack();
            PluginListPanel.Show();
            PluginBrowserPanel.Hide();
            btnPluginList.Checked = true;
            btnGetPlugin.Checked = false;
        }

        /// <summary>
        /// The test uses the original string and ignores case, so "Foo.PKG" matches too. Navigation
        /// is cancelled for every package link, and only links that pass IsGalleryUri go on to be
        /// installed.
        /// </summary>
        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            var url = e.Url.OriginalString;
            if (url.EndsWith(".pkg", StringComparison.InvariantCultureIgnoreCase))
            {
                e.Cancel = true;
                if (IsGalleryUri(e.Url))
                    InstallPluginFromWeb(e.Url);
            }
        }

        /// <summary>
        /// Only the scheme and server, meaning host and port, are compared, and the path is
        /// ignored, so any package on the gallery host qualifies. A null or relative URI returns
        /// false, and a scheme differing from the one in PluginUrl also fails.
        /// </summary>
        private static bool IsGalleryUri(Uri uri)
        {
            var galleryUri = new Uri(PluginUrl);
            return uri != null && uri.IsAbsoluteUri &&
                Uri.Compare(uri, galleryUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// The toolbar is disabled so the user cannot switch panels while an install runs.
        /// </summary>
        private void InstallPluginFromWeb(Uri uri)
        {
            toolStrip1.Enabled = false;
            PluginListPanel.Visible = false;
            PluginBrowserPanel.Visible = false;
            WebInstallPanel.Visible = true;
            
            var uriSegments = uri.Segments;
            // For a link ending in "/x/ReMaster.pkg", the last segment "ReMaster.pkg" produces the
            // label "Installing ReMaster".
            lblWebPluginName.Text = "Installing " + System.IO.Path.GetFileNameWithoutExtension(uriSegments[uriSegments.Length - 1]);
            picWorking.Image = Resources.ajax_loader;
            lstWebPluginStatus.Items.Clear();
            // Resets the bar to a 0 to 100 block style, replacing the marquee preview set in the
            // designer.
            WebInstallProgressBar.Value = 0;
            WebInstallProgressBar.Maximum = 100;
            WebInstallProgressBar.Style = ProgressBarStyle.Blocks;
            
            webInstaller = new PluginWebInstaller(uri);
            // Handlers are wired before BeginInstall so that no early event is missed.
            WireWebInstaller(webInstaller);
            webInstaller.BeginInstall();
        }

        private void WireWebInstaller(PluginWebInstaller installer)
        {
            installer.ProgressChanged += webInstaller_ProgressChanged;
            installer.InstallComplete += webInstaller_InstallComplete;
            installer.StatusTextChanged += webInstaller_StatusTextChanged;
            installer.InstallFailed += webInstaller_InstallFailed;
        }
        /// <summary>
        /// Must remove exactly the four handlers that WireWebInstaller adds.
        /// </summary>
        private void UnwireWebInstaller(PluginWebInstaller installer)
        {
            installer.ProgressChanged -= webInstaller_ProgressChanged;
            installer.InstallComplete -= webInstaller_InstallComplete;
            installer.StatusTextChanged -= webInstaller_StatusTextChanged;
            installer.InstallFailed -= webInstaller_InstallFailed;
        }

        /// <summary>
        /// The handlers read state from the webInstaller field rather than from sender.
        /// Install_aborted is reported as a cancellation and any other error as a failure.
        /// </summary>
        void webInstaller_InstallFailed(object sender, EventArgs e)
        {
            btnWebInstallOK.Enabled = true;
            btnWebInstallCancel.Enabled = false;
            if (webInstaller.ErrorStatus == PluginWebInstaller.Errors.Install_aborted)
                lblWebPluginName.Text = "Installation cancelled";
            else
                lblWebPluginName.Text = "Installation failed";
            picWorking.Image = Resources.errorIcon_lite;
            UnwireWebInstaller(webInstaller);
            DestroyWebInstaller();
        }
        void webInstaller_StatusTextChanged(object sender, EventArgs e)
        {
            lstWebPluginStatus.Items.Add(webInstaller.StatusText);
            // Selecting the newest entry keeps it scrolled into view.
            lstWebPluginStatus.SelectedIndex = lstWebPluginStatus.Items.Count - 1;
        }
        void webInstaller_InstallComplete(object sender, EventArgs e)
        {
            btnWebInstallOK.Enabled = true;
            btnWebInstallCancel.Enabled = false;
            lblWebPluginName.Text = "Installation complete";
            picWorking.Image = Resources.Check_Lite;

            // Every plugin the installer reports is added to the list; the manager is not saved
            // here.
            foreach (PluginAssembly plugin in webInstaller.InstalledPlugins)
            {
                PluginList.AddPlugin(plugin);
            }

            UnwireWebInstaller(webInstaller);
            DestroyWebInstaller();
        }
        /// <summary>
        /// Called only after unwiring. Once the field is null, the Cancel handler does nothing.
        /// </summary>
        private void DestroyWebInstaller()
        {
            webInstaller.Dispose();
            webInstaller = null;
        }


        void webInstaller_ProgressChanged(object sender, EventArgs e)
        {
            // ProgressPercent must stay within 0 to 100, the range set in InstallPluginFromWeb, or
            // the ProgressBar throws ArgumentOutOfRangeException.
            WebInstallProgressBar.Style = webInstaller.ProgressMarquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
            WebInstallProgressBar.Value = webInstaller.ProgressPercent;
        }

        /// <summary>
        /// Runs after DoWork and hands over the temporary file with its preferred name.
        /// </summary>
        private void DownloadPluginWorkker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PluginManager.InstallPlugin(DownloadedFilename, PreferredPluginFilename);
        }

        /// <summary>
        /// Runs on a worker thread and blocks until DownloadUri has been fully written to a new
        /// temporary file.
        /// </summary>
        private void DownloadPluginWorkker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Create a filename for the downloaded file
            FilePath tempFileName = Program.FileSystem.GetTempFileName();

            // Download the file
            using (var webClient = new WebClient())
            {
                webClient.DownloadFile(this.DownloadUri, tempFileName);
            }

            this.DownloadedFilename = tempFileName;
            this.PreferredPluginFilename = this.DownloadedFilename;
            var segments = this.DownloadUri.Segments;
            // For ".../plugins/Foo.pkg" the segments are "/", "plugins/", "Foo.pkg", which gives
            // "Foo.pkg"; for a root URI the result would be "/".
            if (segments != null && segments.Length > 0)
                this.PreferredPluginFilename = segments[segments.Length - 1];
        }

        /// <summary>
        /// Restores the toolbar and browser, re-enables Cancel for the next install, and disables
        /// OK until another install ends.
        /// </summary>
        private void btnWebInstallOK_Click(object sender, EventArgs e)
        {
            toolStrip1.Enabled = true;
            btnWebInstallOK.Enabled = false;
            btnWebInstallCancel.Enabled = true;
            WebInstallPanel.Visible = false;
            PluginBrowserPanel.Visible = true;
        }
        private void btnWebInstallCancel_Click(object sender, EventArgs e)
        {
            // Cancel is disabled at once so it cannot be pressed twice; when the abort yields
            // Install_aborted, the failed handler shows "Installation cancelled".
            btnWebInstallCancel.Enabled = false;
            if (webInstaller != null)
                webInstaller.AbortOperation();
        }
    }
}
