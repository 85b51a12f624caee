/*
 * Turns the selected device node's DeviceErrorType into the enabled state of the front-view and
 * side-view image preview buttons. It returns a boxed bool. The result is true only for CORRECT
 * and WARN_LACKCONTENT, and false for every other error type, for null and for values of any other
 * type. ConvertBack throws.
 */
using PelreLin.DranoVel.Product.FileManager;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// 設備管理區視窗，機殼前視圖圖片或是機殼側視圖圖片的預覽按鈕啟用狀態轉換器
    /// </summary>
    public class DevReposImageButtonIsEnableConverter : IValueConverter
    {
        /// <summary>
        /// value值轉換器
        /// value值為選中的節點的DeviceErrorType類型
        /// </summary>
        /// <param name="value">選中的裝置節點DeviceErrorType類型</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>根據value(DeviceErrorType類型)值，實現機殼前視圖圖片或是機殼側視圖圖片 預覽按鈕是否啟用的狀態</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 僅在無錯誤或僅缺少檔案警告時啟用預覽按鈕
            if (value is DeviceErrorType)
            {
                // Filled by the TryParse below from the enum's name.
                DeviceErrorType deviceErrorType;
                // This is the same round trip as in the visibility converters: ToString gives the
                // name, which is parsed back to DeviceErrorType without regard to case.
                if (Enum.TryParse(value.ToString(), true, out deviceErrorType)&& (deviceErrorType == DeviceErrorType.CORRECT || deviceErrorType == DeviceErrorType.WARN_LACKCONTENT))
                {
                    // Example: a node that is CORRECT, or that is only missing content, keeps its
                    // preview button clickable.
                    return true;
                }
            }
            // Reached for every other error type, for null and for non-DeviceErrorType values, so
            // the button defaults to disabled.
            return false;
        }
        /// <summary>
        /// 不實現值轉換器
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        object IValueConverter.ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; a binding that writes back gets NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
