// Stand-in for the scan engine's SDK (outside code that can't be had here).
// It holds only the members the Domain library calls: the scan enums and SDKManager.RunAsUser.
using System.Diagnostics;
using System.IO;

namespace SDK
{
    public enum SCAN_TYPE
    {
        FULL,
        SMART,
        CUSTOM,
        REALTIME
    }

    public enum SCAN_STATUS
    {
        COMPLETED,
        CANCELLED
    }

    public sealed class SDKManager
    {
        public static SDKManager Instance { get; } = new SDKManager();

        private SDKManager()
        {
        }

        /// <summary>
        /// Starts a command line as the current user: the file is the shortest prefix that exists, the rest its arguments.
        /// </summary>
        /// <returns>TRUE if the command was started</returns>
        public bool RunAsUser(string commandLine)
        {
            for (int space = commandLine.IndexOf(' '); ; space = commandLine.IndexOf(' ', space + 1))
            {
                string file = space < 0 ? commandLine : commandLine.Substring(0, space);
                if (File.Exists(file))
                {
                    Process.Start(new ProcessStartInfo(file, space < 0 ? string.Empty : commandLine.Substring(space + 1)) { UseShellExecute = false }).Dispose();
                    return true;
                }

                if (space < 0)
                    return false;
            }
        }
    }
}
