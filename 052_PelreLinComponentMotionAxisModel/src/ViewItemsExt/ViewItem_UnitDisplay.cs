/*
 * Unit text item whose displayed name comes from a DDF parameter's combo list, not from its own
 * stored text.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.ViewItemBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemsExt
{
    public class ViewItem_UnitDisplay : ViewItemString
    {
        private IDdfParameterValue Param { get; set; }
        public ViewItem_UnitDisplay(IDdfParameterValue param)
        {
            this.Param = param;
            this.Name = "ViewItem_UnitDisplay";
            this.RDefaultString = "mm";
            this._Value.RString = this.RDefaultString;
            //桌面版控制hex最大數值
            this.MinStringLength = 0;

            this.MaxStringLength = 9;
        }

        /// <summary>
        /// Only the getter is replaced, so writes still go through the inherited setter into
        /// _Value, which this getter ignores but ToXmlElement saves. The parameter value is parsed
        /// as a decimal int, giving 0 on failure, and matched against each entry's Index text; for
        /// example, "2" picks the entry with Index "2". With no match the first entry's name is
        /// used, and "#Error" appears only when the list is empty.
        /// </summary>
        public override string Value
        {
            get
            {
                int index;
                int.TryParse(this.Param.GetValue(), out index);
                var unit = this.Param.Parameter.ComboParList.FirstOrDefault(x => x.Index.Equals(index.ToString()));
                if (unit != null)
                    return unit.Name;
                var uint_default = this.Param.Parameter.ComboParList.FirstOrDefault();
                if (uint_default != null)
                    return uint_default.Name;

                return "#Error";
            }
        }
        /// <summary>
        /// Raises the change under the name "Value".
        /// </summary>
        public void Unit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fits PropertyChangedEventHandler, so it can be attached to another object's
            // PropertyChanged; sender and arguments are ignored.
            OnPropertyChanged(nameof(this.Value));
        }
    }
}
