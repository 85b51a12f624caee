namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
    using PelreLin.DranoVel.Programming.Utility.Option;
    using PelreLin.DranoVel.Programming.Utility.StringPattern;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.UIFramework.Modules.Option;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Linq;

    /// <summary>
    /// View model of the ladder-diagram options page. Edits go live into
    /// ProgrammingSettingOption.Instance() and the preview templates. LoadedSettings keeps the last
    /// accepted state for CancelChanges. AppendXml and LoadXml store the settings as attributes of
    /// one element.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed")]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "Reviewed")]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1508:ClosingBracesMustNotBePrecededByBlankLine", Justification = "Reviewed")]
    internal class LDUISettingViewModel : ViewModelBase
    {
        // propery related-----------
        #region component width relevant property
        /// <summary>
        /// operand char list combobox - datasource
        /// </summary>
        private ObservableCollection<string> operandCharList;

        /// <summary>
        /// Gets operand char list combobox - datasource
        /// </summary>
        public ObservableCollection<string> OperandCharList
        {
            get { return this.operandCharList; }
        }

        /// <summary>
        /// block char list combobox - datasource
        /// </summary>
        private ObservableCollection<string> blockCharList;

        /// <summary>
        /// Gets block char list combobox - datasource
        /// </summary>
        public ObservableCollection<string> BlockCharList
        {
            get { return this.blockCharList; }
        }

        /// <summary>
        /// symbol width list combobox - datasource
        /// </summary>
        private ObservableCollection<string> symbolWidthList;

        /// <summary>
        /// Gets symbol width list combobox - datasource
        /// </summary>
        public ObservableCollection<string> SymbolWidthList
        {
            get { return this.symbolWidthList; }
        }

        /// <summary>
        /// block width list combobox - datasource
        /// </summary>
        private ObservableCollection<string> blockWidthList;

        /// <summary>
        /// Gets block width list combobox - datasource
        /// </summary>
        public ObservableCollection<string> BlockWidthList
        {
            get { return this.blockWidthList; }
        }
        #endregion

        #region operand width property
        /// <summary>
        /// Gets or sets operand char index
        /// </summary>
        public int SelectedOperandCharIndex { get; set; }

        /// <summary>
        /// the selected operand char index of operandCharList
        /// </summary>
        private string selectedOperandChar;

        /// <summary>
        /// Gets or sets the selected operand char index of operandCharList
        /// </summary>
        public object SelectedOperandChar
        {
            get { return base.GetProperty(() => this.SelectedOperandChar); }
            set { base.SetProperty(() => this.SelectedOperandChar, value); }
        }

        /// <summary>
        /// Gets or sets the selected operand char of operandCharList
        /// </summary>
        public int OperandChars
        {
            get { return base.GetProperty(() => this.OperandChars); }
            set
            {
                base.SetProperty(() => this.OperandChars, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum of operand char in combobox
        /// </summary>
        public double OperandCharLowerBound
        {
            get { return this.GetProperty(() => this.OperandCharLowerBound); }
            set { base.SetProperty(() => this.OperandCharLowerBound, value); }
        }

        /// <summary>
        /// Gets or sets the upperbound of operand char in combobox
        /// </summary>
        public double OperandCharUpperBound
        {
            get { return this.GetProperty(() => this.OperandCharUpperBound); }
            set { base.SetProperty(() => this.OperandCharUpperBound, value); }
        }
        #endregion

        #region block width property
        /// <summary>
        /// Gets or sets the block char index
        /// </summary>
        public int SelectedBlockCharIndex { get; set; }

        /// <summary>
        /// the selected block char of block char list
        /// </summary>
        private string selectedBlockChar;

        /// <summary>
        /// Gets or sets the selected block char of block char list
        /// </summary>
        public object SelectedBlockChar
        {
            get { return base.GetProperty(() => this.SelectedBlockChar); }
            set { base.SetProperty(() => this.SelectedBlockChar, value); }
        }

        /// <summary>
        /// Gets or sets the block Chars
        /// </summary>
        public int BlockChars
        {
            get { return base.GetProperty(() => this.BlockChars); }
            set
            {
                base.SetProperty(() => this.BlockChars, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum of block char
        /// </summary>
        public double BlockCharLowerBound
        {
            get { return this.GetProperty(() => this.BlockCharLowerBound); }
            set { base.SetProperty(() => this.BlockCharLowerBound, value); }
        }

        /// <summary>
        /// Gets or sets the upper bound of block char
        /// </summary>
        public double BlockCharUpperBound
        {
            get { return this.GetProperty(() => this.BlockCharUpperBound); }
            set { base.SetProperty(() => this.BlockCharUpperBound, value); }
        }
        #endregion

        #region symbol width property
        /// <summary>
        /// Gets or sets symbol width index
        /// </summary>
        public int SelectedSymbolWidthIndex { get; set; }

        /// <summary>
        /// the selected symbol width of Symbol Width combobox
        /// </summary>
        private string selectedSymbolWidth;

        /// <summary>
        /// Gets or sets the selected symbol width of Symbol Width combobox
        /// </summary>
        public object SelectedSymbolWidth
        {
            get { return base.GetProperty(() => this.SelectedSymbolWidth); }
            set { base.SetProperty(() => this.SelectedSymbolWidth, value); }
        }

        /// <summary>
        /// Gets or sets the symbol width
        /// </summary>
        public double SymbolWidth
        {
            get { return base.GetProperty(() => this.SymbolWidth); }
            set
            {
                base.SetProperty(() => this.SymbolWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum of symbol width
        /// </summary>
        public double SymbolWidthLowerBound
        {
            get { return this.GetProperty(() => this.SymbolWidthLowerBound); }
            set { base.SetProperty(() => this.SymbolWidthLowerBound, value); }
        }

        /// <summary>
        /// Gets or sets the maximum of symbol width
        /// </summary>
        public double SymbolWidthUpperBound
        {
            get { return this.GetProperty(() => this.SymbolWidthUpperBound); }
            set { base.SetProperty(() => this.SymbolWidthUpperBound, value); }
        }

        /// <summary>
        /// Gets or sets the interval frequency of symbol width slider
        /// </summary>
        public double SymbolSliderTickFrequency { get; set; }

        /// <summary>
        /// Gets or sets the slider ticks of symbol width
        /// </summary>
        public DoubleCollection SymbolSliderTicks { get; set; }
        #endregion

        #region block width property
        /// <summary>
        /// Gets or sets the block width type index
        /// </summary>
        public int SelectedBlockWidthIndex { get; set; }

        /// <summary>
        /// the selected block width of Block Width combobox
        /// </summary>
        private string selectedBlockWidth;

        /// <summary>
        /// Gets or sets the selected block width of Block Width type combobox
        /// </summary>
        public object SelectedBlockWidth
        {
            get { return base.GetProperty(() => this.SelectedBlockWidth); }
            set { base.SetProperty(() => this.SelectedBlockWidth, value); }
        }

        /// <summary>
        /// Gets or sets the Block Width
        /// </summary>
        public double BlockWidth
        {
            get { return base.GetProperty(() => this.BlockWidth); }
            set
            {
                base.SetProperty(() => this.BlockWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum of block width
        /// </summary>
        public double BlockWidthLowerBound
        {
            get { return this.GetProperty(() => this.BlockWidthLowerBound); }
            set { base.SetProperty(() => this.BlockWidthLowerBound, value); }
        }

        /// <summary>
        /// Gets or sets the maximum of block width
        /// </summary>
        public double BlockWidthUpperBound
        {
            get { return this.GetProperty(() => this.BlockWidthUpperBound); }
            set { base.SetProperty(() => this.BlockWidthUpperBound, value); }
        }

        /// <summary>
        /// Gets or sets the interval frequency of block width slider
        /// </summary>
        public double BlockSliderTickFrequency { get; set; }

        /// <summary>
        /// Gets or sets the slider ticks of block width
        /// </summary>
        public DoubleCollection BlockSliderTicks { get; set; }
        #endregion

        /// <summary>
        /// option property event
        /// </summary>
        public event OptionPropertyHandler OnOptionPropertyEvent;

        #region Color Tab
        /// <summary>
        /// the instance of user control view of font select
        /// </summary>
        private FontSelectView LdFontSelectView = new FontSelectView();

        /// <summary>
        /// the inistance of viewmodel of font select
        /// </summary>
        private FontSelectViewModel LdFontSelectViewModel = new FontSelectViewModel();

        /// <summary>
        /// ld element color description
        /// </summary>
        private string LDcolorDescription = string.Empty;

        /// <summary>
        /// the instance of user control view of color list
        /// </summary>
        private ColorListTableView LDcolorListTableView = new ColorListTableView();

        /// <summary>
        /// the inistance of viewmodel of color list
        /// </summary>
        private ColorListTableViewModel LDcolorListTableViewModel = new ColorListTableViewModel();

        #endregion

        #region layout tab

        /// <summary>
        /// the settings which had been loaded
        /// </summary>
        private ProgrammingSettingOption LoadedSettings = new ProgrammingSettingOption();

        /// <summary>
        /// the status if the whole device is offline
        /// </summary>
        private bool isAllDeviceOffline = true;

        #endregion

        /// <summary>
        /// init the variable assignment - default value false
        /// </summary>
        public LDUISettingViewModel()
        {
            // Listening to its own PropertyChanged makes every change of SymbolWidth,
            // OperandChars, BlockWidth or BlockChars reach ProgrammingSettingOption.Instance() and
            // the layout preview at once, not only on OK. Unsaved edits therefore live in the
            // shared options until CancelChanges restores them from LoadedSettings. The handler is
            // attached before SetDefault runs, so the defaults set there reach the shared options
            // too.
            base.PropertyChanged += new PropertyChangedEventHandler(this.LDUISettingViewModel_PropertyChanged);

            // Initial Font
            this.LdFontSelectView.DataContext = this.LdFontSelectViewModel;
            this.LdFontSelectViewModel.FontChangedEvent += this.LdFontSelectViewModel_FontChangedEvent;

            // Initial Color
            this.LDcolorListTableView.DataContext = this.LDcolorListTableViewModel;
            this.LDcolorListTableView.GotFocus += new RoutedEventHandler(this.View_GotFocus);
            this.LDcolorListTableView.LostFocus += new RoutedEventHandler(this.View_LostFocus);
            // The colour list counts as the focused view from the start, so FocusView is set
            // before any focus event arrives.
            this.FocusView = this.LDcolorListTableView;
            this.LDcolorListTableViewModel.ColorChangedEvent += this.LDcolorListTableViewModel_ColorChangedEvent;

            // init width value to Model
            this.InitWidthComboBox();
            this.InitWidthSlider();

            // init default value data to ViewModel
            this.SetDefault();
        }

        /// <summary>
        /// Font changes need no handling here; the handler always answers false.
        /// </summary>
        private bool LdFontSelectViewModel_FontChangedEvent(ColorWorkSheet arg)
        {
            return false;
        }

        ~LDUISettingViewModel()
        {
            if (this.LDcolorListTableView != null)
            {
                this.LDcolorListTableView.GotFocus -= new RoutedEventHandler(this.View_GotFocus);
                this.LDcolorListTableView.LostFocus -= new RoutedEventHandler(this.View_LostFocus);
            }

            if (this.LDcolorListTableViewModel != null)
            {
                if (this.LDcolorListTableViewModel.ColorChangedEventCount != 0)
                {
                    this.LDcolorListTableViewModel.ColorChangedEvent -= this.LDcolorListTableViewModel_ColorChangedEvent;
                }
            }

            if (this.LdFontSelectViewModel != null)
            {
                if (this.LdFontSelectViewModel.FontChangedEventCount != 0)
                {
                    this.LdFontSelectViewModel.FontChangedEvent -= this.LdFontSelectViewModel_FontChangedEvent;
                }
            }
        }

        /// <summary>
        /// run thread to init color sample
        /// </summary>
        public void InitColorSample()
        {
            // Each preview is filled in its own Background-priority dispatcher item, so it runs
            // after pending layout and input work. By then LDOfflineColorTemplateView and
            // LDOnlineColorTemplateView must hold LDColorTemplateView instances. A null or another
            // type reaches the init methods as null, and view.DataContext throws.
            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                (Action)(() =>
                {
                    this.InitOfflineColorSample(this.LDOfflineColorTemplateView as LDColorTemplateView);
                }));

            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                (Action)(() =>
                {
                    this.InitOnlineColorSample(this.LDOnlineColorTemplateView as LDColorTemplateView);
                }));
        }

        /// <summary>
        /// run thread to init layout sample
        /// </summary>
        public void InitLayoutSample()
        {
            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                (Action)(() =>
                {
                    // The layout handlers reach the template only while LDLayoutTemplateView is
                    // set. Widths set earlier by SetDefault or LoadXml are therefore replayed onto
                    // the new sample here, each only for the width mode that is active.
                    this.InitLayoutSample(this.LDLayoutTemplateView as LDColorTemplateView);
                    if (this.OperandLayoutFixedCharEnable)
                    {
                        this.LayoutOperandCharsChangedHandler(ProgrammingSettingOption.Instance(), this.OperandChars);
                    }

                    // Re-raised so bindings on the compactness flag are re-evaluated once the
                    // sample has been built.
                    this.RaisePropertyChanged("OperandLayoutCompactnessEnable");
                    if (this.OperandLayoutCompactnessEnable)
                    {
                        this.LayoutSymbolWidthChangedHandler(ProgrammingSettingOption.Instance(), this.SymbolWidth);
                    }

                    if (this.BlockLayoutFixedCharEnable)
                    {
                        this.LayoutBlockCharsChangedHandler(ProgrammingSettingOption.Instance(), this.BlockChars);
                    }

                    this.RaisePropertyChanged("BlockLayoutCompactnessEnable");
                    if (this.BlockLayoutCompactnessEnable)
                    {
                        this.LayoutBlockWidthChangedHandler(ProgrammingSettingOption.Instance(), this.BlockWidth);
                    }

                    this.RefreshLayoutTemplateView();
                }));
        }

        /// <summary>
        /// notify color list view to chnage color
        /// </summary>
        public void UpateColorListTableItemName()
        {
            this.LDcolorListTableViewModel?.SetColorListName();
        }

        /// <summary>
        /// init cancas - layout sample
        /// </summary>
        /// <param name="view">LDColorTemplateVM to modify LDTemplate content</param>
        private void InitLayoutSample(LDColorTemplateView view)
        {
            // view must not be null. Only a DataContext that is not an LDColorTemplateVM is
            // tolerated.
            LDColorTemplateVM templateVM = view.DataContext as LDColorTemplateVM;
            if (templateVM == null)
            {
                return;
            }

            long networkID = templateVM.OnAddNetworkUnder();
            templateVM.OnContactA(string.Empty);

            // add block macro to LDSample
            Tag.Variable inVar1 = new Tag.Variable("In1", PelreLin.DIAStudio.Tag.Type.TypePattern.typeBoolean, Tag.VarScope.VAR_INPUT);
            Tag.Variable inVar2 = new Tag.Variable("In2", PelreLin.DIAStudio.Tag.Type.TypePattern.typeBoolean, Tag.VarScope.VAR_INPUT);
            Tag.Variable inVar3 = new Tag.Variable("In3", PelreLin.DIAStudio.Tag.Type.TypePattern.typeWord, Tag.VarScope.VAR_INPUT);
            System.Collections.Generic.List<Tag.Variable> inputVars = new System.Collections.Generic.List<Tag.Variable>();
            inputVars.Add(inVar1);
            inputVars.Add(inVar2);
            inputVars.Add(inVar3);
            Model.BlockInfo blockInfo = new Model.BlockInfo(true, false);
            blockInfo.SetInputVariables(inputVars, "%IW0");
            templateVM.OnInsertBlock(blockInfo, HIT_TYPE.HIT_SPECIAL, Model.INSTRUCTION_TYPE.MC);

            templateVM.OnFocusOnNetwork(networkID);
            templateVM.OnCoil(string.Empty);
            // The layout sample stays in ONLINE_NULL, while the online sample switches to
            // ONLINE_MONITOR.
            templateVM.UpdateOnlineStatus(Model.ProgrammingDef.ONLINE_MODE.ONLINE_NULL);
        }

        /// <summary>
        /// init cancas - offline pattern
        /// </summary>
        /// <param name="view">LDColorTemplateVM to modify LDTemplate content</param>
        private void InitOfflineColorSample(LDColorTemplateView view)
        {
            LDColorTemplateVM templateVM = view.DataContext as LDColorTemplateVM;
            if (templateVM == null)
            {
                return;
            }

            // network 1
            long networkID = templateVM.OnAddNetworkUnder();

            templateVM.OnToolbarLabel();
            templateVM.ConfirmAndCheckEditorConetnt();
            templateVM.GraphicCanvasModel().ToggleNetworkCommentFolding(networkID);

            // The same name is used for the contact and for the sample global variable appended
            // next.
            templateVM.OnContactA("GLOBAL_VAR");
            templateVM.AppendGlobalVariableSample("GLOBAL_VAR");
            templateVM.OnInsertBlock(true);

            // unable to focus on canvas - mouseclick cause error
            templateVM.EnableEditorClickEvent(false);

            // network 2
            long networkID2 = templateVM.OnAddNetworkUnder();
            templateVM.OnContactA(string.Empty);
            templateVM.OnInsertBlock(true);
            // Network 2 is disabled so the sample also shows a disabled network next to the
            // enabled one.
            templateVM.GraphicCanvasModel().DisableNetwork(networkID2);

            // network 1 - Focus
            templateVM.OnFocusOnNetwork(networkID);

            // username symbol & device comment & variable commment
            templateVM.OnContentSymbolAndAddressMode(SYMBOL_MODE.SYM_USER_DEFINED);
            templateVM.OnShowHideDeviceComment(true);
        }

        /// <summary>
        /// init cancas - online pattern
        /// </summary>
        /// <param name="view">LDColorTemplateVM to modify LDTemplate content</param>
        private void InitOnlineColorSample(LDColorTemplateView view)
        {
            LDColorTemplateVM templateVM = view.DataContext as LDColorTemplateVM;
            if (templateVM == null)
            {
                return;
            }

            // network 1
            _ = templateVM.OnAddNetworkUnder();
            templateVM.OnContactB("Local_Var");
            templateVM.AppendLocalVariableSample("Local_Var");

            // add block macro to LDSample
            Tag.Variable inVar1 = new Tag.Variable("In1", PelreLin.DIAStudio.Tag.Type.TypePattern.typeBoolean, Tag.VarScope.VAR_INPUT);
            Tag.Variable inVar2 = new Tag.Variable("In2", PelreLin.DIAStudio.Tag.Type.TypePattern.typeBoolean, Tag.VarScope.VAR_INPUT);
            Tag.Variable inVar3 = new Tag.Variable("In3", PelreLin.DIAStudio.Tag.Type.TypePattern.typeWord, Tag.VarScope.VAR_INPUT);
            System.Collections.Generic.List<Tag.Variable> inputVars = new System.Collections.Generic.List<Tag.Variable>();
            inputVars.Add(inVar1);
            inputVars.Add(inVar2);
            inputVars.Add(inVar3);
            Model.BlockInfo blockInfo = new Model.BlockInfo(true, false);
            blockInfo.SetInputVariables(inputVars, "%IW0");
            templateVM.OnInsertBlock(blockInfo, HIT_TYPE.HIT_SPECIAL, Model.INSTRUCTION_TYPE.MC);

            // Reads back the network and box that hold focus after the block insert. The online
            // values below assume that box is the block just inserted. Their names must match its
            // inputs In1, In2 and In3.
            long networkID_Focus = 0;
            long boxID = 0;
            _ = templateVM.GetCurrentActiveFocusInfo(ref networkID_Focus, ref boxID);
            templateVM.UpdateBlockOnlineData(networkID_Focus, boxID, OBJECT_TYPE.EDT_BLOCK_INPUT_TEXT, "In1", "False");
            templateVM.UpdateBlockOnlineData(networkID_Focus, boxID, OBJECT_TYPE.EDT_BLOCK_INPUT_TEXT, "In2", "True");
            templateVM.UpdateBlockOnlineData(networkID_Focus, boxID, OBJECT_TYPE.EDT_BLOCK_INPUT_TEXT, "In3", "0");

            // Monitor mode is set after the values are written. UpdateCanvas(false) then redraws
            // the sample with them.
            templateVM.UpdateOnlineStatus(Model.ProgrammingDef.ONLINE_MODE.ONLINE_MONITOR);
            templateVM.UpdateCanvas(false);
        }

        /// <summary>
        /// Builds 33 character counts (10..42) and 211 pixel widths (60..270). These ranges match
        /// the bounds in SetDefault and the clamps in SaveChanges and SetProgrammingOptionItem.
        /// </summary>
        private void InitWidthComboBox()
        {
            this.operandCharList = new ObservableCollection<string>();
            for (int i = 10; i <= 42; i++)
            {
                this.operandCharList.Add(i.ToString());
            }

            this.blockCharList = new ObservableCollection<string>();
            for (int i = 10; i <= 42; i++)
            {
                this.blockCharList.Add(i.ToString());
            }

            this.symbolWidthList = new ObservableCollection<string>();
            for (int i = 60; i <= 270; i++)
            {
                this.symbolWidthList.Add(i.ToString());
            }

            this.blockWidthList = new ObservableCollection<string>();
            for (int i = 60; i <= 270; i++)
            {
                this.blockWidthList.Add(i.ToString());
            }
        }

        private void InitWidthSlider()
        {
            this.SymbolSliderTicks = new DoubleCollection();
            // Ticks fall at 60, 90, ..., 270: eight marks. Because 270 = 60 + 7 × 30, the last
            // mark sits on the upper bound.
            for (int i = 60; i <= 270; i += 30)
            {
                this.SymbolSliderTicks.Add(i);
            }

            this.SymbolSliderTickFrequency = 30;

            this.BlockSliderTicks = new DoubleCollection();
            for (int i = 60; i <= 270; i += 30)
            {
                this.BlockSliderTicks.Add(i);
            }

            this.BlockSliderTickFrequency = 30;
        }

        /// <summary>
        /// Gets or sets the current view of window for detecting the Ctrl_Z operation is for text editor
        /// </summary>
        public object FocusView
        {
            get { return base.GetProperty(() => this.FocusView); }
            set { base.SetProperty(() => this.FocusView, value); }
        }

        /// <summary>
        /// Gets the Maskrule for validation
        /// </summary>
        public string MaskOption
        {
            // Accepts at most two digits, the empty string included, so 0..99 can be typed. Values
            // outside 10..42 are kept from the preview by the PropertyChanged handler and clamped
            // on save.
            get { return "[0-9]?[0-9]?"; }
        }

        /// <summary>
        /// Gets the user control instance of font select
        /// </summary>
        public object LDFontSelectView
        {
            get { return this.LdFontSelectView; }
        }

        /// <summary>
        /// Gets the txt string for show Ld color discription
        /// </summary>
        public string LDColorDescription
        {
            get { return this.LDcolorDescription; }
        }

        /// <summary>
        /// Gets the user control instance of color list
        /// </summary>
        public object LDColorListTableView
        {
            get { return this.LDcolorListTableView; }
        }

        /// <summary>
        /// Gets or sets the user control instance of color sample in offine pattern
        /// </summary>
        public object LDOfflineColorTemplateView
        {
            get => base.GetProperty(() => this.LDOfflineColorTemplateView);
            set => base.SetProperty(() => this.LDOfflineColorTemplateView, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether all the device are offline or not
        /// </summary>
        public bool IsAllDeviceOffline
        {
            get => this.isAllDeviceOffline;
            set
            {
                if (this.isAllDeviceOffline != value)
                {
                    this.isAllDeviceOffline = value;
                    this.RaisePropertyChanged("IsAllDeviceOffline");
                }
            }
        }

        /// <summary>
        /// Gets or sets the user control instance of color sample in online pattern
        /// </summary>
        public object LDOnlineColorTemplateView
        {
            get => base.GetProperty(() => this.LDOnlineColorTemplateView);
            set => base.SetProperty(() => this.LDOnlineColorTemplateView, value);
        }

        /// <summary>
        /// Gets or sets the user control instance of layout sample
        /// </summary>
        public object LDLayoutTemplateView
        {
            get => base.GetProperty(() => this.LDLayoutTemplateView);
            set => base.SetProperty(() => this.LDLayoutTemplateView, value);
        }

        /// <summary>
        /// Gets or sets the selected operand character
        /// </summary>
        public PelreLin.DranoVel.Programming.Utility.Option.GraphicalLanguageComponentWidthType OperandWidthType
        {
            get { return this.GetProperty(() => this.OperandWidthType); }
            set
            {
                // The enable flags are raised so the UI can switch input controls. FIXED_WIDTH and
                // PIXEL_BY_PIXEL are different values, so at most one branch re-applies its width
                // to the shared options and the preview.
                this.SetProperty(() => this.OperandWidthType, value);

                this.RaisePropertyChanged("OperandLayoutFixedCharEnable");
                if (this.OperandLayoutFixedCharEnable)
                {
                    this.LayoutOperandCharsChangedHandler(ProgrammingSettingOption.Instance(), this.OperandChars);
                    this.RefreshLayoutTemplateView();
                }

                this.RaisePropertyChanged("OperandLayoutCompactnessEnable");
                if (this.OperandLayoutCompactnessEnable)
                {
                    this.LayoutSymbolWidthChangedHandler(ProgrammingSettingOption.Instance(), this.SymbolWidth);
                    this.RefreshLayoutTemplateView();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected block character
        /// </summary>
        public PelreLin.DranoVel.Programming.Utility.Option.GraphicalLanguageComponentWidthType BlockWidthType
        {
            get { return this.GetProperty(() => this.BlockWidthType); }
            set
            {
                // Same pattern as OperandWidthType, for BlockChars and BlockWidth.
                this.SetProperty(() => this.BlockWidthType, value);

                this.RaisePropertyChanged("BlockLayoutFixedCharEnable");
                if (this.BlockLayoutFixedCharEnable)
                {
                    this.LayoutBlockCharsChangedHandler(ProgrammingSettingOption.Instance(), this.BlockChars);
                    this.RefreshLayoutTemplateView();
                }

                this.RaisePropertyChanged("BlockLayoutCompactnessEnable");
                if (this.BlockLayoutCompactnessEnable)
                {
                    this.LayoutBlockWidthChangedHandler(ProgrammingSettingOption.Instance(), this.BlockWidth);
                    this.RefreshLayoutTemplateView();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the operand width Fixed char counting is enabled or not
        /// </summary>
        public bool OperandLayoutFixedCharEnable
        {
            get
            {
                return this.OperandWidthType == GraphicalLanguageComponentWidthType.FIXED_WIDTH;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the operand width compactness is enabled or not
        /// </summary>
        public bool OperandLayoutCompactnessEnable
        {
            get
            {
                return this.OperandWidthType == GraphicalLanguageComponentWidthType.PIXEL_BY_PIXEL;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the block width Fixed char counting is enabled or not
        /// </summary>
        public bool BlockLayoutFixedCharEnable
        {
            get
            {
                return this.BlockWidthType == GraphicalLanguageComponentWidthType.FIXED_WIDTH;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the block width compactness is enabled or not
        /// </summary>
        public bool BlockLayoutCompactnessEnable
        {
            get
            {
                return this.BlockWidthType == GraphicalLanguageComponentWidthType.PIXEL_BY_PIXEL;
            }
        }

        /// <summary>
        /// save changes - when user click OK button
        /// </summary>
        public void SaveChanges()
        {
            // The edited state goes first into the shared instance and then into LoadedSettings.
            // LoadedSettings is the snapshot CancelChanges rolls back to, so every accepted save
            // has to refresh it.
            this.SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
            this.SetProgrammingOptionItem(this.LoadedSettings);

            this.LoadedSettings.SymbolWidth = this.SymbolWidth;
            // Character counts are clamped to 10..42, the range of the combobox lists, in both the
            // snapshot and the view model: 55 becomes 42 and 7 becomes 10. Assigning the clamped
            // value back goes through the PropertyChanged handler, which also pushes it to the
            // shared options and the preview. SymbolWidth and BlockWidth are copied without a
            // clamp.
            if (this.OperandChars > 42)
            {
                this.LoadedSettings.OperandChars = this.OperandChars = 42;
            }
            else if (this.OperandChars < 10)
            {
                this.LoadedSettings.OperandChars = this.OperandChars = 10;
            }
            else
            {
                this.LoadedSettings.OperandChars = this.OperandChars;
            }

            this.LoadedSettings.BlockWidth = this.BlockWidth;
            if (this.BlockChars > 42)
            {
                this.LoadedSettings.BlockChars = this.BlockChars = 42;
            }
            else if (this.BlockChars < 10)
            {
                this.LoadedSettings.BlockChars = this.BlockChars = 10;
            }
            else
            {
                this.LoadedSettings.BlockChars = this.BlockChars;
            }
        }

        /// <summary>
        /// cancel changes - when user click cancel button
        /// </summary>
        public void CancelChanges()
        {
            ProgrammingSettingOption opts = ProgrammingSettingOption.Instance();
            ColorPattern colorPath = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance();
            // Copying the committed LDColors back over LDSampleColors drops every colour edit made
            // since the last save.
            colorPath.SetColorList(opts.LDColors, colorPath.LDSampleColors);
            this.LDcolorListTableViewModel.SetColorList(colorPath.LDSampleColors);
            // Restores the layout values from the snapshot taken by the last SaveChanges. Before
            // the first save, LoadedSettings is a freshly constructed ProgrammingSettingOption.
            this.LoadProgrammingOptionItem(this.LoadedSettings, opts);
        }

        /// <summary>
        /// export settings to xml
        /// </summary>
        /// <param name="source">XElement formatted pattern option</param>
        public void AppendXml(XElement source)
        {
            // Colours are written as signed ARGB integers under their ENUM_LD_COLOR names, taken
            // from the committed LDColors rather than the unsaved samples. Attribute names must be
            // unique on an element, so calling this twice on the same element makes XElement.Add
            // throw InvalidOperationException.
            XElement colorOptionListSrc = source;
            ProgrammingSettingOption programmingOption = ProgrammingSettingOption.Instance();

            foreach (var element in programmingOption.LDColors)
            {
                colorOptionListSrc.Add(new XAttribute(((PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR)element.Key).ToString(), element.Value.ToArgb()));
            }

            colorOptionListSrc.Add(new XAttribute("OperandWidthType", this.OperandWidthType));
            colorOptionListSrc.Add(new XAttribute("SymbolWidth", this.SymbolWidth));
            colorOptionListSrc.Add(new XAttribute("OperandChars", this.OperandChars));

            colorOptionListSrc.Add(new XAttribute("BlockWidthType", this.BlockWidthType));
            colorOptionListSrc.Add(new XAttribute("BlockWidth", this.BlockWidth));
            colorOptionListSrc.Add(new XAttribute("BlockChars", this.BlockChars));

            colorOptionListSrc.Add(new XAttribute("IsShowRegisterComment", programmingOption.IsShowRegisterComment));
            colorOptionListSrc.Add(new XAttribute("IsShowVarComment", programmingOption.IsShowVarComment));
            colorOptionListSrc.Add(new XAttribute("SymbolMode", programmingOption.SymbolMode));
        }

        /// <summary>
        /// load xml
        /// </summary>
        /// <param name="source">XElement formatted pattern option</param>
        public void LoadXml(XElement source)
        {
            XElement colorOptionListSrc = source;
            ColorPattern colorPath = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance();
            foreach (PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR item in Enum.GetValues(typeof(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR)).Cast<PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR>())
            {
                string name = item.ToString();
                // A missing attribute converts to 0 and is skipped, so that colour keeps its
                // current value. A stored ARGB of 0 is skipped the same way. A non-numeric value
                // throws FormatException.
                int clr = Convert.ToInt32(colorOptionListSrc.Attribute(name)?.Value);
                if (clr != 0)
                {
                    colorPath.SetColor(colorPath.LDSampleColors, name, clr);
                    ColorPattern.SyncLDColorBrushes((int)item, System.Drawing.Color.FromArgb(clr));
                }
            }
            List<string> list = Enum.GetNames(typeof(GraphicalLanguageComponentWidthType)).ToList();

            this.OperandWidthType = (GraphicalLanguageComponentWidthType)NumericPattern.GetCorrespondingEnumValue(list, Convert.ToString(colorOptionListSrc.Attribute("OperandWidthType")?.Value));

            ProgrammingSettingOption defaultOption = ProgrammingSettingOption.Instance();
            double symbolwidth = Convert.ToDouble(colorOptionListSrc.Attribute("SymbolWidth")?.Value);
            // A missing width or one below 0.01 falls back to what the shared instance currently
            // holds.
            this.SymbolWidth = Math.Abs(symbolwidth) < 0.01 ? defaultOption.SymbolWidth : symbolwidth;

            int opchars = Convert.ToInt32(colorOptionListSrc.Attribute("OperandChars")?.Value);
            // A missing or 0 count falls back the same way. Other out-of-range counts are clamped
            // to 10..42 by the SaveChanges call below.
            this.OperandChars = opchars == 0 ? defaultOption.OperandChars : opchars;

            this.BlockWidthType = (GraphicalLanguageComponentWidthType)NumericPattern.GetCorrespondingEnumValue(list, Convert.ToString(colorOptionListSrc.Attribute("BlockWidthType")?.Value));

            double blockwidth = Convert.ToDouble(colorOptionListSrc.Attribute("BlockWidth")?.Value);
            this.BlockWidth = Math.Abs(blockwidth) < 0.01 ? defaultOption.BlockWidth : blockwidth;

            int blockWidth = Convert.ToInt32(colorOptionListSrc.Attribute("BlockChars")?.Value);
            this.BlockChars = blockWidth == 0 ? defaultOption.BlockChars : blockWidth;
            // Commits the loaded layout to the shared instance and LoadedSettings, so a later
            // CancelChanges returns to these values.
            this.SaveChanges();

            // A missing attribute converts to false. Text other than True or False, in any letter
            // case, throws FormatException.
            defaultOption.IsShowRegisterComment = Convert.ToBoolean(colorOptionListSrc.Attribute("IsShowRegisterComment")?.Value);
            defaultOption.IsShowVarComment = Convert.ToBoolean(colorOptionListSrc.Attribute("IsShowVarComment")?.Value);
            try
            {
                // A missing attribute passes null, and Enum.Parse throws; an unknown name throws
                // as well. Both fall back to SYM_USER_DEFINED. Matching ignores case, and numeric
                // text is accepted.
                defaultOption.SymbolMode = (SYMBOL_MODE)Enum.Parse(typeof(SYMBOL_MODE), colorOptionListSrc.Attribute("SymbolMode")?.Value, true);
            }
            catch (Exception)
            {
                defaultOption.SymbolMode = SYMBOL_MODE.SYM_USER_DEFINED;
            }
        }

        /// <summary>
        /// reset to default value - when user click default button
        /// </summary>
        public void SetDefault()
        {
            // Color tab
            this.LDcolorListTableViewModel.SetLDColorDefaults();

            // Layout tab
            // operand width part
            this.OperandCharLowerBound = 10;
            // Bounds match the 10..42 and 60..270 ranges built in InitWidthComboBox.
            this.OperandCharUpperBound = 42;
            this.OperandChars = 10;
            // The selection is set after the value, so the combobox shows the default.
            this.SelectedOperandChar = this.OperandChars;
            this.BlockCharLowerBound = 10;
            this.BlockCharUpperBound = 42;
            this.BlockChars = 10;
            this.SelectedBlockChar = this.BlockChars;
            // Both width modes start at PIXEL_BY_PIXEL, both pixel widths at 90 and both character
            // counts at 10.
            this.OperandWidthType = GraphicalLanguageComponentWidthType.PIXEL_BY_PIXEL;

            // Symbol width part
            this.SymbolWidthLowerBound = 60;
            this.SymbolWidthUpperBound = 270;
            this.SymbolWidth = 90;
            this.SelectedSymbolWidth = this.SymbolWidth;
            this.BlockWidthType = GraphicalLanguageComponentWidthType.PIXEL_BY_PIXEL;

            // Block width part
            this.BlockWidthLowerBound = 60;
            this.BlockWidthUpperBound = 270;
            this.BlockWidth = 90;
            this.SelectedBlockWidth = this.BlockWidth;
        }

        /// <summary>
        /// sync to programming options
        /// </summary>
        /// <param name="optInst">programming setting instance</param>
        private void SetProgrammingOptionItem(ProgrammingSettingOption optInst)
        {
            // color
            ColorPattern colorPath = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance();
            // Commits the edited sample colours into the target's LDColors, then refreshes the
            // list from LDSampleColors.
            colorPath.SetColorList(colorPath.LDSampleColors, optInst.LDColors);
            this.LDcolorListTableViewModel.SetColorList(colorPath.LDSampleColors);

            PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().ColorChangedNotification();

            // Layout
            // operand char part
            if (optInst.OperandWidthType != this.OperandWidthType)
            {
                optInst.OperandWidthType = this.OperandWidthType;
            }

            optInst.SymbolWidthChangedHandler(this.SymbolWidth);
            // Only out-of-range counts are written here, clamped to 10 or 42. An in-range count
            // has already reached the shared instance through the PropertyChanged handler, and
            // SaveChanges stores it into LoadedSettings afterwards.
            if (this.OperandChars > 42)
            {
                optInst.OperandCharsChangedHandler(42);
            }
            else if (this.OperandChars < 10)
            {
                optInst.OperandCharsChangedHandler(10);
            }

            //// block char part
            if (optInst.BlockWidthType != this.BlockWidthType)
            {
                optInst.BlockWidthType = this.BlockWidthType;
            }

            optInst.BlockWidthChangedHandler(this.BlockWidth);
            if (this.BlockChars > 42)
            {
                optInst.BlockCharsChangedHandler(42);
            }
            else if (this.BlockChars < 10)
            {
                optInst.BlockCharsChangedHandler(10);
            }
        }

        /// <summary>
        /// load back settings from programming options
        /// </summary>
        /// <param name="src">source programming options</param>
        /// <param name="dest">destination to be overwritten</param>
        private void LoadProgrammingOptionItem(ProgrammingSettingOption src, ProgrammingSettingOption dest)
        {
            dest.OperandWidthType = src.OperandWidthType;
            dest.SymbolWidthChangedHandler(src.SymbolWidth);
            dest.OperandCharsChangedHandler(src.OperandChars);

            dest.BlockWidthType = src.BlockWidthType;
            dest.BlockWidthChangedHandler(src.BlockWidth);
            dest.BlockCharsChangedHandler(src.BlockChars);

            // assign back to viewmodel
            this.SymbolWidth = src.SymbolWidth;
            this.OperandChars = src.OperandChars;
            this.BlockWidthType = src.BlockWidthType;
            this.BlockWidth = src.BlockWidth;
            this.BlockChars = src.BlockChars;

            // OperandWidthType is assigned last, so its setter replays the preview with the widths
            // already restored above.
            this.OperandWidthType = src.OperandWidthType;
        }

        /// <summary>
        /// Handle view got focus event
        /// </summary>
        /// <param name="sender">the data object of view</param>
        /// <param name="e">PropertyChangedEventArgs event args</param>
        private void View_GotFocus(object sender, RoutedEventArgs e)
        {
            this.FocusView = sender as object;
        }

        /// <summary>
        /// Handle view lost focus event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventHandler event args</param>
        private void View_LostFocus(object sender, RoutedEventArgs e)
        {
            this.FocusView = null;
        }

        /// <summary>
        /// handle the color changed event of colorList
        /// </summary>
        /// <param name="arg">colorworksheet</param>
        /// <returns>return true for displaying msgbox only</returns>
        private bool LDcolorListTableViewModel_ColorChangedEvent(ColorWorkSheet arg)
        {
            // store to buffer & registry
            ColorPattern global = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance();
            // A colour edit changes only LDSampleColors. The committed LDColors are overwritten
            // only by SetProgrammingOptionItem on save, and CancelChanges copies them back over
            // the samples.
            string key = arg.ColorKey.ToString();
            global.SetColor(global.LDSampleColors, key, arg.Color.ToArgb());

            // check if need popup message
            return PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().ColorChangedNotification((PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR)arg.ColorKey);
        }

        /// <summary>
        /// notify / request LD editor reload
        /// </summary>
        private void RefreshLayoutTemplateView()
        {
            if (this.LDLayoutTemplateView != null)
            {
                // LDLayoutTemplateView must be a UserControl whose DataContext is an
                // LDColorTemplateVM. Otherwise the cast yields null and the calls throw
                // NullReferenceException.
                var template = (this.LDLayoutTemplateView as UserControl).DataContext as LDColorTemplateVM;
                template.UpdateCanvas(false);
                template.RefreshFocusElements(0, true);
            }
        }

        private void LDUISettingViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SymbolWidth")
            {
                this.LayoutSymbolWidthChangedHandler(ProgrammingSettingOption.Instance(), this.SymbolWidth);
                this.RefreshLayoutTemplateView();
            }
            else if (e.PropertyName == "OperandChars")
            {
                // A count outside 10..42, such as a typed 5 or 99, reaches neither the preview nor
                // the shared options. SaveChanges clamps it later.
                if (this.OperandChars >= 10 && this.OperandChars <= 42)
                {
                    this.LayoutOperandCharsChangedHandler(ProgrammingSettingOption.Instance(), this.OperandChars);
                    this.RefreshLayoutTemplateView();
                }
            }
            else if (e.PropertyName == "BlockWidth")
            {
                this.LayoutBlockWidthChangedHandler(ProgrammingSettingOption.Instance(), this.BlockWidth);
                this.RefreshLayoutTemplateView();
            }
            else if (e.PropertyName == "BlockChars")
            {
                if (this.BlockChars >= 10 && this.BlockChars <= 42)
                {
                    this.LayoutBlockCharsChangedHandler(ProgrammingSettingOption.Instance(), this.BlockChars);
                    this.RefreshLayoutTemplateView();
                }
            }
            else if (e.PropertyName == "OperandWidthType")
            {
                // The width type reaches the shared options here only once the layout view exists.
                if (this.LDLayoutTemplateView != null)
                {
                    ProgrammingSettingOption programmingOpts = ProgrammingSettingOption.Instance();
                    if (programmingOpts.OperandWidthType != this.OperandWidthType)
                    {
                        programmingOpts.OperandWidthType = this.OperandWidthType;
                    }
                }
            }
            else if (e.PropertyName == "BlockWidthType")
            {
                if (this.LDLayoutTemplateView != null)
                {
                    ProgrammingSettingOption blockOpts = ProgrammingSettingOption.Instance();
                    if (blockOpts.BlockWidthType != this.BlockWidthType)
                    {
                        blockOpts.BlockWidthType = this.BlockWidthType;
                    }
                }
            }
        }

        /// <summary>
        /// Handle layout symbol width changed event
        /// </summary>
        /// <param name="optInst">ProgrammingSettingOption option instance</param>
        /// <param name="width">symbol width value</param>
        /// <returns>to know if value apply to LDSample</returns>
        private bool LayoutSymbolWidthChangedHandler(ProgrammingSettingOption optInst, double width)
        {
            // apply to LDSample
            if (this.LDLayoutTemplateView != null)
            {
                // Same cast requirement as RefreshLayoutTemplateView. The shared option is written
                // even when no preview exists, and all four layout handlers always return true.
                var template = (this.LDLayoutTemplateView as UserControl).DataContext as LDColorTemplateVM;
                template.SetSymbolWidth(width);
            }

            // sync to programming option
            if (optInst.SymbolWidth != width)
            {
                optInst.SymbolWidth = width;
            }

            return true;
        }

        /// <summary>
        /// Handle layout operand chars width changed event
        /// </summary>
        /// <param name="optInst">ProgrammingSettingOption option instance</param>
        /// <param name="charsAmount">operand width value</param>
        /// <returns>to know if value apply to LDSample</returns>
        private bool LayoutOperandCharsChangedHandler(ProgrammingSettingOption optInst, int charsAmount)
        {
            // apply to LDSample
            if (this.LDLayoutTemplateView != null)
            {
                var template = (this.LDLayoutTemplateView as UserControl).DataContext as LDColorTemplateVM;
                template.SetOperandChars(charsAmount);
            }

            //// sync to programming option
            if (optInst.OperandChars != charsAmount)
            {
                optInst.OperandChars = charsAmount;
            }

            return true;
        }

        /// <summary>
        /// Handle layout block width changed event
        /// </summary>
        /// <param name="optInst">ProgrammingSettingOption option instance</param>
        /// <param name="width">block width value</param>
        /// <returns>to know if value apply to LDSample</returns>
        private bool LayoutBlockWidthChangedHandler(ProgrammingSettingOption optInst, double width)
        {
            // apply to LDSample
            if (this.LDLayoutTemplateView != null)
            {
                var template = (this.LDLayoutTemplateView as UserControl).DataContext as LDColorTemplateVM;
                template.SetBlockWidth(width);
            }

            //// sync to programming option
            if (optInst.BlockWidth != width)
            {
                optInst.BlockWidth = width;
            }

            return true;
        }

        /// <summary>
        /// Handle layout block chars width changed event
        /// </summary>
        /// <param name="optInst">ProgrammingSettingOption option instance</param>
        /// <param name="charsAmount">block width value</param>
        /// <returns>to know if value apply to LDSample</returns>
        private bool LayoutBlockCharsChangedHandler(ProgrammingSettingOption optInst, int charsAmount)
        {
            // apply to LDSample
            if (this.LDLayoutTemplateView != null)
            {
                var template = (this.LDLayoutTemplateView as UserControl).DataContext as LDColorTemplateVM;
                template.SetBlockChars(charsAmount);
            }

            //// sync to programming option
            if (optInst.BlockChars != charsAmount)
            {
                optInst.BlockChars = charsAmount;
            }

            return true;
        }
    }
}
