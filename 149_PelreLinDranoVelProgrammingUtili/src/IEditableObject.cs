using System;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Core;
namespace PelreLin.DranoVel.Programming.Utility
{
    /// <summary>
    /// Read-only contract for an editable object: every member here is get-only, and changes are
    /// announced through INotifyPropertyChanged.
    /// </summary>
    public interface IEditableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 如果是控件有名稱的話存控件Name,如果是變數存變數名稱(ex:b.0)
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// For iStudioConnected State Synchronization
        /// </summary>
        bool IsSystemDefault
        {
            get;
        }

        /// <summary>
        /// 物件是否隱形
        /// </summary>
        bool IsHidden
        {
            get;
        }

        /// <summary>
        /// GUID
        /// </summary>
        Guid GlobalId
        {
            get;
        }

        /// <summary>
        /// 是否可修改命名
        /// </summary>
        bool IsEnableRename
        {
            get;
        }
    }
}
