using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Error codes of the block editing messages (numbers within their message centre).
    /// </summary>
    public enum ERROR_CODE_DEF_BLOCK
    {
        CANNOT_PASTE_TO_LADDER_EDITOR = 1,
        NOT_ALLOW_ENTER_TRANSITION_IN_CONTENT_BODY = 2,
    }

    /// <summary>
    /// The text of a message: centre and number name the language string as the error codes do (str_CCCC.NNNN).
    /// </summary>
    public static class MessageCenterManager
    {
        public const string CenterKey1400 = "1400";
        public const string CenterKey4000 = "4000";

        public static string GetMessage(string centerKey, int code)
        {
            return UIFrameworkManager.LanguageManager.GetString(string.Format("str_{0}.{1:D4}", centerKey, code));
        }
    }
}
