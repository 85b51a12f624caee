/*
 * Models one node in a tree of download entries shown in a UI. Each node holds a selection state
 * (true, false, or null when its children are mixed), a check status, a download status with
 * localized progress text, a ParentNode link and an owned list of children. SetChildItem and
 * SetChildItems subscribe the parent's Item_PropertyChanged to each child, so a child's IsSelected
 * or Progress change rolls up into the parent's tristate selection and combined download status.
 * Each node also handles its own notifications in DownloadItem_PropertyChanged, pushing a
 * selection down to its descendants and returning failed entries under a flagged root to ready.
 * The isSelected and isProgress flags stop the re-entrant notifications that these pushes and
 * roll-ups cause.
 */
namespace PelreLin.DranoVel.Product.Function
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using PelreLin.DranoVel.Localization.Resources;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using System;

    /// <summary>
    /// Implements IDisposable because a node with a language key stays subscribed to the language
    /// manager until Dispose removes the handler, and because disposal also walks the owned
    /// children.
    /// </summary>
    public class DownloadItem : NotifyPropertyChangedModel, ITransmissionStatus, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Starts at the normal password page. The class only stores and notifies this value.
        /// </summary>
        private PasswordPageType _passwordPageType = PelreLin.DranoVel.Product.Function.PasswordPageType.PWD_PAGE_NORMAL;
        /// <summary>
        /// Defaults to false. When true, this child is selected when a root or programming parent
        /// becomes indeterminate, and it may itself be set to null when SetAllIsSelected pushes an
        /// indeterminate state down.
        /// </summary>
        private bool _canIndeterminateParentSetSelected = false;
        /// <summary>
        /// Defaults to true. When false, a parent's cascade of true or null skips this child, but a
        /// cascade of false still clears it.
        /// </summary>
        private bool _canParentSetSelectedOrIndeterminate = true;
        /// <summary>
        /// Only stored and notified here. No code in this class reads it.
        /// </summary>
        private bool _canReloadStatus = true;
        /// <summary>
        /// Filled only through SetChildItem or SetChildItems, which also subscribe this node to
        /// each child's notifications. Dispose disposes every entry and then drops the list.
        /// </summary>
        private List<DownloadItem> childItems = new List<DownloadItem>();
        /// <summary>
        /// Read only by SetProgress. With ReadyForDownload and a Warning check, the ready text is
        /// shown when this is true, and Progress is left empty otherwise.
        /// </summary>
        private bool _isProgressShownWhileCheckWarning;

        /// <summary>
        /// Language resource key from the constructor. When it is non-empty, Name is loaded from
        /// it, reloaded on each language change, and Dispose removes the language subscription.
        /// </summary>
        private string _key;

        /// <summary>
        /// Not invoked anywhere in this class. Callers assign it and call it.
        /// </summary>
        public Action<int> GotoUIStep;

        /// <summary>
        /// Defaults to true. SetAllIsSelected and Item_PropertyChanged set it to false only while
        /// they change IsSelected on certain named entries, then set it back. Any handler that
        /// reads it during those IsSelected notifications therefore sees false.
        /// </summary>
        public bool NeedToUpdateCodeUsage { get; set; } = true;

        public bool CanIndeterminateParentSetSelected
        {
            get
            {
                return this._canIndeterminateParentSetSelected;
            }
            set
            {
                this.Set(ref _canIndeterminateParentSetSelected, value);
            }
        }

        public PasswordPageType PasswordPageType
        {
            get
            {
                return this._passwordPageType;
            }
            set
            {
                this.Set(ref _passwordPageType, value);
            }
        }

        public bool CanParentSetSelectedOrIndeterminate
        {
            get
            {
                return this._canParentSetSelectedOrIndeterminate;
            }
            set
            {
                this.Set(ref _canParentSetSelectedOrIndeterminate, value);
            }
        }

        public bool CanReloadStatus
        {
            get
            {
                return this._canReloadStatus;
            }
            set
            {
                this.Set(ref _canReloadStatus, value);
            }
        }

        public bool IsProgressShownWhileCheckWarning
        {
            get
            {
                return this._isProgressShownWhileCheckWarning;
            }
            set
            {
                this.Set(ref _isProgressShownWhileCheckWarning, value);
            }
        }

        /// <summary>
        /// The selection and check rules below compare Name with localized resource strings, so
        /// they depend on the text of the current language.
        /// </summary>
        public virtual string Name { get; set; }
        public virtual string Id { get; set; }

        public bool IsSupportPassword
        {
            get { return this.GetProperty(() => IsSupportPassword); }
            set { this.SetProperty(() => IsSupportPassword, value); }
        }

        public virtual object Password
        {
            get { return this.GetProperty(() => Password); }
            set { this.SetProperty(() => Password, value); }
        }

        public virtual string PasswordHint
        {
            get { return this.GetProperty(() => PasswordHint); }
            set { this.SetProperty(() => PasswordHint, value); }
        }

        public virtual bool ShowPassword
        {
            get { return this.GetProperty(() => ShowPassword); }
            set { this.SetProperty(() => ShowPassword, value); }
        }

        public virtual string Description
        {
            get { return this.GetProperty(() => this.Description); }
            set { SetProperty(() => this.Description, value); }
        }

        public virtual int ChildItemCount
        {
            get { return this.childItems.Count; }
        }

        public virtual bool HasChildItem
        {
            get { return this.ChildItemCount > 0; }
        }

        /// <summary>
        /// Tristate selection, where null means the children are mixed. A change notification for
        /// it runs this node's own handler and the parent's Item_PropertyChanged. Most status
        /// methods treat null like true, because they test for "!= false".
        /// </summary>
        public bool? IsSelected
        {
            get { return this.GetProperty(() => this.IsSelected); }
            set { this.SetProperty(() => this.IsSelected, value); }
        }

        public IEnumerable<DownloadItem> ChildItems
        {
            get { return this.childItems; }
        }

        /// <summary>
        /// Set to Completed by the failure methods and reset to None by Initial.
        /// </summary>
        public ProgressStatus ProgressStatus
        {
            get { return this.GetProperty(() => this.ProgressStatus); }
            set { this.SetProperty(() => this.ProgressStatus, value); }
        }

        public ResultStatus ResultStatus
        {
            get { return this.GetProperty(() => this.ResultStatus); }
            set { this.SetProperty(() => this.ResultStatus, value); }
        }

        public DeviceStatusAfterDownload DeviceStatusAfterDownload
        {
            // Falls back to PriorToDownload while no adapter has been chosen, for example after
            // Dispose clears it.
            get
            {
                if (this.DeviceStatusAfterDownloadAdapter == null)
                {
                    return DeviceStatusAfterDownload.PriorToDownload;
                }
                else
                {
                    return this.DeviceStatusAfterDownloadAdapter.Value;
                }
            }
            // Picks the first wrapper from the lazily built source list whose Value matches. If no
            // wrapper matches, the current adapter is left unchanged.
            set
            {
                var result = this.DeviceStatusAfterDownloadSources.Where(item => item.Value == value);
                if (result.Any())
                {
                    var deviceStatusAfterDownloadAdapter = result.First();
                    this.DeviceStatusAfterDownloadAdapter = deviceStatusAfterDownloadAdapter;
                }
            }
        }

        /// <summary>
        /// Holds the chosen wrapper from DeviceStatusAfterDownloadSources. The enum-typed property
        /// above reads from it and writes to it.
        /// </summary>
        public EnumToMultiLanguage<DeviceStatusAfterDownload> DeviceStatusAfterDownloadAdapter
        {
            get { return this.GetProperty(() => this.DeviceStatusAfterDownloadAdapter); }
            set { this.SetProperty(() => this.DeviceStatusAfterDownloadAdapter, value); }
        }

        /// <summary>
        /// SetChildItem and SetChildItems do not set this link, so callers must assign it.
        /// Item_PropertyChanged dereferences the notifying child's ParentNode on every Progress
        /// change, and the selection rules read ParentNode.IsCpuNewVersion.
        /// </summary>
        public DownloadItem ParentNode { get; set; }

        public bool DeviceSettingVisible { get; set; }

        public CheckStatus CheckStatus
        {
            get { return this.GetProperty(() => this.CheckStatus); }
            // The setter also recalculates Progress, because the ready-for-download text depends
            // on CheckStatus.
            set
            {
                this.SetProperty(() => this.CheckStatus, value);
                this.SetProgress();
            }
        }

        public string Check
        {
            // Maps Warning, Success and Failure to image pack URIs. None and any other value give
            // an empty string, so no icon is shown.
            get
            {
                if (this.CheckStatus == PelreLin.DranoVel.Product.Function.CheckStatus.Warning)
                {
                    return "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/Warning_16x16.png";
                }
                else if (this.CheckStatus == PelreLin.DranoVel.Product.Function.CheckStatus.Success)
                {
                    return "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/check.png";
                }
                else if (this.CheckStatus == PelreLin.DranoVel.Product.Function.CheckStatus.Failure)
                {
                    return "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/Delete.png";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The displayed status text. Its change notification, not Status, drives the Progress
        /// branches of both handlers.
        /// </summary>
        public string Progress
        {
            get { return this.GetProperty(() => this.Progress); }
            set { this.SetProperty(() => this.Progress, value); }
        }

        /// <summary>Gets the value of Downloads status.
        /// </summary>
        public DownloadStatus Status
        {
            // Returns the backing field directly, which changes without any notification of its
            // own. Observers learn of a change through Progress.
            get { return downloadStatus; }
        }

        /// <summary>
        /// Localized texts are captured in Initial. They are refreshed only when Initial runs again
        /// through ResetStatus, not when the language changes.
        /// </summary>
        private string progressReadyforDownload = string.Empty;
        private string progressDownloading = string.Empty;
        private string progressSuccess = string.Empty;
        private string progressFailure = string.Empty;
        private string progressNotAvailable = string.Empty;
        private string progressWarning = string.Empty;

        /// <summary>
        /// Gets or sets the visible status of ComboBox which state the downloading item which set controller status.
        /// </summary>
        /// <value>The visible of ComboBox which state the downloading item which set controller status.<value>
        public bool StatusComboBoxVisible { get; set; } = true;

        /// <summary>
        /// Only stored here. No code in this class reads it.
        /// </summary>
        public bool CpuNotSupport { get; set; } = true;

        public IEnumerable<EnumToMultiLanguage<DeviceStatusAfterDownload>> DeviceStatusAfterDownloadSources
        {
            // Built once, on first access, with one wrapper per enum value in the order
            // Enum.GetValues returns them. The same list is then reused, and after Dispose nulls
            // it, the next access rebuilds it.
            get
            {
                if (this.deviceStatusAfterDownloadSources == null)
                {
                    this.deviceStatusAfterDownloadSources = new List<EnumToMultiLanguage<DeviceStatusAfterDownload>>();
                    foreach (var result in Enum.GetValues(typeof(DeviceStatusAfterDownload)).Cast<DeviceStatusAfterDownload>())
                    {
                        this.deviceStatusAfterDownloadSources.Add(new EnumToMultiLanguage<DeviceStatusAfterDownload>(result));
                    }
                }

                return this.deviceStatusAfterDownloadSources;
            }
        }

        /// <summary>Gets or sets a value indicating, if this is valid device.<br></br>
        /// Default is "true".
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return Convert.ToBoolean(this.GetProperty(() => this.IsEnabled));
            }

            set
            {
                // Also raises IsPasswordEnabled, because that derived property reads IsEnabled.
                this.SetProperty(() => this.IsEnabled, value);
                this.RaisePropertyChanged("IsPasswordEnabled");
            }
        }

        /// <summary>Gets or sets a value indicating, if 'SetControllerStatusRunToStop' checkbox is checked.<br></br>
        /// Default is "false".
        /// </summary>
        public bool SetControllerStatusRunToStopIsChecked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating, 'LabelDifferentStillExecute' check box is checked.
        /// </summary>
        /// <value>The status indicating 'LabelDifferentStillExecute' check box is checked.<value>
        public bool LabelDifferentStillExecuteIsChecked { get; set; }

        /// <summary>Gets or sets the value for the expanding state of the item. <br></br>
        /// True for expanded state, and is the default value.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>Gets or sets a value indicating, if this is wrong status.<br></br>
        /// Default is "false".
        /// </summary>
        public bool IsWrongStatus
        {
            get
            {
                return Convert.ToBoolean(this.GetProperty(() => this.IsWrongStatus));
            }
            set
            {
                this.SetProperty(() => this.IsWrongStatus, value);
            }
        }

        /// <summary>Gets or sets a value indicating, if this is CPU new version.<br></br>
        /// Default is "false".
        /// </summary>
        public bool IsCpuNewVersion
        {
            get
            {
                return this.GetProperty(() => this.IsCpuNewVersion);
            }
            set { this.SetProperty(() => this.IsCpuNewVersion, value); }
        }

        /// <summary>Gets or sets a value indicating, if the retain is disabled.<br></br>
        /// Default is "false".
        /// </summary>
        public bool RetainDisabled
        {
            get
            {
                return Convert.ToBoolean(this.GetProperty(() => this.RetainDisabled));
            }
            set { this.SetProperty(() => this.RetainDisabled, value); }
        }

        /// <summary>Gets or sets a value indicating whether this instance is password can be changed, related 'IsSupportPassword' and 'IsEnabled'.<br></br>
        /// Default is "false".
        /// </summary>
        /// <value><c>true</c> if this instance is password can be changed; otherwise, <c>false</c>.</value>
        public bool IsPasswordEnabled
        {
            get
            {
                // Derived on each read and not stored. Example: password support is true but
                // IsEnabled is false, so the result is false.
                return this.IsSupportPassword && this.IsEnabled;
            }
        }

        /// <summary>Gets or sets the list of DownloadItem items that may cause interlock.<br></br>
        /// Default is "null".
        /// </summary>
        public List<DownloadItem> InterlockItems { get; set; }

        /// <summary>Gets or sets a value indicating whether this class is already disposed.<br></br>
        /// Default is "false".
        /// </summary>
        private bool disposedValue = false;

        /// <summary>Gets or sets indicating whether show the description cell's button.<br></br>
        /// Default is "false".
        /// </summary>
        // This bool is use to control description cell's button showing or not.
        public bool IsShowDescriptionButton
        {
            get
            {
                return this.GetProperty(() => IsShowDescriptionButton);
            }
            set
            {
                this.SetProperty(() => IsShowDescriptionButton, value);
            }
        }

        /// <summary>Gets or sets a value indicating whether flag if DownloadItem is progresses.
        /// </summary>
        private bool isProgress = false;

        /// <summary>Gets or sets a value indicating whether flag if this instance is selected from user.
        /// </summary>
        private bool isSelected = false;

        /// <summary>Gets or sets the value indicating Downloads status.
        /// </summary>
        private DownloadStatus downloadStatus;

        /// <summary>Gets or sets the value of Downloads progress.
        /// </summary>
        private int progress;

        /// <summary>Gets or sets a value indicating the download error message.
        /// </summary>
        public PelreLin.DranoVel.Communication.CommProcessUtility.Structure.DownloadErrorMessage DownloadErrorMessage { get; set; }

        /// <summary>Gets or sets the DeviceStatusAfterDownload resource.
        /// </summary>
        private List<EnumToMultiLanguage<DeviceStatusAfterDownload>> deviceStatusAfterDownloadSources;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="isSupportPassword">if set to <c>true</c> [is support password].</param>
        /// <param name="key">
        /// Key used to get name from language resource.<br></br>
        /// If got key, when language changed, name of item will update.<br></br>
        /// If not, name of item will set as the value of parameter 'name'.
        /// </param>
        public DownloadItem(string name, string description, bool isSupportPassword = false, string key = "")
        {
            // Stored first, because Dispose later relies on it to decide whether to remove the
            // language subscription.
            this._key = key;

            // A non-empty key takes precedence, and in that case the name argument is ignored.
            if (!String.IsNullOrEmpty(key))
            {
                this.Name = UIFrameworkManager.LanguageManager.GetString(key);
            }
            else
            {
                this.Name = name;
            }

            this.IsSupportPassword = isSupportPassword;

            // Runs before Description is assigned, because Initial clears Description, which would
            // otherwise discard the value passed in.
            this.Initial();

            this.Description = description;

            // Subscribed after Initial, so the defaults assigned there do not run the selection
            // and progress handlers during construction.
            this.PropertyChanged += this.DownloadItem_PropertyChanged;

            if (!String.IsNullOrEmpty(key))
            {
                // Only keyed items follow language changes. The handler keeps this node referenced
                // by the language manager until Dispose removes it.
                UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
            }
        }

        /// <summary>
        /// Initials this instance.
        /// </summary>
        private void Initial()
        {
            // Shared by the constructor and ResetStatus. Once the node is subscribed to itself,
            // the IsSelected = false assignment here also runs the selection handlers, so
            // resetting a node clears its descendants' selection.
            this.ProgressStatus = ProgressStatus.None;
            this.ResultStatus = ResultStatus.None;
            // The CheckStatus setter already calls SetProgress, but downloadStatus still holds its
            // old value at that point. That is why SetProgress runs again at the end, after the
            // status is reset.
            this.CheckStatus = CheckStatus.None;
            this.Description = string.Empty;
            this.IsSelected = false;
            this.IsExpanded = false;
            this.IsEnabled = true;
            this.RetainDisabled = false;
            // Defaults to true. The selection rules use it to decide whether a child named by the
            // BOP_INITIAL_VALUE resource may stay selected.
            this.IsCpuNewVersion = true;
            this.progressReadyforDownload = Language.COM_DOWNLOAD_READY_FOR_DOWNLOAD;
            this.progressDownloading = Language.COM_DOWNLOAD_DOWNLOADING;
            this.progressSuccess = Language.COM_DOWNLOAD_SUCCESS;
            this.progressFailure = Language.COM_DOWNLOAD_FAILURE;
            this.progressNotAvailable = Language.COM_DOWNLOAD_NOT_AVAILABLE;
            this.progressWarning = Language.BOP_Warning;
            // The field is set without notification. The SetProgress call that follows publishes
            // the matching ready text.
            this.downloadStatus = DownloadStatus.ReadyForDownload;
            this.SetProgress();
        }

        /// <summary>To be its path in UI tree.
        /// </summary>
        /// <returns>path in UI tree</returns>
        public string GetDownloadItemPath()
        {
            // Builds the path from the leaf toward the root. Example: node "B" under "A" under
            // root "R" gives "B.A.R". A root node gives just its own name.
            string output = this.Name;
            DownloadItem downloadItem = this.ParentNode;
            while (downloadItem != null)
            {
                output = output + "." + downloadItem.Name;
                downloadItem = downloadItem.ParentNode;
            }

            return output;
        }

        /// <summary>Resets ProgressStatus and ResultStatus.
        /// </summary>
        /// <summary>
        /// Starts the download of each tool node whose download item is not unchecked.
        /// </summary>
        public void StartDownloadToDevice(IReadOnlyDictionary<string, IToolNode> toolNodes, object information)
        {
            // Uses only its arguments, not this node. Null tools and tools without a download item
            // are skipped, and items that are true or null are both started.
            foreach (var tool in toolNodes.Values.Where(t => t?.DownloadItem != null && t.DownloadItem.IsSelected != false))
            {
                tool.StartDownloadToDevice(information);
            }
        }

        public void ResetStatus()
        {
            this.Initial();
        }

        /// <summary>When call Dispose(), release all resource that is used by this instance.<br></br>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">True: release all resource that are managed and unmanaged.<br></br>
        /// False: release the resource that are unmanaged.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Guarded by disposedValue, so the release runs at most once. Only the disposing path
            // touches managed state. The finalizer path only marks the node as disposed.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.childItems != null)
                    {
                        // Children are disposed recursively, so disposing a root releases the
                        // whole subtree's language subscriptions.
                        foreach (var result in this.childItems)
                        {
                            result.Dispose();
                        }

                        this.childItems = null;
                    }

                    this.DeviceStatusAfterDownloadAdapter = null;

                    this.deviceStatusAfterDownloadSources = null;

                    this.PropertyChanged -= this.DownloadItem_PropertyChanged;

                    if (!String.IsNullOrEmpty(_key))
                    {
                        // Removed only when a key was given, which mirrors the condition under
                        // which the constructor subscribed.
                        UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
                    }
                }

                this.disposedValue = true;
            }
        }

        ~DownloadItem()
        {
            // Called with false, so it only sets the disposed flag. Event handlers are removed
            // only through Dispose().
            this.Dispose(false);
        }

        /// <summary>Release all resource that is used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code.Put clean up code in Dispose(bool disposing) above.
            this.Dispose(true);

            // Once everything is released, finalization is no longer needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Input password field of the data.
        /// </summary>
        public virtual void InputPassword()
        {
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="downloadStatus">The download status.</param>
        public void SetStatus(DownloadStatus downloadStatus)
        {
            // A repeated Downloading status is ignored, so Progress is not rewritten on every
            // report. Any other repeated status, such as Failure, still rewrites the text.
            if (this.downloadStatus == downloadStatus && downloadStatus == DownloadStatus.Downloading)
            {
                return;
            }

            this.downloadStatus = downloadStatus;
            // The status field always changes, but the Progress text follows only for selected or
            // mixed items. An unselected item keeps its old text even though Status reports the
            // new value.
            if (this.IsSelected != false)
            {
                this.SetProgress();
            }
        }

        private void SetProgress()
        {
            // Converts downloadStatus, and for ready items also CheckStatus, into Progress text.
            // Example: Percent with progress 42 gives "42%".
            switch (this.downloadStatus)
            {
                case DownloadStatus.Percent:
                    this.Progress = this.progress.ToString() + "%";
                    break;
                case DownloadStatus.ReadyForDownload:
                    // A ready item shows the ready text when its check is None or Success. With
                    // Warning, it shows the ready text only when IsProgressShownWhileCheckWarning
                    // is set. With Failure or any other value, Progress is empty.
                    switch (this.CheckStatus)
                    {
                        case CheckStatus.None:
                        case CheckStatus.Success:
                            this.Progress = this.progressReadyforDownload;
                            break;
                        case CheckStatus.Warning:
                            if (this.IsProgressShownWhileCheckWarning)
                            {
                                this.Progress = this.progressReadyforDownload;
                            }
                            else
                            {
                                this.Progress = string.Empty;
                            }

                            break;
                        default:
                            this.Progress = string.Empty;
                            break;
                    }

                    break;
                case DownloadStatus.Downloading:
                    this.Progress = this.progressDownloading;
                    break;
                case DownloadStatus.Success:
                    this.Progress = this.progressSuccess;
                    break;
                case DownloadStatus.Failure:
                    this.Progress = this.progressFailure;
                    break;
                case DownloadStatus.NotAvailable:
                    this.Progress = this.progressNotAvailable;
                    break;
                case DownloadStatus.Warning:
                    this.Progress = this.progressWarning;
                    break;
                default:
                    this.Progress = string.Empty;
                    break;
            }
        }

        /// <summary>Downloads the status with Progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public void SetStatus(int progress)
        {
            // Ignored entirely for unselected items. Otherwise it switches the status to Percent
            // and writes the text directly. Example: 75 gives "75%".
            if (this.IsSelected != false)
            {
                this.downloadStatus = DownloadStatus.Percent;
                this.progress = progress;
                this.Progress = this.progress.ToString() + "%";
            }
        }

        /// <summary>
        /// Gets the child item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The child item.</returns>
        public ITransmissionStatus GetTransChildItem(int index)
        {
            ITransmissionStatus item = null;
            // Any index outside 0 to count-1, including negative values, returns null instead of
            // throwing.
            if (index >= 0 && index < this.ChildItemCount)
            {
                item = this.childItems[index];
            }

            return item;
        }

        /// <summary>
        /// Gets the child item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The child item.</returns>
        public virtual DownloadItem GetChildItem(int index)
        {
            DownloadItem item = null;
            if (index >= 0 && index < this.ChildItemCount)
            {
                item = this.childItems[index];           
            }

            return item;
        }

        /// <summary>
        /// Gets the child item by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The child item.</returns>
        public virtual DownloadItem GetChildItemByRecursive(string name)
        {
            DownloadItem item = null;
            // This node is checked before its descendants. The search then stops at the first
            // match and returns null if no node has the name.
            if (this.Name == name)
            {
                item = this;
            }
            else
            {
                item = GetChildItemByRecursive(this, name);
            }

            return item;
        }

        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual void SetChildItem(DownloadItem item)
        {
            // The handler is subscribed before the item is added, and ParentNode is not set here.
            // Adding the same item twice lists it twice and runs the handler twice for each
            // change.
            item.PropertyChanged += this.Item_PropertyChanged;
            this.childItems.Add(item);
        }

        private void DownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the constructor subscribes this handler, to the node's own event. The sender is
            // the node whose property changed.
            DownloadItem downloadItem = sender as DownloadItem;
            if (e.PropertyName == "IsSelected")
            {
                // While this node is already cascading, a nested IsSelected notification skips the
                // downward push but still reaches the check-status update below.
                if (!this.isSelected)
                {
                    this.isSelected = true;
                    // The root, or a node named by the PRG_Programming resource, follows special
                    // rules. Any other node simply pushes true or false to all descendants.
                    if (downloadItem.ParentNode == null || downloadItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")))
                    {
                        // Indeterminate root: only children that allow parent-driven selection are
                        // considered. Of those, the children that are selected are the ones
                        // flagged CanIndeterminateParentSetSelected, the named object-code and
                        // EtherNet/IP table entries, and the initial-value entry when its parent's
                        // CPU is new.
                        if (downloadItem.IsSelected == null)
                        {
                            foreach (DownloadItem temp in downloadItem.ChildItems.Where(x => x.CanParentSetSelectedOrIndeterminate))
                            {
                                if (temp.CanIndeterminateParentSetSelected || temp.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE")) || temp.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_ETHERNET_IP_TABLE")) || (temp.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_INITIAL_VALUE")) && temp.ParentNode.IsCpuNewVersion))
                                {
                                    temp.IsSelected = true;
                                }
                            }
                        }
                        else
                        {
                            // Definite root: the OPC UA table child and the child named "EtherCAT"
                            // plus the CMS_Config text are skipped completely. Every other child
                            // and grandchild follows the root's value, but true is applied only
                            // where CanParentSetSelectedOrIndeterminate allows it.
                            foreach (DownloadItem rootChild in downloadItem.ChildItems)
                            {
                                if (!rootChild.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OPC_UA_TABLE")))
                                {
                                    string ethernetCAT = "EtherCAT " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_Config");
                                    if (!rootChild.Name.Equals(ethernetCAT))
                                    {
                                        if (downloadItem.IsSelected == true)
                                        {
                                            if (rootChild.CanParentSetSelectedOrIndeterminate)
                                            {
                                                rootChild.IsSelected = true;
                                            }
                                        }
                                        else if (downloadItem.IsSelected == false)
                                        {
                                            rootChild.IsSelected = false;
                                        }

                                        // Runs after the value is applied, so the initial-value
                                        // entry is cleared whenever its parent's CPU is not new,
                                        // even when the root was just selected.
                                        if (rootChild.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_INITIAL_VALUE"))
                                            && !rootChild.ParentNode.IsCpuNewVersion)
                                        {
                                            rootChild.IsSelected = false;
                                        }

                                        foreach (DownloadItem childChild in rootChild.ChildItems)
                                        {
                                            // The C source code entry is always cleared, whatever
                                            // the root's value.
                                            if (childChild.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_C_SOURCE_CODE")))
                                            {
                                                childChild.IsSelected = false;
                                            }
                                            else
                                            {
                                                if (downloadItem.IsSelected == true)
                                                {
                                                    if (childChild.CanParentSetSelectedOrIndeterminate)
                                                    {
                                                        childChild.IsSelected = true;
                                                    }
                                                }
                                                else if (downloadItem.IsSelected == false)
                                                {
                                                    childChild.IsSelected = false;
                                                }
                                            }
                                        }
                                    }

                                    
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null state is not pushed down, because it comes from children that are
                        // already mixed. Only true or false is pushed to every descendant.
                        if (downloadItem.IsSelected != null)
                        {
                            this.SetAllIsSelected(downloadItem, downloadItem.IsSelected);
                        }
                    }

                    // Cleared only on the path that set it. A nested notification that found the
                    // guard set leaves it untouched.
                    this.isSelected = false;
                }

                // This part runs on every IsSelected change, guarded or not. When the changed
                // node's parent is a non-root node named by BOP_PROGRAM_AND_SOURCE_CODE, that
                // parent's CheckStatus is recalculated from its subtree.
                if (downloadItem.ParentNode != null)
                {
                    if (downloadItem.ParentNode.ParentNode != null)
                    {
                        if (downloadItem.ParentNode.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE")))
                        {
                            downloadItem.ParentNode.CheckStatus = UpdateCheckStatus(downloadItem.ParentNode);
                        }
                    }
                }
            }
            else if (e.PropertyName == "Progress")
            {
                // Set while this node itself rewrites Progress text. This blocks the recursion
                // caused by the resets below.
                if (this.isProgress)
                {
                    return;
                }

                this.isProgress = true;

                try
                {
                    // Only a root marked IsWrongStatus that has just failed sends its descendants
                    // back to ReadyForDownload. The root itself keeps its Failure text.
                    if (downloadItem.ParentNode == null && downloadItem.IsWrongStatus)
                    {
                        if (downloadItem.downloadStatus == DownloadStatus.Failure)
                        {
                            this.SetChildDownloadStatusToReadyForDownload(downloadItem);
                        }
                    }
                }
                finally
                {
                    this.isProgress = false;
                }
            }
        }

        /// <summary>
        /// Check Status logic is different from the specification.<br></br>
        /// Customer's specification is good, checkstatus will update when switch update file and setting job.
        /// </summary>
        private void SetDeviceCheckStatus(DownloadItem downloadItem)
        {
            // Classifies the children's check states. All Success gives Success and enabled. All
            // Failure gives Failure and disabled. All None keeps the current status and disables
            // the node only if that status is Failure. Any mix gives Warning and enabled. With no
            // children, the first branch matches and gives Success.
            var successCheckStatus = downloadItem.ChildItems.Where(child => child.CheckStatus == Function.CheckStatus.Success);
            var failureCheckStatus = downloadItem.ChildItems.Where(child => child.CheckStatus == Function.CheckStatus.Failure);
            var noneCheckStatus = downloadItem.ChildItems.Where(child => child.CheckStatus == Function.CheckStatus.None);

            if (successCheckStatus.Count() == downloadItem.ChildItems.Count())
            {
                downloadItem.CheckStatus = Function.CheckStatus.Success;
                downloadItem.IsEnabled = true;
            }
            else if (failureCheckStatus.Count() == downloadItem.ChildItems.Count())
            {
                downloadItem.CheckStatus = Function.CheckStatus.Failure;
                downloadItem.IsEnabled = false;
            }
            else if (noneCheckStatus.Count() == downloadItem.ChildItems.Count())
            {
                if (downloadItem.CheckStatus != Function.CheckStatus.Failure)
                {
                    downloadItem.IsEnabled = true;
                }
                else
                {
                    downloadItem.IsEnabled = false;
                }
            }
            else
            {
                downloadItem.CheckStatus = Function.CheckStatus.Warning;
                downloadItem.IsEnabled = true;
            }
        }

        private CheckStatus UpdateCheckStatus(DownloadItem downloadItem)
        {
            // Returns only Success or Failure, never Warning. A leaf passes when its own status is
            // Success. For a parent, every child must pass, and nested parents are recalculated
            // and stored on the way.
            bool output = true;
            if (downloadItem.childItems.Count == 0)
            {
                output = downloadItem.CheckStatus == CheckStatus.Success;
            }
            else
            {
                foreach (DownloadItem child in downloadItem.childItems)
                {
                    if (child.childItems.Count > 0)
                    {
                        child.CheckStatus = UpdateCheckStatus(child);
                        bool check = child.CheckStatus == CheckStatus.Success ? true : false;
                        this.RaisePropertyChanged("CheckStatus");
                        output &= check;
                    }
                    else if (!child.IsEnabled)
                    {
                        output &= true;
                        continue;
                    }
                    else
                    {
                        if (child.IsSelected == false)
                        {
                            output &= true;
                        }
                        else
                        {
                            if (child.CheckStatus == CheckStatus.Success)
                            {
                                output &= true;
                            }
                            else
                            {
                                output &= false;
                            }
                        }
                    }
                }
            }

            return output ? CheckStatus.Success : CheckStatus.Failure;
        }

        private void SetChildDownloadStatusToReadyForDownload(DownloadItem downloadItem)
        {
            // Resets only the descendants, not the node passed in.
            foreach (DownloadItem childItem in downloadItem.ChildItems)
            {
                childItem.SetSelfAndChildDownloadStatusToReadyForDownload();
            }
        }

        protected void SetSelfAndChildDownloadStatusToReadyForDownload()
        {
            // Raises this node's guard for the whole subtree walk, so neither its own Progress
            // handler nor its handling of children's changes starts a roll-up while the reset is
            // in progress.
            this.isProgress = true;
            try
            {
                foreach (DownloadItem childItem in this.ChildItems)
                {
                    childItem.SetSelfAndChildDownloadStatusToReadyForDownload();
                }

                // Entries with status None are left alone. Because SetStatus updates text only for
                // selected items, unselected entries keep their old text.
                if (this.downloadStatus != DownloadStatus.None)
                {
                    this.SetStatus(DownloadStatus.ReadyForDownload);
                }
            }
            finally
            {
                this.isProgress = false;
            }
        }

        /// <summary>
        /// Sets the self download status to failure.
        /// </summary>
        /// <param name="description">The description.</param>
        public void SetSelfDownloadStatusToFailure(string description)
        {
            // Does nothing for items with status None or unselected items. Otherwise it marks the
            // item completed and failed, and sets the failure text before storing the description.
            if (this.downloadStatus != DownloadStatus.None)
            {
                if (this.IsSelected != false)
                {
                    this.ProgressStatus = ProgressStatus.Completed;
                    this.ResultStatus = ResultStatus.Failure;
                    this.SetStatus(DownloadStatus.Failure);
                    this.Description = description;
                }
            }
        }

        /// <summary>
        /// Sets the child download status to failure.
        /// </summary>
        /// <param name="downloadItem">The download item.</param>
        /// <param name="description">The description.</param>
        public void SetChildDownloadStatusToFailure(DownloadItem downloadItem, string description)
        {
            // Fails the descendants of the given item, not this node and not the item itself.
            foreach (DownloadItem childItem in downloadItem.ChildItems)
            {
                childItem.SetSelfAndChildDownloadStatusToFailure(description);
            }
        }

        /// <summary>
        /// Sets the child and itself download status to failure.
        /// </summary>
        public void SetSelfAndChildDownloadStatusToFailure(string description)
        {
            // Post-order: all descendants are failed before this node, so by the time this node's
            // own Progress changes, its children already report Failure.
            foreach (DownloadItem childItem in this.ChildItems)
            {
                childItem.SetSelfAndChildDownloadStatusToFailure(description);
            }

            if (this.downloadStatus != DownloadStatus.None)
            {
                if (this.IsSelected != false)
                {
                    this.ProgressStatus = ProgressStatus.Completed;
                    this.ResultStatus = ResultStatus.Failure;
                    this.SetStatus(DownloadStatus.Failure);
                    this.Description = description;
                }
            }
        }

        private void SetAllIsSelected(DownloadItem downloadItem, bool? isSelectedState)
        {
            // Recursive push of a selection to every descendant, used for non-root nodes. The
            // comment-type entries named below have NeedToUpdateCodeUsage lowered around their
            // change, and it covers their whole subtree.
            foreach (DownloadItem childItem in downloadItem.ChildItems)
            {
                if (childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS")))
                {
                    childItem.NeedToUpdateCodeUsage = false;
                }

                // True is applied only where CanParentSetSelectedOrIndeterminate allows it, and
                // false is always applied. Null is applied only to children with both permission
                // flags, and all other children keep their state.
                if (isSelectedState == true)
                {
                    if (childItem.CanParentSetSelectedOrIndeterminate)
                    {
                        childItem.IsSelected = true;
                    }
                }
                else if (isSelectedState == false)
                {
                    childItem.IsSelected = false;
                }
                else if (isSelectedState == null)
                {
                    if (childItem.CanIndeterminateParentSetSelected && childItem.CanParentSetSelectedOrIndeterminate)
                    {
                        childItem.IsSelected = null;
                    }
                }

                if (childItem.ChildItemCount > 0)
                {
                    this.SetAllIsSelected(childItem, isSelectedState);
                }

                if (childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS"))
                    || childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS")))
                {
                    childItem.NeedToUpdateCodeUsage = true;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Subscribed on the parent, so "this" is the parent and the sender is one of its
            // children.
            DownloadItem item = sender as DownloadItem;

            string iecSourceCode = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_IEC_SOURCE_CODE");

            if (e.PropertyName == "IsSelected")
            {
                if (!this.isSelected)
                {
                    // Tristate roll-up. When every child is true, the result is true. When any
                    // child is true or null, the result is null, and otherwise it is false.
                    // Example: children true, false and false give null. All false gives false.
                    IEnumerable<DownloadItem> trues = this.ChildItems.Where(child => child.IsSelected == true);
                    IEnumerable<DownloadItem> indetCount = this.ChildItems.Where(child => !child.IsSelected.HasValue);

                    if (trues.Count() == this.ChildItems.Count())
                    {
                        // Lowers NeedToUpdateCodeUsage only while the node named by the IEC source
                        // code resource changes its selection. The same pattern repeats in each
                        // branch.
                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = false;
                        }

                        // Setting this node's selection runs its own handler and, through its own
                        // parent's subscription, the next roll-up, so the change climbs toward the
                        // root.
                        this.IsSelected = true;

                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = true;
                        }
                    }
                    else if (trues.Any() || indetCount.Any())
                    {
                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = false;
                        }

                        this.IsSelected = null;

                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = true;
                        }
                    }
                    else
                    {
                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = false;
                        }

                        this.IsSelected = false;

                        if (this?.Name == iecSourceCode)
                        {
                            this.NeedToUpdateCodeUsage = true;
                        }
                    }
                }
            }
            else if (e.PropertyName == "Progress")
            {
                if (this.isProgress)
                {
                    return;
                }

                this.isProgress = true;

                try
                {
                    // These sets are computed over the notifying child's siblings, including that
                    // child. Only siblings that are selected or mixed are counted.
                    IEnumerable<DownloadItem> downloadFailureOrNotAvailable = item.ParentNode.ChildItems.Where(obj => obj.IsSelected != false && (obj.Status == DownloadStatus.Failure || obj.Status == DownloadStatus.NotAvailable));
                    // A sibling counts as in progress when it is Downloading, or when its Progress
                    // text contains the COM_DOWNLOAD_PERCENT resource string and is not exactly
                    // 100 followed by that string.
                    IEnumerable<DownloadItem> isDownloading = item.ParentNode.ChildItems.Where(obj => obj.IsSelected != false && (obj.Status == DownloadStatus.Downloading || (obj.Progress.Contains(UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_PERCENT")) && !obj.Progress.Equals(100 + UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_PERCENT")))));
                    IEnumerable<DownloadItem> isReadyForDownload = item.ParentNode.ChildItems.Where(obj => obj.IsSelected != false && (obj.Status == DownloadStatus.ReadyForDownload && obj.CheckStatus != Function.CheckStatus.Failure));
                    IEnumerable<DownloadItem> successCount = item.ParentNode.ChildItems.Where(obj => obj.IsSelected != false && obj.Status == DownloadStatus.Success);
                    IEnumerable<DownloadItem> validCheckStatusCount = item.ParentNode.ChildItems.Where(obj => obj.IsSelected != false && obj.CheckStatus != Function.CheckStatus.Failure);

                    // Priority order: any sibling still downloading makes the parent Downloading,
                    // otherwise any ready sibling makes it ready, and only when neither exists is
                    // a final result chosen. A parent already in Failure is never moved back to
                    // Downloading or ready here.
                    if (isDownloading.Any())
                    {
                        if (item.ParentNode.Status != DownloadStatus.Failure && item.ParentNode.Status != DownloadStatus.Downloading)
                        {
                            item.ParentNode.SetStatus(DownloadStatus.Downloading);
                        }
                    }
                    else if (isReadyForDownload.Any())
                    {
                        if (item.ParentNode.Status != DownloadStatus.Failure && item.ParentNode.Status != DownloadStatus.Downloading && item.ParentNode.Status != DownloadStatus.ReadyForDownload)
                        {
                            item.ParentNode.SetStatus(DownloadStatus.ReadyForDownload);
                        }
                    }
                    else
                    {
                        // Failure requires every valid sibling to be finished, and at least one of
                        // them to have failed or be unavailable. Example: three valid siblings
                        // with two Success and one NotAvailable give 2 + 1 = 3, so the parent is
                        // set to Failure with the failure description.
                        if (downloadFailureOrNotAvailable.Any() && validCheckStatusCount.Count() > 0 && (successCount.Count() + downloadFailureOrNotAvailable.Count() == validCheckStatusCount.Count()))
                        {
                            item.ParentNode.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                            item.ParentNode.SetStatus(DownloadStatus.Failure);
                        }
                        else
                        {
                            // Success requires every valid sibling to succeed, and it clears the
                            // parent's description. If neither condition holds, the parent's
                            // status is left as it is.
                            if (validCheckStatusCount.Count() > 0 && successCount.Count() == validCheckStatusCount.Count())
                            {
                                item.ParentNode.Description = string.Empty;
                                item.ParentNode.SetStatus(DownloadStatus.Success);
                            }
                        }
                    }
                }
                finally
                {
                    this.isProgress = false;
                }
            }
        }

        /// <summary>
        /// Sets the child items.
        /// </summary>
        /// <param name="items">The items.</param>
        public virtual void SetChildItems(IEnumerable<DownloadItem> items)
        {
            // Same as SetChildItem for each item: the handler is subscribed, the item is appended,
            // and ParentNode is left for the caller to set.
            foreach (DownloadItem item in items)
            {
                item.PropertyChanged += this.Item_PropertyChanged;
                this.childItems.Add(item);
            }
        }

        /// <summary>
        /// Gets the child item by name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="name">The name.</param>
        /// <returns>The child item.</returns>
        private DownloadItem GetChildItemByRecursive(DownloadItem item, string name)
        {
            // Checks all direct children before descending, then searches subtrees depth-first in
            // list order. Example: a direct child named "X" is found before a grandchild named "X"
            // under an earlier sibling.
            DownloadItem childItem = null;
            if (item.ChildItemCount > 0)
            {
                childItem = item.childItems.FirstOrDefault(s => s.Name == name);

                if (childItem == null)
                {
                    foreach (DownloadItem temp in item.childItems)
                    {
                        childItem = this.GetChildItemByRecursive(temp, name);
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
        /// Resets all download item all status.
        /// </summary>
        /// <param name="item">
        /// The download item.
        /// </param>
        public static void ResetAllDownloadItemAllStatus(DownloadItem item)
        {
            // Pre-order reset of the whole subtree. Each recursive call has its own catch, so an
            // exception in one child's subtree is logged and its siblings are still reset.
            try
            {
                if (item != null)
                {
                    item.ResetStatus();
                    for (int index = 0; index < item.ChildItemCount; ++index)
                    {
                        ResetAllDownloadItemAllStatus(item.GetChildItem(index));
                    }
                }
                else
                {
                    // Only the top-level call can receive null, because GetChildItem returns null
                    // only for out-of-range indexes and the loop stays in range.
                    WriteErrorLogMessage(true, true, "DownloadItem", "item is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, "DownloadItem", "", ex);
            }
        }

        /// <summary>
        /// Handles the LanguageChanged event of the LanguageManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            // Reloads only Name. The cached progress texts keep the previous language until the
            // next reset.
            this.Name = UIFrameworkManager.LanguageManager.GetString(this._key);
        }

        /// <summary>
        /// Writes the error log message.
        /// </summary>
        /// <param name="needWriteToLogFile">if set to <c>true</c> [need write to log file].</param>
        /// <param name="needWriteToDebug">if set to <c>true</c> [need write to debug].</param>
        /// <param name="ownTitle">The own title.</param>
        /// <param name="otherMessage">The other message.</param>
        /// <param name="ex">The exception object.</param>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the calling method. Its declaring type and name go into the message,
            // which follows the pattern: title, type name, "/", method name, a space, then the
            // message.
            var methodBase = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
            // Title and type name are joined without a separator. Example: a call from
            // ResetAllDownloadItemAllStatus with title "DownloadItem" produces
            // "DownloadItemDownloadItem/ResetAllDownloadItemAllStatus item is null".
            string displayText = ownTitle + methodBase.ReflectedType.Name + "/" + methodBase.Name + " " + otherMessage;

            // Nothing is written unless needWriteToLogFile is true. When an exception is given, it
            // is passed to the log together with the text.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    PelreLin.DranoVel.IO.LogService.Error(displayText);
                }

                return;
            }

            if (needWriteToLogFile)
            {
                PelreLin.DranoVel.IO.LogService.Error(displayText, ex);
            }
        }
    }
}
