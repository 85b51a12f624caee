/*
 * A WPF user control that asks for a group name and reports the user's choice through the Confirm
 * and Cancel delegates. It is its own DataContext, so the XAML binds straight to GroupName,
 * ConfirmCommand and CancelCommand. Confirm is allowed only while CanConfirm sees a non-empty
 * name. Each GroupName change moves the default button between OK and Cancel.
 */
namespace PelreLin.DranoVel.Product.Function.Parameter
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// CustomerParameterCreatingView.xaml 的互動邏輯
    /// </summary>
    public partial class CustomerParameterCreatingView : UserControl
    {
        ICommand confirmCommand;
        ICommand cancelCommand;

        string groupName;

        public ICommand ConfirmCommand
        {
            // The command is built on first access and cached, with CanConfirm passed as its
            // can-execute check so OK stays disabled while GroupName is null or empty.
            get { return this.confirmCommand ?? (this.confirmCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnConfirm, this.CanConfirm)); }
        }

        public ICommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnCancel)); }
        }

        public string GroupName
        {
            get { return this.groupName; }
            set
            {
                this.groupName = value;

                // Null also passes this test, so null makes OK the default even though CanConfirm
                // rejects it; only the exact empty string gives Cancel the default role.
                if (value != string.Empty)
                {
                    this.CustomerParCreatingViewCancelButton.IsDefault = false;
                    this.CustomerParCreatingViewOKButton.IsDefault = true;
                }
                else
                {
                    this.CustomerParCreatingViewCancelButton.IsDefault = true;
                    this.CustomerParCreatingViewOKButton.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// These are public delegate fields, not events, so a caller may assign or replace them;
        /// with none set, OnConfirm and OnCancel do nothing.
        /// </summary>
        public EventHandler Confirm;
        public EventHandler Cancel;

        public CustomerParameterCreatingView()
        {
            this.InitializeComponent();

            // 設定DataContext
            this.DataContext = this;

            this.Loaded += CustomerParameterCreatingView_Loaded;
        }

        private void CustomerParameterCreatingView_Loaded(object sender, RoutedEventArgs e)
        {
            this.CustomerParCreatingViewGroupNameTextBox.Focus();
        }

        public bool CanConfirm()
        {
            return !string.IsNullOrEmpty(this.GroupName);
        }

        public void OnConfirm()
        {
            this.Confirm?.Invoke(this, new EventArgs());
        }

        public void OnCancel()
        {
            this.Cancel?.Invoke(this, new EventArgs());
        }
    }
}
