/*
 * Drives an upload of an UploadItem tree from the device, mirroring the download helper.
 * InitialUploadItem resets the root and records the connection result in its CheckStatus.
 * StartUploadToDevice sets the root to Uploading, hooks PropertyChanged on the root and its
 * selected children, and asks each eligible tool node to start uploading. Child Progress changes
 * rebuild the root's "done/total" text while it stays Uploading, and the handlers detach once it
 * leaves that status. SetUploadFailure marks unfinished selected items as failed, working
 * depth-first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.UpDownloadInfo
{
    public class UploadHelper
    {
        #region Functions
        /// <summary> Initial upload item. </summary>
        /// <param name="isConnect">           true to is connect. </param>
        /// <param name="uploadItem">          The upload item. </param>
        public static void InitialUploadItem(bool isConnect, UploadItem uploadItem)
        {
            if (uploadItem == null)
            {
                return;
            }
            UploadItem.ResetAllUploadItemAllStatus(uploadItem);

            if (isConnect)
            {
                uploadItem.CheckStatus = CheckStatus.Success;
            }
            else
            {
                uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                // A Failure here makes StartUploadToDevice return at once for this root, so no
                // node is asked to upload.
                uploadItem.CheckStatus = CheckStatus.Failure;
            }
        }

        /// <summary>
        /// Begins a start Upload to device. Just all success to start
        /// </summary>
        /// <param name="uploadItem">     uploadItem item. </param>
        /// <param name="resource">          The resource. </param>
        public static void StartUploadToDevice(UploadItem uploadItem, IReadOnlyDictionary<string, IToolNode> funtionNodes, object resource = null)
        {
            if (uploadItem == null || uploadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }

            // Children whose IsSelected is exactly false are excluded; all others are counted and
            // hooked.
            List<UploadItem> childItems = uploadItem.ChildItems.Where(x => x.IsSelected != false).ToList();

            // The upload starts only if at least one selected child passed its check. An empty
            // selection also returns here.
            if (!childItems.Any(x => x.CheckStatus != CheckStatus.Failure))
            {
                return;
            }

            uploadItem.SetStatus(UploadStatus.Uploading);
            // Starts at, for example, "Uploading: 0/4", using the localized COM_UPLOAD_UPLOADING
            // prefix. The child handler replaces the count as children complete.
            uploadItem.Progress = $"{Language.COM_UPLOAD_UPLOADING}: 0/{childItems.Count}";

            // The hooks go on before any node starts, so progress raised during the start calls is
            // seen.
            uploadItem.PropertyChanged += UploadItem_PropertyChanged;
            foreach (UploadItem childItem in childItems)
            {
                childItem.PropertyChanged += ChildrenUploadItem_PropertyChanged;
            }

            // Eligibility comes from each node's own UploadItem check and selection. Each node is
            // started through StartUploadFromDevice, and an exception is logged without stopping
            // the remaining nodes.
            foreach (KeyValuePair<string, IToolNode> item in funtionNodes)
            {
                if (item.Value != null && item.Value.UploadItem != null && item.Value.UploadItem.CheckStatus != CheckStatus.Failure &&
                    item.Value.UploadItem.IsSelected != false)
                {
                    try
                    {
                        item.Value.StartUploadFromDevice(resource);
                    }
                    catch (Exception e)
                    {
                        LogService.Error(item.Key + " StartUploadFromDevice Error.", e);
                    }
                }
            }
        }
        #endregion Functions
        /// <summary> Set Upload Failure. </summary>
        /// <param name="item">            The upload item. </param>
        public static void SetUploadFailure(UploadItem item)
        {
            // A null item is ignored, which also ends the recursion safely for missing items.
            if (item == null)
            {
                return;
            }

            if (item.ChildItems.Any())
            {
                foreach (UploadItem cItem in item.ChildItems)
                {
                    // Unlike the download side, completion is judged by comparing Progress text
                    // with the localized COM_UPLOAD_SUCCESS string, not by Status. So a child
                    // whose Progress shows that exact text, and its subtree, is left unchanged.
                    if (cItem.Progress != UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_SUCCESS"))
                    {
                        SetUploadFailure(cItem);
                    }
                }
            }

            // If select node is not check, failure item can't be replace by Failure.
            if (item.IsSelected != false && item.CheckStatus != CheckStatus.Failure)
            {
                item.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                item.SetStatus(UploadStatus.Failure);
            }
        }

        #region Event-Handlers
        private static void ChildrenUploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is UploadItem item))
            {
                return;
            }

            // On each child Progress change the parent's text is rebuilt from every selected
            // sibling. Success, or Percent with "100%", counts as done: two done out of five gives
            // "…: 2/5". Nothing is rewritten once the parent is no longer Uploading.
            if (e.PropertyName == nameof(item.Progress)
                && item.ParentNode.Status == UploadStatus.Uploading)
            {
                var mChildItems = item.ParentNode.ChildItems.Where(x => x.IsSelected != false).ToList();
                item.ParentNode.Progress =
                    $"{Language.COM_UPLOAD_UPLOADING}: {mChildItems.Count(x => x.Status == UploadStatus.Success || (x.Status == UploadStatus.Percent && x.Progress == "100%"))}/{mChildItems.Count}";
            }
        }

        private static void UploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is UploadItem item))
            {
                return;
            }

            // Every property change on the root reaches this handler, but it unhooks only after
            // the status moves away from Uploading.
            if (item.Status == UploadStatus.Uploading)
            {
                return;
            }
            // Applies the same IsSelected filter used when attaching, so the same set of children
            // is unhooked.
            foreach (var ci in item.ChildItems.Where(x => x.IsSelected != false))
            {
                ci.PropertyChanged -= ChildrenUploadItem_PropertyChanged;
            }
            item.PropertyChanged -= UploadItem_PropertyChanged;
        }
        #endregion Event-Handlers
    }
}
