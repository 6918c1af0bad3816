using System;

namespace SolteLio
{
    /// <summary>
    /// The result of the online update check, which the constructor performs.
    /// </summary>
    class VersionUpdateResult
    {
        public enum ResultStatus
        {
            Ok,
            ProgramError,
            ConnectionError,
        }

        public VersionUpdateResult()
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public ResultStatus Status { get; private set; }
        public Version NewestVersion { get; private set; }
        public Version NewestMinorUpdate { get; private set; }
        public Version MinimumVersion { get; private set; }
    }
}
