/*
 * Feeds a library detail view. ShowLibraryItem replaces the shown list with the manager's library
 * object of the same name, wrapping template libraries in a tree node, and ClearLibraryObject
 * empties it. The view binds to a read-only wrapper over the private list, and selection changes
 * are passed on through the ClickCurrentLibraryItem event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// 库视图模型
    /// </summary>
    public class LibraryViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// 库管理器
        /// </summary>
        private ILibraryManager libraryManager;

        /// <summary>
        /// 选择的库对象
        /// </summary>
        private ReadOnlyObservableCollection<ILibraryItem> selectLibraryObject;

        /// <summary>
        /// 库对象,默认库模板（Template）只显示 -- Combination 或者 -- TemplateFolder
        /// </summary>
        private ObservableCollection<ILibraryItem> libraryObject = new ObservableCollection<ILibraryItem>();
        #endregion 字段

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>        
        public LibraryViewModel(ILibraryManager libraryManager)
        {
            this.libraryManager = libraryManager;
            // The wrapper is made once over the backing collection, so later Clear and Add calls
            // show through LibraryItemList without replacing the collection.
            selectLibraryObject = new ReadOnlyObservableCollection<ILibraryItem>(libraryObject);
        }
        #endregion 构造函数

        #region 属性
        /// <summary>
        /// 库的列表项
        /// </summary>
        public ReadOnlyObservableCollection<ILibraryItem> LibraryItemList
        {
            get
            {
                return selectLibraryObject;
            }
        }

        /// <summary>
        /// 选择的库的项
        /// </summary>
        public LibraryBase SelectedLibraryItem
        {
            get { return GetProperty(() => SelectedLibraryItem); }
            // OnClickCurrentLibraryItem is the callback handed to SetProperty, so subscribers hear
            // of selections made through this setter.
            set { SetProperty(() => SelectedLibraryItem, value, () => OnClickCurrentLibraryItem()); }
        }
        #endregion 属性

        #region 方法
        /// <summary>
        /// 显示库对象项。
        /// </summary>
        public void ShowLibraryItem(LibraryDeveloper.Base.Library libraryItem)
        {
            // The list is cleared first, so a disabled library or a name the manager does not know
            // leaves the view empty; at most one item is ever shown.
            libraryObject.Clear();

            if (libraryItem.IsEnabled)
            {
                // The lookup is by Name in the manager's Libraries and takes the first match.
                var libObj = this.libraryManager.Libraries.FirstOrDefault(obj => obj.Name.Equals(libraryItem.Name));
                if (libObj != null)
                {
                    // A ProgrammingLibrary with a TemplateLayout is shown through a
                    // LibraryTemplateTreeNode built from it, not as the library object itself.
                    if ((libObj is ProgrammingLibrary) && (libObj as ProgrammingLibrary).TemplateLayout != null) //模板
                    {
                        //默认库模板（Template）只显示 -- Combination 或者 -- TemplateFolder
                        var root = new LibraryTemplateTreeNode(libObj as ProgrammingLibrary);
                        libraryObject.Add(root);
                    }
                    else
                    {
                        libraryObject.Add(libObj);
                    }
                }           
            }

            // Announces LibraryItemList as changed, although the property still returns the same
            // wrapper instance.
            base.RaisePropertyChanged("LibraryItemList");
        }

        /// <summary>
        /// 清除所有库对象。
        /// </summary>
        public void ClearLibraryObject()
        {
            if (libraryObject != null)
                libraryObject.Clear();

            base.RaisePropertyChanged("LibraryItemList");
        }

        /// <summary>
        /// 点击当前库的项。
        /// </summary>
        private void OnClickCurrentLibraryItem()
        {
            // The event may have no subscribers; the null-conditional call then does nothing.
            ClickCurrentLibraryItem?.Invoke(SelectedLibraryItem);
        }
        #endregion 方法

        #region 事件
        public event Action<LibraryBase> ClickCurrentLibraryItem;
        #endregion 事件
    }
}
