using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.BribeLor.Helpers
{
    /// <summary>
    /// 图像转化
    /// </summary>
    public class ImageConverter : IValueConverter
    {

        /// <summary>
        /// 类型转化
        /// </summary>
        /// <param name="value">输入参数</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">传递的额外参数</param>
        /// <param name="culture">语言</param>
        /// <returns>转化对象</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or empty input gives null so the bound image stays blank instead of throwing on
            // a bad Uri.
            if (value != null && !value.ToString().Equals(string.Empty))
            {
                //返回位图图像
                return new BitmapImage(new Uri(value.ToString()));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 调用接口方法
        /// </summary>
        /// <param name="value">输入参数</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">传递的额外参数</param>
        /// <param name="culture">语言</param>
        /// <returns>错误信息</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter; binding back always throws.
            throw new NotSupportedException();
        }
    }
}
