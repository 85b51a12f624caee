namespace Auxiliary
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;

    /// <summary>
    /// A progress bar that can be customized and displayed to inform the user something is processing
    /// </summary>
    public partial class Form_Progress : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The form instance
        /// </summary>
        public static readonly Form_Progress Instance = new Form_Progress();

        /// <summary>
        /// Starts at -1 so the first assignment of any percentage from 0 up is not skipped as
        /// unchanged.
        /// </summary>
        private int _percentage = -1;
        private string _message = string.Empty;
        private System.Drawing.Size _originalWindowSize;
        private System.Drawing.Size _noCancelButtonWindowSize;
        private bool _isIntermediate;

        /// <summary>
        /// Initializes a new instance of the <see cref="Form_Progress"/> class
        /// </summary>
        public Form_Progress()
        {
            // The full size is taken right after layout and before ShowCancel shrinks the window
            // by 40 pixels, so the dialog opens without the cancel button.
            this.InitializeComponent();

            marqueeProgressBarControl1.Hide();
            this._originalWindowSize = this.Size;

            this._noCancelButtonWindowSize = this.Size;
            this._noCancelButtonWindowSize.Height -= 40;
            this.ShowCancel = false;
        }

        /// <summary>
        /// Gets or sets the message that will be displayed to the user
        /// </summary>
        public string Message
        {
            set
            {
                // Null shows as empty text. An unchanged message is not reassigned.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (this._message.Equals(value))
                {
                    return;
                }

                this._message = value;
                this.labelMessage1.Text = this._message;
            }
        }

        /// <summary>
        /// Gets or sets the current process of the task in percents(%)
        /// </summary>
        public int Percentage
        {
            set
            {
                if (this._percentage == value)
                {
                    return;
                }

                this._percentage = value;
                // The remainder keeps the bar within 0 to 100 for non-negative input, so 150 shows
                // as 49.
                this.progressBar.Position = this._percentage % 101;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the form should render a cancel button or not.
        /// </summary>
        public bool ShowCancel
        {
            set
            {
                if (value)
                {
                    this.Size = this._originalWindowSize;
                    this.buttonCancel.Show();
                }
                else
                {
                    this.Size = this._noCancelButtonWindowSize;
                    this.buttonCancel.Hide();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button should be enabled or not
        /// </summary>
        public bool CancelEnabled
        {
            set
            {
                this.buttonCancel.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a callback to be triggered when the cancel button is pressed to form is closed.
        /// If the callback does not return <c>true</c>, the cancel action will not occur
        /// </summary>
        public Func<bool> OnCancelPressed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this task is intermediate or not. 
        /// If the task is not knowing how long the task will take, select intermediate.
        /// </summary>
        public bool IsIntermediate
        {
            set
            {
                if (this._isIntermediate == value)
                {
                    return;
                }

                this._isIntermediate = value;

                // Only one of the two bars is visible at a time.
                if (this._isIntermediate)
                {
                    marqueeProgressBarControl1.Show();
                    progressBar.Hide();
                }
                else
                {
                    marqueeProgressBarControl1.Hide();
                    progressBar.Show();
                }
            }
        }

        /// <summary>
        /// Show dialog asynchronously
        /// </summary>
        /// <returns><see cref="DialogResult"/> that can be <see cref="DialogResult.OK"/> or <see cref="DialogResult.Cancel"/></returns>
        public async Task<DialogResult> ShowDialogAsync()
        {
            // Yielding returns control to the caller before ShowDialog blocks in its modal loop. A
            // disposed form is not shown and reports OK.
            await Task.Yield();
            if (this.IsDisposed)
            {
                return DialogResult.OK;
            }
            return this.ShowDialog();
        }

        /// <summary>
        /// Closes the progress form
        /// </summary>
        /// <returns>Closed dialog form</returns>
        public async Task CloseAsync()
        {
            // Also yields first, so Close runs as a continuation rather than inside the caller's
            // frame. A disposed form is left alone.
            await Task.Yield();
            if (this.IsDisposed)
            {
                return;
            }

            this.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Disabled at once so the callback is not run twice. With no callback the button stays
            // disabled, and it is enabled again only when the callback reports failure.
            this.buttonCancel.Enabled = false;

            Func<bool> onCancelPressed = this.OnCancelPressed;
            if (onCancelPressed == null)
            {
                return;
            }

            bool cancelSuccess = onCancelPressed();

            // if the task failed to stop it could be re - clicked wo break the application
            this.buttonCancel.Enabled = !cancelSuccess;
        }

        private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The form will not close until the stop function returns true, so when we want the user to be able to cancel
            // the task/progress a callback should be provided that executes that stops the task returns true/false
            // based if the stop was successfull.
            bool? success = this.OnCancelPressed?.Invoke();
            // The callback runs on every close, including CloseAsync. A missing callback or a
            // result of true lets the form close; only false keeps it open.
            if (success == false)
            {
                e.Cancel = true;
                return;
            }
        }
    }
}
