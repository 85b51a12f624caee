/*
 * Defines the validation errors raised against axis settings. All of them derive from
 * AxisSettingError, which passes the axis's identifier name and a localized description to
 * VoucherError and keeps the axis itself. Each concrete error only fixes a severity and a resource
 * message, and ParameterError also carries the parameter value involved. Errors that concern no
 * single axis, such as the axis count limit, pass null, so VoucherError receives a null name for
 * them.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Interface.DeviceBase;
using System;


namespace PelreLin.Component.Motion.Axis.Model.Errors
{
    // Errors Definition
    #region Errors

    /// <summary>
    /// 占存驗證錯誤：
    /// 達到軸上限
    /// </summary>
    public class AxisNumberExceedsMaximumError : AxisSettingError
    {
        /// <summary>
        /// The limit's decimal text is appended straight after the resource message, for example a
        /// limit of 8 adds "8" to the end of that text.
        /// </summary>
        public AxisNumberExceedsMaximumError(int maxAxisNum)
            : base(ErrorType.Error, ResourceAxis.AxisNumberExceedsLimit+maxAxisNum.ToString(), null)
        {
        }
    }
        
    /// <summary>
    /// 占存驗證錯誤：
    /// 編碼器上來源裝置設定錯誤
    /// </summary>
    public class EncoderDataSourceIdentifierSettingError : AxisSettingError
    {
        public EncoderDataSourceIdentifierSettingError(AxisSetting axis)
            : base(ErrorType.Warning, ResourceAxis.EncoderDataSourceIdentifierSettingError, axis)
        {
        }
    }

    /// <summary>
    /// 輸出驗證錯誤：
    /// 編碼器在 EtherCat 模式時，選擇的編碼器必須要在 EtherCat 上
    /// </summary>
    public class EncoderModeEtherCatEncoderSettingError : AxisSettingError 
    {
        public EncoderModeEtherCatEncoderSettingError(AxisSetting axis)
            : base(ErrorType.Error, ResourceAxis.EoncoderModeEtherCatEncoderSettingError, axis)
        {
        }
    }


    public abstract class ParameterError : AxisSettingError
    {
        /// <summary>
        /// Concrete subclasses choose the severity and text, and the parameter is stored exactly as
        /// passed.
        /// </summary>
        public ParameterError(ErrorType errorType, String description, AxisSetting axis, IDdfParameterValue param)
            : base(errorType, description, axis)
        {
            Parameter = param;
        }

        public IDdfParameterValue Parameter { get; }
    }


    /// <summary>
    /// 輸出驗證錯誤：
    /// 伺服軸沒有繫節裝置
    /// </summary>
    public class ServoAxisNoBindingDeviceError : AxisSettingError
    {
        public ServoAxisNoBindingDeviceError(AxisSetting axis)
            : base(ErrorType.Warning, ResourceAxis.NoBindingDeviceToServeAxis, axis)
        {
        }
    }

    
    #endregion



    public abstract class AxisSettingError : VoucherError
    {
        /// <summary>
        /// The null-conditional access lets errors that concern no single axis pass null instead of
        /// an axis.
        /// </summary>
        public AxisSettingError(ErrorType errorType, string description, AxisSetting axis)
            : base(errorType, axis?.IdentifierName.RString, description)
        {                       
            AxisSettingPtr = axis;
        }

        public AxisSetting AxisSettingPtr { get; }

        /// <summary>
        /// The message of the exception that a failed calculation gave, if any.
        /// </summary>
        public string ErrorLog { get; set; }
    }
}
