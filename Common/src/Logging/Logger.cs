using System;
using System.Diagnostics;
using System.Globalization;

namespace Common.Logging
{
    /// <summary>
    /// Writes one line a call through <see cref="Trace"/>, so the program adds the listener it wants.
    /// </summary>
    public static class Logger
    {
        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", null, format, args);
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", null, format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("WARN", null, format, args);
        }

        public static void Warn(Exception exception, string format, params object[] args)
        {
            Write("WARN", exception, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", null, format, args);
        }

        public static void Error(Exception exception, string format, params object[] args)
        {
            Write("ERROR", exception, format, args);
        }

        public static void Fatal(Exception exception, string format, params object[] args)
        {
            Write("FATAL", exception, format, args);
        }

        private static void Write(string level, Exception exception, string format, object[] args)
        {
            // A message without arguments is already formatted and may hold braces (a JSON response, say).
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            if (exception != null)
                message += " Exception: " + exception;

            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, message));
        }
    }
}
