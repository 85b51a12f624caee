/*
 * A WPF user control that hosts a WinForms CFC graphic container inside a WindowsFormsHost and
 * sets a CFCEditViewModel built around that container as its DataContext. BindingControls wires
 * each DevExpress bar item to a source item from the graphic controller's MenuItemController or
 * from the view model's UiCommandManager. Caption, shortcut, glyph, enabled and visible state are
 * bound from that source, and the bar item gets a command. Every bound bar item is recorded in
 * _buttons, so ClearControlBindings, called from Dispose, can strip those bindings again. The view
 * model drives the variable table's row heights through two events, and the view detaches from
 * them when the view model is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Markup;
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using SolsaVel.Programming.CFC;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Binding = System.Windows.Data.Binding;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    /// <summary>
    /// Interaction logic for CFCEditView.xaml
    /// </summary>
    public partial class CfcEditView : UserControl, IDisposable
    {
        /// <summary>
        /// Created in the constructor and released and set to null in Dispose, so the
        /// null-conditional there tolerates a host that was already released.
        /// </summary>
        private WindowsFormsHost mainWinFormHost;
        private CfcGraphicViewContainer cfcGraphicContainer;

        /// <summary>
        /// One converter instance is shared by every Image-to-Glyph binding made in
        /// BindingCommonProperties.
        /// </summary>
        private readonly CustomImageConverter _customImageConverter = new CustomImageConverter();
        /// <summary>
        /// One converter instance is shared by every ShortCutKey-to-KeyGesture binding made in
        /// BindingCommonProperties.
        /// </summary>
        private readonly CustomKeyConverter _customKeyConverter = new CustomKeyConverter();
        /// <summary>
        /// Holds the last value raised by the view model's IsExpandedChangedEvent, which
        /// OnExpandedChanged reads to pick the row heights.
        /// </summary>
        private bool isVariableTableExpanded;
        /// <summary>
        /// Created by BindingControls and filled by BindingCommonProperties. ClearControlBindings
        /// walks it, then clears it and sets it to null. Being a set, an item bound twice is still
        /// cleaned up only once.
        /// </summary>
        private HashSet<BarItem> _buttons;

        /// <summary>
        /// The worksheet is handed straight to the graphic container. The view model is built from
        /// that container and gets a back-reference to this view.
        /// </summary>
        public CfcEditView(CFCWorkSheetEx worksheet)
        {
            InitializeComponent();

            // Registers the custom link controls on the shared DevExpress Default creator. Bar
            // links of these two types are then rendered by the custom controls, and the
            // registration runs again every time a view is constructed.
            BarItemLinkControlCreator.Default.RegisterObject(typeof(BarSplitButtonItemLink), typeof(CustomBarSplitButtonItemLinkControl), link => new CustomBarSplitButtonItemLinkControl((BarSplitButtonItemLink)link));
            BarItemLinkControlCreator.Default.RegisterObject(typeof(BarButtonItemLink), typeof(CustomBarButtonItemLinkControl), link => new CustomBarButtonItemLinkControl((BarButtonItemLink)link));

            AllowDrop = true;

            // The container docks to fill the host and scrolls once the host is smaller than 100
            // by 100 pixels.
            cfcGraphicContainer = new CfcGraphicViewContainer(worksheet, true)
            {
                AutoScroll = true,
                AllowDrop = true,
                AutoScrollMinSize = new System.Drawing.Size(100, 100),
                BackColor = System.Drawing.SystemColors.Window,
                Dock = System.Windows.Forms.DockStyle.Fill
            };
            
            mainWinFormHost = new WindowsFormsHost();
            // The view model needs the container to reach the graphic controller, and it needs the
            // view reference to call back into it.
            var vm = new CFCEditViewModel(cfcGraphicContainer);
            vm.CfcEditorView = this;
            DataContext = vm;
            mainWinFormHost.HorizontalAlignment = HorizontalAlignment.Stretch;
            mainWinFormHost.VerticalAlignment = VerticalAlignment.Stretch;
            mainWinFormHost.Child = cfcGraphicContainer;
            MainDock.Children.Add(mainWinFormHost);
            // The handler removes itself after its first run, so View_Loaded runs once even if the
            // control is loaded again.
            Loaded += CfcEditView_Loaded;

            //----------根據viewModel的屬性改變調整介面----------
            vm.IsExpandedChangedEvent += SetVariableTableExpanded;
            // Collapses both the variable table row and the splitter row, unlike the
            // expand/collapse path, which leaves the splitter row alone.
            vm.HideVariableTableEvent += HideVariableTable;
            // Both handlers force DragDropEffects.None and mark the event handled, so drags over
            // the WPF part of the control show no drop effect.
            DragEnter += Control_DragEnter;
            DragOver += Control_DragOver;
            //----------------------------------------------------

            vm.OnDisposedEvent += () =>
            {
                // Detaching on disposal stops the view model's events from keeping references to
                // this view's methods.
                vm.IsExpandedChangedEvent -= SetVariableTableExpanded;
                vm.HideVariableTableEvent -= HideVariableTable;
            };
        }

        /// <summary>
        /// Drag handlers and bindings are removed before the host is taken out of MainDock and
        /// disposed. ClearControlBindings relies on _buttons, which is created by BindingControls.
        /// </summary>
        public void Dispose()
        {
            DragEnter -= Control_DragEnter;
            DragOver -= Control_DragOver;
            // Removes bindings set on the variable table content, separately from the toolbar
            // bindings cleared on the next line.
            BindingOperations.ClearAllBindings(VarTableContent);
            ClearControlBindings();
            MainDock.Children.Clear();
            mainWinFormHost?.Dispose();
            mainWinFormHost = null;
        }

        /// <summary>
        /// Toolbar items are bound to MenuItemController entries, and bookmark, debug and
        /// online-edit items to UiCommandManager entries. Those entries are cast with "as", so one
        /// that is not a TBarSubItemShortCut becomes null and BindingBarItem skips it. Calling this
        /// again replaces _buttons with a new set.
        /// </summary>
        public void BindingControls()
        {
            var controller = cfcGraphicContainer.GraphicControl.Controller;
            var MenuItemController = cfcGraphicContainer.GraphicControl.Controller.MenuItemController;
            // Must exist before any Binding* helper runs, because BindingCommonProperties adds
            // every bound item to it.
            _buttons = new HashSet<BarItem>();

            //----------ShowSymbolComment---------
            BindingCheckBarButtonItem(BarCheckItem_ShowSymbolComment, MenuItemController.CheckBtn_ShowComment, null);

            //----------AddInput----------
            BindingBarItem(BarButtonItem_AddInput, MenuItemController.Btn_AddInVariable
            , DelegateCommandFactory.Create<bool>(controller.ToolInput)
            , false, ButtonCategory.GenericGraphic);

            //----------AddOutput----------
            BindingBarItem(BarButtonItem_AddOutput, MenuItemController.Btn_AddOutVariable
            , DelegateCommandFactory.Create<bool>(controller.ToolOutput)
            , false, ButtonCategory.GenericGraphic);

            //----------AddLabel----------
            BindingBarItem(BarButtonItem_AddLabel, MenuItemController.Btn_AddLabel
            , DelegateCommandFactory.Create<bool>(controller.ToolLabel)
            , false, ButtonCategory.GenericGraphic);

            //----------AddComment----------
            BindingBarItem(BarButtonItem_AddComment, MenuItemController.Btn_AddComment
            , DelegateCommandFactory.Create<bool>(controller.ToolComment)
            , false, ButtonCategory.GenericGraphic);

            //----------AddOpApi(operator)----------
            ViewModel.UpdateBindingOperatorCombobox();
            // The command parameter is bound to ViewModel.CurrentOperatorName, so pressing the
            // split button passes the currently selected operator name string to
            // CreateOperatorBlockByPopupMenu.
            BindingBarSplitButtonItem(BarSplitButtonItem_OpApi, MenuItemController.Btn_AddOpApi
            , DelegateCommandFactory.Create<string>(ViewModel.CreateOperatorBlockByPopupMenu)
            , ViewModel, nameof(ViewModel.CurrentOperatorName)
            , ButtonCategory.GenericGraphic);

            //----------ShowEn----------
            BindingCheckBarButtonItem(BarCheckItem_ShowEn, MenuItemController.CheckBtn_En
            , DelegateCommandFactory.Create<bool?>(controller.ToolEnableEN)
            );

            //----------AddInputPin----------
            BindingBarItem(BarButtonItem_AddInputPin, MenuItemController.Btn_AddPin
                , DelegateCommandFactory.Create(controller.ToolAddInPin)
            );

            //----------RemoveInputPin----------
            BindingBarItem(BarButtonItem_RemoveInputPin, MenuItemController.Btn_RemovePin
                , DelegateCommandFactory.Create(controller.ToolRemoveInPin)
            );

            //----------Negate----------
            BindingCheckBarButtonItem(BarCheckItem_Negate, MenuItemController.CheckBtn_Negate
                , DelegateCommandFactory.Create(controller.ToolSetPinNegate)
            );

            //----------RisingFalling(Edge)----------
            BindingBarItem(BarButtonItem_RisingFalling, MenuItemController.Btn_RisingFalling
                , DelegateCommandFactory.Create(controller.ToolSetPinTrigger)
            );

            //----------SetReset(Out)----------
            BindingBarItem(BarButtonItem_SetReset, MenuItemController.Btn_SetReset
                , DelegateCommandFactory.Create(controller.ToolSetPinSet)
            );

            //----------AutoArrange----------
            BindingBarItem(BarButtonItem_AutoArrange, MenuItemController.Btn_AutoArrange
                , DelegateCommandFactory.Create(controller.ToolAutoArrange)
            );

            //----------AutoZoom----------
            BindingBarItem(BarButtonItem_AutoZoom, MenuItemController.Btn_AutoZoom
                , DelegateCommandFactory.Create(controller.ToolAutoZoom)
            );

            //----------Option----------
            BindingBarItem(BarButtonItem_Option, MenuItemController.Btn_Option
                , DelegateCommandFactory.Create(controller.ToolOption)
            );

            //----------ToggleBookMark----------
            BindingBarItem(BarButtonItem_ToggleBookMark, ViewModel.UiCommandManager.BtnToggleBookmark as TBarSubItemShortCut
                , DelegateCommandFactory.Create(ViewModel.SetResetBookmark)
            );

            //----------BookmarkPreviousInDoc----------
            BindingBarItem(BarButtonItem_BookmarkPreviousInDoc, ViewModel.UiCommandManager.BtnBookmarkPreviousInDoc as TBarSubItemShortCut
                , DelegateCommandFactory.Create(ViewModel.OnPreviousInDoc)
            );

            //----------BookmarkNextInDoc----------
            BindingBarItem(BarButtonItem_BookmarkNextInDoc, ViewModel.UiCommandManager.BtnBookmarkNextInDoc as TBarSubItemShortCut
                , DelegateCommandFactory.Create(ViewModel.OnNextInDoc)
            );

            //----------ClearAllBookmarksInDoc----------
            BindingBarItem(BarButtonItem_ClearAllBookmarksInDoc, ViewModel.UiCommandManager.BtnClearAllBookmarksInDoc as TBarSubItemShortCut
                , DelegateCommandFactory.Create(ViewModel.OnClearAllInDocBookmarks)
            );

            //----------StartDebugMode----------
            BindingBarItem(BarButtonItem_StartDebugMode, ViewModel.UiCommandManager.BtnStartDebugMode as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugStart)
            );

            //----------SetOrResetBreakPoint----------
            BindingBarItem(BarButtonItem_SetOrResetBreakPoint, ViewModel.UiCommandManager.BtnSetOrResetBreakPoint as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnAddBreakPoint)
            );

            // ----------ClearAllBreakpoint----------
            BindingBarItem(BarButtonItem_ClearAllBreakpoint, ViewModel.UiCommandManager.BtnClearAllBreakPoint as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugClearBreakpoint)
            );

            //----------NextBreakpoint----------
            BindingBarItem(BarButtonItem_NextBreakpoint, ViewModel.UiCommandManager.BtnNextBreakpoint as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugNextBreakpoint)
            );

            //----------StepOver----------
            BindingBarItem(BarButtonItem_StepOver, ViewModel.UiCommandManager.BtnStepOver as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugStepOver)
            );

            //----------TraceInto----------
            BindingBarItem(BarButtonItem_TraceInto, ViewModel.UiCommandManager.BtnTraceInto as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugTraceInto)
            );

            //----------ContinueRun----------
            BindingBarItem(BarButtonItem_ContinueRun, ViewModel.UiCommandManager.BtnContinueRun as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugContinueRun)
            );

            //----------StopContinueRun----------
            BindingBarItem(BarButtonItem_StopContinueRun, ViewModel.UiCommandManager.BtnStopContinueRun as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnDebugStopContinueRun)
            );

            // ----------StartOnlineEdit----------
            BindingBarItem(BarButtonItem_StartOnlineEdit, ViewModel.UiCommandManager.BtnStartOnlineEdit as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.OnlineEditStart)
            );

            // ----------OnlineEditDownload----------
            BindingBarItem(BarButtonItem_OnlineEditDownload, ViewModel.UiCommandManager.BtnOnlineEditDownload as TBarSubItemShortCut
            , DelegateCommandFactory.Create(ViewModel.DownloadOnlineEditContent)
            );
        }

        /// <summary>
        /// Clear binding resources
        /// </summary>
        public void ClearControlBindings()
        {
            // Clears every binding on each recorded bar item and resets the properties the helpers
            // set, including Tag, which holds the ButtonCategory.
            foreach (var item in _buttons)
            {
                System.Windows.Data.BindingOperations.ClearAllBindings(item);
                item.KeyGesture = null;
                item.Content = null;
                item.Glyph = null;
                item.Command = null;
                item.Tag = null;
            }
            _buttons.Clear();
            // After this, _buttons is null until BindingControls runs again.
            _buttons = null;
        }

        /// <summary>
        /// Returns null if the DataContext is no longer a CFCEditViewModel.
        /// </summary>
        private CFCEditViewModel ViewModel => DataContext as CFCEditViewModel;

        private void Control_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        private void Control_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Forwards the first Loaded event to the view model.
        /// </summary>
        private void CfcEditView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.View_Loaded();

            Loaded -= CfcEditView_Loaded;
        }

        private void SetVariableTableExpanded(bool value)
        {
            isVariableTableExpanded = value;
            OnExpandedChanged();
        }

        /// <summary>
        /// Expanded splits the two rows in a 0.26 : 0.74 star ratio, so 1000 px of height gives 260
        /// px to the variable table and 740 px to the CFC area. Collapsed gives the table 0 and the
        /// CFC row all the height.
        /// </summary>
        private void OnExpandedChanged()
        {
            if (isVariableTableExpanded)
            {
                GridVariableTable.Height = new GridLength(0.26, GridUnitType.Star);
                CfcRowDefinition.Height = new GridLength(0.74, GridUnitType.Star);
            }
            else
            {
                GridVariableTable.Height = new GridLength(0);
                CfcRowDefinition.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Also zeroes the splitter row so the collapsed table cannot be dragged open again.
        /// OnExpandedChanged never restores the splitter row.
        /// </summary>
        private void HideVariableTable()
        {
            GridVariableTable.Height = new GridLength(0);
            GridSplitterUI.Height = new GridLength(0);
        }

        /// <summary>
        /// Binding DisplayItem with TBarSubItemShortCut
        /// </summary>
        private void BindingBarItem(
            BarItem buttonItem
           , TBarSubItemShortCut sourceItem
           , ICommand command
           , object commandParameter = null
           , ButtonCategory buttonCategory = ButtonCategory.Undefined
        )
        {
            // Items without a source are skipped entirely: no shared bindings, no command and no
            // entry in _buttons.
            if (buttonItem == null || sourceItem == null)
                return;

            BindingCommonProperties(buttonItem, sourceItem, buttonCategory);

            // A null parameter leaves the item's existing CommandParameter untouched. A boxed
            // false, as passed for the Add buttons, is non-null and so is assigned.
            if (commandParameter != null)
                buttonItem.CommandParameter = commandParameter;

            BindingCommand(buttonItem, command);
        }

        /// <summary>
        /// Binding DisplayItem with TBarSubItemShortCut
        /// </summary>
        /// <param name="splitItem">目的地按鈕物件</param>
        /// <param name="sourceItem">來源按鈕物件</param>
        /// <param name="command">按下按鈕時要執行的程序</param>
        private void BindingBarSplitButtonItem(
              BarSplitButtonItem splitItem
            , TBarSubItemShortCut sourceItem
            , ICommand command
            , object dataSource
            , string propertyName
            , ButtonCategory buttonCategory = ButtonCategory.Undefined
        )
        {
            // Same early return as BindingBarItem when either item is missing.
            if (splitItem == null || sourceItem == null)
                return;

            BindingCommonProperties(splitItem, sourceItem, buttonCategory);

            // With no data source or property name the binding stays null, so BindingCommand sets
            // the command without a parameter binding.
            Binding binding = null;
            if (dataSource != null && !string.IsNullOrEmpty(propertyName))
                binding = GenerateBindingContent(dataSource, propertyName);

            BindingCommand(splitItem, command, binding);
        }

        /// <summary>
        /// Binding DisplayItem with TBarSubItemCheckButton
        /// </summary>
        /// <param name="checkItem">目的地按鈕物件</param>
        /// <param name="sourceItem">來源按鈕物件</param>
        /// <param name="command">按下按鈕時要執行的程序</param>
        private void BindingCheckBarButtonItem(
              BarCheckItem checkItem
            , TBarSubItemCheckButton sourceItem
            , ICommand command
            , ButtonCategory buttonCategory = ButtonCategory.Undefined
        )
        {
            if (checkItem == null || sourceItem == null)
                return;

            BindingCommonProperties(checkItem, sourceItem, buttonCategory);

            // Binds the command parameter to the check item's own IsChecked, so the command
            // receives the item's current check state. A null command makes BindingCommand return
            // early and skip this binding.
            Binding checkBinding = GenerateBindingContent(checkItem, nameof(checkItem.IsChecked));
            BindingCommand(checkItem, command, checkBinding);

            // IsChecked follows the source's Down property. GenerateBindingContent chooses the
            // mode from whether Down is writable.
            Binding downBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.Down));
            checkItem.SetBinding(BarCheckItem.IsCheckedProperty, downBinding);
        }

        private void BindingCommonProperties(
              BarItem buttonItem
            , TBarSubItemShortCut sourceItem
            , ButtonCategory buttonCategory
        )
        {
            // The check items reach here too, since TBarSubItemCheckButton is passed where a
            // TBarSubItemShortCut is expected.
            if (buttonItem == null || sourceItem == null)
                return;

            // Recorded before any binding is made, so ClearControlBindings can reset this item
            // even if only some bindings below apply.
            _buttons.Add(buttonItem);

            //ShortCutKey
            if (sourceItem.ShortCutKey != KeyTag.NONE)
            {
                var keyBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.ShortCutKey));
                keyBinding.Converter = _customKeyConverter;
                buttonItem.SetBinding(BarItem.KeyGestureProperty, keyBinding);
            }

            //Caption
            if (!string.IsNullOrEmpty(sourceItem.Caption))
            {
                var captionBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.Caption));
                buttonItem.SetBinding(BarItem.ContentProperty, captionBinding);
            }

            //Image -> Glyph
            if (sourceItem.Image != null)
            {
                var imageBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.Image));
                imageBinding.Converter = _customImageConverter;
                buttonItem.SetBinding(BarItem.GlyphProperty, imageBinding);
            }
            //View - Enabled
            var enabledBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.Enabled));
            // Enabled and Visible are always bound, whatever the source's other values.
            buttonItem.SetBinding(BarItem.IsEnabledProperty, enabledBinding);

            var visibilityBinding = GenerateBindingContent(sourceItem, nameof(sourceItem.Visible));
            // Undefined leaves Tag unchanged. Any other category is stored in Tag.
            buttonItem.SetBinding(BarItem.IsVisibleProperty, visibilityBinding);

            //GenericGraphic
            if (!buttonCategory.Equals(ButtonCategory.Undefined))
                buttonItem.Tag = buttonCategory;
        }

        /// <summary>
        /// A null command leaves the item without a command and also skips the parameter binding.
        /// </summary>
        private void BindingCommand(BarItem buttonItem, ICommand command, BindingBase commandParameterBinding = null)
        {
            if (buttonItem == null || command == null)
                return;

            buttonItem.Command = command;

            if (commandParameterBinding != null)
                buttonItem.SetBinding(BarItem.CommandParameterProperty, commandParameterBinding);
        }

        /// <summary>
        /// Writable properties get BindingMode.Default, which leaves the mode to the target
        /// dependency property. Read-only ones get OneWay, so no write-back is attempted. A
        /// property that does not exist makes GetProperty return null, and the resulting exception
        /// is caught here and returned as null.
        /// </summary>
        private Binding GenerateBindingContent(object dataSource, string propertyName)
        {
            if (dataSource == null || string.IsNullOrEmpty(propertyName))
                return null;

            try
            {
                var mode = dataSource.GetType().GetProperty(propertyName).CanWrite ? BindingMode.Default : BindingMode.OneWay;

                return new Binding(propertyName)
                {
                    Source = dataSource,
                    Mode = mode
                };
            }
            catch
            {
                return null;
            }
        }

        private void DecimalPlace_Validate(object sender, ValidationEventArgs e)
        {
            // A null value leaves the entry valid.
            if (e.Value == null)
                return;

            var strValue = e.Value.ToString();
            // Empty text and text that is not a number are left valid here; only a number that is
            // not a whole number from 0 to 12 marks the entry invalid.
            if (!string.IsNullOrEmpty(e.Value.ToString()) && IsDecimal(strValue))
            {
                // A value such as "2.5" that passed the decimal check, or one too large for an
                // int, is not parsed and is marked invalid; only whole numbers are compared
                // against 0..12.
                int value;
                // Example: "13" parses to 13 and "-1" to -1, so both are rejected, while "7"
                // passes. "1.0" fails int.TryParse and is rejected too.
                if (!int.TryParse(strValue, out value) || value > 12 || value < 0)
                {
                    e.IsValid = false;
                    // The localized out-of-range text is followed by the allowed range " (0~12)".
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE") + " (0~12)";
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Any string decimal.Parse accepts with the current culture counts as a number. A parse
        /// exception returns false instead of propagating.
        /// </summary>
        private bool IsDecimal(string value)
        {
            try
            {
                decimal.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
