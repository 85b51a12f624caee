/*
 * A view model whose ToString returns its DisplayName.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    public class LanguageObject : UIViewModelBase
    {
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
