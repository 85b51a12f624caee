using System.ComponentModel;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels
{
    /// <summary>
    /// The library panel: the toolbox panel shown over the library node manager's pages (the
    /// library manager has the toolbox manager's members but its own tab-item type).
    /// </summary>
    public class LibraryNodeViewModel : ToolBoxViewModel
    {
        public LibraryNodeViewModel(ILibraryNodeManager manager)
            : base(new LibraryToolBoxManager(manager))
        {
        }

        private class LibraryToolBoxManager : IToolBoxManager
        {
            private readonly ILibraryNodeManager manager;

            public LibraryToolBoxManager(ILibraryNodeManager manager)
            {
                this.manager = manager;
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add { manager.PropertyChanged += value; }
                remove { manager.PropertyChanged -= value; }
            }

            public object DisplayContent => manager.DisplayContent;

            public bool IsEnable { get => manager.IsEnable; set => manager.IsEnable = value; }

            public string SearchText { get => manager.SearchText; set => manager.SearchText = value; }

            public IToolBoxTabItemViewModel ToolBoxTabItem { get; set; }

            public ITabItemViewModel SelectedTabItem { get => manager.SelectedTabItem; set => manager.SelectedTabItem = value; }

            public Dock TabStripPlacement { get => manager.TabStripPlacement; set => manager.TabStripPlacement = value; }

            public ITabViewModel TabViewModel { get => manager.TabViewModel; set => manager.TabViewModel = value; }

            public void AddTabItem(ITabItemViewModel item) => manager.AddTabItem(item);

            public void ClearAllTabItem() => manager.ClearAllTabItem();

            public void RemoveTabItem(ITabItemViewModel item) => manager.RemoveTabItem(item);

            public void CurrentDocumentChanged(IDocumentPanel doucment) => manager.CurrentDocumentChanged(doucment);
        }
    }
}
