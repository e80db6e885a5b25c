// Stand-in for the Android host API (Mono.Android): the log, written to the console.
using System;

namespace Android.Util
{
    /// <summary>Writes log messages to the console (standard error, as logcat is apart from an app's output).</summary>
    public static class Log
    {
        /// <summary>Writes an information message; returns the number of characters written.</summary>
        public static int Info(string tag, string msg) => Write("I", tag, msg);

        internal static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }
}
