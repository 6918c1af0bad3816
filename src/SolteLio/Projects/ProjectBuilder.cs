/*
 * Builds a ROM image for one project configuration. It starts from a fresh working copy of the
 * project's ROM, walks the project files in order, and patches each enabled file's bytes in at an
 * offset. The file's action picks the path: embed a file as raw bytes, run an external command and
 * patch in its output file, run an in-process builder that may return several patch segments, or
 * copy content to the bin folder. Per-file environment variables are set before each action and
 * reverted after it. Errors accumulate and are raised through ShowError; a build without real
 * errors writes its labels as .nl debug files and returns the ROM.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Romulus;
using Romulus.Plugin;

namespace SolteLio.Projects
{
	class ProjectBuilder : IBuildHost, IDisposable
	{
		/// <summary>
		/// Seconds to wait for an external command before the build dialog is shown.
		/// </summary>
		const int ExternalBuildTimeout_Seconds = 5;
		/// <summary>
		/// Size cap for patched files, 16 MiB.
		/// </summary>
		const int MaxPatchFileSize = (1024 * 1024 * 16);

		public ProjectBuilder(Project project)
		{
			this.Project = project;

			// Errors is a read-only view over _Errors, so clearing _Errors in PerformBuild also
			// empties what callers see.
			this.Errors = this._Errors.AsReadOnly();
			this.EnvironmentVariables = new EnvVarSessionManager();
			this.Labels = new AddressLabels();
		}

		/// <summary>
		/// Configuration must be set, here or through the property, before PerformBuild is called.
		/// </summary>
		public ProjectBuilder(Project project, string configuration) : this(project)
		{
			Configuration = configuration;
		}

		public event EventHandler<ErrorEventArgs> ShowError;
		public event EventHandler<OutputEventArgs> ShowOutput;

		List<BuildError> _Errors = new List<BuildError>();
		public IList<BuildError> Errors { get; private set; }

		/// <summary>
		/// Becomes true only through a non-warning error; warnings alone leave it false.
		/// </summary>
		public bool HasErrors { get; private set; }
		EnvVarSessionManager EnvironmentVariables { get; set; }
		public bool ShowBuildDialog { get; private set; }
		public string DebugOutputPath { get; set; }
		public string DebugOutputFilename { get; set; }



		/// <summary>
		/// Replaced at the start of each build, so a caller holding an earlier instance keeps
		/// seeing the old labels.
		/// </summary>
		public Romulus.Plugin.IAddressLabels Labels { get; private set; }

		public Project Project { get; private set; }

		public string Configuration { get; set; }
		public byte[] Rom { get; private set; }

		/// <summary>
		/// Builds the ROM, generating any errors.
		/// </summary>
		/// <returns>A byte array of the ROM on success, or null on failure.</returns>
		public byte[] PerformBuild()
		{
			if (Configuration == null)
				throw new InvalidOperationException("Configuration must be set before PerformBuild is called.");

			// Every build starts from a fresh working copy, errors and labels, so patches, errors
			// and labels from a previous build never carry over.
			this.Rom = this.Project.GetNewWorkingCopy().data;
			this.HasErrors = false;
			this._Errors.Clear();
			this.Labels = new AddressLabels();

			// Files are built in project order, so a later patch overwrites bytes that an earlier
			// one wrote at the same offsets. A failing file does not stop the files after it, so
			// every error of a build is reported together.
			for (int i = 0; i < this.Project.Files.Count; i++)
			{
				ProjectFile currentFile = this.Project.Files[i];
				BuildFile(currentFile);
			}

			// Debug files are written only for builds without errors.
			if (this.HasErrors)
				return null;

			BuildDebugData();

			return this.Rom;
		}

		/// <summary>
		/// Writes one .nl file for the RAM labels and one for each bank; BuildNlFile throws if Ram
		/// is not a BankLabels.
		/// </summary>
		void BuildDebugData()
		{
			BuildNlFile(this.Labels.Ram as BankLabels);
			IList<BankLabels> banks = ((BankLabelList)this.Labels.Banks).GetBanks();
			for (int i = 0; i < banks.Count; i++)
				BuildNlFile(banks[i]);
		}

		void BuildNlFile(BankLabels bankLabels)
		{
			if (bankLabels == null)
				throw new ArgumentNullException("bankLabels");

			var nlStringWriter = new StringWriter();
			var labels = bankLabels.GetLabels();

			foreach (var kvPair in labels)
			{
				BankLabels.addressData labelData = kvPair.Value;

				// Each line has the form $ADDR[/SIZE]#label#comment in hex. For example, address
				// 0x8000 with size 2, label Start and comment Reset gives $8000/2#Start#Reset. A
				// size of 0 or less omits the /SIZE part.
				string str_size = (labelData.size > 0 ? ("/" + labelData.size.ToString("X")) : string.Empty);
				string line = "$" + kvPair.Key.ToString("X4") + str_size + "#" + labelData.label + "#" + labelData.comment;
				nlStringWriter.WriteLine(line);
			}

			string newNLFile = nlStringWriter.ToString();

			// A table with no labels writes no file.
			if (!string.IsNullOrEmpty(newNLFile))
			{
				string filename = this.DebugOutputFilename;

				// A negative BankIndex marks the RAM table, which is named <name>.ram.nl. Banks
				// are named by their hex index, so bank 10 becomes <name>.A.nl.
				if (bankLabels.BankIndex < 0)
				{
					filename += ".ram.nl";
				} else
				{
					filename += "." + bankLabels.BankIndex.ToString("X") + ".nl";
				}

				string debugFilename = Path.Combine(this.DebugOutputPath, filename);
				// The file is written as ASCII, so characters outside that range in labels or
				// comments are replaced.
				File.WriteAllText(debugFilename, newNLFile, Encoding.ASCII);
			}
		}

		ExternalBuildDialog buildDialogForm;

		/// <summary>
		/// Stops the timer and hides the dialog if it exists and is not disposed; the form is kept
		/// so BuildDialog_Show can reuse it.
		/// </summary>
		void BuildDialog_Hide()
		{
			if (buildDialogForm != null && !buildDialogForm.IsDisposed)
			{
				buildDialogForm.StopTimer();
				buildDialogForm.Hide();
			}

		}

		/// <summary>
		/// ShowDialog blocks until the dialog closes, so the build waits here. secondsElapsed seeds
		/// the timer, for example 5 when the dialog opens after the timeout.
		/// </summary>
		void BuildDialog_Show(string filename, int secondsElapsed, Process buildProcess)
		{
			if (buildDialogForm == null || buildDialogForm.IsDisposed)
			{
				buildDialogForm = new ExternalBuildDialog();
			}

			buildDialogForm.Filename = filename;
			buildDialogForm.StartTimer(secondsElapsed);
			buildDialogForm.BuildProcess = buildProcess;

			buildDialogForm.ShowDialog();
		}

		bool BuildDialog_Visible
		{
			get { return buildDialogForm != null && !buildDialogForm.IsDisposed && buildDialogForm.Visible; }
		}

		private void BuildFile(ProjectFile file)
		{
			// Files not enabled for the current configuration are skipped before any environment
			// variable is set.
			if (!file.EnabledConfigurations.Contains(this.Configuration))
				return;

			string filePath = this.Project.GetCompletePath(file.RelativePath);
			// The leading dot is stripped, so FileExt for a.asm is asm; a file without an
			// extension gives an empty string.
			string fileExtension = Path.GetExtension(filePath) ?? string.Empty;
			if (fileExtension.Length > 0) fileExtension = fileExtension.Substring(1);

			// These variables exist only while this file builds, so commands and builder arguments
			// can use %File%, %FileName%, %FileExt%, %FileDir% and %ProjectDir%. Revert afterwards
			// restores earlier values and removes the new ones.
			this.EnvironmentVariables.SetValue("File", filePath);
			this.EnvironmentVariables.SetValue("FileName", Path.GetFileNameWithoutExtension(filePath));
			this.EnvironmentVariables.SetValue("FileExt", fileExtension);
			this.EnvironmentVariables.SetValue("FileDir", Path.GetDirectoryName(filePath));
			this.EnvironmentVariables.SetValue("ProjectDir", this.Project.ProjectDirectory);

			// None does nothing. Any other unknown action becomes an error, and the variables are
			// still reverted afterwards.
			switch (file.Action)
			{
				case ProjectFileAction.Native_Build: NativeBuildFile(file); break;
				case ProjectFileAction.Embed: EmbedBuildFile(file); break;
				case ProjectFileAction.Command_Line: CommandBuildFile(file); break;
				case ProjectFileAction.Content: ContentBuildFile(file); break;
				case ProjectFileAction.None: break;
				default: AddError(BuildError.MakeFileError(file.RelativePath, "Invalid value specified for file's build action.")); break;
			}

			this.EnvironmentVariables.Revert();
		}

		void EmbedBuildFile(ProjectFile file)
		{
			string filePath = this.Project.GetCompletePath(file.RelativePath);

			if (!File.Exists(filePath))
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "The source file could not be found."));
				return;
			}

			// The whole file is copied into the ROM at PatchOffset, and PatchRom clips whatever
			// falls past the end of the ROM.
			int patchOffset = file.PatchOffset;

			long fileSize = new FileInfo(filePath).Length;
			if (fileSize > MaxPatchFileSize)
				AddError(BuildError.MakeFileError(file.RelativePath, "The source file is too large to process."));

			byte[] sourceBytes = File.ReadAllBytes(filePath);

			PatchRom(sourceBytes, 0, patchOffset, sourceBytes.Length);
		}

		void ContentBuildFile(ProjectFile file)
		{
			// The file is copied under its own name into the project's bin folder, which is
			// created if absent, replacing any earlier copy. The ROM is not changed.
			string sourcepath = this.Project.GetCompletePath(file);
			string binFolder = this.Project.GetFolderPath(Project.ProjectFolders.Bin, createIfNotPresent: true);
			string destpath = Path.Combine(binFolder, Path.GetFileName(sourcepath));

			if (File.Exists(sourcepath))
			{
				try
				{
					// Each copy failure is turned into a file error with its own message instead
					// of ending the build.
					File.Copy(sourcepath, destpath, true);
				} catch (UnauthorizedAccessException)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: Insufficient permissions, or target file already exists and is read-only."));
				}
				catch (PathTooLongException)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: Path is too long."));
				}
				catch (DirectoryNotFoundException)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: The source or destination directory was not found."));
				}
				catch (FileNotFoundException)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: Source file not found."));
				}
				catch (IOException)
				{
					// Reached for I/O failures not matched by the more specific catches above.
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: An I/O error has occurred."));
				}
				catch (NotSupportedException)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: The source or destination filename is in an invalid format."));
				}
			}
			else
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Copy failed: Source file not found."));
			}
		}

		void CommandBuildFile(ProjectFile file)
		{
			string command, args;
			// Command and arguments are split at the first space, and %VAR% references in each are
			// then expanded, including the per-file variables set by BuildFile.
			SplitCommand(file.Command, out command, out args);
			command = Environment.ExpandEnvironmentVariables(command);
			args = Environment.ExpandEnvironmentVariables(args);

			// The checks run in a fixed order: output name, command present, command valid,
			// executable exists. The first one that fails reports one error and skips the file.
			if (string.IsNullOrEmpty(file.BuildOutputFile))
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Command-line build output filename is not specified."));
				return;
			}

			var outputFilename = (FilePath)file.BuildOutputFile;
			if (outputFilename.FilePathHasInvalidChars)
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Command-line build output filename is not valid."));
				return;
			}

			if (string.IsNullOrEmpty(command))
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Command is not specified."));
				return;
			}

			var commandFilename = (FilePath)command;
			if (commandFilename.FilePathHasInvalidChars)
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Command is not valid."));
				return;
			}

			if (!File.Exists(command))
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Executable could not be found."));
				return;
			}

			// The output path is resolved against the project and then expanded, so it may use the
			// per-file variables.
			string outputFile = this.Project.GetCompletePath(file.BuildOutputFile);
			outputFile = Environment.ExpandEnvironmentVariables(outputFile);

			// Any output left from an earlier run is deleted first, so the existence check after
			// the run shows that this run produced the file.
			if (File.Exists(outputFile))
			{
				File.Delete(outputFile);
			}

			Process process;
			Task<string> output;
			try
			{
				// Standard output is redirected so it can be forwarded to ShowOutput once the
				// process ends. It is read while the process runs, so a tool that writes more than
				// the pipe holds does not block waiting for it.
				process = Process.Start(
					new ProcessStartInfo(
						command,
						args)
						{
							UseShellExecute = false,
							RedirectStandardOutput = true,
							StandardOutputEncoding = Encoding.UTF8,
							Arguments = args,
							FileName = command
						});
				// The read starts now, and its Result is taken only after the wait or the dialog.
				output = process.StandardOutput.ReadToEndAsync();

				// With ShowBuildDialog set, the dialog opens at once. Otherwise the process gets 5
				// * 1000 ms to finish, and only then does the dialog appear, with its timer
				// starting at 5.
				if (this.ShowBuildDialog)
				{
					BuildDialog_Show(file.RelativePath, 0, process);
				}
				else
				{
					// Give the process a chance to finish, like if it's a quick fixer tool
					bool isBuildFinished = process.WaitForExit(ProjectBuilder.ExternalBuildTimeout_Seconds * 1000);

					// It didn't finish in a timely manner? Show the build dialog so the user can abort it externally.
					if (!isBuildFinished)
					{
						BuildDialog_Show(file.RelativePath, ProjectBuilder.ExternalBuildTimeout_Seconds, process);
					}
				}

			}
			catch (Win32Exception e)
			{
				// A Win32Exception from starting the process becomes a file error and skips the
				// file.
				AddError(BuildError.MakeFileError(file.RelativePath, "The process to build the file failed (" + e.GetExceptionString() + ")"));
				return;
			}

			// The process is disposed when this block ends.
			using (process)
			if (process != null)
			{
				// The result waits until the process closes its output stream.
				this.AddOutput(output.Result);

				// A process that has not exited is reported as aborted, and a non-zero exit code
				// is also an error. Either case skips patching.
				if (!process.HasExited)
				{
					this.AddError(BuildError.MakeFileError(file.RelativePath, "The process for the file did not build in a timely manner and was aborted."));
					return;
				}
				else
				{
					if (process.ExitCode != 0)
					{
						this.AddError(BuildError.MakeFileError(file.RelativePath, "The process for the file returned an error code (" + process.ExitCode + "."));
						return;
					}
				}
			}

			// Patch the file into the project

			if (!File.Exists(outputFile))
			{
				// A zero exit code is not enough: the declared output file must exist, because its
				// bytes are what gets patched.
				this.AddError(BuildError.MakeFileError(file.RelativePath, "The build process for the file completed, but the output file, " + file.BuildOutputFile + ", could not be found."));
				return;
			}

			int patchOffset = file.PatchOffset;

			// As with embedding, the whole output file is patched at PatchOffset, clipped at the
			// end of the ROM.
			long fileSize = new FileInfo(outputFile).Length;
			if (fileSize > MaxPatchFileSize)
				this.AddError(BuildError.MakeFileError(file.RelativePath, "The output from the file is too large to process."));

			byte[] sourceBytes = File.ReadAllBytes(outputFile);

			PatchRom(sourceBytes, 0, patchOffset, sourceBytes.Length);
		}

		void NativeBuildFile(ProjectFile file)
		{
			// Any build dialog still open from an external build is hidden before an in-process
			// builder runs.
			BuildDialog_Hide();

			// Find the build order type by command or extension.
			BuilderInfo builderInfo;
			string args;
			// Each step below reports its own error and returns, so a failed lookup, creation or
			// open leaves the ROM untouched.
			if (!GetNativeBuilder(file, out builderInfo, out args))
				return;

			int defaultOffset;

			MemoryStream outputBytes;
			IList<PatchSegment> segments;
			IBuilder builder = CreateBuilderObject(file, builderInfo);
			if (builder == null)
				return;

			builder.Filename = file.RelativePath;
			// Builder arguments get the same %VAR% expansion as command-line builds.
			builder.Arguments = Environment.ExpandEnvironmentVariables(args);

			Stream inputFileStream = GetFileStream(file);
			if (inputFileStream == null)
				return;

			// The input stream is closed as soon as the builder finishes, before any patching.
			using (inputFileStream)
				outputBytes = RunBuilder(builder, file, args, inputFileStream, out defaultOffset, out segments);

			// A PatchOffset of 0 means none was set. The builder's default offset is then used;
			// when the builder gives none (-1), a warning is added and 0 stays. For example,
			// PatchOffset 0 with a default of 0x10 patches at 0x10, while PatchOffset 0x200
			// ignores the default.
			int offset = file.PatchOffset;
			if (offset == 0)
			{
				if (defaultOffset == -1)
				{
					BuildError noOffsetWarning = BuildError.MakeFileError(file.RelativePath, "No offset specified. Defaulting to zero.");
					noOffsetWarning.MakeWarning();
					AddError(noOffsetWarning);
				}
				else
				{
					offset = defaultOffset;
				}
			}

			// This check comes after the offset logic, so the missing-offset warning is added even
			// when the builder failed.
			if (outputBytes == null)
				return;

			// GetBuffer returns the stream's whole internal array, which can be longer than the
			// data. The single-range patch below passes outputBytes.Length so only the written
			// bytes are copied.
			byte[] destinationBuffer = outputBytes.GetBuffer();

			// A lone segment with a negative PatchOffset takes the file's resolved offset; several
			// segments keep their own offsets.
			if (segments != null && segments.Count == 1)
			{
				PatchSegment segment = segments[0];
				if (segment.PatchOffset < 0)
				{
					segments[0] = new PatchSegment(
						segments[0].Start,
						segments[0].Length,
						offset);
				}
			}

			// Without segments, the whole output is one patch at the resolved offset.
			if (segments == null || segments.Count == 0)
			{
				PatchRom(
					destinationBuffer,
					0,
					offset,
					(int)outputBytes.Length);
			}
			else
			{
				PatchRom(destinationBuffer, segments);
			}
		}

		/// <summary>
		/// Each segment copies Length bytes from Start in the builder output to its PatchOffset in
		/// the ROM, in list order.
		/// </summary>
		void PatchRom(byte[] bytes, IList<PatchSegment> segments)
		{
			for (int i = 0; i < segments.Count; i++)
			{
				PatchSegment segment = segments[i];
				PatchRom(
					bytes,
					segment.Start,
					segment.PatchOffset,
					segment.Length);
			}
		}

		/// <summary>
		/// Copies length bytes from buffer[source] to Rom[dest], first clipping the range to stay
		/// inside both arrays. For example, source 0, dest -3 and length 10 become source 3, dest 0
		/// and length 7. With a 16-byte ROM, dest 12 and length 7 lose the 3 bytes past the end,
		/// leaving 4.
		/// </summary>
		private void PatchRom(byte[] buffer, int source, int dest, int length)
		{
			if (source < 0)
			{
				length += source;
				dest -= source;
				source = 0;
			}

			if (dest < 0)
			{
				length += dest;
				source -= dest;
				dest = 0;
			}

			if (dest + length > Rom.Length)
			{
				int over = dest + length - Rom.Length;
				length -= over;
			}

			// If clipping leaves nothing, or the range still runs past the end of buffer, nothing
			// at all is copied.
			if (length > 0 && source + length <= buffer.Length)
			{
				Array.Copy(buffer, source, this.Rom, dest, length);
			}
		}

		MemoryStream RunBuilder(IBuilder builder, ProjectFile file, string builderArgs, Stream source, out int defaultOffset, out IList<PatchSegment> segments)
		{
			// defaultOffset starts at -1, meaning no default, and stays so if the builder throws
			// before setting it.
			defaultOffset = -1;
			MemoryStream outStream = new MemoryStream();
			segments = null;

			try
			{
				builder.PerformBuild(this, source, outStream, builderArgs, out defaultOffset);

				// Only builders implementing IMultiPatchBuilder supply segments; all others leave
				// segments null and are patched whole.
				if (builder is IMultiPatchBuilder)
				{
					segments = ((IMultiPatchBuilder)builder).GetPatchSegments();
				}
			} catch (Exception e)
			{
				// Any builder exception becomes a file error tagged with the exception type. The
				// null return then makes NativeBuildFile skip patching.
				AddError(BuildError.MakeFileError(file.RelativePath, e.GetType().ToString(), "Builder error: " + e.Message));
				return null;
			}

			return outStream;
		}

		IBuilder CreateBuilderObject(ProjectFile file, BuilderInfo builderInfo)
		{
			try
			{
				
				// The builder type is created through its parameterless constructor; a failure
				// becomes an error and a null result.
				return (IBuilder)Activator.CreateInstance(builderInfo.BuilderType.GetReferencedType());
			}

			catch (Exception e)
			{
				AddError(BuildError.MakeFileError(file.RelativePath, "Could not create builder object: " + e.Message));
				return null;
			}
		}

		Stream GetFileStream(ProjectFile file)
		{
			try
			{
				// The file is opened read-only; a failure becomes an error carrying the
				// exception's message, and null is returned.
				return new FileStream(this.Project.GetCompletePath(file), FileMode.Open, FileAccess.Read);
			}
			catch (Exception e)
			{
				AddError(Romulus.Plugin.BuildError.MakeFileError(file.RelativePath, e.Message));
				return null;
			}
		}

		bool GetNativeBuilder(ProjectFile file, out BuilderInfo builderInfo, out string builderArgs)
		{
			builderArgs = string.Empty;
			builderInfo = new BuilderInfo();

			// With an empty Command, the default builder for the file's extension is used.
			// Otherwise the first word of Command names the builder, matched case-insensitively
			// among the builders for that extension, and the rest becomes its arguments.
			if (string.IsNullOrEmpty(file.Command))
			{
				// No file builder specified?

				if (string.IsNullOrEmpty(file.Extension))
				{
					AddError(Romulus.Plugin.BuildError.MakeFileError(file.RelativePath, "Could not determine file type"));
					return false;
				}

				var defaultBuilder = FileTypeManager.GetDefaultBuilder(file.Extension);

				if (!defaultBuilder.HasValue)
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "No file builder found for this file."));
					return false;
				}

				builderInfo = defaultBuilder.Value;
			}
			else
			{
				// File builder specified by the command field
				string builderName;
				SplitCommand(file.Command, out builderName, out builderArgs);

				if (string.IsNullOrEmpty(builderName))
				{
					AddError(BuildError.MakeFileError(file.RelativePath, "No file builder specified."));
					return false;
				}

				// Try to find it
				IList<BuilderInfo> builders = FileTypeManager.GetFileBuilders(file.Extension);
				int currentBuilder;
				// When no name matches, the loop leaves the index equal to builders.Count, which
				// the check below reports.
				for (currentBuilder = 0; currentBuilder < builders.Count; currentBuilder++)
				{
					if (string.Equals(builders[currentBuilder].BuilderName, builderName, StringComparison.InvariantCultureIgnoreCase))
					{
						builderInfo = builders[currentBuilder];
						break;
					}
				}

				if (currentBuilder >= builders.Count)
				{
					// Couldn't load the file builder
					AddError(BuildError.MakeFileError(file.RelativePath, "The specified builder could not be found."));
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Splits a command line into the command (filename of executable) and arguments. Works by splitting on ' '.
		/// </summary>
		/// <param name="commandLine">The command line to split.</param>
		/// <param name="command">The result of the command before the first ' '.</param>
		/// <param name="args">The rest of the arguments after the first ' '. If no space is found, this will be an empty string.</param>
		void SplitCommand(string commandLine, out string command, out string args)
		{
			// For example, "asm6 -q  x.asm " gives command asm6 and args "-q  x.asm"; only the
			// outer spaces of args are trimmed. A null line gives two empty strings.
			if (commandLine == null)
			{
				command = args = string.Empty;
				return;
			}

			int firstSpaceIndex = commandLine.IndexOf(' ');
			if (firstSpaceIndex < 0)
			{
				command = commandLine;
				args = string.Empty;
				return;
			}

			command = commandLine.Substring(0, firstSpaceIndex);
			args = commandLine.Substring(firstSpaceIndex + 1).Trim();
		}

		/// <summary>
		/// Warnings are recorded and raised like errors but do not set HasErrors, so warnings alone
		/// never make PerformBuild return null.
		/// </summary>
		public void AddError(BuildError error)
		{
			if (!error.Warning)
				HasErrors = true;

			this._Errors.Add(error);

			Extension_EventHandler.Raise<ErrorEventArgs>(ShowError, this, new ErrorEventArgs(error));
		}

		private void AddOutput(string output)
		{
			Extension_EventHandler.Raise<OutputEventArgs>(ShowOutput, this, new OutputEventArgs(output));
		}

		public string FileDirectory
		{
			get
			{
				return this.Project.ProjectDirectory;
			}
		}

		/// <summary>
		/// Disposes the build dialog if one was created and drops the reference.
		/// </summary>
		public void Dispose()
		{
			if (buildDialogForm != null)
			{
				buildDialogForm.Dispose();
				buildDialogForm = null;
			}


		}
	}
}
