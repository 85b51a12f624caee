/*
 * Contract that maps an API name to a help link string.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IApiToolBoxFunction
    {
        string GetApiHelpUrl(string apiName);
    }
}
