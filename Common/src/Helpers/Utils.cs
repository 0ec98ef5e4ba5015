using Common.Logging;
using System;
using System.Diagnostics;
using System.IO;

namespace Common.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// Version of the running product: the version of its own assemblies.
        /// </summary>
        public static string GetVersionString()
        {
            return typeof(Utils).Assembly.GetName().Version.ToString();
        }

        public static int GetVersionAsInt()
        {
            return GetVersionAsInt(GetVersionString());
        }

        /// <summary>
        /// Turns a dotted version into an int that orders as the versions do: each part after the first counts up to 99.
        /// </summary>
        /// <returns>0 where the version cannot be read</returns>
        public static int GetVersionAsInt(string version)
        {
            Version parsed;
            if (!Version.TryParse(version, out parsed))
            {
                Logger.Warn("Version cannot be read. Version: {0}", version);
                return 0;
            }

            return ((parsed.Major * 100 + parsed.Minor) * 100 + Math.Max(parsed.Build, 0)) * 100 + Math.Max(parsed.Revision, 0);
        }

        /// <summary>
        /// Runs a file.
        /// </summary>
        /// <param name="waitForExit">Waits for the process, so that the exit code comes back</param>
        /// <param name="readOutput">Reads the standard output of the process</param>
        /// <returns>Returns TRUE if the process was started</returns>
        public static bool RunProcess(string file, string args, out int exitCode, out string output, bool waitForExit, bool readOutput)
        {
            exitCode = -1;
            output = string.Empty;
            try
            {
                Logger.Debug("Running process... File: {0}, Args: {1}", file, args);

                var startInfo = new ProcessStartInfo(file, args)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = readOutput
                };

                using (var process = Process.Start(startInfo))
                {
                    if (readOutput)
                        output = process.StandardOutput.ReadToEnd();

                    if (waitForExit)
                    {
                        process.WaitForExit();
                        exitCode = process.ExitCode;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred while running process. File: {0}", file);
                return false;
            }
        }

        /// <summary>
        /// Creates the file, and its folder where it is missing.
        /// </summary>
        public static Stream CreateFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }
    }
}
