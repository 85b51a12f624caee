using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// Library Manager Interface
    /// </summary>
    public interface ILibraryNodeManager : ITabViewManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Library Panel 對應顯示
        /// </summary>
        object DisplayContent { get; }

        /// <summary>
        /// Raised to ask that a library layout be shown.
        /// </summary>
        event EventHandler<LibraryNodeEventArgs> ActivateLayout;

        /// <summary>
        /// 搜尋的Text
        /// </summary>
        string SearchText { get; set; }

        /// <summary>
        /// Tells whether the given device differs from the one currently shown.
        /// </summary>
        bool CheckDeviceIsChange(object device);


        /// <summary>
        /// Clears stored data; the device argument is optional.
        /// </summary>
        void ClearAllDate(object device=null);
        /// <summary>
        /// Current Document Change 時
        /// </summary>
        /// <param name="doucment"></param>
        void CurrentDocumentChanged(UIFramework.Modules.Layout.IDocumentPanel doucment);

        /// <summary>
        /// 顯示View
        /// </summary>
        void ShowLayout(E_LibNodePage eNodePage);

        /// <summary>
        /// Is Enable
        /// </summary>
        bool IsEnable { get; set; }

        /// <summary>
        /// Adds a tab for a library manager bound to one device.
        /// </summary>
        void AddLibraryTabItem(ProgrammingLibraryManager manager, DeviceInfoObject deviceInfoObject );

    }
}
