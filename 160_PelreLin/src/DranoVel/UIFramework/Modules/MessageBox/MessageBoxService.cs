/*
 * Exposes message boxes and waiting dialogs as static calls. Each call passes its arguments
 * unchanged to one IMessageBoxService instance held in a static field. That instance is supplied
 * once through InitialMessageBoxService, which must run before any Show or ShowWaittingDialog
 * call. Every forwarding method dereferences the field directly, so a null field raises
 * NullReferenceException. Overloads come in pairs, with and without an owner Window, and grow by
 * adding caption, topic, buttons, icon, default result and per-button texts. The result is
 * whatever the underlying service returns.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using Caliburn.Micro;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System.Windows;

    public static class MessageBoxService
    {
        /// <summary>
        /// Backing service for every forwarding call; it is null until InitialMessageBoxService
        /// runs and is never replaced afterwards.
        /// </summary>
        private static IMessageBoxService messagebox;

        /// <summary>
        /// Guards InitialMessageBoxService so only the first supplied service is kept; it is set
        /// together with messagebox.
        /// </summary>
        private static bool isInit = false;

        /// <summary>
        /// Returns a constant true without consulting the registered service.
        /// </summary>
        public static bool IsSupportWaittingView
        {
            get { return true; }
        }

        /// <summary>
        /// Lets callers check whether InitialMessageBoxService has run, and so whether the Show
        /// methods can be called without hitting a null service.
        /// </summary>
        public static bool IsInitFinish
        {
            get { return isInit; }
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return messagebox.Show(messageBoxText);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return messagebox.Show(owner, messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return messagebox.Show(messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxImage image)
        {
            return messagebox.Show(messageBoxText, caption, image);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return messagebox.Show(owner, messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, string topic)
        {
            return messagebox.Show(messageBoxText, caption, topic);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic)
        {
            return messagebox.Show(owner, messageBoxText, caption, topic);
        }

        /// <summary>
        /// From this overload on, defaultFocusButton is optional and defaults to ButtonType.OK;
        /// OptionViewModel.OnDefault passes ButtonType.Yes explicitly for its YesNo prompt.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(messageBoxText, caption, topic, button, defaultFocusButton);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(owner, messageBoxText, caption, topic, button, defaultFocusButton);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(messageBoxText, caption, topic, button, icon, defaultFocusButton);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(owner, messageBoxText, caption, topic, button, icon, defaultFocusButton);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(owner, messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
        }

        /// <summary>
        /// Widest overload: okContext, cancelContext, yesContext and noContext go to the service in
        /// that order, ahead of button, and since all are strings, swapping two of them still
        /// compiles.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK)
        {
            return messagebox.Show(owner, messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
        }

        /// <summary>
        /// Waiting-dialog variants forward the same way and return the service's MessageBoxResult.
        /// </summary>
        public static MessageBoxResult ShowWaittingDialog(string messageBoxText)
        {
            return messagebox.ShowWaittingDialog(messageBoxText);
        }

        public static MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption)
        {
            return messagebox.ShowWaittingDialog(messageBoxText, caption);
        }

        public static MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption, string topic)
        {
            return messagebox.ShowWaittingDialog(messageBoxText, caption, topic);
        }

        /// <summary>
        /// Registers the backing service once: a second call, even with a different instance, is
        /// ignored and IsInitFinish stays true. Passing null on the first call stores null and
        /// still marks initialization finished, after which no later call can replace it.
        /// </summary>
        public static void InitialMessageBoxService(IMessageBoxService service)
        {
            if (!isInit)
            {
                messagebox = service;
                isInit = true;
            }
        }
    }
}
