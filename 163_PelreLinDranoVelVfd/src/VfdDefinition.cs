/*
 * Drive definition enums: language codes numbered from None at 0, and a file version list.
 */
namespace PelreLin.DranoVel.Vfd
{
  public static class VfdDefinition
  {
    /// <summary>
    /// This is the language type that IVfdCommunication.GetLanguage returns alongside a text
    /// Encoding.
    /// </summary>
    public enum LanguageCodeType
    {
      /// <summary>no language version</summary>
      None = 0,
      /// <summary>English</summary>
      English = 1,
      /// <summary>Traditional Chinese</summary>
      TraditionalChinese = 2,
      /// <summary>Simplified Chinese</summary>
      SimplifiedChinese = 3,
      /// <summary>Turkish</summary>
      Turkish = 4,
      /// <summary>Portuguese</summary>
      Portuguese = 5,
      /// <summary>Spanish</summary>
      Spanish = 6,
      /// <summary>French</summary>
      French = 7,
      /// <summary>Russian</summary>
      Russian = 8,
      /// <summary>Polski</summary>
      Polski = 9,
    }
    public enum FileVersion
    {
      /// <summary>
      /// The underscore lets the member name begin with digits, which a C# identifier cannot do.
      /// </summary>
      _20160720 = 1
    }

  }
}
