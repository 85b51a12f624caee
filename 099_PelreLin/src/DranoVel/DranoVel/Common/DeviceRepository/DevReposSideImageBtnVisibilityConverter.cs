/*
 * Shows the chassis side-view preview button only for the jpg and emf file formats, reversing the
 * default used by the front-view converters. Any other format, null, or a value that is not a
 * FileFormat yields Collapsed. The result feeds a Visibility binding in the device repository
 * window. Conversion back to the source is not supported.
 */
using PelreLin.DranoVel.Product.FileManager;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Works as a whitelist, so a format becomes previewable from the side only by adding it to the
    /// comparison in Convert.
    /// </summary>
    public class DevReposSideImageBtnVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// value值轉換器
        /// value值為選中的節點的FileFormat類型
        /// </summary>
        /// <param name="value">選中的裝置節點FileFormat類型</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>根據value(FileFormat類型)值，實現機殼側視圖預覽按鈕的顯示狀態</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // 僅支持圖片預覽顯示的FileFormat檔案類型
            if (value is FileFormat)
            {
                // Filled by the TryParse below from the enum's name.
                FileFormat fileFormat;
                // The boxed enum's name is parsed back to FileFormat without regard to case.
                // Inside this branch the result is Collapsed unless the format matches.
                if (Enum.TryParse(value.ToString(), true, out fileFormat))
                {
                    // Example: emf gives Visible, while bmp or pdf give Collapsed.
                    if (fileFormat == FileFormat.jpg || fileFormat == FileFormat.emf)
                    {
                        // 返回顯示狀態
                        return Visibility.Visible;
                    }
                    // 返回隱藏顯示狀態
                    return Visibility.Collapsed;
                }
            }
            // 返回隱藏顯示狀態
            return Visibility.Collapsed;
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
            // Writing back is refused with NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
