using System.Globalization;

namespace PelreLin.DranoVel.UIFramework.Globalization
{
    /// <summary>One resource of language strings.</summary>
    public interface ILanguageResource
    {
        CultureInfo CurrentCulture { get; set; }

        string BaseName { get; }

        string GetString(string name);
    }
}
