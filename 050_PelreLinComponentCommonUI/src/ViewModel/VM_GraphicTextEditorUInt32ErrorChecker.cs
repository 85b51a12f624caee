/*
 * Holds an unsigned integer as text for an editor that is checked on demand. The DoCheckError
 * handler parses the text and tests the range, recording failures as ValueOutOfRangeError items.
 * With isErrorStr set, the getter shows '#Error' instead of the text whenever errors are listed,
 * and the editor gets no mask.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using System;
using System.Linq;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorUInt32ErrorChecker : VM_GraphicTextEditorErrorChecker
    {
        private string _Value;
        private uint _min;
        private uint _max;
        /// <summary>
        /// 如果顯示前有錯誤的話是否要顯示#Error
        /// </summary>
        private bool _isErrorStr;
        /// <summary>
        /// Text shown in place of the value while errors are listed in '#Error' mode.
        /// </summary>
        private string errorStr = "#Error";

        public VM_GraphicTextEditorUInt32ErrorChecker(string name, uint intValue,
            uint min = uint.MinValue, uint max = 2147483647u, bool isErrorStr = false) :
            base(name)
        {
            _Value = intValue.ToString();
            _min = min;
            _max = max;
            _isErrorStr = isErrorStr;
            DoCheckError += () =>
            {
                try
                {
                    // Negative or non-numeric text fails this parse and is reported with the
                    // integer format message.
                    if (!uint.TryParse(_Value, out uint value))
                        throw new Exception(ResourceGeneral.NotIntegerFormat);
                    UIntRange intRange = new UIntRange();
                    intRange.Minimum = _min;
                    intRange.Maximum = _max;
                    if (!intRange.ContainsValue(value))
                        throw new Exception(ResourceGeneral.TheValueRange + " " + intRange.ToString(string.Empty));
                }
                catch (Exception ex)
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
                // Reflects whatever errors the last check left in errorMsg. With none, or with
                // isErrorStr false, the raw text is returned.
                if(_isErrorStr && errorMsg.GetList().Count() > 0)
                {
                    return errorStr;
                }

                return _Value;
            }
            set
            {
                if (IsDisposing) return;
                _Value = value.ToString();
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged("EditValue");
            }
        }
        public override string EditMask
        {
            get
            {
                // In '#Error' mode no mask is returned, since the digit mask would not admit the
                // '#Error' text.
                if (_isErrorStr) return string.Empty;

                return "[+]?[0-9]{1,10}";
            }
        }
        public override string Minimum { get { return _min.ToString(); } }
        public override string Maximum { get { return _max.ToString(); } }

        protected override void DisposeEvent() { }
    }
}
