/*
 * Backs a text editor that edits one double between a minimum and a maximum, with a fixed number
 * of decimal places. The constructor builds a regex edit mask from the current culture's decimal
 * separator. The EditValue setter parses, reformats and range-checks the input, and only then
 * stores the value and notifies. Any rejection shows a warning box and keeps the old value.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using System;
using System.Globalization;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorDouble : VM_GraphicTextEditor
    {
        private double _dValue;
        private double _min;
        private double _max;
        private int _decimalNumber;
        public VM_GraphicTextEditorDouble(double dValue,
            double min = double.MinValue, double max = double.MaxValue, int decimalNumber = 6)
        {
            _dValue = dValue;
            _min = min;
            _max = max;
            _decimalNumber = decimalNumber;

            string strMask = string.Empty;

            // With decimalNumber 0 the mask admits only an optional minus and digits, so no
            // separator can be typed.
            if (decimalNumber == 0)
            {
                strMask = "[-]?[0-9]+";
            }
            else
            {
                string decimalNum = "{0," + _decimalNumber.ToString() + "}";
                // For decimalNumber 2 under a culture whose separator is '.', the mask becomes
                // [-]?[0-9]+([.][0-9]{0,2})?, so '12', '12.' and '12.34' fit but '12.345' does
                // not.
                strMask = "[-]?[0-9]+([" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "][0-9]" + decimalNum + ")?";
            }
            
            EditMask = strMask;
        }

        public override object EditValue
        {
            get
            {
                return _dValue.ToString(DecimalNumber.GetFormat(_decimalNumber));
            }
            set
            {
                try
                {
                    if (IsDisposing) return;
                    if (!double.TryParse(value.ToString(), out double val))
                        throw new Exception(ResourceGeneral.NotDoubleFormat);

                    // The value goes through the decimal-place format and is parsed again. The
                    // range test below uses the first parse, while the value stored is the
                    // reparsed one.
                    value = val.ToString(DecimalNumber.GetFormat(_decimalNumber));

                    if (!double.TryParse(value.ToString(), out double val_))
                        throw new Exception(ResourceGeneral.NotDoubleFormat);

                    DoubleRange range = new DoubleRange();
                    range.Minimum = _min;
                    range.Maximum = _max;
                    if (!range.ContainsValue(val))
                        throw new Exception(range.ToString(string.Empty));
                    _dValue = val_;
                    DoAfterEditValueSetted?.Invoke();
                    OnPropertyChanged("EditValue");
                }
                catch (Exception ex)
                {
                    DisplayTool.MessageBox(ex.Message,
                        ResourceGeneral.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }

        public override string EditMask { get; }
        public override string Minimum { get { return _min.ToString(); } }
        public override string Maximum { get { return _max.ToString(); } }
        protected override void DisposeEvent() { }
    }
}
