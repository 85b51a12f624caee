/*
 * Shows a localized invalid-input warning box and keeps a cache of views keyed by Guid. A cached
 * view stays until it is removed or the cache is cleared, and clearing also closes the
 * DocumentPanelViewModel behind each view.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public static class MsgUtility
    {
        public static void ShowInvalidErrorMessge(string validMsgTip = "", string ErrorMsg = "")
        {
            // The default key is used unless ErrorMsg is non-empty, in which case ErrorMsg itself
            // is looked up as a language key. For example, validMsgTip "abc" with no ErrorMsg
            // gives the default text followed by " : abc".
            var MsgContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            if (ErrorMsg != "")
            {
                MsgContent = UIFrameworkManager.LanguageManager.GetString(ErrorMsg);
            }
            if (validMsgTip != null && validMsgTip != string.Empty)
            {
                MsgContent += " : " + validMsgTip;
            }
            // The caption is always the localized warning title, shown with an OK button and an
            // exclamation icon.
            MessageBoxService.Show(MsgContent, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, default(ButtonType));
        }
    }


    public class ViewCacheSystem
    {
        /// <summary>
        /// The view cache
        /// </summary>
        Dictionary<Guid, System.Windows.Controls.UserControl> viewCache = new Dictionary<Guid, System.Windows.Controls.UserControl>();

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void ClearCache()
        {
            foreach (var key in viewCache.Keys.ToList())
            {
                var docPanelViewModel = viewCache[key].DataContext as DocumentPanelViewModel;
                docPanelViewModel.Close();
            }

            // Entries are dropped only after every cached view has been closed.
            viewCache.Clear();
        }

        /// <summary>
        /// Adds the into cache.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="userControl">The user control.</param>
        public void AddIntoCache(Guid guid, System.Windows.Controls.UserControl userControl)
        {
            // The indexer overwrites any view already stored under the same Guid, where Add would
            // throw.
            this.viewCache[guid] = userControl;
        }

        /// <summary>
        /// Removes from cache.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        public void RemoveFromCache(Guid guid)
        {
            // The indexer assignment adds the key if it is missing, so the Remove that follows
            // succeeds whether or not the guid was cached, and the guid ends up absent either way.
            viewCache[guid] = null;
            viewCache.Remove(guid);
        }

        /// <summary>
        /// Checks the is in cache.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="view">The view.</param>
        /// <returns></returns>
        public bool CheckIsInCache(Guid id, out System.Windows.Controls.UserControl view)
        {
            // On a miss, view is set to null and false is returned.
            return viewCache.TryGetValue(id, out view);
        }
    }
}
