using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Asks for one line of text (a new name or IP address). OK passes the text to the
    /// ValidateInput handlers; the dialog closes only when all of them accept it, otherwise their
    /// message is shown and the text can be corrected.
    /// </summary>
    internal sealed class Form_EnterText : XtraForm
    {
        public enum TextMaskType
        {
            Normal,
            IpAddress,
        }

        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextMaskType _maskType;

        public Form_EnterText(string title, string prompt, string text, TextMaskType maskType)
        {
            _maskType = maskType;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            Width = 360;
            Height = 150;
            _textBox.Text = text ?? string.Empty;
            var label = new Label { Text = prompt, Dock = DockStyle.Top, AutoSize = false, Height = 24 };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) => Accept();
            Controls.Add(_textBox);
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>The validators of the text; each returns a failed result to refuse it.</summary>
        public event Func<string, MyResult> ValidateInput;

        public int MaxLength
        {
            get => _textBox.MaxLength;
            set => _textBox.MaxLength = value;
        }

        /// <summary>The text as entered, without surrounding blanks.</summary>
        public string Input => _textBox.Text.Trim();

        private void Accept()
        {
            if (_maskType == TextMaskType.IpAddress && !string.IsNullOrWhiteSpace(Input) &&
                (Input.Split('.').Length != 4 || Input.Split('.').Any(x => !byte.TryParse(x, out _))))
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.IpAddressInvalid, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            if (ValidateInput != null)
            {
                foreach (Func<string, MyResult> validate in ValidateInput.GetInvocationList())
                {
                    var result = validate(Input);
                    if (!result.Result)
                    {
                        MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
