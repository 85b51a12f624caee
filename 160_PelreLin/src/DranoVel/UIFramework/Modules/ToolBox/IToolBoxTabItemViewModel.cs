/*
 * Contract for one toolbox tab: a tab page with its own displayed content that is handed the
 * current document and the search text whenever they change.
 */
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxTabItemViewModel : ITabItemViewModel, IDisplayModel, IKeyword, INotifyPropertyChanged
    {
        object DisplayContent { get; }

        void CurrentDocumentChanged(IDocumentPanel document);
        void SearchTextChange(string searchText);
    }
}
