// Stand-in for DevExpress Xpf.Editors: a text editor whose edit value is its text; it is validated when it loses the keyboard focus.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class TextEditBase : BaseEdit
    {
        /// <summary>Deletes the selected text.</summary>
        public void Delete()
        {
            SelectedText = string.Empty;
        }
    }

    public class TextEdit : TextEditBase
    {
        /// <summary>The element that edits the text: the text box itself.</summary>
        public FrameworkElement EditCore => this;

        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(TextEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextEdit)d).OnEditValueChanged(e)));

        public event EditValueChangedEventHandler EditValueChanged;

        public event EditValueChangingEventHandler EditValueChanging;

        private void OnEditValueChanged(DependencyPropertyChangedEventArgs e)
        {
            Text = e.NewValue?.ToString();
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(e.OldValue, e.NewValue));
        }

        public override object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public event ValidationEventHandler Validate;

        public MaskType MaskType { get; set; }

        public string Mask { get; set; }

        /// <summary>Raised when the editor takes the keyboard focus and starts editing.</summary>
        public event RoutedEventHandler EditorActivated;

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            EditorActivated?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>The text as shown.</summary>
        public string DisplayText => Text;

        /// <summary>True while the last validation refused the text.</summary>
        public bool HasValidationError { get; private set; }

        /// <summary>Drops the error of the last validation.</summary>
        public void ClearError()
        {
            ToolTip = null;
            HasValidationError = false;
        }

        /// <summary>Raised for the Up and Down keys; unless handled, a number in the text steps by one.</summary>
        public event SpinEventHandler Spin;

        public event CustomDisplayTextEventHandler CustomDisplayText;

        /// <summary>Raises Validate for the typed text; an accepted text becomes the edit value.</summary>
        public override bool DoValidate()
        {
            if (!CausesValidation) return true;
            var args = new ValidationEventArgs(Text);
            Validate?.Invoke(this, args);
            if (args.IsValid)
            {
                EditValue = args.Value;
                var display = new CustomDisplayTextEventArgs(EditValue, Text);
                CustomDisplayText?.Invoke(this, display);
                if (display.Handled) Text = display.DisplayText;
            }
            ToolTip = args.IsValid ? null : args.ErrorContent;
            HasValidationError = !args.IsValid;
            return args.IsValid;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key != Key.Up && e.Key != Key.Down) return;
            var args = new SpinEventArgs(e.Key == Key.Up);
            Spin?.Invoke(this, args);
            if (!args.Handled && decimal.TryParse(Text, out decimal number))
            {
                Text = (number + (args.IsSpinUp ? 1 : -1)).ToString();
            }
            e.Handled = true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            DoValidate();
        }
    }

    public class PasswordBoxEdit : TextEdit
    {
        public string Password
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    public class MemoEdit : PopupBaseEdit
    {
        public MemoEdit()
        {
            AcceptsReturn = true;
        }
    }
}
