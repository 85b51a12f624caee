using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.UI.Resources
{
	/// <summary>
	/// The language wrapper class which provides simplified access to the string resource.
	/// </summary>
	public class Language : LanguageResourceBase
	{
		private ResourceManager stringResource = null;

		protected override ResourceManager StringResource
		{
			get
			{
				return stringResource;
			}
		}

		/// <summary>
		/// The constructor is private, so only LanguageResourceBase or this class can make an
		/// instance; strings come from the shared localization assembly.
		/// </summary>
		private Language()
		{
			stringResource = new ResourceManager(
				"PelreLin.DranoVel.Localization.Resources.Language",
				typeof(UnifiedLanguage).Assembly);
		}
	}
}
