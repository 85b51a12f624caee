/*
 * Code-behind for the VFD keypad screen: it swaps each keypad button's picture between a normal, a
 * hover and a pressed image, and passes some presses on to the view model it is given. Each
 * button's picture is an Image named inside that button's control template. The handlers find it
 * with Template.FindName and give it a new BitmapImage loaded from a relative resource URI in the
 * DranoVel Vfd assembly. MouseEnter shows the hover picture, MouseLeave restores the original, and
 * Click or PreviewMouseDown shows the pressed one, which nothing in this class resets before the
 * pointer leaves. Mode cycles the view model's ModeType and refreshes its flags, Run and StopReset
 * flip the IsRUN/IsSTOP pair, and ParamData opens the parameter unit's view, while the JOG, ERROR
 * and FWD/REV handlers only change pictures.
 */
namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using PelreLin.DranoVel.Product.Function;

    /// <summary>
    ///   VFD Keypad 畫面之view
    /// </summary>
    public partial class VfdKeypadView : UserControl
    {
        /// <summary>
        /// viewModel
        /// </summary>
        private VfdKeypadViewModel viewModel;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="viewModel">viewModel</param>
        public VfdKeypadView(VfdKeypadViewModel viewModel)
        {
            // Builds the elements declared in the XAML, including the named buttons, so it must
            // run before any handler can reach JogButton, ModeButton and the others. If a button's
            // template has no Image with the expected name, the "as Image" cast yields null and
            // setting Source throws NullReferenceException.
            this.InitializeComponent();
            // The view model is kept only for the Mode, ParamData, Run and StopReset handlers. It
            // is not checked here, so a null argument fails only when one of those handlers first
            // uses it.
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Jog滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void JogButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.JogButton.Template.FindName("JogButtonImage", this.JogButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_JOG_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// Jog按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void JogButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.JogButton.Template.FindName("JogButtonImage", this.JogButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_JOG_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// Jog按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void JogButton_Click(object sender, RoutedEventArgs e)
        {
            (this.JogButton.Template.FindName("JogButtonImage", this.JogButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_JOG_Click.png", UriKind.Relative));
        }

        /// <summary>
        /// Mode滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ModeButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ModeButton.Template.FindName("ModeButtonImage", this.ModeButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_MODE_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// Mode按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ModeButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ModeButton.Template.FindName("ModeButtonImage", this.ModeButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_MODE_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// Mode按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ModeButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ModeButton.Template.FindName("ModeButtonImage", this.ModeButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_MODE_Click.png", UriKind.Relative));

            // Steps to the next mode by adding one to the enum's underlying value, so the cycle
            // order is the numeric order of the ModeType members.
            this.viewModel.ModeType = this.viewModel.ModeType + 1;
            // Wraps once the stepped value passes 5. For example, a mode whose value is 5 becomes
            // 6, which is greater than 5, so the next line resets it to ReferenceFrequency; any
            // value from 0 to 5 is kept as it is.
            if ((int)this.viewModel.ModeType > 5)
            {
                // The wrap target is set by name rather than by number, so the cycle restarts at
                // ReferenceFrequency whatever value that member holds.
                this.viewModel.ModeType = ModeType.ReferenceFrequency;
            }

            // Must follow the ModeType change: it recomputes the five mode indicator flags and
            // tells bindings to re-read the derived name and value texts, which would otherwise
            // still show the old mode.
            this.viewModel.RaisePropertiesChanged();
        }

        /// <summary>
        /// Error滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ErrorButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ErrorButton.Template.FindName("ErrorButtonImage", this.ErrorButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_ERROR_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// Error按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ErrorButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ErrorButton.Template.FindName("ErrorButtonImage", this.ErrorButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_ERROR_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// Error按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ErrorButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.ErrorButton.Template.FindName("ErrorButtonImage", this.ErrorButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_ERROR_Click.png", UriKind.Relative));
        }

        /// <summary>
        /// FwdRev滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void FwdRevButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.FwdRevButton.Template.FindName("FwdRevButtonImage", this.FwdRevButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_FWDREV_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// FwdRev按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void FwdRevButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.FwdRevButton.Template.FindName("FwdRevButtonImage", this.FwdRevButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_FWDREV_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// FwdRev按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void FwdRevButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.FwdRevButton.Template.FindName("FwdRevButtonImage", this.FwdRevButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_FWDREV_Click.png", UriKind.Relative));
        }

        /// <summary>
        /// ParamData按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ParamDataButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ParamDataButton.Template.FindName("ParamDataButtonImage", this.ParamDataButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_PARAMDATA_Click.png", UriKind.Relative));

            // The wait cursor is shown while GetView runs on the UI thread. If ParameterUnit is
            // not an IToolNode, the cast yields null and the call throws, and any exception from
            // GetView skips the line that restores the arrow cursor.
            this.Cursor = Cursors.Wait;
            (this.viewModel.Keypad.DeviceResource.ParameterUnit as IToolNode).GetView();
            // Restores the normal cursor once GetView returns; the value GetView returns is not
            // used.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// ParamData滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ParamDataButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ParamDataButton.Template.FindName("ParamDataButtonImage", this.ParamDataButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_PARAMDATA_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// ParamData按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void ParamDataButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.ParamDataButton.Template.FindName("ParamDataButtonImage", this.ParamDataButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_PARAMDATA_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// Run滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void RunButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.RunButton.Template.FindName("RunButtonImage", this.RunButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_RUN_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// Run按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void RunButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.RunButton.Template.FindName("RunButtonImage", this.RunButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_RUN_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// Run按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void RunButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.RunButton.Template.FindName("RunButtonImage", this.RunButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_RUN_Click.png", UriKind.Relative));

            // RUN and STOP are set as an opposite pair, so exactly one of those indicators is lit
            // after a Run press.
            this.viewModel.IsRUN = true;
            // Clearing STOP here mirrors StopReset, which sets the pair the other way round;
            // nothing else in this class changes these two flags.
            this.viewModel.IsSTOP = false;
        }

        /// <summary>
        /// StopReset滑鼠直接滑過按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void StopResetButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.StopResetButton.Template.FindName("StopResetButtonImage", this.StopResetButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_STOPRESET_MouseEnter.png", UriKind.Relative));
        }

        /// <summary>
        /// StopReset按鈕鬆開，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void StopResetButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.StopResetButton.Template.FindName("StopResetButtonImage", this.StopResetButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_STOPRESET_Org.png", UriKind.Relative));
        }

        /// <summary>
        /// StopReset按鈕，觸發此Event
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">參數</param>
        private void StopResetButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.StopResetButton.Template.FindName("StopResetButtonImage", this.StopResetButton) as Image).Source
                = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Vfd;component/Resources/Images/KeypadView_STOPRESET_Click.png", UriKind.Relative));

            // StopReset reverses the Run handler's pair, lighting STOP and turning RUN off.
            this.viewModel.IsRUN = false;
            // Setting both flags on every press keeps the pair opposite even if both were changed
            // elsewhere in the meantime.
            this.viewModel.IsSTOP = true;
        }
    }
}
