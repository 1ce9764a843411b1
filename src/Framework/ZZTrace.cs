/*
 * Writes log lines to standard error. Debug lines appear only while the static IXLELIN_DEBUG_LOG
 * flag is on, and Error lines are always written.
 */
using System;

namespace Ixlelin.Framework
{
    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string file, string text)
        {
            if (IXLELIN_DEBUG_LOG)
            {
                Write("DEBUG", file, text);
            }
        }

        public static void Error(string file, Exception ex)
        {
            Write("ERROR", file, ex.ToString());
        }

        public static void Error(string file, string text)
        {
            Write("ERROR", file, text);
        }

        private static void Write(string level, string file, string text)
        {
            // Each line holds the local time to the second, the level, the file name in brackets,
            // and then the text.
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " [" + file + "] " + text);
        }
    }
}
