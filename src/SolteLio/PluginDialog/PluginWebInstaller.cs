using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Romulus.Plugin;
using Romulus;
using System.Net;
using System.Security.Cryptography;

namespace SolteLio.PluginDialog
{
	/// <summary>
	/// Downloads plug-ins from the web, installs them locally, and provides progress and status information along the way.
	/// </summary>
	internal class PluginWebInstaller : IDisposable
	{
		public enum Errors
		{
			None,
			Package_file_too_large,
			Failed_to_download_package_file,
			Could_not_parse_package_file,
			File_download_failed,
			File_MD5_does_not_match,
			Install_aborted
		}

		#region Package download
		private const long MaxPackageFileSize = 1024 * 1024; //Maximum acceptable size for a plug-in package file - currently 1 megabyte.

		Uri _packageFileUrl; //Location of the package file
		WebClient _packageFileDownloader; //WebClient object that handles the download of the package file
		PluginPackage _packageFileData; //Runtime representation of the package file
		Uri _packageDirectory; //The online directory in which the package file resides (everything else should be contained within it)

		FilePath _localTempDir; //Where the package will be downloaded to before the assembly is loaded

		List<PluginFile> _remainingDownloads; //Files within the package that haven't yet been downloaded
		#endregion

		#region Package file download
		private WebClient _pluginFileDownloader; //WebClient object that handles the download of the package's contents
		FilePath _currentPluginFile_localPath; //Local path of the most recently downloaded plugin file
		PluginFile _currentPluginFile; //Most recently downloaded plug-in file
		#endregion

		List<PluginAssembly> _installedAssemblies; //Holds plug-ins that have been installed
		IList<PluginAssembly> _installedAssemblies_ReadOnly;

		int _ProgressPercent;
		bool _ProgressMarquee;
		public event EventHandler ProgressChanged;
		string _StatusText = String.Empty;
		public event EventHandler StatusTextChanged;

		bool _OperationAborted;
		public event EventHandler InstallFailed;
		public event EventHandler InstallComplete;

		/// <summary>
		/// Starts an installation process for a plugin from the web. When created, this object is ready to download the file specified in packageUrl and then install its associated plugin. If all operations complete succesfully, the InstallComplete event will fire, otherwise the InstallFailed event will fire.
		/// </summary>
		/// <param name="packageUrl"></param>
		public PluginWebInstaller(Uri packageUrl) 
		{
			this.ProgressPercent = 0;
			this.StatusText = "Thinking...";
			_installedAssemblies = new List<PluginAssembly>();
			// The read-only view wraps the live list, so it reflects plug-ins added later.
			_installedAssemblies_ReadOnly = _installedAssemblies.AsReadOnly();

			//Find a directory for local temporary files
			do { _localTempDir = Path.Combine(Program.FileSystem.TemporaryFilePath, Path.GetRandomFileName()); }
			while (Directory.Exists(_localTempDir));
			// A random name is retried until it does not collide with an existing directory.
			Directory.CreateDirectory(_localTempDir);

			_packageFileUrl = packageUrl;

			string packageUrlString = packageUrl.AbsoluteUri;
			if (packageUrlString[packageUrlString.Length - 1] != '/')
				packageUrlString += '/';
			packageUrlString += "../";

			//Package directory is the URI containing the package file's directory
			_packageDirectory = new Uri(packageUrlString);

			//Set up event handling for the package file downloader...
			_packageFileDownloader = new WebClient();
			_packageFileDownloader.DownloadProgressChanged += OnPackageFileProgressChanged;
			_packageFileDownloader.DownloadDataCompleted += OnPackageFileDownloadComplete;


			_pluginFileDownloader = new WebClient();
			_pluginFileDownloader.DownloadProgressChanged += OnPluginFileProgressChanged;
			_pluginFileDownloader.DownloadFileCompleted += OnPluginFileDownloadComplete;
		}

		/// <summary>
		/// Begins the plugin-downloading process asynchronously.
		/// </summary>
		public void BeginInstall()
		{
			StatusText = "Getting plug-in info";
			
			_packageFileDownloader.DownloadDataAsync(_packageFileUrl);
		}

		public int ProgressPercent
		{
			get { return _ProgressPercent; }
			set
			{
				if (value != _ProgressPercent)
				{
					_ProgressPercent = value;
					Extension_EventHandler.Raise(ProgressChanged, this);
				}
			}
		}

		public bool ProgressMarquee
		{
			get { return _ProgressMarquee; }
			set
			{
				if (value != _ProgressMarquee)
				{
					_ProgressMarquee = value;
					Extension_EventHandler.Raise(ProgressChanged, this);
				}
			}
		}

		public string StatusText
		{
			get { return _StatusText; }
			set
			{
				if (_StatusText != value)
				{
					_StatusText = value;
					Extension_EventHandler.Raise(StatusTextChanged, this);
				}
			}
		}

		/// <summary>
		/// The marquee field is set without raising an event, so only a change in percent notifies
		/// listeners; setProgress(true, 0) while already at 0 raises nothing.
		/// </summary>
		private void setProgress(bool marquee, int percent)
		{
			_ProgressMarquee = marquee;
			ProgressPercent = percent;
		}

		public Errors ErrorStatus
		{
			get;
			private set;
		}

		/// <summary>
		/// No download is cancelled here; the progress handlers request cancellation on their next
		/// report, and the completion handlers then return early.
		/// </summary>
		private void AbortInstall(Errors error)
		{
			ErrorStatus = error;
			_OperationAborted = true;
			Extension_EventHandler.Raise(InstallFailed, this);
		}
		#region Plugin download
		public IList<PluginAssembly> InstalledPlugins
		{
			get { return _installedAssemblies_ReadOnly; }
		}

		//Download package
		private void OnPackageFileProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			if (this._OperationAborted)
			{
				_packageFileDownloader.CancelAsync();
				return;
			}

			// TotalBytesToReceive is -1 when the server sends no length, so BytesReceived is also
			// checked to stop an unsized download once it passes 1,048,576 bytes.
			if (e.BytesReceived > MaxPackageFileSize || e.TotalBytesToReceive > MaxPackageFileSize)
			{
				_packageFileDownloader.CancelAsync();
				AbortInstall(Errors.Package_file_too_large);
				return;
			}

			setProgress(false, e.ProgressPercentage);
		}

		private void OnPackageFileDownloadComplete(object sender, DownloadDataCompletedEventArgs e)
		{
			// After an abort, InstallFailed has already been raised, so the completion is ignored
			// to avoid raising it again.
			if (this._OperationAborted)
				return;

			if (e.Cancelled || e.Error != null || e.Result == null)
			{
				AbortInstall(Errors.Failed_to_download_package_file);
				return;
			}
			
			try { _packageFileData = PluginPackage.DeserializePackageInfo(e.Result); }
			catch (InvalidOperationException) { AbortInstall(Errors.Could_not_parse_package_file); }

			// The catch above does not return; this flag check is what keeps a failed parse from
			// reaching the null package data. A package listing no files counts as unparseable.
			if (!_OperationAborted)
			{
				_remainingDownloads = new List<PluginFile>(_packageFileData.Files);
				if (_remainingDownloads.Count == 0)
					AbortInstall(Errors.Could_not_parse_package_file);
				else
					DownloadNextPluginFile();
			}
		}

		private void DownloadNextPluginFile()
		{
			if (_remainingDownloads == null || _remainingDownloads.Count < 1)
				throw new InvalidOperationException("No plugin files remaining to download.");

			if (_pluginFileDownloader.IsBusy)
				throw new InvalidOperationException("Attempted to download plugin file while download was already in progress.");

			// Files are fetched one at a time in package order; each completion starts the next,
			// which keeps the downloader from being busy when called.
			_currentPluginFile = _remainingDownloads[0];
			_remainingDownloads.RemoveAt(0);

			// Backslashes in the package's relative paths become URL separators, resolved against
			// the package directory.
			Uri fileDownloadUrl = new Uri(_packageDirectory,
				_currentPluginFile.RelativePath.Replace('\\', '/'));

			_currentPluginFile_localPath = _localTempDir.Combine(_currentPluginFile.RelativePath);
			// A file whose path leads out of the temporary directory is refused.
			if (!Path.GetFullPath(_currentPluginFile_localPath).StartsWith(Path.GetFullPath(_localTempDir) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
			{
				AbortInstall(Errors.File_download_failed);
				return;
			}
			// Creates any subdirectories a nested relative path needs.
			Directory.CreateDirectory(Path.GetDirectoryName(_currentPluginFile_localPath));

			StatusText = "Downloading " + _currentPluginFile.RelativePath;
			this.ProgressPercent = 0;
			_pluginFileDownloader.DownloadFileAsync(fileDownloadUrl, _currentPluginFile_localPath);
		}
		#endregion
		#region Plugin file download
		private void OnPluginFileDownloadComplete(object sender, AsyncCompletedEventArgs e)
		{
			if (this._OperationAborted)
				return;

			if (e.Cancelled || e.Error != null || ! File.Exists(_currentPluginFile_localPath))
			{
				AbortInstall(Errors.File_download_failed);
				return;
			}

			FileInfo fileInfo = new FileInfo(_currentPluginFile_localPath);
			// An empty file counts as a failed download.
			if (fileInfo.Length == 0)
			{
				AbortInstall(Errors.File_download_failed);
				return;
			}

			//Compare MD5 data to official MD5 data
			if (_currentPluginFile.MD5_Hash != null && _currentPluginFile.MD5_Hash.Length == 16)
			{
				byte[] md5 = null;
				using (FileStream fileStream = fileInfo.OpenRead())
					using (MD5 md5Calculator = MD5.Create())
						md5 = md5Calculator.ComputeHash(fileStream);

				bool md5Match = true;
				// MD5 always yields 16 bytes, matching the length checked above.
				for (int i = 0; i < md5.Length; i++)
					if (md5[i] != _currentPluginFile.MD5_Hash[i])
						md5Match = false;

				if (!md5Match)
				{
					AbortInstall(Errors.File_MD5_does_not_match);
					return;
				}
			}

			// Installation starts only after the last file has downloaded and passed its checks.
			if (_remainingDownloads.Count == 0)
			{
				InstallPlugin();
			}
			else
				DownloadNextPluginFile();
		}
		#endregion
		#region Install plugin
		private void InstallPlugin()
		{
			StatusText = "Installing plugin...";
			setProgress(true, 0);

			List<string> assemblies = new List<string>();
			// Taken from the full file list, since _remainingDownloads is empty by now.
			foreach (PluginFile file in _packageFileData.Files)
				if (file.IsPluginAssembly)
					assemblies.Add(file.RelativePath);

			//Get plug-in name from package file name
			string pluginName = Path.GetFileNameWithoutExtension(_packageFileUrl.Segments[_packageFileUrl.Segments.Length - 1]);

			IList<PluginManager.InstallPluginResult> installResults = PluginManager.InstallPluginDirectory(_localTempDir, pluginName, assemblies);

			bool errorOccurred = false;
			bool successOccurred = false;

			foreach (PluginManager.InstallPluginResult result in installResults)
			{
				if (result.InstallFailed)
				{
					errorOccurred = true;
					if (result.Error == null)
						StatusText = result.Name + " failed to install!";
					else
						StatusText = result.Name + " failed to install (" + result.Error.GetType() +
							": " + result.Error.Message + ")!";

					Program.LogError("Web plugin installation failed.", result.Error);
				}
				else if (result.Result == PluginManager.InstallPluginResult.Status.MissingPluginMetadata)
				{
					StatusText = result.Name + " installed, but is missing data.";
					successOccurred = true;
					errorOccurred = true;
					_installedAssemblies.Add(result.Plugin);
				}
				else if (result.Result != PluginManager.InstallPluginResult.Status.Installed)
				{
					StatusText = result.Name + " failed to install (" + result.Result + ")";
					errorOccurred = true;
				}
				else
				{
					StatusText = result.Name + " installed!";
					successOccurred = true;
					_installedAssemblies.Add(result.Plugin);
				}
			}
			// Saved whatever the results, so partially installed plug-ins are kept.
			PluginManager.Save();

			this.setProgress(false, 100);

			// Any error outweighs any success; an empty result list reports that nothing happened.
			// ErrorStatus stays None on these paths.
			if (errorOccurred)
			{
				StatusText = "D'oh!";
				Extension_EventHandler.Raise(InstallFailed, this);
			}
			else if (successOccurred)
			{
				StatusText = "Tada!";
				Extension_EventHandler.Raise(InstallComplete, this);
			}
			else
			{
				StatusText = "Nothing happened!";
				Extension_EventHandler.Raise(InstallFailed, this);
			}

		}

		#endregion

		#region Plugin data download

		private void OnPluginFileProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			if (this._OperationAborted)
				_pluginFileDownloader.CancelAsync();
			setProgress(false, e.ProgressPercentage);
		}
		#endregion

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			// Only an explicit Dispose deletes the temporary directory; the finalizer path leaves
			// it in place.
			if (disposing)
			{
				_packageFileDownloader.Dispose();
				_pluginFileDownloader.Dispose();
				// Downloaded files go with the temporary directory, unless a download still writes there.
				if (!_pluginFileDownloader.IsBusy && Directory.Exists(_localTempDir))
					Directory.Delete(_localTempDir, true);
			}
		}
		~PluginWebInstaller()
		{
			this.Dispose(false);
		}

		internal void AbortOperation()
		{
			AbortInstall(Errors.Install_aborted);
		}
	}
}
