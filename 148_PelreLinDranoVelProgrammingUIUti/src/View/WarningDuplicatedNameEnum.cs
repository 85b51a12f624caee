/*
 * Choices for a duplicate-name warning: rename, replace, or none.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    public enum WarningDuplicatedNameEnum
    {
        Rename,
        Replace,
        None
    }
}
