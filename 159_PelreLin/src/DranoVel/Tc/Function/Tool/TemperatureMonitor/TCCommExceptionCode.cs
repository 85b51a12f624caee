using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// TC回傳的錯誤碼
    /// </summary>
    public enum TCCommExceptionCode:byte
    {
        /// <summary>
        /// Byte values are the exception codes returned by the controller; the attribute maps each
        /// one to a localized message.
        /// </summary>
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLFUNC")]
        RxdILLFunc = 0x01,//Function code error
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLADDR")]
        RxdILLAddr = 0x02,//Parameter address error
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLDATA")]
        RxdILLData = 0x03,//Parameter data error
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLCMD")]
        RxdILLCmd = 0x04,//Operation command error
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLBUSY")]
        RxdILLBusy = 0x06,//Controller is busy
        /// <summary>
        /// There is no 0x05, 0x07 or 0x08 member, so casting those bytes gives an unnamed value.
        /// </summary>
        [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLLRC")]
        RxdILLLRC = 0x09,//LRC error computed by controller and that send from PC do not match
    }
}
