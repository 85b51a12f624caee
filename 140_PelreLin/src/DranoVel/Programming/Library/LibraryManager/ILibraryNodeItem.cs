using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// Library Node [File 下的 Node] 的 Interface
    /// </summary>
    public interface ILibraryNodeItem : IDIATreeNodeItem, INotifyPropertyChanged, ICommandRerouter, IDisposable
    {
        /// <summary>
        /// Version
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Author
        /// </summary>
        string Author { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// FilePath
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// 系別，註冊要帶入
        /// </summary>
        string Series { get; set; }
    }

    /// <summary>
    /// Selects which library page is shown.
    /// </summary>
    public enum E_LibNodePage
    {
        E_SyvoNia,
        E_UserDefined
    }
}
