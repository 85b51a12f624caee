/*
 * Gives the localization base class a ResourceManager over the named Language resources.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Resources
{
	/// <summary>
	/// Multi-language String
	/// </summary>
	public class Language : LanguageResourceBase
	{
		ResourceManager stringResource;
		protected override ResourceManager StringResource
		{
			get
			{
				return stringResource;
			}
		}
		/// <summary>
		/// Private, so only code inside this class can call it directly.
		/// </summary>
		private Language()
		{
			var strSER=$"PelreLin.DranoVel.Localization.Resources.Language";
			// Resources are looked up in the assembly that defines UnifiedLanguage, not in this
			// one.
			stringResource = new ResourceManager(strSER, typeof(UnifiedLanguage).Assembly);
		}
	}
}
