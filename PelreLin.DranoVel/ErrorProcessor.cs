using System;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel
{
    /// <summary>
    /// Records an exception that the code handled, so that it is not lost.
    /// </summary>
    public static class ErrorProcessor
    {
        /// <summary>
        /// Lets communication managers record their traffic as well.
        /// </summary>
        public static bool IsEnableDebugMode { get; set; }

        public static void Record(Exception exception)
        {
            LogService.Error(exception.Message, exception);
        }

        public static void Record(string message)
        {
            LogService.Error(message);
        }

        public static void Record(string message, byte[] data)
        {
            LogService.Error(message + " " + BitConverter.ToString(data ?? new byte[0]));
        }
    }
}
