using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    /// <summary>
    /// The toolbox's tabs: the tab item set as ToolBoxTabItem is added and selected, its content
    /// is what the toolbox shows, and the searched text and the current document go to it.
    /// </summary>
    public class ToolBoxManager : TabViewManager, IToolBoxManager
    {
        private bool isEnable = true;
        private string searchText = string.Empty;

        public object DisplayContent
        {
            get { return ToolBoxTabItem?.DisplayContent; }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set { Set(ref isEnable, value); }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (Set(ref searchText, value))
                {
                    ToolBoxTabItem?.SearchTextChange(value);
                }
            }
        }

        public IToolBoxTabItemViewModel ToolBoxTabItem
        {
            get { return SelectedTabItem as IToolBoxTabItemViewModel; }
            set
            {
                if (value != null && !System.Linq.Enumerable.Contains(TabViewModel.TabItems, value))
                {
                    AddTabItem(value);
                }
                SelectedTabItem = value;
                RaisePropertyChanged("ToolBoxTabItem");
                RaisePropertyChanged("DisplayContent");
            }
        }

        public void CurrentDocumentChanged(IDocumentPanel doucment)
        {
            ToolBoxTabItem?.CurrentDocumentChanged(doucment);
        }
    }
}
