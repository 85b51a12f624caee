/*
 * Describes how an error code is read: its number base, how it maps onto a value (as a whole
 * number, a bit, or the high or low byte), and whether it is current or historical.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Function.SysInformation;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 錯誤代碼的進位制
    /// </summary>
    public enum ErrorCodeBase
    {
        HEX,
        DEC
    }

    /// <summary>
    /// 錯誤代碼的對應方式
    /// </summary>
    public enum ErrorMappingType : ushort
    {
        /// <summary>
        /// The enum is backed by ushort, so Number is 0 and Reservation is 4.
        /// </summary>
        Number,
        Bit,
        HighByte,
        LowByte,
        Reservation
    }

    /// <summary>
    /// 錯誤發生的時段
    /// </summary>
    public enum ErrorPeriodType
    {
        Current_Error,
        Error_History
    }
}
