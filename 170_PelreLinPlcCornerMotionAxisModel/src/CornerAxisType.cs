/*
 * Lists the three axis kinds, servo, encoder and virtual, with fixed values 0 to 2. Each carries a
 * localized display name from ResourceAxis and a short English description.
 */
using System.ComponentModel;
using PelreLin.Component.Common.MultiLangMsg;
using System.ComponentModel.DataAnnotations;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// The values are explicit, so reordering the members does not change any stored or compared
    /// number.
    /// </summary>
    public enum CornerAxisType
    {
        /// <summary>
        /// 伺服軸
        /// </summary>
        [Display(Name = "Servo_Axis", ResourceType = typeof(ResourceAxis))]
        [Description("Servo")]
        Servo_Axis = 0,

        /// <summary>
        /// 編碼器軸
        /// </summary>
        [Display(Name = "Encoder_Axis", ResourceType = typeof(ResourceAxis))]
        [Description("Encoder")]
        Encoder_Axis = 1,

        /// <summary>
        /// 虛擬軸
        /// </summary>
        [Display(Name = "Virtual_Axis", ResourceType = typeof(ResourceAxis))]
        [Description("Virtual")]
        Virtual_Axis = 2,
    }
}
