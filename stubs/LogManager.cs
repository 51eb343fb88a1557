/*
 * Stand-in for the maker's DRM.MessagePro logging library, which is not to be had: writes each
 * line with its level to the error stream.
 */
using System;

namespace DRM.MessagePro
{
    public enum InfoType
    {
        DEBUG,
        WARNING,
        ERROR
    }

    public static class LogManager
    {
        public static void WriteLine(string text, InfoType type)
        {
            Console.Error.WriteLine("[{0}] {1}", type, text);
        }

        public static void WriteLineError(string text)
        {
            WriteLine(text, InfoType.ERROR);
        }

        public static void WriteLineWarning(string text)
        {
            WriteLine(text, InfoType.WARNING);
        }
    }
}
