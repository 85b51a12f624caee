/*
 * Drives a download of a DownloadItem tree to the device. InitialDownloadItem resets the root and
 * records the connection result in its CheckStatus. StartDownloadToDevice then sets the root to
 * Downloading, hooks PropertyChanged handlers on the root and its selected children, and asks each
 * eligible tool node to start its own download. While the root stays Downloading, each child
 * Progress change rebuilds the root's "done/total" text. When the root's status leaves
 * Downloading, both handlers detach themselves. SetDownloadFailure marks unfinished selected items
 * as failed, working depth-first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.UpDownloadInfo
{
    public class DownloadHelper
    {
        #region Functions
        /// <summary> Initial download item. </summary>
        /// <param name="isConnect">         true to is connect. </param>
        /// <param name="downloadItems">     The download item. </param>
        public static void InitialDownloadItem(bool isConnect, DownloadItem downloadItems)
        {
            if (downloadItems == null)
            {
                return;
            }
            DownloadItem.ResetAllDownloadItemAllStatus(downloadItems);

            if (isConnect)
            {
                downloadItems.CheckStatus = CheckStatus.Success;
            }
            else
            {
                downloadItems.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                // A Failure here blocks the later start, because StartDownloadToDevice returns at
                // once for a root whose CheckStatus is Failure.
                downloadItems.CheckStatus = CheckStatus.Failure;
            }
        }

        /// <summary>
        /// Begins a start download to device. Just all success to start
        /// </summary>
        /// <param name="downloadItem">      The download item. </param>
        /// <param name="resource">          The resource. </param>
        public static void StartDownloadToDevice(DownloadItem downloadItem, IReadOnlyDictionary<string, IToolNode> funtionNodes, object resource = null)
        {
            if (downloadItem == null || downloadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }

            // Only children whose IsSelected is exactly false are left out; every other child
            // takes part in the count and the event hooks.
            List<DownloadItem> childItems = downloadItem.ChildItems.Where(x => x.IsSelected != false).ToList();

            // Nothing starts unless at least one selected child passed its check. With no selected
            // children, Any is false and the method returns.
            if (!childItems.Any(x => x.CheckStatus != CheckStatus.Failure))
            {
                return;
            }

            downloadItem.SetStatus(DownloadStatus.Downloading);
            // Starts at, for example, "Downloading: 0/3", where the prefix is the localized
            // COM_DOWNLOAD_DOWNLOADING text. The child handler rewrites this count as children
            // finish.
            downloadItem.Progress = $"{Language.COM_DOWNLOAD_DOWNLOADING}: 0/{childItems.Count}";

            // Handlers are attached before any node is started, so progress changes raised while
            // the nodes start are not missed.
            downloadItem.PropertyChanged += DownloadItem_PropertyChanged;
            foreach (DownloadItem childItem in childItems)
            {
                childItem.PropertyChanged += ChildrenDownloadItem_PropertyChanged;
            }

            // Nodes are chosen by their own DownloadItem's check and selection, not by the
            // childItems list. A node that throws is logged and the loop goes on, so one failing
            // node does not stop the others.
            foreach (KeyValuePair<string, IToolNode> item in funtionNodes)
            {
                if (item.Value != null && item.Value.DownloadItem != null && item.Value.DownloadItem.CheckStatus != CheckStatus.Failure &&
                    item.Value.DownloadItem.IsSelected != false)
                {
                    try
                    {
                        item.Value.StartDownloadToDevice(resource);
                    }
                    catch (Exception e)
                    {
                        LogService.Error(item.Key + " StartDownloadToDevice Error.", e);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Recurses into each child that has not reached Success before marking the item itself, so
        /// the deepest items are marked first. A successful child keeps its status, and its subtree
        /// is skipped. The item itself becomes Failure only when it is not deselected and its check
        /// has not already failed, which preserves the check's own description.
        /// </summary>
        public static void SetDownloadFailure(DownloadItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.ChildItems.Any())
            {
                foreach (DownloadItem cItem in item.ChildItems)
                {
                    if (cItem.Status != DownloadStatus.Success)
                    {
                        SetDownloadFailure(cItem);
                    }
                }
            }

            // If select node is not check, failure item can't be replace by Failure.
            if (item.IsSelected != false && item.CheckStatus != CheckStatus.Failure)
            {
                item.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                item.SetStatus(DownloadStatus.Failure);
            }
        }

        #region Event-Handlers
        private static void ChildrenDownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DownloadItem item))
            {
                return;
            }

            // Recomputes the count from all selected siblings on every Progress change. A child
            // counts as done at Success, or at Percent with Progress "100%". For example, Success,
            // Percent "100%" and Percent "40%" give "…: 2/3". Changes are ignored once the parent
            // has left Downloading.
            if (e.PropertyName == nameof(item.Progress)
                && item.ParentNode.Status == DownloadStatus.Downloading)
            {
                var mChildItems = item.ParentNode.ChildItems.Where(x => x.IsSelected != false).ToList();
                item.ParentNode.Progress =
                    $"{Language.COM_DOWNLOAD_DOWNLOADING}: {mChildItems.Count(x => x.Status == DownloadStatus.Success || (x.Status == DownloadStatus.Percent && x.Progress == "100%"))}/{mChildItems.Count}";
            }
        }

        private static void DownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DownloadItem item))
            {
                return;
            }

            // Fires on any property change of the root, but only a status other than Downloading,
            // such as Success or Failure, leads to unhooking.
            if (item.Status == DownloadStatus.Downloading)
            {
                return;
            }
            // Uses the same IsSelected filter as the attach step in StartDownloadToDevice, so the
            // children hooked there are the ones unhooked here.
            foreach (var ci in item.ChildItems.Where(x => x.IsSelected!=false ))
            {
                ci.PropertyChanged -= ChildrenDownloadItem_PropertyChanged;
            }
            item.PropertyChanged -= DownloadItem_PropertyChanged;
        }
        #endregion Event-Handlers
    }
}
