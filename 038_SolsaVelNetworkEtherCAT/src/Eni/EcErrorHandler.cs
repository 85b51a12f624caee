using EcEniEngine;
using PelreLin.DIAStudio.Network.EtherCAT;
using DraneZa.Logger;

namespace SolsaVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// Takes the ENI engine's notifications: codes below 400 are logged (200s debug, 300s warning),
    /// codes of 400 and above are errors, counted and kept as the last error message.
    /// </summary>
    internal class EcErrorHandler : EcEniFile.IErrorHandler
    {
        public uint Errors { get; set; }

        public string LastErrorMessage { get; private set; } = string.Empty;

        public void ResetErrorMessage()
        {
            LastErrorMessage = string.Empty;
        }

        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            if ((int)code < 200)
            {
                return;
            }
            var message = "EniEngine: " + string.Format(code.GetName(), args);
            if ((int)code < 400)
            {
                EniBuilder.Instance.Logger?.LogMsg((int)code < 300 ? LogLevel.EDebug : LogLevel.EWarn, message);
                return;
            }
            LastErrorMessage = message;
            EniBuilder.Instance.Logger?.LogMsg(LogLevel.EError, message);
            Errors++;
        }
    }
}
