/*
 * Machine type setting stored as an int from 0 to 2, matching the enum values. SetValue exposes
 * that int as a localized display name.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model.ViewItemBase;
using SolsaVel.Common.Utility;
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemExt
{
    public class ViewItem_MechineType : ViewItemInt
    {

        public enum MechineTypeEnum
        {
            [Display(Name = nameof(ResourceAxis.BallScrew), ResourceType = typeof(ResourceAxis))]
            BallScrew = 0,
            [Display(Name = nameof(ResourceAxis.RoundTable), ResourceType = typeof(ResourceAxis))]
            RoundTable = 1,
            [Display(Name = nameof(ResourceAxis.BeltPulley), ResourceType = typeof(ResourceAxis))]
            BeltPulley = 2,
        }

        public ViewItem_MechineType()
        {
            this.Name = "ViewItem_MechineType";
            this.RDefaultValue = 0;
            this._Value.Value = this.RDefaultValue;
            this.MinValue = 0;
            this.MaxValue = 2;

        }
        public string SetValue {
            get {
                // Value is turned into text and parsed as the enum, e.g. 1 gives RoundTable, whose
                // localized display name is returned.
                return EnumHelper<MechineTypeEnum>.GetDisplayValueWithCulture(EnumHelper<MechineTypeEnum>.Parse(this.Value.ToString()));
            }
            // Looks up the given name in the culture's display-name list and stores its position.
            // The stored number therefore matches the enum only while the list follows declaration
            // order, and a name not in the list stores -1. Both Value and SetValue raise change
            // notifications.
            set {
                var itemIndex = EnumHelper<MechineTypeEnum>.GetDisplayNamesWithCulture().ToList().IndexOf(value.ToString());
                this.Value = itemIndex;
                this.OnPropertyChanged(nameof(this.SetValue));
            }
        }
    }
}
