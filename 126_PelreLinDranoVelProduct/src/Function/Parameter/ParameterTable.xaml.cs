/*
 * Code-behind for a WPF user control that shows parameter items in a DevExpress grid and routes
 * cell edits back into those items. The Parameters dependency property supplies the rows: each new
 * collection replaces the grid's ItemsSource, and the scroll position and focused row are put back
 * when the old focused item is still selected in the view model. Editor event handlers copy typed
 * text into each item's BufferValueText, report verification errors, re-check items that reference
 * the edited one, and reformat hex and decimal text when an editor loses focus. Other handlers
 * block row drag-and-drop, stop inline editing for listed field types, and redo caret and
 * selection keys inside the active text editor. The view model is taken from DataContext during
 * the first validation and is then subscribed to once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Gril = DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// UC_ParameterTable.xaml 的互動邏輯
    /// </summary>
    public partial class ParameterTable : UserControl, IDisposable
    {
        #region 欄位 

        /// <summary>
        /// Backing field for ParameterUploadButtonEditCommand. It is filled on the first get and
        /// cleared in Dispose.
        /// </summary>
        private ICommand parameterUploadButtonEditoCommand;
        /// <summary>
        /// Backing field for ParameterDownloadButtonEditCommand. It is filled on the first get and
        /// cleared in Dispose.
        /// </summary>
        private ICommand parameterDownloadButtonEditoCommand;
        /// <summary>
        /// Static, so one value is shared by every ParameterTable instance in the process rather
        /// than held per control.
        /// </summary>
        internal static bool isPrintClick = false;
        /// <summary>
        /// Static, so one value is shared by every ParameterTable instance in the process.
        /// </summary>
        internal static int currentPrintGroupNum = 0;

        /// <summary>
        /// 視圖模型事件是否已經被註冊
        /// </summary>
        bool isViewModelEventRegistered;

        /// <summary>
        /// 參數視圖模型
        /// </summary>
        ParameterViewModel viewModel;

        /// <summary>
        /// 設置表格列寬是否已經完成初始化
        /// </summary>
        bool isColumnWidthInitial;
        #endregion

        #region Resource

        /// <summary>
        /// 不允許編輯的欄位類型的清單。
        /// </summary>
        private static readonly HashSet<FieldType> _notAllowEditingFieldTypes = new HashSet<FieldType>()
        {
            FieldType.Bit /*"Bit"*/,
            FieldType.Byte /*"Byte"*/,
            FieldType.BXM /*"BXM"*/,
            FieldType.FileTransfer /*"FileTransfer"*/,
            FieldType.FTPConnect /*"FTPConnect"*/,
            FieldType.FTPFileManagement /*"FTPFileManagement"*/,
            FieldType.FTPFileZillaConnect /*"FTPFileZillaConnect"*/,
            FieldType.FunctionButton /*"FunctionButton"*/,
            FieldType.IPAddress /*"IPAddress"*/,
            FieldType.NFSDirectory /*"NFSDirectory"*/,
            FieldType.NFSDirectoryFile /*"NFSDirectoryFile"*/,
            FieldType.RemoteIO /*"RemoteIO"*/,
            FieldType.NvMemory /*"NvMemory"*/,
            FieldType.PieChart /*"PieChart"*/,
            FieldType.Record /*"Record"*/,
            FieldType.RingBuffer /*"RingBuffer"*/,
            FieldType.RIOMonitorData /*"RIOMonitorData"*/,
            FieldType.SingleRIOContent /*"SingleRIOContent"*/,
            FieldType.ScriptSequence16Bytes /*"ScriptSequence16Bytes"*/,
            FieldType.ScriptSequence24Bytes /*"ScriptSequence24Bytes"*/,
            FieldType.ScriptSequence32Bytes /*"ScriptSequence32Bytes"*/,
            FieldType.ScriptSequence39Bytes /*"ScriptSequence39Bytes"*/,
            FieldType.CMDDataExport /*"CMDDataExport"*/,
            FieldType.VirtuallTabPage /*"VirtuallTabPage"*/,
            FieldType.VirtuallGroupPage /*"VirtuallGroupPage"*/
        };

        #endregion
        #region 自訂事件
        // Events
        public event Action<int> FocusedRow;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// IsAddressTextVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsAddressTextVisibleProperty = DependencyProperty.Register(nameof(IsAddressTextVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsBufferValueVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsBufferValueVisibleProperty = DependencyProperty.Register(nameof(IsBufferValueVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsDefaultValueVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsDefaultValueVisibleProperty = DependencyProperty.Register(nameof(IsDefaultValueVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsDescriptionVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register(nameof(IsDescriptionVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsDownloadVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsDownloadVisibleProperty = DependencyProperty.Register(nameof(IsDownloadVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsMaximumVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsMaximumVisibleProperty = DependencyProperty.Register(nameof(IsMaximumVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsMinimumVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsMinimumVisibleProperty = DependencyProperty.Register(nameof(IsMinimumVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsNameVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsNameVisibleProperty = DependencyProperty.Register(nameof(IsNameVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// IsSupportNeedReboot依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportNeedRebootProperty = DependencyProperty.Register(nameof(IsSupportNeedReboot), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportNeedServoOff依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportNeedServoOffProperty = DependencyProperty.Register(nameof(IsSupportNeedServoOff), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportRam依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportRamProperty = DependencyProperty.Register(nameof(IsSupportRam), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportReadOnly依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportReadOnlyProperty = DependencyProperty.Register(nameof(IsSupportReadOnly), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportRunningSet依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportRunningSetProperty = DependencyProperty.Register(nameof(IsSupportRunningSet), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportSelected依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportSelectedProperty = DependencyProperty.Register(nameof(IsSupportSelected), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsSupportShareType依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsSupportShareTypeProperty = DependencyProperty.Register(nameof(IsSupportShareType), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsUnitVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsUnitVisibleProperty = DependencyProperty.Register(nameof(IsUnitVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsUploadVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsUploadVisibleProperty = DependencyProperty.Register(nameof(IsUploadVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// IsValueTextVisible依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty IsValueTextVisibleProperty = DependencyProperty.Register(nameof(IsValueTextVisible), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// NeedUpdateAllParams依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty NeedUpdateAllParamsProperty = DependencyProperty.Register(nameof(NeedUpdateAllParams), typeof(bool), typeof(ParameterTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Parameters依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register(nameof(Parameters), typeof(System.Collections.Generic.IEnumerable<IParameterItem>), typeof(ParameterTable), new FrameworkPropertyMetadata(null, OnParametersPropertyChanged));

        /// <summary>
        /// SearchColumns依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty SearchColumnsProperty = DependencyProperty.Register(nameof(SearchColumns), typeof(string), typeof(ParameterTable), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// SelectedParameterItem依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty SelectedParameterItemProperty = DependencyProperty.Register(nameof(SelectedParameterItem), typeof(IParameterItem), typeof(ParameterTable));

        /// <summary>
        /// SelectedParameterItems依賴項屬性。
        /// </summary>
        public static readonly DependencyProperty SelectedParameterItemsProperty = DependencyProperty.Register(nameof(SelectedParameterItems), typeof(IEnumerable<IParameterItem>), typeof(ParameterTable));

        #endregion

        #region Dependency Property Members

        /// <summary>
        /// 取得/設定IsAddressTextVisible屬性。
        /// </summary>
        public bool IsAddressTextVisible
        {
            // Reads the dependency property store, so the value can come from a binding, a style
            // or a local set. It falls back to the registered default of true.
            get { return (bool)GetValue(IsAddressTextVisibleProperty); }
            set { SetValue(IsAddressTextVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsBufferValueVisible屬性。
        /// </summary>
        public bool IsBufferValueVisible
        {
            get { return (bool)GetValue(IsBufferValueVisibleProperty); }
            set { SetValue(IsBufferValueVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsDefaultValueVisible屬性。
        /// </summary>
        public bool IsDefaultValueVisible
        {
            get { return (bool)GetValue(IsDefaultValueVisibleProperty); }
            set { SetValue(IsDefaultValueVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsDescriptionVisible屬性。
        /// </summary>
        public bool IsDescriptionVisible
        {
            get { return (bool)GetValue(IsDescriptionVisibleProperty); }
            set { SetValue(IsDescriptionVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsDownloadVisible屬性。
        /// </summary>
        public bool IsDownloadVisible
        {
            get { return (bool)GetValue(IsDownloadVisibleProperty); }
            set { SetValue(IsDownloadVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsMaximumVisible屬性。
        /// </summary>
        public bool IsMaximumVisible
        {
            get { return (bool)GetValue(IsMaximumVisibleProperty); }
            set { SetValue(IsMaximumVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsMinimumVisible屬性。
        /// </summary>
        public bool IsMinimumVisible
        {
            get { return (bool)GetValue(IsMinimumVisibleProperty); }
            set { SetValue(IsMinimumVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsNameVisible屬性。
        /// </summary>
        public bool IsNameVisible
        {
            get { return (bool)GetValue(IsNameVisibleProperty); }
            set { SetValue(IsNameVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportNeedReboot屬性。
        /// </summary>
        public bool IsSupportNeedReboot
        {
            get { return (bool)GetValue(IsSupportNeedRebootProperty); }
            set { SetValue(IsSupportNeedRebootProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportNeedServoOff屬性。
        /// </summary>
        public bool IsSupportNeedServoOff
        {
            get { return (bool)GetValue(IsSupportNeedServoOffProperty); }
            set { SetValue(IsSupportNeedServoOffProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportRam屬性。
        /// </summary>
        public bool IsSupportRam
        {
            get { return (bool)GetValue(IsSupportRamProperty); }
            set { SetValue(IsSupportRamProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportReadOnly屬性。
        /// </summary>
        public bool IsSupportReadOnly
        {
            get { return (bool)GetValue(IsSupportReadOnlyProperty); }
            set { SetValue(IsSupportReadOnlyProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportRunningSet屬性。
        /// </summary>
        public bool IsSupportRunningSet
        {
            get { return (bool)GetValue(IsSupportRunningSetProperty); }
            set { SetValue(IsSupportRunningSetProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportSelected屬性。
        /// </summary>
        public bool IsSupportSelected
        {
            get { return (bool)GetValue(IsSupportSelectedProperty); }
            set { SetValue(IsSupportSelectedProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsSupportShareType屬性。
        /// </summary>
        public bool IsSupportShareType
        {
            get { return (bool)GetValue(IsSupportShareTypeProperty); }
            set { SetValue(IsSupportShareTypeProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsUnitVisible屬性。
        /// </summary>
        public bool IsUnitVisible
        {
            get { return (bool)GetValue(IsUnitVisibleProperty); }
            set { SetValue(IsUnitVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsUploadVisible屬性。
        /// </summary>
        public bool IsUploadVisible
        {
            get { return (bool)GetValue(IsUploadVisibleProperty); }
            set { SetValue(IsUploadVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定IsValueTextVisible屬性。
        /// </summary>
        public bool IsValueTextVisible
        {
            get { return (bool)GetValue(IsValueTextVisibleProperty); }
            set { SetValue(IsValueTextVisibleProperty, value); }
        }

        /// <summary>
        /// 取得/設定NeedUpdateAllParams屬性。
        /// </summary>
        public bool NeedUpdateAllParams
        {
            get { return (bool)GetValue(NeedUpdateAllParamsProperty); }
            set { SetValue(NeedUpdateAllParamsProperty, value); }
        }

        /// <summary>
        /// 取得/設定Parameters屬性。
        /// </summary>
        public IEnumerable<IParameterItem> Parameters
        {
            // Setting this through the CLR wrapper or a binding raises the registered
            // OnParametersPropertyChanged callback, which rebinds the grid to the new collection.
            get { return (IEnumerable<IParameterItem>)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }

        /// <summary>
        /// 取得/設定SearchColumns屬性。
        /// </summary>
        public string SearchColumns
        {
            // Defaults to an empty string through its metadata, so the getter returns a non-null
            // value unless null is set explicitly.
            get { return (string)GetValue(SearchColumnsProperty); }
            set { SetValue(SearchColumnsProperty, value); }
        }

        /// <summary>
        /// 取得/設定SelectedParameterItem屬性。
        /// </summary>
        public IParameterItem SelectedParameterItem
        {
            // Registered without metadata, so the value is null until something sets it.
            get { return (IParameterItem)GetValue(SelectedParameterItemProperty); }
            set { SetValue(SelectedParameterItemProperty, value); }
        }

        /// <summary>
        /// 取得/設定SelectedParameterItems屬性。
        /// </summary>
        public IEnumerable<IParameterItem> SelectedParameterItems
        {
            // Registered without metadata, so the value is null until something sets it.
            get { return (IEnumerable<IParameterItem>)GetValue(SelectedParameterItemsProperty); }
            set { SetValue(SelectedParameterItemsProperty, value); }
        }

        #endregion

        #region Commands
        /// <summary>
        /// 取得參數的上傳命令。
        /// </summary>
        public ICommand ParameterUploadButtonEditCommand
        {
            get
            {
                // The command is built lazily, and every later get returns the same instance, so
                // bindings share one command object. Its can-execute delegate always returns true,
                // so the command never disables its button. After Dispose clears the field, the
                // next get builds a new command.
                return parameterUploadButtonEditoCommand ?? (parameterUploadButtonEditoCommand = DelegateCommandFactory.Create<IParameterItem>(OnParameterUploadEdit, CanParameterUploadButtonEditCommadExecute));
            }

        }

        /// <summary>
        /// 取得參數的下載命令。
        /// </summary>
        public ICommand ParameterDownloadButtonEditCommand
        {
            get
            {
                // Same lazy pattern as the upload command, but bound to the download handler. The
                // can-execute delegate always returns true.
                return parameterDownloadButtonEditoCommand ?? (parameterDownloadButtonEditoCommand = DelegateCommandFactory.Create<IParameterItem>(OnParameterDownloadEdit, CanParameterDownloadButtonEditCommadExecute));
            }

        }
        #endregion

        #region Constructor
        /// <summary>
        /// 初始化<see cref="ParameterTable"/> 類別的新執行個體。
        /// </summary>
        public ParameterTable()
        {
            // Must run first, because it creates parameterTableGrid and gridView, which the
            // following statements and every handler use.
            InitializeComponent();
            this.isColumnWidthInitial = false;
            // Column widths are best-fitted in Grid_Loaded. isColumnWidthInitial, cleared just
            // above, makes that happen only once.
            this.parameterTableGrid.Loaded += Grid_Loaded;
            // The view model subscription is made later, during the first cell validation that
            // finds a ParameterViewModel in DataContext.
            this.isViewModelEventRegistered = false;
        }
        #endregion

        #region Destructor
        /// <summary>
        /// 釋放或重設使用中的非受控資源
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            // disposedValue makes a second call a no-op. The disposing argument is never examined,
            // so the finalizer path and the Dispose() path run the same cleanup.
            if (!this.disposedValue)
            {
                // Dropping the cached commands means a later get of either command property builds
                // a new instance.
                this.parameterUploadButtonEditoCommand = null;
                this.parameterDownloadButtonEditoCommand = null;
                // Setting the event's backing delegate to null removes every FocusedRow subscriber
                // at once.
                this.FocusedRow = null;
                this.isColumnWidthInitial = false;
                if (this.parameterTableGrid != null)
                {
                    // The Loaded handler is removed before the grid reference is cleared, so the
                    // grid no longer points back at this control.
                    this.parameterTableGrid.Loaded -= Grid_Loaded;
                    this.parameterTableGrid = null;
                }
                if (this.viewModel != null)
                {
                    // Unsubscribing stops the view model's event from holding a delegate to this
                    // control. Without it, the view model would keep the control reachable.
                    this.viewModel.BeforeSelectedGroupChanged -= ViewModel_BeforeSelectedGroupChanged;
                    this.viewModel = null;
                }

                disposedValue = true;
            }
        }
        #region "IDisposable Support"
        #region 偵測多重呼叫
        /// <summary>
        /// Becomes true at the end of the first Dispose(bool) call.
        /// </summary>
        private bool disposedValue = false; // 偵測多重呼叫
        #endregion

        // 只有當 Dispose(ByVal disposing As Boolean) 具有會釋放非受控資源的程式碼時，
        // 才覆寫 Finalize()。
        /// <summary>
        /// 釋放 <see cref="ParameterTable"/> 使用的任何非受控資源。
        /// </summary>
        ~ParameterTable()
        {
            // Runs the same cleanup as Dispose(), because Dispose(bool) ignores its argument.
            Dispose(false);
        }
        public void Dispose()
        {
            // Public disposal entry point. Repeated calls do nothing after the first because of
            // disposedValue.
            Dispose(true);
        }
        #endregion
        #endregion

        #region Events-Property
        /// <summary>
        /// Parameters屬性變更時
        /// </summary>
        /// <param name="d">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        public static void OnParametersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Static property-changed callback registered in ParametersProperty's metadata. It
            // forwards the old and new collections to the instance method, and any exception is
            // logged instead of reaching the binding system.
            try
            {
                ParameterTable table = d as ParameterTable;
                if (table != null)
                {
                    // The as casts give null for values that are not IEnumerable<IParameterItem>.
                    // A null new value empties the grid.
                    table.OnParametersPropertyChanged(e.OldValue as IEnumerable<IParameterItem>, e.NewValue as IEnumerable<IParameterItem>);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 更新表格的資料來源，並還原原本的焦點列與捲動位置
        /// </summary>
        /// <param name="oldItem">  舊的參數集合 </param>
        /// <param name="newItem">  新的參數集合 </param>
        private void OnParametersPropertyChanged(IEnumerable<IParameterItem> oldItem, IEnumerable<IParameterItem> newItem)
        {
            try
            {
                if (this.parameterTableGrid != null)
                {
                    // The scroll position and focused handle are captured before the swap, because
                    // assigning a new ItemsSource resets the grid's view state.
                    int topRowIndex = this.gridView.TopRowIndex;
                    int focusedRowHandle = this.gridView.FocusedRowHandle;
                    // The focused row is read from the outgoing collection. It is null when
                    // nothing is focused or the row is not an IParameterItem.
                    IParameterItem selectedItem = this.parameterTableGrid.GetRow(focusedRowHandle) as IParameterItem;
                    this.parameterTableGrid.ItemsSource = newItem;
                    // The view state is restored only when the view model is already known and its
                    // SelectedParameterItems still contains the previously focused item. Otherwise
                    // the grid keeps whatever state the new source produced.
                    if ((viewModel != null) && viewModel.SelectedParameterItems.Contains(selectedItem))
                    {
                        // Dispatcher.Invoke runs the delegate synchronously on the UI thread. When
                        // this callback is already on that thread, the delegate runs inline.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The restored values are the old numeric handle and top index, not a
                            // lookup of the item. For example, if handle 5 was focused, the row at
                            // position 5 in the new collection gets focus, whether or not it is
                            // the same item.
                            viewModel.SelectedParameterItem = selectedItem;
                            this.gridView.TopRowIndex = topRowIndex;
                            this.gridView.FocusedRowHandle = focusedRowHandle;
                        });
                    }
                }
                else
                {
                    // Reached when the grid reference has been cleared, as Dispose does, while the
                    // property still changes.
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterTableGrid is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }
        #endregion

        #region Events-Click
        /// <summary>
        /// 取得參數的上傳事件
        /// </summary>
        /// <param name="parameter">  參數內容 </param>
        public void OnParameterUploadEdit(IParameterItem parameter)
        {
            // Upload passes true as the first argument of the item's UploadDownloadTriggered
            // callback, and download passes false. A null item is logged, and an item without a
            // callback is ignored.
            try
            {
                if (parameter != null)
                {
                    if (parameter.UploadDownloadTriggered != null)
                    {
                        // The item receives itself as the second argument, so a single shared
                        // callback can tell which row's button was pressed.
                        parameter.UploadDownloadTriggered(true, parameter);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameter is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 處理參數的上傳命令是否可以被執行
        /// </summary>
        /// <param name="parameter">  參數內容 </param>
        /// <returns>  是否可以被執行 </returns>
        public bool CanParameterUploadButtonEditCommadExecute(IParameterItem parameter)
        {
            // Unconditional, so the upload command is always enabled whatever item it is given.
            return true;
        }

        /// <summary>
        /// 取得參數的下載事件
        /// </summary>
        /// <param name="parameter">  參數內容 </param>
        public void OnParameterDownloadEdit(IParameterItem parameter)
        {
            try
            {
                if (parameter != null)
                {
                    if (parameter.UploadDownloadTriggered != null)
                    {
                        // The same callback the upload handler calls, but with false, so the
                        // receiver can tell the direction.
                        parameter.UploadDownloadTriggered(false, parameter);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameter is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

        }

        /// <summary>
        /// 處理參數的下載命令是否可以被執行
        /// </summary>
        /// <param name="parameter">  參數內容 </param>
        /// <returns>  是否可以被執行 </returns>
        public bool CanParameterDownloadButtonEditCommadExecute(IParameterItem parameter)
        {
            // Unconditional, so the download command is always enabled.
            return true;
        }

        #endregion

        #region Events-Grid
        /// <summary>
        /// 若為Drag & Drop功能，需取消動作
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void OnDragRecordOver(object sender, DevExpress.Xpf.Core.DragRecordOverEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Marking the drag as no-effect and handled means dragging over the grid shows
                    // a no-drop cursor and the grid never accepts a dropped record.
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 解決Removing A Row with CompleteRecordDragDrop Event Handler(DX T579361)錯誤訊息
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void gridView_CompleteRecordDragDrop(object sender, DevExpress.Xpf.Core.CompleteRecordDragDropEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Handling the completion event stops the grid's default finish of a record
                    // drag, which would otherwise change the row collection.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 解決表格在「工作管理員」顯示時，表格閃動及消失問題
        /// 原因：
        ///     呼叫表格的BestFitColumns()方法，使表格會隨著Property的NewValue的改變而重新渲染表格
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // All three conditions must hold. The cast below throws if View is not a
                // TableView, and that exception is caught and logged. The isColumnWidthInitial
                // check keeps later Loaded events, such as the control re-entering the visual
                // tree, from refitting the columns.
                if ((this.parameterTableGrid != null) && (this.parameterTableGrid.View != null) && (!isColumnWidthInitial))
                {
                    ((Gril.TableView)this.parameterTableGrid.View).BestFitColumns();
                    // Stays true until Dispose resets it, so BestFitColumns runs at most once per
                    // control lifetime in normal use.
                    isColumnWidthInitial = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);

            }
        }

        /// <summary>
        /// DataGrid中的currentCell改变事件
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void gridView_FocusedRowChanged(object sender, Gril.FocusedRowChangedEventArgs e)
        {
            try
            {
                if (this.gridView != null)
                {
                    if (this.FocusedRow != null)
                    {
                        // Subscribers receive the grid row handle, not the item. They must resolve
                        // it against the grid or their own list.
                        this.FocusedRow(this.gridView.FocusedRowHandle);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 當表格中的編輯器離開焦點時，進行EditValue驗證
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void GridControlInputValue_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                // The view model is refreshed from DataContext on every validation. If DataContext
                // is not a ParameterViewModel, the field becomes null and the verification branch
                // below is skipped.
                viewModel = this.DataContext as ParameterViewModel;
                // The subscription is made only once, the first time a validation finds a
                // ParameterViewModel, so BeforeSelectedGroupChanged is never double-subscribed.
                if (!this.isViewModelEventRegistered)
                {

                    if (viewModel != null)
                    {
                        viewModel.BeforeSelectedGroupChanged += ViewModel_BeforeSelectedGroupChanged;
                        this.isViewModelEventRegistered = true;
                    }
                }
                if ((this.parameterTableGrid != null) && (this.parameterTableGrid.View != null))
                {
                    // Maps the editor element back to its row. Rows that are not ParameterItemBase
                    // give null and skip the buffer update.
                    int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    ParameterItemBase selectedItem = this.parameterTableGrid.GetRow(rowHandle) as ParameterItemBase;
                    DevExpress.Xpf.Editors.TextEdit textEdit;
                    int selectionStart;
                    if ((e != null) && (selectedItem != null) && (e.Value != null) && (viewModel != null))
                    {
                        textEdit = sender as DevExpress.Xpf.Editors.TextEdit;
                        if (textEdit != null)
                        {
                            // The caret position is saved before the value is written, so it can
                            // be moved one place right afterwards.
                            selectionStart = textEdit.SelectionStart;
                            // The verification message checked below is read right after this
                            // assignment, so the item must have refreshed it during the set for
                            // the check to reflect this input.
                            selectedItem.BufferValueText = e.Value.ToString();
                            // Splits on every character of the current culture's decimal
                            // separator. More than one part means the input contains a separator.
                            string[] inputSplitString = e.Value.ToString().Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToCharArray());
                            // This case needs three things: a leading '0', a separator, and an
                            // integer part longer than one character. With '.' as separator,
                            // "05.3" gives parts "05" and "3", so the caret shifts right by one.
                            // "0.5" has an integer part of length 1 and is left alone.
                            if (e.Value.ToString().ToCharArray().FirstOrDefault() == '0' && inputSplitString.Length > 1 && inputSplitString[0].ToString().ToCharArray().Length > 1)
                            {
                                textEdit.SelectionStart = selectionStart + 1;
                            }
                        }
                        else
                        {
                            // Editors that are not TextEdit have no caret to adjust, so only the
                            // buffer text is updated.
                            selectedItem.BufferValueText = e.Value.ToString();
                        }

                        // A non-empty verification message marks the input invalid with Critical
                        // severity and shows the message as the editor's error content. An empty
                        // or null message leaves the input valid.
                        if (!String.IsNullOrEmpty(selectedItem.BufferValueTextVerifyErrorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = selectedItem.BufferValueTextVerifyErrorMessage;
                        }
                    }

                    // The cascade runs only when the edited item has at least one reference entry
                    // and no cascade is already running. With a null item or null list, the
                    // comparison is false and the step is skipped.
                    if (selectedItem?.ReferenceParameterList?.Count() > 0 && !flag)
                    {
                        // Forces a layout pass so the cell elements queried below match the
                        // current rows before they are searched.
                        this.parameterTableGrid.UpdateLayout();
                        // Dependent parameters are re-checked in the same column as the editor
                        // that just validated.
                        var colunm = this.parameterTableGrid.View.GetColumnByTreeElement(sender as DependencyObject);
                        // Scans every item of the view model's selected group for references that
                        // name the edited item's Id.
                        foreach (var param in viewModel.SelectedGroup.ParameterItems)
                        {
                            if (param?.ReferenceParameterList?.Count() > 0)
                            {
                                // SingleOrDefault throws if one item lists the edited Id more than
                                // once. The outer catch then logs it and the remaining dependents
                                // are not re-checked.
                                var reference = param.ReferenceParameterList.SingleOrDefault(x => x.BeReferencedParamId == selectedItem.Id);
                                if (reference != null)
                                {
                                    // The item's position in the group list is used directly as a
                                    // grid row handle. The right cell is found only when the grid
                                    // shows the rows in the same order as that list.
                                    var index = viewModel.SelectedGroup.ParameterItems.ToList().FindIndex(x => x.Id == param.Id);
                                    // Returns null when the row or cell has no realized element,
                                    // for example when it is scrolled out of view. Such dependents
                                    // are skipped.
                                    var cell = this.parameterTableGrid.View.GetCellElementByRowHandleAndColumn(index, colunm);
                                    if (cell != null)
                                    {
                                        // Only a TextEdit that is the cell's first visual child is
                                        // re-validated. Other editors are left as they are.
                                        var child = VisualTreeHelper.GetChild(cell, 0) as Visual;
                                        if (child != null && child is TextEdit)
                                        {
                                            // flag is raised around DoValidate because that call
                                            // re-enters this handler for the dependent's editor.
                                            // For example, editing A re-checks B, and B's nested
                                            // validation sees flag set and does not start its own
                                            // cascade.
                                            flag = true;
                                            (child as TextEdit).DoValidate();
                                            // Lowered again so the next user edit can trigger a
                                            // cascade.
                                            flag = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }
        /// <summary>
        /// Re-entrancy guard shared by the validation cascade above. It is true only while a
        /// dependent editor is being validated.
        /// </summary>
        bool flag = false;
        /// <summary>
        /// 更新編輯器狀態
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void ViewModel_BeforeSelectedGroupChanged(object sender, EventArgs e)
        {
            // Runs synchronously on the UI thread before the view model switches groups. Moving
            // focus to the grid and then clearing keyboard focus takes focus away from any open
            // cell editor, so the focus-loss handlers in this control run against the current
            // rows.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.parameterTableGrid.Focus();
                Keyboard.ClearFocus();
            });
        }

        /// <summary>
        /// DataGrid背景及字體的顏色
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void gridView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            try
            {
                if (this.parameterTableGrid != null && e != null)
                {
                    // The row item for the cell being styled. Cells whose row is not an
                    // IParameterItem keep their default appearance.
                    IParameterItem parameter = this.parameterTableGrid.GetRow(e.RowHandle) as IParameterItem;
                    if (e.Column != null && parameter != null && e.Column.Header != null)
                    {
                        // The default-value column is found by comparing its header text with the
                        // current localized string. Only that column's foreground is overridden:
                        // white when the value differs from the default, and the system
                        // window-text brush otherwise.
                        if (e.Property == Control.ForegroundProperty && e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString(@"CMS_PAR_DEFAULTVALUE") && parameter.IsNotEqualToDefaultValue)
                        {
                            SolidColorBrush brush = new SolidColorBrush();
                            brush.Color = Colors.White;
                            e.Result = brush;
                            e.Handled = true;
                        }
                        else if (e.Property == Control.ForegroundProperty && e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString(@"CMS_PAR_DEFAULTVALUE") && !parameter.IsNotEqualToDefaultValue)
                        {
                            e.Result = SystemColors.WindowTextBrush;
                            e.Handled = true;
                        }
                        // Background for the same column: a fixed RGB brush when the value differs
                        // from the default, and the system window brush otherwise. Other columns
                        // and properties are not handled, so the grid's own styling applies to
                        // them.
                        if (e.Property == TextElement.BackgroundProperty && e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString(@"CMS_PAR_DEFAULTVALUE") && parameter.IsNotEqualToDefaultValue)
                        {
                            SolidColorBrush brush = new SolidColorBrush();
                            brush.Color = System.Windows.Media.Color.FromRgb(0, 143, 0);
                            e.Result = brush;
                            e.Handled = true;
                        }
                        else if (e.Property == TextElement.BackgroundProperty && e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString(@"CMS_PAR_DEFAULTVALUE") && !parameter.IsNotEqualToDefaultValue)
                        {
                            e.Result = SystemColors.WindowBrush;
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// 當前檢視IP位址中的Byte數字值改變時
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void GridControlIpAddress_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            try
            {
                if ((this.parameterTableGrid != null) && (this.parameterTableGrid.View != null))
                {
                    // The display-text event is used to copy the editor's value into the item. The
                    // displayed text itself is not changed, and BufferValueText is rewritten each
                    // time the grid asks for display text.
                    int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    ParameterItemBase selectedItem = this.parameterTableGrid.GetRow(rowHandle) as ParameterItemBase;
                    if ((selectedItem != null) && (e != null) && (e.EditValue != null))
                    {
                        selectedItem.BufferValueText = e.EditValue.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        /// 雙擊編輯器時，全選文字
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void GridControlTextEdit_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicking an editor selects all of its text, so the next keystroke
                // replaces the whole value.
                DevExpress.Xpf.Editors.TextEdit textEditEx = sender as DevExpress.Xpf.Editors.TextEdit;
                if (textEditEx != null)
                {
                    textEditEx.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// Read Only與Run Only只能設定索引欄位時，當點下某個Enter鍵時，EditValue值會不能存取值之BUG (20230131)
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter is handled. Every other key passes through unchanged.
                if ((e != null) && (e.Key == Key.Enter) && (parameterTableGrid != null) && (parameterTableGrid.View != null))
                {
                    int rowHandle = parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    IParameterItem selectedItem = this.parameterTableGrid.GetRow(rowHandle) as IParameterItem;
                    if (selectedItem != null && sender is DevExpress.Xpf.Editors.TextEdit)
                    {
                        // The editor's current EditValue is written into the item's buffer before
                        // focus is dropped. A null EditValue throws here, and the catch below logs
                        // it.
                        selectedItem.BufferValueText = (sender as DevExpress.Xpf.Editors.TextEdit).EditValue.ToString();
                        // Refreshing the row redraws it from the updated item. Clearing keyboard
                        // focus then ends the edit.
                        this.parameterTableGrid.RefreshRow(rowHandle);
                        Keyboard.ClearFocus();
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// HexTextEdit的32Bit編輯框，光標離開時
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void ParameterTableHex32BitTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only TextEdit senders whose DataContext is grid cell data are handled. Anything else
            // is ignored.
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                EditGridCellData editGridData = textEdit.DataContext as EditGridCellData;
                if (editGridData != null)
                {
                    IParameterItem item = editGridData.RowData.Row as IParameterItem;
                    // Padding applies only to hex text, meaning text that contains an "x", whose
                    // length differs from MaximumText.
                    if (item != null && item.BufferValueText != null && item.MaximumText != null && item.BufferValueText.Contains(@"x")
                        && item.BufferValueText.Length != item.MaximumText.Length)
                    {
                        // Pads with zeros after the two-character prefix until the text is as long
                        // as MaximumText. For example, with MaximumText "0xFFFFFFFF" (10
                        // characters) and buffer "0x1F" (4 characters), six zeros are inserted,
                        // giving "0x0000001F". If the buffer is longer, the count is negative and
                        // the loop does nothing.
                        int missingOxCount = item.MaximumText.Length - item.BufferValueText.Length;
                        for (int i = 0; i < missingOxCount; i++)
                        {
                            // Each insertion is written back through the BufferValueText setter,
                            // once per missing digit.
                            item.BufferValueText = item.BufferValueText.Insert(2, "0");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HexTextEdit的16Bit編輯框，光標離開時
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void ParameterTableHex16BitTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                EditGridCellData editGridData = textEdit.DataContext as EditGridCellData;
                if (editGridData != null)
                {
                    IParameterItem item = editGridData.RowData.Row as IParameterItem;
                    if (item != null && item.BufferValueText != null && item.MaximumText != null && item.BufferValueText.Contains(@"x")
                        && item.BufferValueText.Length != item.MaximumText.Length)
                    {
                        // Same padding rule as the 32-bit handler. For example, MaximumText
                        // "0xFFFF" and buffer "0xA" gain three zeros, giving "0x000A".
                        int missingOxCount = item.MaximumText.Length - item.BufferValueText.Length;
                        for (int i = 0; i < missingOxCount; i++)
                        {
                            item.BufferValueText = item.BufferValueText.Insert(2, "0");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 在表格中的編輯器按下滑鼠時，停用表格的拖放
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void TextEdit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // While the mouse is pressed inside an editor, row drag is turned off, so selecting
            // text with the mouse cannot start a grid drag.
            this.gridView.AllowDragDrop = false;
            this.gridView.ShowDragDropHint = true;
        }

        /// <summary>
        /// 在表格中的編輯器放開滑鼠時，恢復表格的拖放
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void TextEdit_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Row drag is turned back on when the mouse is released over an editor. A release
            // elsewhere leaves it off until the next release over an editor.
            this.gridView.AllowDragDrop = true;
            this.gridView.ShowDragDropHint = false;
        }


        /// <summary>
        /// 當表格中的編輯器離開焦點時
        /// </summary>
        /// <param name="sender">  事件源 </param>
        /// <param name="e">  事件資料 </param>
        private void ParameterTableDecimalTextEdit_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextEdit textEdit = sender as TextEdit;
            if (textEdit != null)
            {
                EditGridCellData editGridData = textEdit.DataContext as EditGridCellData;
                if (editGridData != null)
                {
                    IParameterItem item = editGridData.RowData.Row as IParameterItem;
                    if (item != null)
                    {
                        try
                        {
                            // Precision-decimal items are normalized and skip the fixed-decimal
                            // formatting below. The text is parsed with the current culture, which
                            // allows grouping separators, and written back with the default
                            // format, so "1,234.50" under en-US becomes "1234.5". Text that does
                            // not parse is left unchanged.
                            if (ParametersUnitLib.IsPrecisionDecimalsNumber(item))
                            {
                                double decimalsNumber;
                                var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                                if (Double.TryParse(item.BufferValueText, System.Globalization.NumberStyles.Number, cultureInfo, out decimalsNumber))
                                {
                                    item.BufferValueText = decimalsNumber.ToString();
                                }
                                return;
                            }
                            //Single、Double型態，顯示Type、Buffer Value會出現".000"，於離開Text Box改為一格0顯示
                            //依當前語系的小數點符號作比對
                            int dotCount = item.MaximumText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                            // Only Float items whose MaximumText contains a separator and whose
                            // buffer is non-empty are reformatted.
                            if (item.FieldType == FieldType.Float && ParametersUnitLib.IsDecimalsNumber(item) && dotCount != -1 && item.BufferValueText.Length > 0)
                            {
                                // Decimal places equal MaximumText length minus the separator
                                // index minus one. For example, "100.000" has its separator at
                                // index 3 and length 7, giving 3 places.
                                int inputIndex_Sub_Dot_Length = item.MaximumText.Length - dotCount - 1;
                                if (item.BufferValueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == 0)
                                {
                                    // A leading separator gets a zero in front, so ".5" becomes
                                    // "0.5" before splitting.
                                    item.BufferValueText = "0" + item.BufferValueText;
                                }
                                string[] inputSplitString = item.BufferValueText.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToCharArray());
                                double inputDecimalsNumber = 0.0;
                                // Exactly one separator and a parsable number are required. Other
                                // shapes fall through to the rebuild branch below.
                                if (inputSplitString.Length == 2 && Double.TryParse(item.BufferValueText, out inputDecimalsNumber))
                                {
                                    int inputIndexOfDot = item.BufferValueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                    string restString = inputSplitString.LastOrDefault().Trim();
                                    if (restString.Length > inputIndex_Sub_Dot_Length)
                                    {
                                        // Extra digits are cut off, not rounded. With 3 places,
                                        // "1.23456" becomes Substring(0, 1 + 3 + 1), which is
                                        // "1.234".
                                        item.BufferValueText = item.BufferValueText.Substring(0, inputIndexOfDot + inputIndex_Sub_Dot_Length + 1);
                                    }
                                    else if (restString.Length < inputIndex_Sub_Dot_Length)
                                    {
                                        // Too few digits are padded with zeros. With 3 places,
                                        // "1.2" becomes "1.200".
                                        item.BufferValueText = item.BufferValueText.Substring(0, inputIndexOfDot + 1) + restString.PadRight(inputIndex_Sub_Dot_Length, '0');
                                    }
                                }
                                else
                                {
                                    // Builds the integer part plus the separator plus the required
                                    // zeros. With 3 places, "5" becomes "5.000". Unparsable text
                                    // is rebuilt the same way, so "abc" becomes "abc.000".
                                    string addString = "";
                                    for (int i = 0; i < inputIndex_Sub_Dot_Length; i++)
                                    {
                                        addString += "0";
                                    }
                                    string combineResult = inputSplitString[0] + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + addString;
                                    item.BufferValueText = combineResult;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                        }
                    }
                }
            }
        }
        //20231006 修正BUG No.56
        private void InputValue_GotFocus(object sender, RoutedEventArgs e)
        {
            // Getting focus opens the grid's editor for the focused cell at once, so the cell is
            // editable without a second click.
            parameterTableGrid.View.ShowEditor();
        }

        private void InputValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse press moves focus onto the pressed element, which then raises GotFocus and
            // opens the editor through the handler above.
            var border = sender as FrameworkElement;
            border?.Focus();
        }

        //20231026 工具-->選項-->開放可於儲存格內進行選取文字功能
        //DX 20.2版在Grid中決定EditCore位置與設定選取位置有誤差
        //DX 17.2版未修正此問題,用此方法來,決定選取之位置.
        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Acts only on content controls that hold cell data of the focused row whose item is a
            // ParameterItemBase. It places the caret where the mouse was clicked.
            if (e.Source is ContentControl contentControl &&
                contentControl.Content is EditGridCellData editGridCellData)
            {
                if (editGridCellData.RowData.IsFocused && editGridCellData.RowData.Row is ParameterItemBase)
                {
                    // The TextEdit is expected two levels down, first child of first child. If
                    // either level is empty, the method stops.
                    if (VisualTreeHelper.GetChildrenCount(contentControl) < 1)
                    {
                        return;
                    }
                    var editTemplateContainer = VisualTreeHelper.GetChild(contentControl, 0);
                    if (VisualTreeHelper.GetChildrenCount(editTemplateContainer) < 1)
                    {
                        return;
                    }
                    if (VisualTreeHelper.GetChild(editTemplateContainer, 0) is TextEdit testEdit)
                    {
                        if (testEdit.EditCore is TextBox tb && tb.IsVisible)
                        {
                            var point = Mouse.GetPosition(tb);
                            // With snapToText false, the index is -1 when the mouse is not over a
                            // character. In that case the caret is left wherever the editor put
                            // it.
                            var mouseClickPointIndex = tb.GetCharacterIndexFromPoint(point, false);

                            if (mouseClickPointIndex == -1)
                            {
                                return;
                            }

                            testEdit.Focus();

                            // The rectangle starts at the left edge of the clicked character.
                            var rect = tb.GetRectFromCharacterIndex(mouseClickPointIndex, false);

                            if (testEdit.Text?.Length > 0)
                            {
                                var mch = tb.Text;
                                if (mouseClickPointIndex < mch.Length)
                                {
                                    mch = mch[mouseClickPointIndex].ToString();
                                    var formattedText = new FormattedText(mch, System.Globalization.CultureInfo.CurrentCulture,
                                        testEdit.FlowDirection,
                                        new Typeface(testEdit.FontFamily, testEdit.FontStyle, testEdit.FontWeight, testEdit.FontStretch),
                                        testEdit.FontSize, Brushes.Black, new NumberSubstitution(),
                                        VisualTreeHelper.GetDpi(testEdit).PixelsPerDip);
                                    // Adding the character's rendered width moves rect.X to the
                                    // character's right edge, measured with the editor's own font
                                    // and DPI.
                                    rect.X += formattedText.Width;
                                }

                                // The caret goes after the character only when the mouse is past
                                // its right edge. For a character at index 2 spanning x 20 to 28,
                                // a click at 30 gives index 3, and a click at 25 keeps index 2.
                                if (rect.X < point.X)
                                {
                                    mouseClickPointIndex++;
                                }
                            }

                            // Applied after Focus(), so the caret lands in an editor that already
                            // has focus.
                            testEdit.CaretIndex = mouseClickPointIndex;
                        }
                    }
                }
            }
        }

        private void gridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Takes over caret and selection keys inside the active cell editor and marks them
            // handled, so the grid does not use them to move between cells. It returns early
            // whenever no text editor can be found.
            var grid = sender as DataViewBase;

            if (grid == null || grid.ActiveEditor == null)
            {
                return;
            }

            // Starts from the cell that hosts the active editor.
            var container = grid.GetCellElementByTreeElement(grid.ActiveEditor);

            if (container == null)
            {
                return;
            }

            ContentControl contentControl = null;

            // Walks down the first-child chain until a ContentControl appears, and stops if the
            // chain ends first.
            while (VisualTreeHelper.GetChildrenCount(container) > 0 && contentControl == null)
            {
                container = VisualTreeHelper.GetChild(container, 0);
                contentControl = container as ContentControl;
            }

            if (contentControl == null)
            {
                return;
            }

            DevExpress.Xpf.Editors.TextEdit textEdit = null;

            // Keeps walking the same first-child chain below the ContentControl until it reaches a
            // TextEdit.
            while (VisualTreeHelper.GetChildrenCount(container) > 0 && textEdit == null)
            {
                container = VisualTreeHelper.GetChild(container, 0);
                textEdit = container as DevExpress.Xpf.Editors.TextEdit;
            }

            if (textEdit == null)
            {
                return;
            }

            // Either Shift key counts as extending the selection.
            bool isShiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            int caretIndex;

            if (isShiftPressed)
            {
                // Tag holds the caret index this handler last set. While Shift is held, that
                // stored index is used instead of the editor's CaretIndex. If Tag holds no int,
                // the current caret is stored as the starting point.
                var startCaretIndex = textEdit.Tag;

                if (startCaretIndex is int index)
                {
                    caretIndex = index;
                }
                else
                {
                    textEdit.Tag = (object)textEdit.CaretIndex;
                    caretIndex = textEdit.CaretIndex;
                }
            }
            else
            {
                // Any key pressed without Shift, including keys this method does not handle,
                // discards the stored index.
                textEdit.Tag = null;
                caretIndex = textEdit.CaretIndex;
            }

            var selectionStart = textEdit.SelectionStart;
            var selectionLength = textEdit.SelectionLength;

            int selectionStartStep;
            int selectionLengthStep;

            switch (e.Key)
            {
                case Key.Home:

                    // Home always collapses or extends toward index 0. With Shift and a selection
                    // at 4 of length 2, the result is Select(0, 4) with the caret at 0.
                    selectionStartStep = 0;

                    if (isShiftPressed)
                    {
                        selectionLengthStep = selectionStart;
                    }
                    else
                    {
                        selectionLengthStep = 0;
                    }

                    caretIndex = 0;
                    e.Handled = true;

                    break;
                case Key.End:

                    if (isShiftPressed)
                    {
                        // Shift+End selects from the end of the current selection to the end of
                        // the text. For text of length 10 and a selection at 4 of length 2, the
                        // result is Select(6, 4) with the caret at 10. A null Text gives length 0.
                        selectionStartStep = selectionStart + selectionLength;
                        selectionLengthStep = textEdit.Text?.Length - selectionStartStep ?? 0;
                    }
                    else
                    {
                        // Plain End moves the caret to the end of the text with nothing selected.
                        selectionStartStep = textEdit.Text?.Length ?? 0;
                        selectionLengthStep = 0;
                    }

                    caretIndex = selectionStartStep + selectionLengthStep;
                    e.Handled = true;

                    break;
                case Key.PageUp:

                    if (isShiftPressed)
                    {
                        // Shift+PageUp selects from index 0 up to the current selection start, the
                        // same as Shift+Home.
                        selectionStartStep = 0;
                        selectionLengthStep = selectionStart;
                        caretIndex = 0;
                    }
                    else
                    {
                        // An existing selection collapses to its start. Otherwise the caret moves
                        // by line.
                        if (selectionLength != 0)
                        {
                            selectionStartStep = selectionStart;
                        }
                        else
                        {
                            var lineIndex = textEdit.GetLineIndexFromCharacterIndex(caretIndex);

                            // If the caret is already at the start of its line, it moves to the
                            // start of the previous line, or to 0 when the line index is 1 or
                            // less. Otherwise it moves to the start of the current line.
                            if (textEdit.GetCharacterIndexFromLineIndex(lineIndex) == caretIndex)
                            {
                                if (lineIndex > 1)
                                {
                                    selectionStartStep = textEdit.GetCharacterIndexFromLineIndex(lineIndex - 1);
                                }
                                else
                                {
                                    selectionStartStep = 0;
                                }
                            }
                            else
                            {
                                selectionStartStep = textEdit.GetCharacterIndexFromLineIndex(lineIndex);
                            }
                        }

                        selectionLengthStep = 0;
                        caretIndex = selectionStartStep;
                    }

                    e.Handled = true;

                    break;
                case Key.PageDown:

                    if (isShiftPressed)
                    {
                        // Shift+PageDown selects from the selection end to the end of the text,
                        // the same as Shift+End.
                        selectionStartStep = selectionStart + selectionLength;
                        selectionLengthStep = textEdit.Text?.Length - selectionStartStep ?? 0;
                        caretIndex = selectionStartStep + selectionLengthStep;
                    }
                    else
                    {
                        // Here this variable first holds the selection end, which is used to find
                        // the line after it.
                        selectionLengthStep = selectionStart + selectionLength;
                        var nextLineIndex = textEdit.GetLineIndexFromCharacterIndex(selectionLengthStep);

                        // The line index is incremented inside the condition. When a next line
                        // exists, the caret moves to its start.
                        if ((nextLineIndex = nextLineIndex + 1) < textEdit.LineCount)
                        {
                            selectionStartStep = textEdit.GetCharacterIndexFromLineIndex(nextLineIndex);

                            // With a selection whose end comes before the next line's start, the
                            // caret collapses to the selection end instead.
                            if (selectionLength != 0 && selectionLengthStep < selectionStartStep)
                            {
                                selectionStartStep = selectionLengthStep;
                            }
                        }
                        else if (selectionLength != 0)
                        {
                            // On the last line, a selection collapses to its end, and without a
                            // selection the caret goes to the end of the text.
                            selectionStartStep = selectionStart + selectionLength;
                        }
                        else
                        {
                            selectionStartStep = textEdit.Text?.Length ?? 0;
                        }

                        selectionLengthStep = 0;
                        caretIndex = selectionStartStep;
                    }

                    e.Handled = true;

                    break;
                case Key.Left:
                case Key.Up:

                    if (isShiftPressed)
                    {
                        // With Shift, one step left either shrinks the selection from its end or
                        // grows it from its start. For a selection at 3 of length 2 and caret 5,
                        // the caret moves to 4, which is inside [3, 5), giving (3, 1) with the
                        // caret at 4. With caret 3 the new index 2 is outside, giving (2, 3) with
                        // the caret at 2.
                        if (caretIndex > 0)
                        {
                            var prevCaretIndex = --caretIndex;

                            if (prevCaretIndex >= selectionStart && caretIndex < selectionStart + selectionLength)
                            {
                                selectionStartStep = selectionStart;
                                selectionLengthStep = selectionLength - 1;
                                caretIndex = selectionStartStep + selectionLengthStep;
                            }
                            else
                            {
                                selectionStartStep = selectionStart - 1;
                                selectionLengthStep = selectionLength + 1;
                                caretIndex = selectionStartStep;
                            }
                        }
                        else
                        {
                            // At index 0 the selection is kept unchanged and the caret is placed
                            // at its start.
                            selectionStartStep = selectionStart;
                            selectionLengthStep = selectionLength;
                            caretIndex = selectionStartStep;
                        }
                    }
                    else
                    {
                        // Without Shift, a selection collapses to the caret index. Otherwise the
                        // caret moves one character left, stopping at 0.
                        if (selectionLength != 0)
                        {
                            selectionStartStep = caretIndex;
                        }
                        else
                        {
                            selectionStartStep = selectionStart > 0 ? selectionStart - 1 : selectionStart;
                            caretIndex = selectionStartStep;
                        }

                        selectionLengthStep = 0;
                    }

                    e.Handled = true;

                    break;
                case Key.Right:
                case Key.Down:

                    if (isShiftPressed)
                    {
                        // Shift+Right cannot move past the end of the text. A null Text counts as
                        // length 0.
                        var maxCaretIndex = textEdit.Text?.Length ?? 0;

                        if (caretIndex < maxCaretIndex)
                        {
                            var nextCaretIndex = ++caretIndex;

                            // If the new caret falls inside (start, start + length], the selection
                            // shrinks from its start. For a selection at 1 of length 3 and caret
                            // 1, the caret moves to 2, giving (2, 2). Otherwise the selection
                            // grows by one at its end.
                            if (nextCaretIndex > selectionStart && caretIndex <= selectionStart + selectionLength)
                            {
                                selectionStartStep = selectionStart + 1;
                                selectionLengthStep = selectionLength - 1;
                                caretIndex = selectionStartStep;
                            }
                            else
                        {
                            selectionStartStep = selectionStart;
                            selectionLengthStep = selectionLength + 1;
                            caretIndex = selectionStartStep + selectionLengthStep;
                        }
                        }
                        else
                        {
                            // At the end of the text the selection stays as it is and the caret
                            // sits at its end.
                            selectionStartStep = selectionStart;
                            selectionLengthStep = selectionLength;
                            caretIndex = selectionStartStep + selectionLengthStep;
                        }
                    }
                    else
                    {
                        // Without Shift, a selection collapses to its end. Otherwise the caret
                        // moves one character right.
                        if (selectionLength != 0)
                        {
                            selectionStartStep = selectionStart + selectionLength;
                        }
                        else
                        {
                            selectionStartStep = selectionStart + 1;
                        }

                        selectionLengthStep = 0;
                        caretIndex = selectionStartStep;
                    }

                    e.Handled = true;

                    break;
                default:
                    // Any other key is left unhandled, so the editor and grid process it normally
                    // and Tag is not updated here.
                    return;
            }

            if (e.Handled)
            {
                // The new caret is stored in Tag for the next Shift key before the selection is
                // applied.
                textEdit.Tag = (object)caretIndex;
                textEdit.Select(selectionStartStep, selectionLengthStep);
            }
        }

        /// <summary>
        /// Stops the inline editor from opening for rows whose field type is in
        /// _notAllowEditingFieldTypes. Other rows, and rows that are not IParameterItem, edit
        /// normally.
        /// </summary>
        private void gridView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (e.Row is IParameterItem item && _notAllowEditingFieldTypes.Contains(item.FieldType))
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Gaining focus opens the drop-down, unless it is already open or the mouse is captured,
        /// as happens during a click that the ComboBox handles itself.
        /// </summary>
        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (!comboBox.IsDropDownOpen && !comboBox.IsMouseCaptured)
                {
                    comboBox.IsDropDownOpen = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// After a selection change, the open drop-down is closed when keyboard focus is inside the
        /// ComboBox but not on the ComboBox element itself.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (comboBox.IsDropDownOpen && !comboBox.IsFocused && comboBox.IsKeyboardFocusWithin)
                {
                    comboBox.IsDropDownOpen = false;
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
