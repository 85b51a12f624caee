/*
 * Declares three variable color kinds: one default and two named variants.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public enum ColorType
    {
        VAR_DEFAULT_COLOR_TYPE,
        VAR_GLOVAR_COLOR_TYPE,
        VAR_LOCVAR_COLOR_TYPE
    }
}
