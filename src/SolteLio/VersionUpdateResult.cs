using System;
using System.IO;
using System.Net;

namespace SolteLio
{
    /// <summary>
    /// The result of the online update check, which the constructor performs.
    /// </summary>
    /// <remarks>
    /// The version file at Settings.VersionInfoURL is plain text, one "Name=Version" line per value,
    /// for example:
    /// <code>
    /// NewestVersion=1.2.0.0
    /// NewestMinorUpdate=1.0.3.0
    /// MinimumVersion=1.0.0.0
    /// </code>
    /// A value that is missing stays null; blank lines and unknown names are skipped. A line without "="
    /// or a version that does not parse makes the status ProgramError.
    /// </remarks>
    class VersionUpdateResult
    {
        const int TimeoutMilliseconds = 10000;

        public enum ResultStatus
        {
            Ok,
            ProgramError,
            ConnectionError,
        }

        public VersionUpdateResult()
        {
            string versionFile;
            try
            {
                var request = WebRequest.Create(Properties.Settings.Default.VersionInfoURL);
                request.Timeout = TimeoutMilliseconds;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    versionFile = reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                Status = ResultStatus.ConnectionError;
                return;
            }

            Status = ReadVersions(versionFile) ? ResultStatus.Ok : ResultStatus.ProgramError;
        }

        bool ReadVersions(string versionFile)
        {
            foreach (string line in versionFile.Split('\n'))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                string[] parts = line.Split(new[] { '=' }, 2);
                Version version;
                if (parts.Length != 2 || !Version.TryParse(parts[1].Trim(), out version))
                {
                    return false;
                }
                switch (parts[0].Trim())
                {
                    case "NewestVersion":
                        NewestVersion = version;
                        break;
                    case "NewestMinorUpdate":
                        NewestMinorUpdate = version;
                        break;
                    case "MinimumVersion":
                        MinimumVersion = version;
                        break;
                }
            }
            return true;
        }

        public ResultStatus Status { get; private set; }
        public Version NewestVersion { get; private set; }
        public Version NewestMinorUpdate { get; private set; }
        public Version MinimumVersion { get; private set; }
    }
}
