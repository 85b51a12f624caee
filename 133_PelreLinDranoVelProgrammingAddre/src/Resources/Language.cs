/*
 * Supplies LanguageResourceBase with a ResourceManager that reads the Language resources from the
 * assembly holding UnifiedLanguage.
 */
using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Address.View.Resources
{
    public class Language : LanguageResourceBase
	{
		private ResourceManager stringResource;
		protected override ResourceManager StringResource
		{
			get
			{
				return this.stringResource;
			}
		}

		/// <summary>
		/// Private, so only code inside this class can create an instance.
		/// </summary>
		private Language()
		{
			this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
		}
	}
}
