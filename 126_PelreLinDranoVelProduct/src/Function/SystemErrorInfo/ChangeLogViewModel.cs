/*
 * Holds one change-log tab: a translated title, a connection flag and a list of log entries for
 * the view to bind to. The owner pushes data in through ChangeLog, which rebuilds the list. The
 * title comes from the tab name used as a resource key, and is looked up again on each language
 * change until Dispose detaches the handler.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 此類別為「異動記錄」的ViewModel
    /// </summary>
    public class ChangeLogViewModel : UIViewModelBase, ITabItemViewModel, IDisposable
    {
        bool disposedValue;

        #region 宣告 / 實體化

        /// <summary>
        /// The tab name doubles as the language resource key, for example
        /// "CMS_SystemErrorInfo_PLC_Download_Log", and is kept so the title can be looked up again
        /// later.
        /// </summary>
        public ChangeLogViewModel(string tabName)
        {
            TabName = tabName;
            DisplayName = UIFrameworkManager.LanguageManager.GetString(tabName);
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Leaves TabName and DisplayName unset and does not subscribe to language changes.
        /// </summary>
        public ChangeLogViewModel()
        {

        }
        #endregion
        #region Properties..
        public Object Content
        {
            // Each read builds a new view instance.
            get { return new ChangeLogView(); }
        }

        public Object ContentId
        {
            get { return Guid.NewGuid(); }
        }

        public bool IsConnect
        {
            get { return GetProperty(() => IsConnect); }
            set { SetProperty(() => IsConnect, value); }
        }

        public string TabName { set; get; }

        /// <summary>
        /// 取得或設定異動記錄清單
        /// </summary>
        public List<LogItem> LogList
        {
            get { return GetProperty(() => LogList); }
            set { SetProperty(() => LogList, value); }
        }
        #endregion

        #region Method..
        /// <summary>
        /// 异动记录显示处理
        /// </summary>
        public void ChangeLog(bool isConnect, List<LogItem> changeLogList)
        {
            IsConnect = isConnect;

            // Null input clears the list, while an empty input gives an empty list rather than
            // null.
            if (changeLogList == null)
            {
                LogList = null;
            }
            else
            {
                // Copies only Entry and LogTime into new items, so the bound list does not hold
                // the caller's item objects.
                List<LogItem> dataList = new List<LogItem>();
                foreach (LogItem oldItems in changeLogList)
                {
                    dataList.Add(new LogItem
                    {
                        Entry = oldItems.Entry,
                        LogTime = oldItems.LogTime,
                    });
                }

                LogList = dataList;
            }
        }
        #endregion
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            DisplayName = UIFrameworkManager.LanguageManager.GetString(TabName);
        }

        #region IDisposable
        /// <summary>
        /// Once disposedValue is set, repeat calls do nothing; LogList is cleared on both the
        /// explicit and the finalizer path, but only the explicit path detaches the language
        /// handler.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                }

                LogList = null;

                disposedValue = true;
            }
        }

        ~ChangeLogViewModel()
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
