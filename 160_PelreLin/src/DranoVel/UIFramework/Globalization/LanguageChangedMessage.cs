/*
 * A marker message with no data: its type alone announces a language change.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    using PelreLin.DranoVel.UIFramework.Modules;

    public class LanguageChangedMessage: IMessage
    {
        public LanguageChangedMessage()
        {
        }
    }
}
