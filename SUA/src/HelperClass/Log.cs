/*
 * Appends timestamped lines to a file named after the current day. A single lock keeps calls from
 * different threads in this process from interleaving their lines. E and LogInfo only build text
 * that goes through I.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SUA.HelperClass
{
    /// <summary>
    /// Appends lines to Log/yyyy-MM-dd.log under the working directory.
    /// </summary>
    public static class Log
    {
        private static readonly object sLock = new object();

        public static void I(string message)
        {
            // Resolved from the current directory on every call, so changing the working directory
            // sends later lines to another Log folder.
            string dir = Path.Combine(Environment.CurrentDirectory, "Log");
            lock (sLock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }

        public static void E(Exception e)
        {
            I("Exception: " + e);
        }

        /// <summary>
        /// "[Class.Method] " of the caller.
        /// </summary>
        public static string LogInfo()
        {
            // Frame 1 is the method that called LogInfo, so a call made from Repair4.Repair yields
            // "[Repair4.Repair] ".
            var method = new StackFrame(1).GetMethod();
            return "[" + method.DeclaringType.Name + "." + method.Name + "] ";
        }
    }
}
