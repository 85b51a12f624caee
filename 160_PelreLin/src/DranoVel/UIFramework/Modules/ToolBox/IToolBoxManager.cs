/*
 * Contract for the toolbox tab manager, adding displayed content, an enable flag, search text and
 * the current toolbox tab, plus a current-document change hook.
 */
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxManager : ITabViewManager, INotifyPropertyChanged
    {
        object DisplayContent { get; }
        bool IsEnable { get; set; }
        string SearchText { get; set; }
        IToolBoxTabItemViewModel ToolBoxTabItem { get; set; }

        void CurrentDocumentChanged(IDocumentPanel doucment);
    }
}
