/*
 * Rebuilds the process PATH from the value captured at type initialization plus a list of extra
 * directories. SetPathIncludes always starts from that captured value rather than an earlier
 * result, and SetPATH stores the outcome in currentPATH and the process environment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace SolteLio
{
    class PATHManager
    {
        private const string PATH_name = "PATH";
        private static string initialPATH;
        private static string currentPATH;

        static PATHManager()
        {
            // A missing PATH becomes empty, so later appends start cleanly.
            initialPATH = Environment.GetEnvironmentVariable(PATH_name) ?? string.Empty;
        }

        public static void SetPathIncludes(IList<string> includes)
        {
            // A null or empty list restores the starting PATH.
            if (includes == null || includes.Count == 0)
            {
                SetPATH(initialPATH);
                return;
            }
            StringBuilder paths = new StringBuilder(initialPATH);
            for (int i = 0; i < includes.Count; i++)
            {
                string pathBuffer = includes[i]; //don't expand to preserve variables when reloading properties
                if (!String.IsNullOrEmpty(pathBuffer))
                {
                    // Whitespace-only entries are trimmed to empty in the caller's list and
                    // skipped.
                    if (pathBuffer.Trim().Length == 0)
                    {
                        includes[i] = pathBuffer.Trim();
                        continue;
                    }
                    // Only one trailing slash is removed, and the caller's list is updated too;
                    // "C:\tools\" becomes "C:\tools".
                    if (pathBuffer.EndsWith(@"\") || pathBuffer.EndsWith("/"))
                    {
                        includes[i] = pathBuffer = pathBuffer.Substring(0, pathBuffer.Length - 1);
                    }

                    // With an empty starting PATH, this avoids a leading separator.
                    if (paths.Length != 0)
                    {
                        paths.Append(System.IO.Path.PathSeparator);
                    }

                    paths.Append(includes[i]);
                }
            }//end for

            SetPATH(paths.ToString());
        }

        private static void SetPATH(string value)
        {
            currentPATH = value;
            // With no target given, this changes the current process environment only.
            Environment.SetEnvironmentVariable(PATH_name, value);
        }

    }//end class PATHManager
    
}
