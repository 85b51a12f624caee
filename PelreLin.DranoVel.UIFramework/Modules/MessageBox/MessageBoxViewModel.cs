using System;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    /// <summary>
    /// The content of a message box: its topic and the buttons that MessageBoxButton names. Result holds the default result until a button is clicked; each click sets Result and
    /// raises the button's event, on which the view closes.
    /// </summary>
    public class MessageBoxViewModel : NotifyPropertyChanged
    {
        private string topic;
        private string okContext;
        private string cancelContext;
        private string yesContext;
        private string noContext;

        public MessageBoxViewModel(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            Result = defaultResult;
            bool ok = button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel;
            bool yesNo = button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel;
            bool cancel = button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel;
            OkContext = ok ? GetString("BOP_OK") : null;
            YesContext = yesNo ? GetString("BOP_YES") : null;
            NoContext = yesNo ? GetString("BOP_NO") : null;
            CancelContext = cancel ? GetString("BOP_Cancel") : null;
            OkCommand = DelegateCommandFactory.Create(() => Click(MessageBoxResult.OK, OkClick));
            YesCommand = DelegateCommandFactory.Create(() => Click(MessageBoxResult.Yes, YesClick));
            NoCommand = DelegateCommandFactory.Create(() => Click(MessageBoxResult.No, NoClick));
            CancelCommand = DelegateCommandFactory.Create(() => Click(MessageBoxResult.Cancel, CancelClick));
        }

        public MessageBoxViewModel(string messageBoxText, string caption, double width, double height, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
            : this(messageBoxText, caption, button, icon, defaultResult)
        {
        }

        /// <summary>A waiting dialog: the text without buttons, closed by its owner or a key.</summary>
        public MessageBoxViewModel(string messageBoxText, string caption, bool isWaiting)
            : this(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None)
        {
            OkContext = null;
        }

        public event EventHandler OkClick;

        public event EventHandler YesClick;

        public event EventHandler NoClick;

        public event EventHandler CancelClick;

        public MessageBoxResult Result { get; private set; }

        public ICommand OkCommand { get; }

        public ICommand YesCommand { get; }

        public ICommand NoCommand { get; }

        public ICommand CancelCommand { get; }

        public string Topic
        {
            get { return topic; }
            set { Set(ref topic, value); }
        }

        public string OkContext
        {
            get { return okContext; }
            set { Set(ref okContext, value); }
        }

        public string CancelContext
        {
            get { return cancelContext; }
            set { Set(ref cancelContext, value); }
        }

        public string YesContext
        {
            get { return yesContext; }
            set { Set(ref yesContext, value); }
        }

        public string NoContext
        {
            get { return noContext; }
            set { Set(ref noContext, value); }
        }

        private void Click(MessageBoxResult result, EventHandler clicked)
        {
            Result = result;
            clicked?.Invoke(this, EventArgs.Empty);
        }

        private static string GetString(string key)
        {
            return UIFrameworkManager.LanguageManager.GetString(key);
        }
    }
}
