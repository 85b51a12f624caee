using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Common.Interface.EIP
{
    /// <summary>
    /// One editable device parameter; its number, limits and values are all held as text for
    /// display.
    /// </summary>
    public interface IDeviceParameterItem
    {
        /// <summary>
        /// According the EDS specification.
        /// </summary>
        IParamNBase IParamN { get; }

        /// <summary>
        /// According the display layout of the engine.
        /// </summary>
        string GroupName { get; }

        /// <summary>
        /// 指定是否已被使用者選取
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// 指定是否已支援讀取/寫入功能
        /// </summary>
        bool IsSupportCommunication { get; set; }

        /// <summary>
        /// 顯示或隱藏
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Parameter Number (HEC Combination Decimal & Hex).
        /// </summary>
        string No { get; }

        /// <summary>
        /// Attribute of Parameter.
        /// </summary>
        string Attribute { get; }

        string Name { get; }

        /// <summary>
        /// Set Value for Write ("" is INVALIDED).
        /// </summary>
        string SetValue { get; }

        /// <summary>
        /// Native Unit.
        /// </summary>
        string Unit { get; }

        string Default { get; }

        /// <summary>
        /// Limits are kept as strings; "-" in Min or Max stands for no bound, as the IsReadOnly
        /// rule shows.
        /// </summary>
        string Max { get; }

        string Min { get; }

        /// <summary>
        /// This is String for UI.
        /// </summary>
        string PresentValue { get; }

        /// <summary>
        /// 用於界面顯示
        /// DropdownMenu or (Min == Max && Min != "-" && Max != "-")
        /// 如果是 ReadOnly 通常 All of Expression 也應為 ReadOnly
        /// </summary>
        bool IsReadOnly { get; }

        bool IsSupportFloatOperation { get; }

        /// <summary>
        /// SetValue has no setter on this interface; a new value goes in through this call.
        /// </summary>
        MyResult SetNewValue(string newValue);

        object ByteToValue(byte[] value);

        /// <summary>
        /// Inverse direction of ByteToValue: value object to raw bytes.
        /// </summary>
        byte[] ValueToByte(object value);
    }
}
