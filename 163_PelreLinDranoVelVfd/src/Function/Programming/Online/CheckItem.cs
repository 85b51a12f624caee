/*
 * Holds a function name and the error message reported for it; both default to empty.
 */
namespace PelreLin.DranoVel.Vfd.Function.Programming.Online
{
    public class CheckItem
    {
        public CheckItem()
        {
        }

        public string FunctionName { get; set; } = "";

        public string ErrorMessage { get; set; } = "";
    }
}
