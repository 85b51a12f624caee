/*
 * Localized strings for this module, served by the base class from a ResourceManager. The manager
 * is built on the Language resources embedded in UnifiedLanguage's assembly.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.VariableTable.Resources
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
    /// The constructor is private, so only code inside this class can create an instance.
    /// </summary>
    private Language()
    {
      stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
    }
  }


}
