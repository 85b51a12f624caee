/*
 * Supplies localized text to XAML through a binding that can refresh when the language changes.
 * ProvideValue builds a one-way binding to the language manager's CurrentCulture property, so each
 * change notification on it re-runs the shared converter. The converter ignores the culture value
 * it receives and looks up Key, optionally within ResourceName, through the same manager.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelreLin.DranoVel.UIFramework.Globalization
{
	/// <summary>
	/// I18N extension.
	/// </summary>
	public class I18NExtension : MarkupExtension
	{
		/*******************************************************************/
		/*******************************************************************/

		/// <summary>
		/// Gets/Sets key.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets/Sets resource name.
		/// </summary>
		public string ResourceName { get; set; }

		/*******************************************************************/

		/// <summary>
		/// Constructor.
		/// </summary>
		public I18NExtension() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public I18NExtension(string key) : this(key, null) { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public I18NExtension(string key, string resourceName)
		{
			Key = key;
			ResourceName = resourceName;
		}

		/*******************************************************************/

		/// <summary>
		/// Provides value.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			Binding binding = new Binding();
			binding.Source = UIFrameworkManager.LanguageManager;
			binding.Path = new System.Windows.PropertyPath("CurrentCulture");
			binding.Converter = _converter;
			// Key and ResourceName are captured into the array at this moment, so setting them
			// after ProvideValue runs does not change the binding.
			binding.ConverterParameter = new string[] { Key, ResourceName };
			binding.Mode = BindingMode.OneWay;

			// Delegating to Binding.ProvideValue attaches the binding to the target property
			// rather than returning the Binding object itself.
			return binding.ProvideValue(serviceProvider);
		}

		/*******************************************************************/
		/*******************************************************************/

		/// <summary>
		/// Keep a converter instance.
		/// </summary>
		private static readonly BindingConverter _converter = new BindingConverter();

		/*******************************************************************/

		/// <summary>
		/// Binding converter.
		/// </summary>
		private class BindingConverter : IValueConverter
		{
			/*******************************************************************/

			/// <summary>
			/// Convert.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				string[] parameters = parameter as string[];
				// Only the two-element array built in ProvideValue is accepted.
				if (parameters == null || parameters.Length != 2)
				{
					throw new NotSupportedException();
				}

				// A null, empty or whitespace resource name uses the single-argument lookup, e.g.
				// parameters {"Title", ""} calls GetString("Title").
				if (string.IsNullOrWhiteSpace(parameters[1]))
				{
					// With no language manager the null-conditional call yields null instead of
					// throwing.
					return UIFrameworkManager.LanguageManager?.GetString(parameters[0]);
				}

				return UIFrameworkManager.LanguageManager?.GetString(parameters[0], parameters[1]);
			}

			/*******************************************************************/

			/// <summary>
			/// Convert back.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// The binding is OneWay, so no value is ever written back.
				throw new NotSupportedException();
			}
		}
	}
}
