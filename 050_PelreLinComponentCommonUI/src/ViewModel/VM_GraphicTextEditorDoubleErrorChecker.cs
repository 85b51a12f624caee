/*
 * Backs text editors whose value is checked on demand rather than when it is entered. The double
 * variant keeps the typed text as-is when set. Its DoCheckError handler later parses that text,
 * rewrites it in the decimal-place format, tests the range and records any failure as an error
 * item under the editor's name. The getter shows the raw text while errors are listed, otherwise
 * the formatted number. The abstract base below only carries that name.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorDoubleErrorChecker : VM_GraphicTextEditorErrorChecker
    {
        /// <summary>
        /// Held as text, not a number, so input that does not parse can be kept and shown back
        /// while errors are listed.
        /// </summary>
        private string _dValue;
        private double _min;
        private double _max;
        private int _decimalNumber;

        public VM_GraphicTextEditorDoubleErrorChecker(string name, double dValue,
            double min = double.MinValue, double max = double.MaxValue, int decimalNumber = 6) :
            base(name)
        {
            _dValue = dValue.ToString();
            _min = min;
            _max = max;
            _decimalNumber = decimalNumber;

            string strMask = string.Empty;

            if (decimalNumber == 0)
            {
                strMask = "[-]?[0-9]+";
            }
            else
            {
                string decimalNum = "{0," + _decimalNumber.ToString() + "}";
                strMask = "[-]?[0-9]+([" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "][0-9]" + decimalNum + ")?";
            }

            EditMask = strMask;
            DoCheckError += () =>
            {
                try
                {
                    if (!double.TryParse(_dValue.ToString(), out double value))
                        throw new Exception(ResourceGeneral.NotDoubleFormat);

                    // The check rewrites the stored text itself, so after a successful parse later
                    // reads return the formatted form.
                    _dValue = value.ToString(DecimalNumber.GetFormat(_decimalNumber));

                    if (!double.TryParse(_dValue.ToString(), out double value_))
                        throw new Exception(ResourceGeneral.NotDoubleFormat);

                    DoubleRange intRange = new DoubleRange();
                    intRange.Minimum = _min;
                    intRange.Maximum = _max;
                    if (!intRange.ContainsValue(value))
                        throw new Exception(ResourceGeneral.TheValueRange + " " + intRange.ToString(DecimalNumber.GetFormat(_decimalNumber)));
                }
                catch (Exception ex)
                {
                    // Parse failures and range failures alike are recorded as a
                    // ValueOutOfRangeError carrying the exception message.
                    errorMsg.AddErrorItem(
                        new ValueOutOfRangeError(
                            GetName,
                            ex.Message));
                }
            };
        }

        public override object EditValue
        {
            get
            {
                if (errorMsg.GetList().Count() > 0)
                    return _dValue;
                else
                {
                    // With no errors listed the text is formatted again. A failed parse here
                    // leaves value at 0, which is then returned in the decimal-place format.
                    double.TryParse(_dValue.ToString(), out double value);
                    return value.ToString(DecimalNumber.GetFormat(_decimalNumber));
                }
            }
            set
            {
                try
                {
                    if (IsDisposing) return;
                    // No validation happens here: the text is stored unchecked and left for
                    // DoCheckError.
                    _dValue = value.ToString();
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
    /// <summary>
    /// Holds the name given at construction, exposed as GetName and passed by the derived checkers
    /// as the source of their error items.
    /// </summary>
    public abstract class VM_GraphicTextEditorErrorChecker : VM_GraphicTextEditor
    {
        private string _Name;

        public VM_GraphicTextEditorErrorChecker(string name)
        {
            _Name = name;
        }

        public string GetName { get { return _Name; } }
    }
}
