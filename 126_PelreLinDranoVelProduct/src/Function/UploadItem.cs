/*
 * Models one node of a selectable tree of transfer items for a device. Each node keeps a tri-state
 * selection, a transfer status shown as localized progress text, a check status shown as an icon,
 * and password settings. Selection flows both ways: a node's own PropertyChanged handler pushes
 * its IsSelected down to its children, while a parent listens to children added through
 * SetChildItem or SetChildItems and recomputes its tri-state from them. Progress changes flow
 * upward in the same way. The per-instance _isSelected and _isProgress flags keep the two
 * directions from re-triggering each other mid-update.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using System.Reflection;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// A tree node that is both a bindable view model and an ITransmissionStatus, so child access
    /// is offered both as UploadItem and as ITransmissionStatus.
    /// </summary>
    public class UploadItem : NotifyPropertyChangedModel, ITransmissionStatus, IDisposable
    {
        #region ===== Private Fields =====

        private PasswordPageType _passwordPageType = PasswordPageType.PWD_PAGE_NORMAL;
        private bool _canBeSelectedByParent = true;

        #endregion

        #region ===== Public Property =====

        /// <summary>
        /// 设备的操作界面类型
        /// </summary>
        public PasswordPageType PasswordPageType
        {
            get { return _passwordPageType; }
            set { Set(ref _passwordPageType, value); }
        }
        /// <summary>
        /// 标示此节点是否能回被父节点勾选
        /// </summary>
        /// <remarks>
        /// 目的是为了在一键勾选时，部分设备上实际没有但是描述文件里存在的节点不被勾选
        /// </remarks>
        public bool CanBeSelectedByParent
        {
            get { return _canBeSelectedByParent; }
            set { Set(ref _canBeSelectedByParent, value); }
        }
        public virtual string Id { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Re-entrancy guard for the Progress handlers: while true, Progress notifications from
        /// this node or its children are ignored, so cascaded status writes do not trigger
        /// aggregation again.
        /// </summary>
        private bool _isProgress;
        /// <summary>
        /// Re-entrancy guard for selection: while this node pushes its IsSelected down,
        /// Item_PropertyChanged ignores the children's resulting IsSelected changes, so the parent
        /// does not recompute its own tri-state halfway through the push.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Localization key for Name; when non-empty, Name is read from the language manager and
        /// refreshed on every language change.
        /// </summary>
        private string _key;
        /// <summary>
        /// Last percentage passed to SetStatus(int); it is only shown while uploadStatus is
        /// Percent.
        /// </summary>
        private int _percentProgress;
        private string _progress;
        /// <summary>
        /// Backing state for Status; it is changed only through SetStatus or Initial, and each
        /// change is turned into Progress text by SetProgress.
        /// </summary>
        private UploadStatus uploadStatus;
        public bool IsSupportPassword { get => GetProperty(() => IsSupportPassword); set => SetProperty(() => IsSupportPassword, value); }
        public virtual object Password { get => GetProperty(() => Password); set => SetProperty(() => Password, value); }
        public string PlcIdPassword
        {
            get => GetProperty(() => PlcIdPassword); set => SetProperty(() => PlcIdPassword, value);
        }
        public virtual string PasswordHint { get => GetProperty(() => PasswordHint); set => SetProperty(() => PasswordHint, value); }
        public virtual bool ShowPassword { get => GetProperty(() => ShowPassword); set => SetProperty(() => ShowPassword, value); }
        /// <summary>
        /// Read-only to callers, so the text in Progress cannot drift from the status; use
        /// SetStatus to change it.
        /// </summary>
        public UploadStatus Status { get => uploadStatus; }

        public virtual string Description { get => GetProperty(() => Description); set => SetProperty(() => Description, value); }
        /// <summary>
        /// Reads the list directly, so it is only valid before Dispose sets childItems to null.
        /// </summary>
        public virtual int ChildItemCount { get => childItems.Count; }
        public virtual bool HasChildItem { get => ChildItemCount > 0; }
        /// <summary>
        /// Nullable on purpose: true means fully selected, false means unselected, and null means
        /// only some descendants are selected.
        /// </summary>
        public bool? IsSelected
        {
            get => GetProperty(() => IsSelected);
            set => SetProperty(() => IsSelected, value);
        }
        public IEnumerable<UploadItem> ChildItems { get => childItems; }
        /// <summary>
        /// Bind for Progress Is Idle、It or Complete
        /// </summary>
        public ProgressStatus ProgressStatus
        {
            get => GetProperty(() => ProgressStatus);
            set => SetProperty(() => ProgressStatus, value);
        }

        /// <summary>
        /// Upload/Download/UploadFromAdv/DownloadIntoAdv Result
        /// </summary>
        public ResultStatus ResultStatus
        {
            get => GetProperty(() => ResultStatus);
            set => SetProperty(() => ResultStatus, value);
        }

        /// <summary>
        /// For parent Item Use - Progress Finished Check Status
        /// </summary>
        public UploadItem ParentNode { get; set; }

        public bool DeviceSettingVisible { get; set; }

        /// <summary>
        /// Changing CheckStatus also changes the Check icon path and the ProgressText, so both are
        /// notified by hand here.
        /// </summary>
        public CheckStatus CheckStatus
        {
            get => GetProperty(() => CheckStatus);
            set
            {
                SetProperty(() => CheckStatus, value);
                RaisePropertyChanged("Check");
                RaiseProgressTextChanged();
            }
        }

        /// <summary>
        /// For compatible previous design
        /// </summary>
        public string Check
        {
            get
            {
                // Maps each CheckStatus to a packaged image URI. None and any other value give an
                // empty string, which shows no icon.
                if (CheckStatus == CheckStatus.Warning)
                {
                    return @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/Warning_16x16.png";
                }
                else if (CheckStatus == CheckStatus.Success)
                {
                    return @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/check.png";
                }
                else if (CheckStatus == CheckStatus.Failure)
                {
                    return @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/Delete.png";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Finished Status
        /// </summary>
        public int StatusSelectedIndex
        {
            get => GetProperty(() => StatusSelectedIndex);
            set => SetProperty(() => StatusSelectedIndex, value);
        }

        public string Progress
        {
            get => _progress;
            // Plain field with explicit notifications. The "Progress" notification is what drives
            // both UploadItem_PropertyChanged and the parent's Item_PropertyChanged.
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
                RaiseProgressTextChanged();
            }
        }

        public string ProgressText
        {
            get
            {
                // A failed check hides the progress text, so the icon from Check is shown alone.
                if (CheckStatus == CheckStatus.Failure)
                {
                    return string.Empty;
                }
                return Progress;
            }
        }

        public bool IsEnabled
        {
            get => GetProperty(() => IsEnabled);
            set
            {
                // Bindings to IsPasswordEnabled are also told to refresh, since it is re-raised
                // whenever IsEnabled changes.
                SetProperty(() => IsEnabled, value);
                RaisePropertyChanged("IsPasswordEnabled");
            }
        }
        public bool IsExpanded { get; set; }
        public bool IsLabelDifferentHaveToCompare { get; set; }
        public bool IsWrongStatus { get => GetProperty(() => IsWrongStatus); set => SetProperty(() => IsWrongStatus, value); }
        public bool RetainDisabled { get => GetProperty(() => RetainDisabled); set => SetProperty(() => RetainDisabled, value); }
        public bool IsPasswordEnabled { get => GetProperty(() => IsPasswordEnabled); set => SetProperty(() => IsPasswordEnabled, value); }
        #endregion

        #region ===== Private Field =====

        /// <summary>
        /// Owned children; Dispose disposes each of them and then sets the list to null.
        /// </summary>
        private List<UploadItem> childItems = new List<UploadItem>();

        #endregion

        #region ===== Constructors ======

        public UploadItem(string name, string description, bool isSupportPassword = false, string key = "")
        {
            _key = key;
            // With a key, the given name is ignored and the localized string is used instead. For
            // example, key "PRG_Programming" sets Name to whatever the language manager returns
            // for that key.
            if (!string.IsNullOrEmpty(key))
            {
                Name = UIFrameworkManager.LanguageManager.GetString(key);
            }
            else
            {
                Name = name;
            }

            IsSupportPassword = isSupportPassword;
            // Initial runs before Description is assigned because Initial clears Description;
            // swapping these lines would wipe the value passed in.
            Initial();
            Description = description;

            // Subscribed only after Initial, so the IsSelected = false reset at construction does
            // not start the selection cascade.
            PropertyChanged += UploadItem_PropertyChanged;

            if (!string.IsNullOrEmpty(key))
            {
                // Only keyed items follow language changes. Dispose removes this handler under the
                // same _key check.
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            }
        }

        #endregion

        #region ===== Destructor =====

        /// <summary>
        /// Calls Dispose(false), which only sets the disposed flag. Children and event handlers are
        /// released only through an explicit Dispose().
        /// </summary>
        ~UploadItem()
        {
            Dispose(false);
        }

        #endregion

        #region ===== IDisposable Method =====

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Release managed resources.
                    if (childItems != null)
                    {
                        foreach (var item in childItems)
                        {
                            item.Dispose();
                        }
                        // After this, ChildItemCount, ChildItems and the child lookups can no
                        // longer be used on this node.
                        childItems = null;
                    }
                    // Cancel the reference of callback
                    PropertyChanged -= UploadItem_PropertyChanged;

                    if (!string.IsNullOrEmpty(_key))
                    {
                        UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is not needed once managed cleanup has run.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region===== Protected Methods =====

        /// <summary>
        /// Shared by the constructor and ResetStatus. It restores status, check, description,
        /// selection, expansion and enable state. uploadStatus is assigned directly instead of
        /// through SetStatus, so SetProgress still rewrites Progress even when the status was
        /// already ReadyForUpload; this refreshes the text.
        /// </summary>
        private void Initial()
        {
            ProgressStatus = ProgressStatus.None;
            ResultStatus = ResultStatus.None;
            CheckStatus = CheckStatus.None;
            Description = string.Empty;
            IsSelected = false;
            IsExpanded = false;
            IsEnabled = true;
            RetainDisabled = false;
            uploadStatus = UploadStatus.ReadyForUpload;
            SetProgress();
        }

        /// <summary>
        /// Starts the upload of each tool node whose upload item is not unchecked.
        /// </summary>
        public void StartUploadToDevice(IReadOnlyDictionary<string, IToolNode> toolNodes, object information)
        {
            // Null tool nodes, tools without an upload item and explicitly unselected items are
            // skipped. Both true and partially selected (null) items are started.
            foreach (var tool in toolNodes.Values.Where(t => t?.UploadItem != null && t.UploadItem.IsSelected != false))
            {
                tool.StartUploadFromDevice(information);
            }
        }

        /// <summary>
        /// Clears what the last transfer left on the item (progress, result, description and status)
        /// before a new one; unlike ResetStatus the selection stays (used by the PLC parameter setting, 123).
        /// </summary>
        public void ClearLastValueInfo()
        {
            ProgressStatus = ProgressStatus.None;
            ResultStatus = ResultStatus.None;
            Description = string.Empty;
            // Goes through SetStatus, so Progress is rewritten only if the status actually
            // changes.
            SetStatus(UploadStatus.ReadyForUpload);
        }

        public void ResetStatus()
        {
            // Unlike ClearLastValueInfo, this also clears selection, check status and enable
            // state, and it only affects this node; ResetAllUploadItemAllStatus applies it to a
            // whole subtree.
            Initial();
        }

        public virtual void InputPassword()
        {
        }

        /// <summary>
        /// Returns early when the status is unchanged, so no Progress notification and no parent
        /// re-aggregation happen for a repeated status.
        /// </summary>
        public void SetStatus(UploadStatus uploadStatus)
        {
            if (this.uploadStatus == uploadStatus)
            {
                return;
            }
            this.uploadStatus = uploadStatus;
            SetProgress();
        }

        /// <summary>
        /// Switches to percent mode and skips only an identical percentage. For example,
        /// SetStatus(42) sets Progress to "42%", and a second SetStatus(42) does nothing.
        /// </summary>
        public void SetStatus(int progress)
        {
            if (uploadStatus == UploadStatus.Percent && _percentProgress == progress)
            {
                return;
            }
            uploadStatus = UploadStatus.Percent;
            _percentProgress = progress;
            SetProgress();
        }

        private void SetProgress()
        {
            // Turns the current status into the localized text shown in Progress; Percent uses
            // _percentProgress. Item_PropertyChanged later compares these texts with strings from
            // the language manager to work out the parent's status.
            switch (uploadStatus)
            {
                case UploadStatus.Percent:
                    Progress = string.Format("{0}%", _percentProgress);
                    break;
                case UploadStatus.ReadyForUpload:
                    Progress = Language.COM_UPLOAD_READY_FOR_UPLOAD;
                    break;
                case UploadStatus.Uploading:
                    Progress = Language.COM_UPLOAD_UPLOADING;
                    break;
                case UploadStatus.Success:
                    Progress = Language.COM_UPLOAD_SUCCESS;
                    break;
                case UploadStatus.Failure:
                    Progress = Language.COM_UPLOAD_FAILURE;
                    break;
                case UploadStatus.NotAvailable:
                    Progress = Language.COM_UPLOAD_NOT_AVAILABLE;
                    break;
                case UploadStatus.Warning:
                    Progress = Language.BOP_Warning;
                    break;
                default:
                    Progress = string.Empty;
                    break;
            }
        }

        #endregion

        #region ===== ITransmissionStatus Members ======

        public virtual ITransmissionStatus GetTransChildItem(int index)
        {
            ITransmissionStatus value = null;
            // An out-of-range index, including a negative one, returns null instead of throwing.
            if (index >= 0 && index < ChildItemCount)
            {
                value = childItems[index];
            }
            return value;
        }

        #endregion

        #region ===== Public Methods =====

        /// <summary>
        /// Same bounds rule as GetTransChildItem: returns null outside 0 to ChildItemCount - 1.
        /// </summary>
        public virtual UploadItem GetChildItem(int index)
        {
            UploadItem value = null;
            if (index >= 0 && index < ChildItemCount)
            {
                value = childItems[index];
            }
            return value;
        }
        /// <summary>
        /// Get Child item by child item name. This method will search the child item recursively.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual UploadItem GetChildItemByRecursive(string name)
        {
            UploadItem item = null;
            // This node is matched first. Otherwise the private overload checks all direct
            // children by Name before going deeper, one child subtree at a time, and returns the
            // first match or null.
            if (Name == name)
            {
                item = this;
            }
            else
            {
                item = GetChildItemByRecursive(this, name);
            }
            return item;
        }
        public virtual void SetChildItem(UploadItem item)
        {
            // Subscribing lets this node recompute its selection and upload status from the child.
            // This method only subscribes and appends; the child's ParentNode stays as the caller
            // set it, and Item_PropertyChanged's Progress branch reads it.
            item.PropertyChanged += Item_PropertyChanged;
            childItems.Add(item);
        }
        /// <summary>
        /// Own property changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Subscribed only to this node's own PropertyChanged, so sender is this node; the name
            // parent refers to the node whose selection changed.
            var parent = sender as UploadItem;
            if (e.PropertyName == "IsSelected")
            {
                // Prevents re-entry while this node is already pushing a selection change.
                if (_isSelected)
                {
                    return;
                }
                _isSelected = true;
                // Root nodes and the node named by the localized "PRG_Programming" string only
                // update their direct children here, with special defaults. Other nodes push their
                // state through the whole subtree using SetAllIsSelected.
                if (parent.ParentNode == null || parent.Name.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")))
                {
                    // A partial (null) state set on such a node only selects the children whose
                    // names match the localized object-code or program-and-source-code strings.
                    // Other children keep their current state.
                    if (parent.IsSelected == null)  // Incompletely Selected, only work first time select node
                    {
                        foreach (var item in parent.ChildItems)
                        {
                            if (item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE")) || item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE")))    // programming and object code is selected by default
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                    else
                    {
                        if (parent.IsSupportPassword)
                        {
                            // The password field follows the selection; the cast is safe because
                            // IsSelected is not null in this branch.
                            parent.IsPasswordEnabled = (bool)parent.IsSelected;
                        }

                        foreach (UploadItem item in parent.ChildItems)
                        {
                            // An EtherCAT child that carries a warning keeps its own selection and
                            // is not changed by the parent.
                            if (item.CheckStatus == CheckStatus.Warning && item.Name.Equals(Language.HWC_ETHERCAT))
                            {
                                continue;
                            }
                            if (parent.IsSelected == true)
                            {
                                // Children flagged as not selectable by the parent are left as
                                // they are when the parent is selected, but they are still cleared
                                // when it is unselected.
                                if (item.CanBeSelectedByParent)
                                {
                                    item.IsSelected = true;
                                }
                            }
                            else if (parent.IsSelected == false)
                            {
                                item.IsSelected = false;
                            }
                            else
                            {
                                item.IsSelected = null;
                            }
                            if (item.IsSupportPassword)
                            {
                                item.IsPasswordEnabled = (bool)parent.IsSelected;
                            }
                        }
                    }
                }
                else if (parent.IsSelected != null)
                {
                    // A partial state on an ordinary node is not pushed down; only a definite true
                    // or false reaches the descendants.
                    SetAllIsSelected(parent, parent.IsSelected);
                }
                _isSelected = false;
            }
            else if (e.PropertyName == "Progress")
            {
                if (_isProgress)
                {
                    return;
                }
                _isProgress = true;
                try
                {
                    //If upload from PLC meet wrong status, set descendants node to ready to upload.
                    if (parent.ParentNode == null)
                    {
                        // Applies only at the root. When an upload ends in Failure while the node
                        // is flagged IsWrongStatus, every descendant is set back to ReadyForUpload
                        // so it can be uploaded again.
                        if (parent.IsWrongStatus && parent.uploadStatus == UploadStatus.Failure)
                        {
                            SetChildUploadStatusToReadyForUpload(parent);
                        }
                    }
                }
                finally
                {
                    // The finally block clears the guard even if the cascade throws, so later
                    // Progress changes are still handled.
                    _isProgress = false;
                }
            }
        }

        /// <summary>
        /// Set child upload status to ready ready for upload,All of these nodes's CheckStatus is success or warning
        /// All of these nodes's IsSelected is true or null, and can't be setted false.
        /// </summary>
        /// <param name="uploadItem"></param>
        private void SetChildUploadStatusToReadyForUpload(UploadItem uploadItem)
        {
            foreach (UploadItem item in uploadItem.ChildItems)
            {
                item.SetSelfAndChildUploadStatusToReadyForUpload();
            }
        }

        /// <summary>
        /// Sets this node's _isProgress while it resets its children, so their Progress
        /// notifications skip this node's aggregation. At the top level the root's flag, set by the
        /// caller, blocks the root's own aggregation as well. The reset therefore cannot push the
        /// root back to Uploading. Children are reset before this node.
        /// </summary>
        protected void SetSelfAndChildUploadStatusToReadyForUpload()
        {
            _isProgress = true;
            try
            {
                foreach (UploadItem item in ChildItems)
                {
                    item.SetSelfAndChildUploadStatusToReadyForUpload();
                }
                SetStatus(UploadStatus.ReadyForUpload);
            }
            finally
            {
                _isProgress = false;
            }
        }

        /// <summary>
        /// Post-order: all descendants receive the status before this node does, so this node's
        /// Check and ProgressText notifications fire last.
        /// </summary>
        public void SetSelfAndChildCheckStatus(CheckStatus status)
        {
            foreach (UploadItem item in ChildItems)
            {
                item.SetSelfAndChildCheckStatus(status);
            }
            CheckStatus = status;
        }

        /// <summary>
        /// Set checked state for children.
        /// </summary>
        private void SetAllIsSelected(UploadItem uploadItem, bool? isSelectedState)
        {
            // Unlike the root branch, this goes all the way down the tree. A child with
            // CanBeSelectedByParent false keeps its own state when the value is true, but it is
            // still walked into, so its own descendants can be selected.
            foreach (UploadItem item in uploadItem.ChildItems)
            {
                if (isSelectedState == true)
                {
                    if (item.CanBeSelectedByParent)
                    {
                        item.IsSelected = true;
                    }
                }
                else if (isSelectedState == false)
                {
                    item.IsSelected = false;
                }
                else
                {
                    item.IsSelected = null;
                }

                if (item.ChildItemCount > 0)
                {
                    SetAllIsSelected(item, isSelectedState);
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Subscribed on each child, so sender is the child and this method runs on the parent.
            var parent = sender as UploadItem;
            if (e.PropertyName == "IsSelected")
            {
                // Ignores child changes that this node caused itself while pushing its own
                // selection down.
                if (_isSelected)
                {
                    return;
                }
                var item = ChildItems.Where(child => child.IsSelected == true);
                var notSelectedCount = ChildItems.Where(child => child.IsSelected == null);
                // Tri-state roll-up from the direct children. For example, with 3 children: all 3
                // true gives true; 2 true and 1 false gives null; any child null gives null; none
                // true and none null gives false.
                if (item.Count() == ChildItems.Count())
                {
                    IsSelected = true;
                }
                else if (item.Any() || notSelectedCount.Any())
                {
                    IsSelected = null;
                }
                else
                {
                    IsSelected = false;
                }
            }
            else if (e.PropertyName == "Progress")
            {
                // Skips the roll-up while this node is resetting its descendants, or while its own
                // progress cascade is running.
                if (_isProgress || parent.ParentNode.ChildItems == null)
                {
                    return;
                }
                _isProgress = true;
                try
                {
                    // Only children that are not explicitly unselected are counted, and states are
                    // recognised by comparing each child's Progress text with the localized status
                    // strings. A percent text counts as uploading when it contains the localized
                    // "COM_UPLOAD_PERCENT" string.
                    var failure = parent.ParentNode.ChildItems.Where(obj => obj.IsSelected != false).Where(obj => obj.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE")) || obj.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_NOT_AVAILABLE")));
                    var uploading = parent.ParentNode.ChildItems.Where(obj => obj.IsSelected != false).Where(obj => obj.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_UPLOADING")) || obj.Progress.Contains(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_PERCENT")));
                    var readyForUpload = parent.ParentNode.ChildItems.Where(obj => obj.IsSelected != false).Where(obj => obj.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_READY_FOR_UPLOAD")) && obj.CheckStatus != CheckStatus.Failure);
                    var success = parent.ParentNode.ChildItems.Where(obj => obj.IsSelected != false).Where(obj => obj.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_SUCCESS")));
                    // The base for the totals below: selected children whose check did not fail.
                    var selectedChildItems = parent.ParentNode.ChildItems.Where(obj => obj.IsSelected != false).Where(obj => obj.CheckStatus != CheckStatus.Failure);

                    // Any selected child that is still pending or in progress keeps the parent in
                    // Uploading; this is checked before any result is decided.
                    if (uploading.Any() || readyForUpload.Any())
                    {
                        parent.ParentNode.SetStatus(UploadStatus.Uploading);
                    }
                    else if (failure.Any() && selectedChildItems.Count() > 0 && success.Count() + failure.Count() == selectedChildItems.Count())
                    {
                        parent.ParentNode.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                        parent.ParentNode.SetStatus(UploadStatus.Failure);
                    }
                    else if (selectedChildItems.Count() > 0 && success.Count() == selectedChildItems.Count())
                    {
                        parent.ParentNode.Description = string.Empty;
                        parent.ParentNode.SetStatus(UploadStatus.Success);
                    }
                }
                finally
                {
                    _isProgress = false;
                }
            }
        }

        public virtual void SetChildItems(IEnumerable<UploadItem> items)
        {
            // Items added here are subscribed as in SetChildItem, so their IsSelected and Progress
            // changes update this node.
            foreach (UploadItem item in items)
            {
                item.PropertyChanged += Item_PropertyChanged;
                childItems.Add(item);
            }
        }

        #endregion

        #region ===== Private Methods =====

        /// <summary>
        /// Searches one level at a time per node: first a Name match among item's direct children,
        /// then a depth-first search into each child in order, stopping at the first hit.
        /// </summary>
        private UploadItem GetChildItemByRecursive(UploadItem item, string name)
        {
            UploadItem childItem = null;
            if (item.ChildItemCount > 0)
            {
                childItem = item.childItems.FirstOrDefault(s => s.Name == name);
                if (childItem == null)
                {
                    foreach (var child in item.childItems)
                    {
                        childItem = GetChildItemByRecursive(child, name);
                        if (childItem != null)
                        {
                            break;
                        }
                    }
                }
            }
            return childItem;
        }

        /// <summary>
        /// Applies ResetStatus to the node and then to each descendant, parent before children. A
        /// null item, or an exception anywhere in the walk, is logged instead of thrown.
        /// </summary>
        public static void ResetAllUploadItemAllStatus(UploadItem item)
        {
            try
            {
                if (item != null)
                {
                    item.ResetStatus();
                    for (int i = 0; i < item.ChildItemCount; i++)
                    {
                        ResetAllUploadItemAllStatus(item.GetChildItem(i));
                    }
                }
                else
                {
                    WriteErrorLogMessage(true, true, "UploadItem", "item is null");
                }

            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, "UploadItem", "", ex);
            }
        }

        /// <summary>
        /// Set all upload item disable.
        /// </summary>
        /// <param name="item"></param>
        public static void SetAllUploadItemDisable(UploadItem item)
        {
            // Disables the whole subtree and marks every node RetainDisabled. A null item is
            // skipped without logging, and exceptions are logged and not thrown.
            try
            {
                if (item != null)
                {
                    item.IsEnabled = false;
                    item.RetainDisabled = true;
                    for (int i = 0; i < item.ChildItemCount; i++)
                    {
                        SetAllUploadItemDisable(item.GetChildItem(i));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, "[UploadItem][SetAllUploadItemDisable]", "", ex);
            }
        }

        public static void UpdateUploadItemPwdBtnStatus(UploadItem item)
        {
            try
            {
                if (item != null)
                {
                    // Password buttons are enabled exactly where passwords are supported, on every
                    // node of the subtree, whatever the selection.
                    if (item.IsSupportPassword)
                    {
                        item.IsPasswordEnabled = true;
                    }
                    else
                    {
                        item.IsPasswordEnabled = false;
                    }
                    for (int i = 0; i < item.ChildItemCount; i++)
                    {
                        UpdateUploadItemPwdBtnStatus(item.GetChildItem(i));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, "[UploadItem][UpdateUploadItemPwdBtnStatus]", "", ex);
            }
        }


        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Reloads Name from the stored key, so the displayed name follows the current
            // language.
            Name = UIFrameworkManager.LanguageManager.GetString(_key);
        }

        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the method that called this helper. For example, the null-item branch of
            // ResetAllUploadItemAllStatus logs "UploadItemUploadItem/ResetAllUploadItemAllStatus
            // item is null", because ownTitle is put directly in front of the type name.
            MethodBase currMethod = (new System.Diagnostics.StackTrace()).GetFrame(1).GetMethod();
            var message = ownTitle + currMethod.ReflectedType.Name + "/" + currMethod.Name + " " + otherMessage;
            // With an exception, the exception is passed to LogService as well; in both cases
            // nothing is written unless needWriteToLogFile is true.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
                return;
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
                return;
            }
        }


        #endregion

        /// <summary>
        /// ProgressText depends on both Progress and CheckStatus, so both of their setters call
        /// this.
        /// </summary>
        private void RaiseProgressTextChanged()
        {
            RaisePropertyChanged("ProgressText");
        }
    }
}
