/*
 * Contract exposing one string key used to pick a toolbox.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IShowToolBox
    {
        /// <summary>
        /// 唯一性的ToolBoxKey，須要跟IToolBoxFunction的key相同
        /// </summary>
        string ToolBoxKey { get; }
    }
}
