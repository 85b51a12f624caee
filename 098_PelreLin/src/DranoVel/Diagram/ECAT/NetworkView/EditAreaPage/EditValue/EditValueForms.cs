// Adapted from 009 (./EditAreaPage/EditValue/EditValueForms.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.DescriptionFile.Manager;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue
{
    /// <summary>
    /// The dialog that edits one object value as text. OK checks the text against the object's
    /// range (when an object is given) and keeps it in Value; DisplayValue is the text shown.
    /// </summary>
    public class EditValueForm : MyRestoreXtraForm
    {
        protected readonly ObjectBase _objectInfo;
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };

        public EditValueForm(string value, ObjectBase objectInfo) : this(value, objectInfo, null)
        {
        }

        /// <summary>A user-defined value; an empty text takes the default value.</summary>
        public EditValueForm(string value, string defaultValue) : this(value, null, defaultValue)
        {
        }

        private EditValueForm(string value, ObjectBase objectInfo, string defaultValue)
        {
            _objectInfo = objectInfo;
            DefaultValue = defaultValue;
            Text = objectInfo?.Name ?? string.Empty;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => Accept();
            Controls.Add(EditorControl);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Height = 160;
            InputText = value;
        }

        protected string DefaultValue { get; }

        public string Value { get; private set; }

        public virtual string DisplayValue => Value;

        /// <summary>The control the value is typed or chosen in.</summary>
        protected virtual Control EditorControl => _textBox;

        protected virtual string InputText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        private void Accept()
        {
            var text = InputText;
            if (string.IsNullOrEmpty(text) && DefaultValue != null) text = DefaultValue;
            var check = _objectInfo == null ? null : CheckValue(text);
            if (check != null && !check.Result)
            {
                MyRestrictMessageBox.ShowDialog(check.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            Value = text;
            DialogResult = DialogResult.OK;
        }

        protected virtual SolsaVel.Common.Utility.MyResult CheckValue(string text) => _objectInfo.CheckValueInRange(text);
    }

    public class EditValueForm_String : EditValueForm
    {
        public EditValueForm_String(string value, ObjectBase objectInfo) : base(value, objectInfo) { }

        protected override SolsaVel.Common.Utility.MyResult CheckValue(string text) => SolsaVel.Common.Utility.MyResult.OK();
    }

    public class EditValueForm_Int : EditValueForm
    {
        public EditValueForm_Int(string value, ObjectBase objectInfo) : base(value, objectInfo) { }
    }

    public class EditValueForm_Real : EditValueForm
    {
        public EditValueForm_Real(string value, ObjectBase objectInfo) : base(value, objectInfo) { }
    }

    public class EditValueForm_BitNumber : EditValueForm
    {
        public EditValueForm_BitNumber(string value, ObjectBase objectInfo) : base(value, objectInfo) { }
    }

    /// <summary>A BOOL or BIT value: checked is 1, unchecked 0.</summary>
    public class EditValueForm_Bool_Bit : EditValueForm
    {
        private CheckBox _checkBox;

        public EditValueForm_Bool_Bit(string value, ObjectBase objectInfo) : base(value, objectInfo) { }

        protected override Control EditorControl => _checkBox ?? (_checkBox = new CheckBox { Dock = DockStyle.Top });

        protected override string InputText
        {
            get { return _checkBox.Checked ? "1" : "0"; }
            set { ((CheckBox)EditorControl).Checked = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase); }
        }
    }

    /// <summary>An enumerated value: the object's enum list by its text; Value is the chosen entry's value.</summary>
    public class EditValueForm_Enum : EditValueForm
    {
        private ComboBox _comboBox;

        public EditValueForm_Enum(string value, ObjectBase objectInfo) : base(value, objectInfo) { }

        private List<(string Value, string Text)> Items => _objectInfo?.Info?.EnumList ?? new List<(string Value, string Text)>();

        protected override Control EditorControl => _comboBox ?? (_comboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList });

        protected override string InputText
        {
            get { return _comboBox.SelectedIndex < 0 ? null : Items[_comboBox.SelectedIndex].Value; }
            set
            {
                var combo = (ComboBox)EditorControl;
                combo.Items.Clear();
                foreach (var item in Items) combo.Items.Add(item.Text);
                combo.SelectedIndex = Items.FindIndex(x => x.Value == value);
            }
        }

        public override string DisplayValue => Items.FirstOrDefault(x => x.Value == Value).Text ?? Value;

        protected override SolsaVel.Common.Utility.MyResult CheckValue(string text) => SolsaVel.Common.Utility.MyResult.OK();
    }

    /// <summary>An array value: one element a line; each is checked against the array's range. Value joins them with spaces.</summary>
    public class EditValueForm_Array : EditValueForm
    {
        private TextBox _lines;

        public EditValueForm_Array(List<string> values, ObjectBase objectInfo, bool isInitCommand) : base(string.Join(" ", values), objectInfo)
        {
            Height = 320;
        }

        protected override Control EditorControl => _lines ?? (_lines = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical });

        protected override string InputText
        {
            get { return string.Join(" ", _lines.Lines.Where(x => x.Trim().Length > 0).Select(x => x.Trim())); }
            set { ((TextBox)EditorControl).Lines = (value ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        protected override SolsaVel.Common.Utility.MyResult CheckValue(string text)
        {
            var items = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (uint i = 0; i < items.Length; i++)
            {
                var check = _objectInfo.CheckArrayValueInRange(i + 1, items[i]);
                if (!check.Result) return check;
            }
            return SolsaVel.Common.Utility.MyResult.OK();
        }
    }
}
