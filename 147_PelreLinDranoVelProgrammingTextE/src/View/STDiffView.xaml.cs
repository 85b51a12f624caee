/*
 * Hosts a side-by-side ST text comparison as a WPF user control whose data context is an
 * STViewModel built in the constructor from a keyword manager and an optional diff side. Once the
 * control is loaded, it lets the view model finish its own setup, hands it the enclosing window
 * and the two grid rows it sizes, and attaches a background renderer to the editor's text view.
 * The splitter events re-expose those of gridSplitter1, so callers can follow drags without
 * reaching into the layout.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;

namespace PelreLin.DranoVel.Programming.TextEditor.View
{
    /// <summary>
    /// ST編輯視圖
    /// </summary>
    public partial class STDiffView : UserControl
    {
        /// <summary>
        /// Hides the inherited property with new; reads and writes go straight to the base, so the
        /// ViewModel cast below sees the same object.
        /// </summary>
        public new object DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        public new CommandBindingCollection CommandBindings
        {
            get { return base.CommandBindings; }
        }

        public new InputBindingCollection InputBindings
        {
            get { return base.InputBindings; }
        }

        /// <summary>
        /// Yields null when the data context is not an STViewModel; DeviceInfoObject and the
        /// OffsetDisplayFormatDic setter dereference it directly, so they need the data context to
        /// stay one.
        /// </summary>
        public STViewModel ViewModel
        {
            get { return DataContext as STViewModel; }
        }

        /// <summary>
        /// 關鍵字管理器
        /// </summary>
        internal KeyWordManager KeyWordManager { get; private set; }

        /// <summary>
        /// 設備訊息物件
        /// </summary>
        internal DeviceInfoObject DeviceInfoObject => ViewModel.DeviceInfoObject;

        /// <summary>
        /// The getter returns null without a view model; the setter assigns only when the reference
        /// differs, so passing the same dictionary again changes nothing.
        /// </summary>
        public Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> OffsetDisplayFormatDic
        {
            get
            {
                return ViewModel?.OffsetDisplayFormatDic;
            }
            set
            {
                if (ViewModel.OffsetDisplayFormatDic != value)
                {
                    ViewModel.OffsetDisplayFormatDic = value;
                }
            }
        }

        private bool isInlineST = false;

        /// <summary> 若有需要保留的資料，管理在 View 下去做. </summary>
        private bool isVariableTableExpanded = true;

        private BackgroundRenderer _BackgroundRenderer;

        /// <summary>
        /// 初始化
        /// </summary>
        public STDiffView(KeyWordManager keywordManager, bool? showLeftDiff = null)
        {
            InitializeComponent();

            KeyWordManager = keywordManager;

            // showLeftDiff true picks the left side, false the right, and null leaves DiffSide as
            // the view model set it.
            STViewModel viewModel = new STViewModel(keywordManager, showLeftDiff);
            if (showLeftDiff == true)
            {
                viewModel.DiffSide = DiffSide.Left;
            }
            else if (showLeftDiff == false)
            {
                viewModel.DiffSide = DiffSide.Right;
            }
            DataContext = viewModel;

            // Steps that need the visual tree, such as finding the window and the editor's text
            // view, wait for Loaded.
            Loaded += DiffView_Loaded;
        }

        private void DiffView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.View_Loaded();

            UpdateParentWindow();

            ViewModel.EventHandlerController.RowTop = VariableTableRowDefinition;
            ViewModel.EventHandlerController.RowBottom = StRowDefinition;

            // Loaded can fire again when the control is re-added to a tree; this check keeps one
            // renderer attached instead of adding another each time.
            if (_BackgroundRenderer == null)
            {
                _BackgroundRenderer = new BackgroundRenderer(ViewModel.TextEditorView.TextArea.TextView);
                ViewModel.TextEditorView.TextArea.TextView.BackgroundRenderers.Add(_BackgroundRenderer);
            }
        }

        /// <summary>
        /// 更新 Parent Window（某些情況的 Binding 會有問題）
        /// </summary>
        private void UpdateParentWindow()
        {
            Window window = this.FindParent<Window>();
            // The window is stored only when a view model is present.
            if (ViewModel != null)
            {
                ViewModel.ParentWindow = window;
            }
        }

        /// <summary>
        /// 變數表取得 Focus
        /// </summary>
        private void OnVariableTableFocus()
        {
            VariableTable.Focus();
        }

        /// <summary>
        /// 啟用放大縮小工具列
        /// </summary>
        private void OnZoomToolbarEnabled()
        {
            ZoomToolbar.IsEnabled = true;
        }

        /// <summary>
        /// 禁用放大縮小工具列
        /// </summary>
        private void OnZoomToolbarDisabled()
        {
            ZoomToolbar.IsEnabled = false;
        }

        /// <summary>
        /// Subscribing attaches the handler directly to gridSplitter1, so the splitter is the
        /// sender seen by callers.
        /// </summary>
        [Category("Behavior")]
        public event DragStartedEventHandler SplitterDragStarted
        {
            add { gridSplitter1.DragStarted += value; }
            remove { gridSplitter1.DragStarted -= value; }
        }

        [Category("Behavior")]
        public event DragCompletedEventHandler SplitterDragCompleted
        {
            add { gridSplitter1.DragCompleted += value; }
            remove { gridSplitter1.DragCompleted -= value; }
        }

        [Category("Behavior")]
        public event DragDeltaEventHandler SplitterDragDelta
        {
            add { gridSplitter1.DragDelta += value; }
            remove { gridSplitter1.DragDelta -= value; }
        }

        private static string DATA_FORMATE = "BarButtonItem";
    }
}
