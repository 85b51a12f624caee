/*
 * Contract for toolbox view state: displayed content, enable and tab flags, search text and its
 * length limit, the tab model, URL and HTML bytes.
 */
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxViewModel
    {
        object DisplayContent { get; }
        bool HasTabItems { get; }
        byte[] HtmlByteData { get; set; }
        bool IsEnable { get; }
        string NullSearchText { get; }
        string SearchedText { get; set; }
        int SearchTextMaxLength { get; set; }
        ITabViewModel TabViewModel { get; }
        string TheUrl { get; set; }
    }
}
