using System;
using System.Collections.Generic;

namespace EcEniEngine
{
    /// <summary>
    /// One engine instance: the ESI manager, the master device and the error channel to the
    /// application. Its file I/O is shared by the whole engine through GlobalIoManager.
    /// </summary>
    public class EcEniFile
    {
        /// <summary>
        /// Receives the engine's notifications.
        /// </summary>
        public interface IErrorHandler
        {
            void HandleEniEngineNotification(EcEniEngineCode code, params object[] args);
        }

        private readonly IErrorHandler _errorHandler;

        /// <summary>
        /// File I/O of the engine instance created last.
        /// </summary>
        public static IEcDataIo GlobalIoManager { get; private set; }

        public EcEniEngineApp EniEngine { get; private set; }

        public EcEsiManager EsiManager { get; private set; }

        public EcEniDevice Device { get; private set; }

        /// <summary>
        /// Messages of the error notifications (code 400 and up) since the last Clear.
        /// </summary>
        public List<string> EniEngineErrors { get; private set; }

        /// <summary>
        /// While set, notifications are not passed to the error handler (errors are still collected).
        /// </summary>
        public bool HideErrors { get; set; }

        public string LanguageTag { get; set; }

        public EcEniFile(IErrorHandler errorHandler, IEcDataIo dataIo)
        {
            _errorHandler = errorHandler;
            if (dataIo != null)
                GlobalIoManager = dataIo;
            LanguageTag = "1033";
            EniEngineErrors = new List<string>();
            EniEngine = new EcEniEngineApp();
            EniEngine.NotificationEvent += OnNotification;
            EsiManager = EcEsiManager.Create(EniEngine);
            Device = EcEniDevice.CreateDevice(this);
        }

        private void OnNotification(EcEniEngineCode code, params object[] args)
        {
            if ((int)code >= 400)
                EniEngineErrors.Add(string.Format(code.GetName(), args));
            if (!HideErrors && _errorHandler != null)
                _errorHandler.HandleEniEngineNotification(code, args);
        }

    }
}
