/*
 * Shows a ViewItemString's Value as the unit, and refreshes Unit, VelocityUnit and AcceUnit on any
 * property change of that item until DisposeEvent removes the subscription.
 */
using PelreLin.Component.Motion.Axis.Model.ViewItemBase;
using SolsaVel.Common.Utility;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicLabel_UnitDisplayEx : VM_GraphicLabel_UnitDisplay
    {
        protected ViewItemString ViewStr;

        public VM_GraphicLabel_UnitDisplayEx(ViewItemString viewStr)
        {
            this.ViewStr = viewStr;
            ViewStr.PropertyChanged += Unit_PropertyChanged;
        }

        public override object EditValue
        {
            get
            {
                return this.ViewStr.Value;
            }
        }

        protected override void DisposeEvent()
        {
            this.ViewStr.PropertyChanged -= Unit_PropertyChanged;
        }
    }
}
