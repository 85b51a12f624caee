/*
 * Holds one series' library tree for display. Each top-level node stands for one Title and Company
 * pair, and each call to NewLibraryVersionTree adds that library's version as a child LibraryItem
 * under it, creating the node when it is missing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{

    /// <summary>
    /// 库管理系列
    /// </summary>
    public class LibrarySeries : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// 节点集合
        /// </summary>
        private ObservableCollection<ILibraryObject> libraries = new ObservableCollection<ILibraryObject>();
        #endregion 字段

        #region 属性
        /// <summary>
        /// ID值
        /// </summary>
        public string Series { get; set; }

        /// <summary>
        /// 节点展开
        /// </summary>
        public bool IsExpanded { get; set; } = true;

        /// <summary>
        /// 可视的
        /// </summary>
        public bool IsVisable { get; set; }

        /// <summary>
        /// 本地节点集合
        /// </summary>
        public ObservableCollection<ILibraryObject> Nodes
        {
            // Returns the live collection, so nodes added later reach any binding through its
            // change notifications.
            get { return libraries; }
        }
        #endregion 属性

        #region 方法
        #region Public
        /// <summary>
        /// 添加新库版本树节点。
        /// </summary>
        public void NewLibraryVersionTree(LibraryDeveloper.Base.Library library)
        {
            // A null library is ignored. Matching uses Title and Company only: versions 1.0 and
            // 2.0 of the same Title and Company end up as two children of one node, while the same
            // Title from another Company gets its own node.
            if (library != null)
            {
                if (libraries.Where(lib => lib.Title.Equals(library.Title) && lib.Company.Equals(library.Company)).Any() == true)
                {
                    var selectLibrary = libraries.FirstOrDefault(lib => lib.Title.Equals(library.Title) && lib.Company.Equals(library.Company));

                    if (selectLibrary != null)
                    {
                        // The version is added as a child display item whose Parent is the
                        // existing group node.
                        selectLibrary.AddNode(new LibraryItem() { DisplayName = library.Version, Parent = selectLibrary });
                    }
                }
                else
                {
                    // The new group node copies only the naming, namespace, series, path and
                    // uninstall fields from the first library seen; the version goes to the child
                    // item, not the node.
                    LibraryDeveloper.Base.Library newlibrary = new LibraryDeveloper.Base.Library(new LibraryInformation(), null); //用来显示的 Library 节点，不需要初始化 LibraryManager
                    newlibrary.Name = library.Name;
                    newlibrary.DisplayName = library.DisplayName;

                    newlibrary.NameSpace = library.NameSpace;
                    newlibrary.Series = library.Series;
                    newlibrary.Title = library.Title;
                    newlibrary.Company = library.Company;
                    newlibrary.FilePath = library.FilePath;
                    newlibrary.CanNotUninstall = library.CanNotUninstall;

                    newlibrary.AddNode(new LibraryItem() { DisplayName = library.Version, Parent = newlibrary });

                    libraries.Add(newlibrary);
                }
            }
        }
        #endregion #region Public
        #endregion 方法
    }
}
