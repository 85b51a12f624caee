/*
 * Backs an editor for an unsigned integer that is validated as it is set. Text that does not parse
 * as a uint, or falls outside the minimum and maximum, is rejected with a warning box. In that
 * case the stored value stays unchanged and no notification is raised.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorUInt32 : VM_GraphicTextEditor
    {
        private uint _Value;
        private uint _min;
        private uint _max;
        /// <summary>
        /// The default maximum equals int.MaxValue, not uint.MaxValue.
        /// </summary>
        public VM_GraphicTextEditorUInt32(uint intValue, uint min = uint.MinValue, uint max = 2147483647u)
        {
            _Value = intValue;
            _min = min;
            _max = max;
            // The mask allows an optional plus sign but no minus, so negative input cannot be
            // typed.
            EditMask = "[+]?[0-9]{1,10}";
        }
        public override object EditValue
        {
            get
            {
                // Returns the boxed uint, not text.
                return _Value;
            }
            set
            {
                try
                {
                    if (IsDisposing) return;
                    if (!uint.TryParse(value.ToString(), out uint val))
                        throw new Exception(ResourceGeneral.NotIntegerFormat);
                    UIntRange intRange = new UIntRange();
                    intRange.Minimum = _min;
                    intRange.Maximum = _max;
                    // With the default bounds, '3000000000' parses as a uint and fits the
                    // ten-digit mask, yet it fails here and shows the range message.
                    if (!intRange.ContainsValue(val))
                        throw new Exception(ResourceGeneral.TheValueRange + " " + intRange.ToString(string.Empty));
                    _Value = val;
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
