// Stand-in for DevExpress XtraEditors: a number editor with up and down buttons, a plain WinForms NumericUpDown.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public partial class SpinEdit : NumericUpDown
    {
        readonly EditValueStore store = new EditValueStore();
        readonly RepositoryItemSpinEdit properties = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
            OnPropertiesChanged();
            store.Set(this, properties, Value, null, null, v => { });
        }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemSpinEdit Properties => properties;

        public object StyleController { get; set; }
        public object MenuManager { get; set; }

        public object EditValue
        {
            get { return store.Value; }
            set { store.Set(this, properties, value, EditValueChanging, EditValueChanged, ShowValue); }
        }

        void ShowValue(object value)
        {
            decimal number = value == null || value == DBNull.Value ? Minimum : Convert.ToDecimal(value);
            Value = Math.Max(Minimum, Math.Min(Maximum, number));
        }

        protected override void OnValueChanged(EventArgs e)
        {
            if (!store.Updating) EditValue = Value;
            base.OnValueChanged(e);
        }

        void OnPropertiesChanged()
        {
            Minimum = properties.MinValue;
            Maximum = properties.MaxValue > properties.MinValue ? properties.MaxValue : decimal.MaxValue;
            Increment = properties.Increment;
            DecimalPlaces = properties.IsFloatValue ? 2 : 0;
            ReadOnly = properties.ReadOnly;
        }
    
        /// <summary>Raised before an up or down step; a handler that sets Handled stops the step.</summary>
        public event DevExpress.XtraEditors.Controls.SpinEventHandler Spin;
        /// <summary>Raised when an entered value is not valid.</summary>
        public event DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler InvalidValue;

        public override void UpButton()
        {
            var args = new DevExpress.XtraEditors.Controls.SpinEventArgs(true);
            Spin?.Invoke(this, args);
            if (!args.Handled) base.UpButton();
        }

        public override void DownButton()
        {
            var args = new DevExpress.XtraEditors.Controls.SpinEventArgs(false);
            Spin?.Invoke(this, args);
            if (!args.Handled) base.DownButton();
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            decimal number;
            if (!decimal.TryParse(Text, out number) || number < Minimum || number > Maximum)
            {
                var args = new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs(Text);
                InvalidValue?.Invoke(this, args);
            }
            base.OnValidating(e);
        }
    }
}
