/*
 * Builds the device tab panel: a left-docked tab view holding up to five child view models, each
 * created only when the enable dictionary maps its key to true. The keys are the property names
 * returned by the static getters, for example "ErrorInfoVM". Tabs are added in a fixed order:
 * system info, error info, error check list, program change log, status change log. Each child is
 * kept in its own property, which stays null when its tab is off, and Dispose disposes and clears
 * whichever ones were created.
 */
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 此類別為「不同裝置」標籤頁面的ViewModel
    /// </summary>
    public class MultiTabViewModel : ViewModelBase, IDisposable
    {
        bool disposedValue;

        #region 宣告 / 實體化

        /// <summary>
        /// The dictionary must not be null, and a missing key counts the same as false. For
        /// example, {"SystemInfoVM": false, "ErrorInfoVM": true} yields a single error-info tab and
        /// leaves the other four properties null.
        /// </summary>
        public MultiTabViewModel(DeviceType deviceType, Dictionary<string, bool> isEnableTabViewDic)
        {
            TabVM = new TabViewModel();
            TabVM.TabStripPlacement = Dock.Left;

            if (isEnableTabViewDic.ContainsKey(GetSystemInfoVM_PropertyName()) && isEnableTabViewDic[GetSystemInfoVM_PropertyName()])
            {
                SystemInfoVM = new SystemInfoViewModel(deviceType);
                TabVM.AddTabItem(SystemInfoVM);
            }

            if (isEnableTabViewDic.ContainsKey(GetErrorInfoVM_PropertyName()) && isEnableTabViewDic[GetErrorInfoVM_PropertyName()])
            {
                ErrorInfoVM = new ErrorInfoViewModel(deviceType);
                TabVM.AddTabItem(ErrorInfoVM);
            }

            if (isEnableTabViewDic.ContainsKey(GetErrorCheckListVM_PropertyName()) && isEnableTabViewDic[GetErrorCheckListVM_PropertyName()])
            {
                ErrorCheckListVM = new ErrorCheckListViewModel(deviceType);
                TabVM.AddTabItem(ErrorCheckListVM);
            }

            if (isEnableTabViewDic.ContainsKey(GetProgramChangeLogVM_PropertyName()) && isEnableTabViewDic[GetProgramChangeLogVM_PropertyName()])
            {
                // Both change-log tabs use the same view model class and differ only in the
                // resource key that gives their title.
                ProgramChangeLogVM = new ChangeLogViewModel("CMS_SystemErrorInfo_PLC_Download_Log");
                TabVM.AddTabItem(ProgramChangeLogVM);
            }

            if (isEnableTabViewDic.ContainsKey(GetStatusChangeLogVM_PropertyName()) && isEnableTabViewDic[GetStatusChangeLogVM_PropertyName()])
            {
                StatusChangeLogVM = new ChangeLogViewModel("CMS_SystemErrorInfo_PLC_STATUS_CHANGE_LOG");
                TabVM.AddTabItem(StatusChangeLogVM);
            }

            // Published after every tab is added, so TabView and TabVM refer to the same object.
            TabView = TabVM;
        }

        #endregion


        #region Propertys..

        /// <summary>
        /// 取得/設定「TabView」觀察數值
        /// </summary>
        public ITabViewModel TabView
        {
            set { SetProperty(() => TabView, value); }
            get { return GetProperty(() => TabView); }
        }

        public TabViewModel TabVM { get; set; }

        public SystemInfoViewModel SystemInfoVM { get; set; }
        public ErrorInfoViewModel ErrorInfoVM { get; set; }
        public ErrorCheckListViewModel ErrorCheckListVM { get; set; }
        public ChangeLogViewModel ProgramChangeLogVM { get; set; }
        public ChangeLogViewModel StatusChangeLogVM { get; set; }

        #endregion

        #region PropertyName..

        // 使用SetProperty或GetProperty的Lambda會導致函式估計需要動態記憶體配置，因此封裝PropertyName
        public static string GetSystemInfoVM_PropertyName()
        {
            // nameof yields the plain property name, here "SystemInfoVM", which must match the key
            // the caller uses in the enable dictionary.
            return nameof(SystemInfoVM);
        }

        public static string GetErrorInfoVM_PropertyName()
        {
            return nameof(ErrorInfoVM);
        }

        public static string GetErrorCheckListVM_PropertyName()
        {
            return nameof(ErrorCheckListVM);
        }

        public static string GetProgramChangeLogVM_PropertyName()
        {
            return nameof(ProgramChangeLogVM);
        }

        public static string GetStatusChangeLogVM_PropertyName()
        {
            return nameof(StatusChangeLogVM);
        }
        #endregion

        #region ...Dispose

        /// <summary>
        /// The disposing flag is not checked, so the child view models are disposed on both the
        /// explicit and the finalizer path; disposedValue turns any later call into a no-op.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The null checks skip tabs that were never enabled.
                if (SystemInfoVM != null)
                {
                    SystemInfoVM.Dispose();
                    SystemInfoVM = null;
                }

                if (ErrorInfoVM != null)
                {
                    ErrorInfoVM.Dispose();
                    ErrorInfoVM = null;
                }

                if (ErrorCheckListVM != null)
                {
                    ErrorCheckListVM.Dispose();
                    ErrorCheckListVM = null;
                }

                if (ProgramChangeLogVM != null)
                {
                    ProgramChangeLogVM.Dispose();
                    ProgramChangeLogVM = null;
                }

                if (StatusChangeLogVM != null)
                {
                    StatusChangeLogVM.Dispose();
                    StatusChangeLogVM = null;
                }

                TabVM = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup through Dispose(false).
        /// </summary>
        ~MultiTabViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
