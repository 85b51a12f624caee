/*
 * Turns a value into a Visibility for the extension-card display. An integer 0 gives Collapsed,
 * while any other integer, or any text that is not an integer, gives Visible. Converting back is
 * not supported.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
	using System;
	using System.Windows.Data;
	using System.Windows;
	using DevExpress.Xpf.Editors;

	public class ModuleVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			/* 当前控制器不支持扩展卡，不能显示扩展卡 */
			int intValue = 0;
			// The parse uses ToString(), so the integer 0 and the string "0" both give Collapsed.
			if(int.TryParse(value.ToString(), out intValue))
			{ 
				if (intValue == 0)
				{
					return Visibility.Collapsed;
				}

				return Visibility.Visible;
			}

			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
		{
			throw new NotSupportedException();
		}
	}
}
