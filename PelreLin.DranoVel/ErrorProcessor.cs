using System;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel
{
    /// <summary>
    /// Records an exception that the code handled, so that it is not lost.
    /// </summary>
    public static class ErrorProcessor
    {
        public static void Record(Exception exception)
        {
            LogService.Error(exception.Message, exception);
        }

        public static void Record(string message)
        {
            LogService.Error(message);
        }
    }
}
