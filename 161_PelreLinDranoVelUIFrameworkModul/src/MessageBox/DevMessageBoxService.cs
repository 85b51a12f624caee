/*
 * Implements IMessageBoxService on top of DevExpress's DXMessageBox: each supported overload is
 * mapped onto the nearest DXMessageBox.Show call, and that call's result is returned. topic and
 * defaultFocusButton are accepted by every overload that declares them but are never passed on, so
 * the dialog looks the same whatever they hold. The two overloads that take per-button context
 * strings and all three ShowWaittingDialog overloads throw NotSupportedException.
 * IsSupportWaittingView returns false, which matches that behaviour. The class holds no state.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    public class DevMessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// A constant false, consistent with every ShowWaittingDialog overload below throwing
        /// NotSupportedException.
        /// </summary>
        public bool IsSupportWaittingView { get { return false; } }

        public System.Windows.MessageBoxResult Show(string messageBoxText)
        {
            return DXMessageBox.Show(messageBoxText);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return DXMessageBox.Show(owner, messageBoxText);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption)
        {
            return DXMessageBox.Show(messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxImage image)
        {
            // No button argument comes in, so MessageBoxButton.OK fills that slot in order to
            // reach the DXMessageBox overload that accepts an image.
            return DXMessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, image);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic)
        {
            // topic is not passed on, so this call shows the same dialog as Show(messageBoxText,
            // caption).
            return DXMessageBox.Show(messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return DXMessageBox.Show(owner, messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic)
        {
            // As with the owner-less form, topic is dropped and only owner, text and caption reach
            // DXMessageBox.
            return DXMessageBox.Show(owner, messageBoxText, caption);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, ButtonType defaultFocusButton = new ButtonType())
        {
            // Both topic and defaultFocusButton are dropped and only text, caption and button
            // reach DXMessageBox, so the focus-button value has no effect here.
            return DXMessageBox.Show(messageBoxText, caption, button);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, ButtonType defaultFocusButton = new ButtonType())
        {
            return DXMessageBox.Show(owner, messageBoxText, caption, button);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, ButtonType defaultFocusButton = new ButtonType())
        {
            return DXMessageBox.Show(messageBoxText, caption, button, icon);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, ButtonType defaultFocusButton = new ButtonType())
        {
            return DXMessageBox.Show(owner, messageBoxText, caption, button, icon);
        }

        public System.Windows.MessageBoxResult Show(string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            // defaultResult is the one extra value passed through at this level; topic and
            // defaultFocusButton are still ignored.
            return DXMessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
        }

        public System.Windows.MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            return DXMessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult);
        }

        public MessageBoxResult Show(string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            // Per-button context strings have no mapping in this class, so both overloads that
            // take them throw NotSupportedException before anything is shown.
            throw new NotSupportedException();
        }

        public MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = new ButtonType())
        {
            throw new NotSupportedException();
        }


        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText)
        {
            // Throws on every call; a caller that first tests IsSupportWaittingView, which is
            // false, never gets here.
            throw new NotSupportedException();
        }

        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption)
        {
            throw new NotSupportedException();
        }

        public System.Windows.MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption, string topic)
        {
            throw new NotSupportedException();
        }
    }
}
