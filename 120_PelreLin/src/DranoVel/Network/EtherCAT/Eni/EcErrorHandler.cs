using System.Diagnostics;
using SolsaVel.Common.Logger;
using EcEniEngine;
using LogLevel = DraneZa.Logger.LogLevel;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// Sorts engine notifications by code range, and counts and keeps only codes of 400 and above
    /// as errors.
    /// </summary>
    internal class EcErrorHandler : EcEniEngine.EcEniFile.IErrorHandler
    {
        private uint _errors;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EcErrorHandler()
        {
            _errors = 0;
            LastErrorMessage = string.Empty;
        }

        /// <summary>
        /// Total error count
        /// </summary>
        public uint Errors { get => _errors; set => _errors = value; }

        /// <summary>
        /// Last error message
        /// </summary>
        public string LastErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Reset the last error message
        /// </summary>
        public void ResetErrorMessage()
        {
            LastErrorMessage = string.Empty;
        }

        /// <summary>
        /// Log an error message and increment error counter
        /// </summary>
        /// <param name="code"></param>
        /// <param name="args"></param>
        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            // Message is tested by name first, so it gets through even if its numeric value is
            // below 200.
            if (code != EcEniEngineCode.EDebug && (int)code < 200)
            {
                // ignore errors below 200, used for internal control flow
                return;
            }

            // return value 0-99 are a nice message for information
            if (code == EcEniEngineCode.EDebug)
            {
                // Info messages are written with LogLevel.Off.
                EniBuilder.Instance.Logger.LogMsg(LogLevel.ELogFile, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
                return;
            }
            //code 200~299 use debug mode display
            if ((int)code >= 200 && (int)code < 300)
            {
                EniBuilder.Instance.Logger.LogMsg(LogLevel.EDebug, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
                return;
            }
            //code 300~399] use warning mode display
            if ((int)code >= 300 && (int)code < 400)
            {
                EniBuilder.Instance.Logger.LogMsg(LogLevel.EWarn, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
                return;
            }
            //code 400 ~ is a error message
            LastErrorMessage = "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args);
            EniBuilder.Instance.Logger.LogMsg(LogLevel.EError, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
            _errors++;
        }
    }
}
