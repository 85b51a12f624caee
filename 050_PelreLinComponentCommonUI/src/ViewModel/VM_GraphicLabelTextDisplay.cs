/*
 * Exposes the text of a shared ReferenceString as a read-only EditValue, read on each get so later
 * changes to that string show through.
 */
using SolsaVel.Common.Utility;
namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicLabelTextDisplay : VM_GraphicLabel
    {
        private ReferenceString textStr;

        public VM_GraphicLabelTextDisplay(ReferenceString str)
        {
            textStr = str;
        }

        public override object EditValue
        {
            get
            {
                return textStr.RString;
            }
        }

        protected override void DisposeEvent() { }
    }
}
