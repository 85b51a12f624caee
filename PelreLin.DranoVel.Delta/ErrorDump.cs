using System;
using System.Windows;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Delta
{
    /// <summary>
    /// Reports an error: to the error log, and to the user in a message box.
    /// </summary>
    public static class ErrorDump
    {
        public static void WriteErrorLogMessage(bool isWriteToErrorLog, bool isShowInWindow, string titleName, string textMessage, Exception innerException = null)
        {
            if (isWriteToErrorLog)
            {
                LogService.Error(titleName + ": " + textMessage, innerException);
            }

            if (isShowInWindow)
            {
                MessageBoxService.Show(innerException == null ? textMessage : textMessage + Environment.NewLine + innerException.Message, titleName, MessageBoxImage.Error);
            }
        }
    }
}
