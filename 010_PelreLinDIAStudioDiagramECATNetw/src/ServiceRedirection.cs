using System.Windows.Forms;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    /// <summary>
    /// Sends the log entries of the EtherCAT code to the host's message list (warnings and errors; the rest only to
    /// the log).
    /// </summary>
    internal class LoggerAdapter : ILogProvider
    {
        public static LoggerAdapter Instance { get; } = new LoggerAdapter();

        private IEtherCATResource _resource;

        public void AttachResource(IEtherCATResource resource) => _resource = resource;

        public void Write(Level level, string message)
        {
            var show = _resource?.BasicUIProvider?.ShowGeneralMessage;
            if (show == null)
                return;
            if (level == Level.Error)
                show(new ShowGeneralMessageArgs(ComponentErrorListItemType.Error, message));
            else if (level == Level.Warn || level == Level.Warning)
                show(new ShowGeneralMessageArgs(ComponentErrorListItemType.Warning, message));
        }
    }

    /// <summary>
    /// Shows the EtherCAT code's message boxes through the host's message box.
    /// </summary>
    internal class MessageBoxShower : IMessageBoxProvider
    {
        public static MessageBoxShower Instance { get; } = new MessageBoxShower();

        private IEtherCATResource _resource;

        public void AttachResource(IEtherCATResource resource) => _resource = resource;

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            var show = _resource?.BasicUIProvider?.ShowMessageBox;
            if (show == null)
                return MessageBox.Show(text, caption, buttons, icon, defaultButton);
            return show(new MessageBoxArgs { MessageBoxText = text, Caption = caption, MessageBoxButton = buttons, MessageBoxIcon = icon, DefaultButton = defaultButton });
        }
    }

    /// <summary>
    /// Shows the EtherCAT code's wait state as the host's loading state.
    /// </summary>
    internal class SplashScreenShower : ISplashScreenProvider
    {
        public static SplashScreenShower Instance { get; } = new SplashScreenShower();

        private IEtherCATResource _resource;

        public void AttachResource(IEtherCATResource resource) => _resource = resource;

        public void ShowForm(string caption, string description) => _resource?.BasicUIProvider?.OnLoading?.Invoke(true);

        public void CloseForm() => _resource?.BasicUIProvider?.OnLoading?.Invoke(false);
    }
}
