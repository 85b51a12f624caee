/*
 * Implements IMessageBoxService by forwarding every call, with the same arguments in the same
 * order, to the static MessageBoxView.Show and MessageBoxView.ShowWaittingDialog overloads, so
 * both the dialog and the returned result come from MessageBoxView. The class keeps no state, and
 * each call stands on its own. Most overloads come as a pair, one with an owner Window and one
 * without, and each step up adds a caption, topic, buttons, icon, default result, size or
 * per-button strings. IsSupportWaittingView reports true because the waiting-dialog calls here are
 * forwarded rather than rejected.
 */
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    public class DXWindowMessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Always returns true; callers that read this flag may then use the ShowWaittingDialog
        /// overloads below, which pass straight through to MessageBoxView.
        /// </summary>
        public bool IsSupportWaittingView { get { return true; } }

        /// <summary>
        /// Only the text is passed, so caption, buttons and icon are whatever MessageBoxView.Show
        /// picks for its one-argument overload.
        /// </summary>
        public System.Windows.MessageBoxResult Show(string messageBoxText)
        {
            return MessageBoxView.Show(messageBoxText);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return MessageBoxView.Show(owner, messageBoxText);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption)
        {
            return MessageBoxView.Show(messageBoxText, caption);
        }

        /// <summary>
        /// This is the only overload that takes an icon without a topic or a button choice; the
        /// image is handed on as given.
        /// </summary>
        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, MessageBoxImage image)
        {
            return MessageBoxView.Show(messageBoxText, caption, image);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return MessageBoxView.Show(owner, messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic)
        {
            return MessageBoxView.Show(messageBoxText, caption, topic);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic)
        {
            return MessageBoxView.Show(owner, messageBoxText, caption, topic);
        }

        /// <summary>
        /// defaultFocusButton defaults to new ButtonType(), the zero value of that value type, and
        /// it is forwarded unchanged, so MessageBoxView cannot tell an omitted argument from an
        /// explicit default.
        /// </summary>
        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(messageBoxText, caption, topic, button, defaultFocusButton);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(owner, messageBoxText, caption, topic, button, defaultFocusButton);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(messageBoxText, caption, topic, button, icon, defaultFocusButton);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(owner, messageBoxText, caption, topic, button, icon, defaultFocusButton);
        }

        /// <summary>
        /// defaultResult and button are passed on independently; this class does not compare the
        /// two.
        /// </summary>
        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
        }

        /// <summary>
        /// This is the only overload with width and height, and both doubles go to MessageBoxView
        /// unchecked, so zero, negative or NaN sizes reach it as they are.
        /// </summary>
        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, double width, double height, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(messageBoxText, caption, topic, width, height, button, icon, defaultResult, defaultFocusButton);
        }

        public System.Windows.MessageBoxResult Show(System.Windows.Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(owner, messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
        }

        /// <summary>
        /// The four context strings travel in ok, cancel, yes, no order and must keep that order in
        /// the forwarding call, because they are all strings and a swap would still compile.
        /// </summary>
        public MessageBoxResult Show(string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
        }

        public MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return MessageBoxView.Show(owner, messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
        }


        /// <summary>
        /// Waiting dialogs return a MessageBoxResult just as Show does; they are forwarded here,
        /// which matches the true value of IsSupportWaittingView.
        /// </summary>
        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText)
        {
            return MessageBoxView.ShowWaittingDialog(messageBoxText);
        }

        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption)
        {
            return MessageBoxView.ShowWaittingDialog(messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption, string topic)
        {
            return MessageBoxView.ShowWaittingDialog(messageBoxText, caption, topic);
        }
    }
}
