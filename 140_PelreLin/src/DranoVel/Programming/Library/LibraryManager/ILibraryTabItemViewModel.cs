using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// Interface ILibraryTabItemViewModel
    /// </summary>
    internal interface ILibraryTabItemViewModel : ITabItemViewModel, INotifyPropertyChanged, ICommandRerouter
    {
        /// <summary>
        /// 顯示的對應View的 Model
        /// </summary>
        object DisplayContent { get; }

        /// <summary>
        /// 當 Document 改變時
        /// </summary>
        /// <param name="document"></param>
        void CurrentDocumentChanged(IDocumentPanel document);

        /// <summary>
        /// 搜尋的文字改變時
        /// </summary>
        /// <param name="searchText"></param>
        void SearchTextChange(string searchText);
    }
}
