/*
 * Holds an int as text for an editor that is checked on demand. The setter stores any text. The
 * DoCheckError handler parses it and tests it against the minimum and maximum, recording either
 * failure as a ValueOutOfRangeError under the editor's name.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using System;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorInt32ErrorChecker : VM_GraphicTextEditorErrorChecker
    {
        /// <summary>
        /// Kept as text so invalid input survives until it is checked.
        /// </summary>
        private string _Value;
        private int _min;
        private int _max;

        public VM_GraphicTextEditorInt32ErrorChecker(string name, int intValue,
            int min = int.MinValue, int max = int.MaxValue) :
            base(name)
        {
            _Value = intValue.ToString();
            _min = min;
            _max = max;
            // Up to ten digits are allowed, so '9999999999' fits the mask but exceeds
            // int.MaxValue. int.TryParse then fails, and the error reads as a format error, not a
            // range error.
            EditMask = "[+-]?[0-9]{1,10}";
            DoCheckError += () =>
            {
                try
                {
                    if (!int.TryParse(_Value, out int value))
                        throw new Exception(ResourceGeneral.NotIntegerFormat);
                    IntRange intRange = new IntRange();
                    intRange.Minimum = _min;
                    intRange.Maximum = _max;
                    if (!intRange.ContainsValue(value))
                        throw new Exception(ResourceGeneral.TheValueRange + " " + intRange.ToString(string.Empty));
                }
                catch(Exception ex)
                {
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
                // The raw text is returned as typed, valid or not.
                return  _Value;
            }
            set
            {
                if (IsDisposing) return;
                _Value = value.ToString();
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged("EditValue");
            }
        }

        public override string EditMask { get; }
        public override string Minimum { get { return _min.ToString(); } }
        public override string Maximum { get { return _max.ToString(); } }
        protected override void DisposeEvent() { }
    }
}
