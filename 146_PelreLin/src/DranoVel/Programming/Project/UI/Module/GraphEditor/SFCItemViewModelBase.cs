/*
 * Backs one item of an SFC graph editor (steps, transitions, jumps and similar derived view
 * models): its name, position, size, colours, run and online state, and its connectors. A view
 * binds the lazily created commands to an in-place TextEdit. Focus, key and text events drive an
 * IntelliSense list that the host shows through events. On lost focus the typed name is validated
 * and committed through UpdateItemName, either directly or after a symbol-table check, and
 * recorded in the undo manager when one is set. Single In/Out connectors and the Ins/Outs
 * collections are flattened into one numbered list that all index-based link lookups search.
 * Almost every outside action (focus, go-to, validation, symbol lookup) is an event answered by
 * the host, and the Func-typed ones count as false when nobody subscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DIAStudio.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Option;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Derived items supply SFCItemType, GraphObject and the connector fields, and may override the
    /// hooks OnValid, OnLostFocusCore, OnDispose and the index-based SetConnectData; the base class
    /// wires editing, validation, linking and disposal around them.
    /// </summary>
    public class SFCItemViewModelBase : ViewModelBase, ISFCCommon, ISFCCommonEvent, ISFCCommonMethod, ISFCCommonProperty, ICommandRerouter, IDataErrorInfo, IDisposable
    {
        #region delegate event
        /// <summary>
        /// All of these are raised by the item and handled by the hosting editor; wherever a
        /// Func-typed event is invoked below, the result falls back to false through "?? false"
        /// when no handler is attached.
        /// </summary>
        public event SFCCheckSymboNamelHandler CheckSymbolNameEvent;
        public event SFCCheckSymboNamelHandler CheckNameIsTranEvent;
        public event EventHandler<UpdateIntelliSenseContentEventArgs> UpdateIntelliSenseContentEvent;
        public event EventHandler<SFCUpdateOnlineBooleanEditEventArgs> ShowOnlineBooleanEditEvent;
        public event EventHandler<SFCGetNewSymbolNameEventArgs> GetNewSymbolNameEvent;
        public event EventHandler<ActiveToolEventArgs> UpdateActiveTool;
        public event EventHandler<SFCItemNameValidEventArgs> IsValidInputNameEvent;
        public event Action<string, System.Type> OpenProgrammingEditor;
        public event Action<CheckIsShowAddressByNameEventArgs> CheckIsShowAddressByNameEvent;
        public event Action<SFCItemViewModelBase> FocusEvent;
        public event Action<ISFCCommon> VarNameChangedEvent;
        public event Action<SFCIntelliSenseEventArgs> UpdateIntelliSenseSelectState;
        public event Action<bool> UndoManagerTransactionEvent;
        public event Func<bool> UpdateRemoveIntelliSenseListBox;
        public event Action UpdateSortIndexEvent;
        public event Action<ISFCCommon, string, bool, bool> ModelSetFocusItemEvent;
        public event Action EnterLeaveEvent;
        public event Func<object, bool> CheckDeviceIsSameEvent;
        public event Action<string> OnGoToVariableTableEvent;
        public event Func<string, bool> CanGoToVariableTableEvent;
        public event Func<string, bool> CanGoToRegisterUsageEvent;
        public event Action<string> OnFindAllReferenceEvent;
        public event Func<string, bool> CanFindAllReferenceEvent;
        public event Action<string> OnAddVarToMonitorTableEvent;
        public event Func<string, bool> CanAddVarToMonitorTableEvent;
        public event Action<string> OnAddVarToDataTracerEvent;
        public event Func<string, bool> CanAddVarToDataTracerEvent;
        public event Action<string> OnAddVarToDataLoggerEvent;
        public event Func<string, bool> CanAddVarToDataLoggerEvent;
        public event Action<string> OnGoToDeviceRegisterEvent;
        #endregion
        #region bindingfiled
        public object ParentObject { get; set; }

        private Point position;

        /// <summary>
        /// The name shown and edited for the item; the setter is the only path that normalizes
        /// transition text and notifies VarNameChangedEvent, while SetName and SetInitialName write
        /// the field directly.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Only transitions have their text passed through NormalizeIspAddress; a null
                // value skips normalization and is stored as null.
                if (this is TransitionViewModel)
                {
                    if (value != null)
                    {
                        value = NormalizeUtility.NormalizeIspAddress(value);
                    }
                }

                // VarNameChangeUpdate is passed as the change callback, so a name change also
                // notifies VarNameChangedEvent and refreshes Tooltip.
                this.SetProperty(ref this.name, value, "Name", this.VarNameChangeUpdate);
            }
        }

        private string tempName = string.Empty;
        /// <summary>
        /// Protected so derived types, SetName and SetInitialName can write it without going
        /// through the Name setter and its normalization.
        /// </summary>
        protected string name = string.Empty;

        /// <summary>
        /// A fresh Guid per instance; GetSFCVMItem and GetSFCVMItemLinkIndex compare a line's
        /// FromID against it to tell which end of the line this item is.
        /// </summary>
        public virtual Guid ID { get; protected set; } = Guid.NewGuid();

        /// <summary>
        /// The getter derives its text from Name, showing "???" for a null or empty name;
        /// VarNameChangeUpdate raises the change notification after each rename.
        /// </summary>
        public virtual string Tooltip
        {
            get
            {
                if (string.IsNullOrEmpty(this.Name))
                {
                    return "???";
                }
                return this.Name;
            }
            set
            {
                SetProperty(() => this.Tooltip, value);
            }
        }

        /// <summary>
        /// Filled by OnShowAddress from the host and, while offline, by Variable_PropertyChanged
        /// from the bound variable.
        /// </summary>
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                this.SetProperty(ref this.address, value, "Address");
            }
        }

        /// <summary>
        /// The last committed name: SetName uses it to skip unchanged names and as the undo "from"
        /// value, and Escape restores it.
        /// </summary>
        public string OldName
        {
            get
            {
                return oldName;
            }
        }


        /// <summary>
        /// set name by undo
        /// </summary>
        /// <param name="newName"></param>
        public void SetName(string newName, bool IsDrop = false)
        {
            // Renaming to the current name is a no-op unless IsDrop forces the action through, so
            // a drop can re-record the same name.
            if (!IsDrop && OldName == newName)
            {
                return;
            }

            // With an undo manager, the new name is only recorded as an SFCSetNameUndoableAction
            // with OldName as the previous value; the field is not written here.
            if (undoActionManager != null)
            {
                undoActionManager.RecordAction(new SFCSetNameUndoableAction(this, OldName, newName));
            }
            else
            {
                // Without an undo manager the field is written directly, which skips transition
                // normalization and the VarNameChangeUpdate callback of the Name setter.
                this.SetProperty(ref name, newName, "Name");
            }
            // OldName is taken from Name after the write or recorded action, so it matches
            // whatever name the item now holds.
            oldName = Name;
            // Clears the Enter marker so a later edit-value change is not swallowed by
            // OnEditValueChanged.
            IsEnter = false;
        }

        /// <summary>
        /// set inital name for xml loader
        /// </summary>
        /// <param name="newName"></param>
        public void SetInitialName(string newName)
        {
            // Writes the field with no notification, no normalization and no change to OldName, so
            // loading does not raise rename events or undo entries.
            name = newName;
        }

        /// <summary>
        /// The getter reads the field that SetPosition writes; the setter never writes it.
        /// </summary>
        public virtual Point Position
        {
            get
            {
                return this.position;
            }

            set
            {
                // Only a real change of X or Y is recorded as an
                // SFCItemPositionChangeIndoableAction; with no undo manager the assignment has no
                // effect at all.
                if ((value.X.CompareTo(this.position.X) != 0) || (value.Y.CompareTo(this.position.Y) != 0))
                {
                    // Undo recording.
                    undoActionManager?.RecordAction(new SFCItemPositionChangeIndoableAction(this, value));
                }
            }
        }


        private string uiItemName;
        public virtual string UIItemName
        {
            get
            {
                return this.uiItemName;
            }

            set
            {
                this.SetProperty(ref this.uiItemName, value, "UIItemName");
            }
        }

        /// <summary>
        /// The base returns the enum default; subclasses override it, and it selects the colour
        /// rule in RunningColor, the IntelliSense filter, the double-click action and the
        /// transition-only checks in UpdateAndBingVarName.
        /// </summary>
        public virtual ItemType SFCItemType { get; }

        private double uiWidth;
        public virtual double UIWidth
        {
            get
            {
                return this.uiWidth;
            }

            set
            {
                this.SetProperty(ref this.uiWidth, value, "UIWidth");
            }
        }

        private double uiHeight;
        public virtual double UIHeight
        {
            get
            {
                return this.uiHeight;
            }

            set
            {
                this.SetProperty(ref this.uiHeight, value, "UIHeight");
            }
        }

        public virtual double PointOffset { get; protected set; }

        /// <summary>
        /// Built fresh on every read from the owner points of ConnectorList in list order, so point
        /// i matches owner index i; the setter discards its value.
        /// </summary>
        public virtual DiagramPointCollection ConnectPoints
        {
            get
            {
                return this.GetDiagramPoints();
            }

            set
            {
              
            }
        }

        /// <summary>
        /// Holds the item's view; Dispose calls CloseView on it when it is an ISFCGraphView and
        /// then clears it.
        /// </summary>
        public object Content
        {
            get
            {
                return GetProperty(() => Content);
            }
            set
            {
                SetProperty(() => Content, value);
            }
        }

        #endregion

        #region Operator Filed
        /// <summary>
        /// True while OnGotFocus or OnLostFocus has left an editor attached; OnEditValueChanged
        /// ignores text changes when it is false.
        /// </summary>
        public bool IsActiveEditor
        {
            get
            {
                return ItemTextEdit != null;
            }
        }

        public DevExpress.Xpf.Editors.TextEdit ItemTextEdit { get; protected set; }
        #endregion

        #region Display Color
        /// <summary>
        /// Changing the palette notifies RunningColor, ItemColor and SelectBorderBrush through
        /// OnChangedDisplayColor, because those getters are computed from it.
        /// </summary>
        public SFCDisplayColor DisplayColor
        {
            get
            {
                return GetProperty(() => DisplayColor);
            }
            set
            {
                SetProperty(() => DisplayColor, value, OnChangedDisplayColor);
            }
        }

        /// <summary>
        /// OnSelected raises SelectBorderBrush so the border follows the selection.
        /// </summary>
        public bool IsSelectItem
        {
            get
            {
                return GetProperty(() => this.IsSelectItem);
            }
            set
            {
                SetProperty(() => this.IsSelectItem, value, OnSelected);
            }
        }

        /// <summary>
        /// Turning this on asks the host, through OnShowAddress, whether the name has an address
        /// and which one.
        /// </summary>
        public bool IsShowAddressMode
        {
            get
            {
                return GetProperty(() => IsShowAddressMode);
            }
            set
            {
                SetProperty(() => IsShowAddressMode, value, OnShowAddress);
            }
        }

        public bool IsShowVarMode
        {
            get
            {
                return GetProperty(() => IsShowVarMode);
            }
            set
            {
                SetProperty(() => IsShowVarMode, value);
            }
        }

        public bool IsCanShowAddress
        {
            get
            {
                return GetProperty(() => IsCanShowAddress);
            }
            set
            {
                SetProperty(() => IsCanShowAddress, value);
            }
        }

        /// <summary>
        /// Selected items get SelectedBrush and others TransparentBrush; without a palette the
        /// border is transparent.
        /// </summary>
        public Brush SelectBorderBrush
        {
            get
            {
                if (this.DisplayColor != null)
                {
                    return this.IsSelectItem ? this.DisplayColor.SelectedBrush : this.DisplayColor.TransparentBrush;
                }
                return Brushes.Transparent;
            }
        }

        /// <summary>
        /// Online items use OnlineBrush, offline ones EditorBrush; with no palette the colour falls
        /// back to blue.
        /// </summary>
        public Brush ItemColor
        {
            get
            {
                if (this.DisplayColor != null)
                {
                    return this.IsOnlineMode ? this.DisplayColor.OnlineBrush : this.DisplayColor.EditorBrush;
                }
                return Brushes.Blue;
            }
        }

        /// <summary>
        /// Running wins; otherwise an online non-transition gets OnlineBackgroundBrush and
        /// everything else is transparent. Example: an online transition that is not running gives
        /// TransparentBrush, an online step gives OnlineBackgroundBrush.
        /// </summary>
        public Brush RunningColor
        {
            get
            {
                if (this.DisplayColor != null)
                {
                    return IsRunningItem ? this.DisplayColor.RunBrush : ((this.IsOnlineMode && (this.SFCItemType != ItemType.Transition)) ? this.DisplayColor.OnlineBackgroundBrush : this.DisplayColor.TransparentBrush);
                }
                return Brushes.Transparent;
            }
        }
        public virtual double BorderWidth { get { return this.borderWidth; } set { this.SetProperty(ref this.borderWidth, value, "BorderWidth"); } }
        public virtual double BorderHeight { get { return this.borderHeight; } set { this.SetProperty(ref this.borderHeight, value, "BorderHeight"); } }

        /// <summary>
        /// The constructor sets this to true and CanResize to false.
        /// </summary>
        public bool CanMove
        {
            get
            {
                return GetProperty(() => CanMove);
            }
            set
            {
                SetProperty(() => CanMove, value);
            }
        }

        public bool CanResize
        {
            get
            {
                return GetProperty(() => CanResize);
            }
            set
            {
                SetProperty(() => CanResize, value);
            }
        }

        private double borderWidth;
        private double borderHeight;
        #endregion

        #region SFC Item Common Status

        public bool IsOnlineMode
        {
            get
            {
                return GetProperty(() => IsOnlineMode);
            }
            set
            {
                SetProperty(() => IsOnlineMode, value, OnChangedOnlineMode);
            }
        }

        public bool IsDebugMode
        {
            get
            {
                return GetProperty(() => IsDebugMode);
            }
            set
            {
                SetProperty(() => IsDebugMode, value, OnChangedDebugMode);
            }
        }

        private bool isRunningItem;
        /// <summary>
        /// Plain field rather than the property bag; only an actual change calls
        /// OnChangeRunningItemColor, so repeated equal values raise nothing.
        /// </summary>
        public bool IsRunningItem
        {
            get
            {
                return this.isRunningItem;
            }
            set
            {
                if (this.isRunningItem != value)
                {
                    this.isRunningItem = value;
                    this.OnChangeRunningItemColor();
                }
            }
        }

        /// <summary>
        /// Description : for add variable
        /// </summary>
        public bool IsTextInput { get; set; }

        /// <summary>
        /// Dispose resets this to false at the end of its work.
        /// </summary>
        public bool IsClosing { get; set; }
        #endregion

       
        #region Context Menu
        /// <summary>
        /// Get or set context menu view model (Save/Restore).
        /// </summary>
        public virtual ContextMenuViewModel ContextMenuViewModel
        {
            get
            {
                return GetProperty(() => ContextMenuViewModel);
            }
            set
            {
                SetProperty(() => ContextMenuViewModel, value);
            }
        }
        #endregion
        #region undo event
        /// <summary>
        /// When null, SetName writes the name directly and Position changes are not recorded.
        /// </summary>
        public UndoableActionManager undoActionManager
        {
            get
            {
                return GetProperty(() => undoActionManager);
            }
            set
            {
                SetProperty(() => undoActionManager, value);
            }
        }
        #endregion
        #region Event

        protected Dictionary<int, SFCLineSourceData> sfcLineSourceDir { get; set; }
        public Action<ISFCCommon, string> RegisterNameChangedEvent { get; set; }
      
        public virtual IXMLObject GraphObject { get; }

        /// <summary>
        /// Found from the first editor passed to OnUpdateIntelliSenseContentHandler and then
        /// reused, so every later IntelliSense rectangle is measured against the same canvas.
        /// </summary>
        private System.Windows.Controls.Canvas currectCanvas;

        private ICommand mouseEnterCommand;
        /// <summary>
        /// Each command below is created on the first read and cached, so every binding gets the
        /// same instance that forwards to its private handler.
        /// </summary>
        public ICommand MouseEnterCommand
        {
            get
            {
                if (mouseEnterCommand == null)
                    mouseEnterCommand = DelegateCommandFactory.Create<MouseEventArgs>(OnMouseEnter, true);

                return mouseEnterCommand;
            }
        }
        private ICommand mouseLeaveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (mouseLeaveCommand == null)
                    mouseLeaveCommand = DelegateCommandFactory.Create<MouseEventArgs>(OnMouseLeave, true);

                return mouseLeaveCommand;
            }
        }

        private ICommand previewKeyUpCommand;
        public ICommand PreviewKeyUpCommand
        {
            get
            {
                if (previewKeyUpCommand == null)
                    previewKeyUpCommand = DelegateCommandFactory.Create<KeyEventArgs>(OnPreviewKeyUp, true);

                return previewKeyUpCommand;
            }
        }

        private ICommand previewKeyDownCommand;
        public ICommand PreviewKeyDownCommand
        {
            get
            {
                if (previewKeyDownCommand == null)
                    previewKeyDownCommand = DelegateCommandFactory.Create<KeyEventArgs>(OnPreviewKeyDown, true);

                return previewKeyDownCommand;
            }
        }

        private ICommand textChangedCommand;
        public ICommand TextChangedCommand
        {
            get
            {
                if (textChangedCommand == null)
                {
                    textChangedCommand = DelegateCommandFactory.Create<EditValueChangedEventArgs>(OnEditValueChanged, true);
                }

                return textChangedCommand;
            }
        }

        private ICommand lostFocusCommand;
        public ICommand LostFocusCommand
        {
            get
            {
                if (lostFocusCommand == null)
                {
                    lostFocusCommand = DelegateCommandFactory.Create<RoutedEventArgs>(OnLostFocus, true);
                }

                return lostFocusCommand;
            }
        }

        private ICommand gotFocusCommand;
        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocusCommand == null)
                {
                    gotFocusCommand = DelegateCommandFactory.Create<RoutedEventArgs>(OnGotFocus, true);
                }

                return gotFocusCommand;
            }
        }

        private ICommand textChangingCommand;
        public ICommand TextChangingCommand
        {
            get
            {
                if (textChangingCommand == null)
                {
                    textChangingCommand = DelegateCommandFactory.Create<EditValueChangingEventArgs>(OnTextChanging, true);
                }

                return textChangingCommand;
            }
        }

        private ICommand previewLostKeyboardFocusCommand;
        public ICommand PreviewLostKeyboardFocusCommand
        {
            get
            {
                if (previewLostKeyboardFocusCommand == null)
                {
                    previewLostKeyboardFocusCommand = DelegateCommandFactory.Create<KeyboardFocusChangedEventArgs>(OnPreviewLostKeyboardFocus, true);
                }

                return previewLostKeyboardFocusCommand;
            }
        }

        private ICommand doubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get
            {
                if (doubleClickCommand == null)
                {
                    doubleClickCommand = DelegateCommandFactory.Create<MouseButtonEventArgs>(OnDoubleClick, true);
                }

                return doubleClickCommand;
            }
        }

        private ICommand previewMouseDownCommand;
        public ICommand PreviewMouseDownCommand
        {
            get
            {
                if (previewMouseDownCommand == null)
                {
                    previewMouseDownCommand = DelegateCommandFactory.Create<MouseButtonEventArgs>(OnMouseDown, true);
                }

                return previewMouseDownCommand;
            }
        }

        #endregion
        #region filed
        /// <summary>
        /// An empty list is rebuilt and renumbered by GetConnectorList; a non-empty list is
        /// returned as it is, so ResetConnectorList must clear it after structural changes for the
        /// owner indexes to be recomputed.
        /// </summary>
        internal List<SFCConnectorBase> ConnectorList
        {
            get
            {
                if (this.connectorList.Count <= 0)
                {
                    this.GetConnectorList();
                }
                return connectorList;
            }
        }

        /// <summary>
        /// 從屬性物件, 更新到真正物件用
        /// </summary>
        public ISFCCommon UpdateItem
        {
            // Set by OnGotFocus or OnUpdateIntelliSenseContentHandler from the editor's
            // DataContext, and cleared by Escape or UpdateItemName(true); UpdateItemName acts on
            // this object rather than on this.
            get
            {
                return this.updateItem;
            }
            protected set
            {
                this.updateItem = value;
            }
        }
        /// <summary>
        /// OnLostFocus reads this on UpdateItem to decide whether focus moved into the IntelliSense
        /// list on purpose.
        /// </summary>
        public bool IsHitIntelliSense { get; set; }
        #endregion

        #region BookMark

        /// <summary>
        /// Computed, so IsBookMarkDisable raises IconBookMark itself whenever it is set.
        /// </summary>
        public ImageSource IconBookMark
        {
            get
            {
                if (IsBookMarkDisable)
                {
                    return this.iconBookMarkDisable;
                }
                else
                {
                    return this.iconBookMarkEnable;
                }
            }
        }

        public bool HasBookMark
        {
            get
            {
                return GetProperty(() => HasBookMark);
            }
            set
            {
                SetProperty(() => HasBookMark, value);
            }
        }

        public bool IsBookMarkDisable
        {
            get
            {
                return GetProperty(() => IsBookMarkDisable);
            }
            set
            {
                SetProperty(() => IsBookMarkDisable, value);
                // Raised on every assignment, even when the value did not change.
                RaisePropertyChanged("IconBookMark");
            }
        }

        #region Force

        /// <summary>
        /// Always the force-on image loaded in the constructor; OnShowForceImageChanged and
        /// OnChangeRunningItemColor only ask the view to read it again.
        /// </summary>
        public ImageSource IconForce
        {
            get
            {
                return this.iconForceOn;
            }
        }

        public bool IsShowForceImage
        {
            get
            {
                return GetProperty(() => IsShowForceImage);
            }
            set
            {
                // The property is notified by SetProperty and again explicitly, and
                // OnShowForceImageChanged then refreshes IconForce.
                SetProperty(() => IsShowForceImage, value);
                RaisePropertyChanged("IsShowForceImage");
                OnShowForceImageChanged();
            }
        }

        #endregion



        #endregion

        #region Valid
        /// <summary>
        /// Holds the result of the last IDataErrorInfo query; IsValid reads it.
        /// </summary>
        private string error = string.Empty;

        #region IDataErrorInfo
        string IDataErrorInfo.Error
        {
            get
            {
                return this.error;
            }
        }

        /// <summary>
        /// WPF validation asks per column; only "Name" runs OnValid, and any other column clears
        /// error, so IsValid follows whichever column was queried last.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                this.error = string.Empty;
                if (columnName == "Name")
                {
                    this.error = this.OnValid();
                    // OnValid returns the Success enum text when the name is fine; it is turned
                    // into an empty string because an empty error means valid.
                    if (this.error == CheckResult.Success.ToString())
                    {
                        this.error = string.Empty;
                    }
                }
                // IsValid and ValidType are computed, so they are raised after each query for the
                // view to refresh its error marker.
                this.RaisePropertyChanged(() => IsValid);
                this.RaisePropertyChanged(() => ValidType);
                return this.error;
            }
        }

        #endregion

        public bool IsValid
        {
            // if error is Empty, it's not error, if not, It's have error
            get
            {
                return string.IsNullOrEmpty(this.error);
            }
        }

        /// <summary>
        /// Severity for the name marker, recomputed from a fresh host validation on each read.
        /// Because &amp;&amp; binds before ||, the marker is raised when the name has an error, is
        /// a keyword or is an address while not being boolean, or when it is a step or action
        /// variable.
        /// </summary>
        public string ValidType
        {
            get
            {
                SFCItemNameValidEventArgs arg = new SFCItemNameValidEventArgs(this.Name);
                this.OnValidName(arg);
                if ((!string.IsNullOrEmpty(arg.ErrorContent) ||
                    !arg.IsNotKeyWord ||
                    arg.IsAddress) &&
                    (!arg.IsBooleanAddress && !arg.IsBooleanType) ||
                    (arg.IsStepVar || arg.IsActionVar))
                {
                    // Example: an error on a name that the host flags as a transition name gives
                    // "Warning"; the same error on any other name gives "Critical".
                    if (arg.IsTransitionName)
                    {
                        return "Warning";
                    }
                    else
                    {
                        return "Critical";
                    }
                }

                return "Success";

            }
        }

        /// <summary>
        /// Returns the host's error text first; otherwise keywords, addresses, TRUE/FALSE and
        /// boolean addresses get the localized special-character message, except that steps and
        /// jumps may use a step variable name.
        /// </summary>
        protected virtual string OnValid()
        {
            string rtn = CheckResult.Success.ToString();
            SFCItemNameValidEventArgs e = new SFCItemNameValidEventArgs(this.Name);
            this.OnValidName(e);
            if (!string.IsNullOrEmpty(e.ErrorContent))
            {
                rtn = e.ErrorContent;
            }
            else if ((!e.IsNotKeyWord ||
                e.IsAddress ||
                e.IsTrueOrFalse ||
                e.IsBooleanAddress
                ) && !(this is StepViewModel && e.IsStepVar || this is JumpViewModel && e.IsStepVar))
            {
                // Example: a name reported as an address with no ErrorContent on a step whose name
                // is not a step variable returns this localized text instead of the Success
                // string.
                rtn = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
            }
            return rtn;
        }
        #endregion

        #region Constructor
        public SFCItemViewModelBase(string name = null)
        {
            // The Name setter runs here, so transition text is normalized and VarNameChangedEvent
            // fires; oldName gets the constructor argument as passed.
            this.oldName = this.Name = name;

            this.CanMove = true;
            this.CanResize = false;
            this.connectorList = new List<SFCConnectorBase>();
            this.connectorIns = new ObservableCollection<SFCConnectorIn>();
            this.connectorOuts = new ObservableCollection<SFCConnectorOut>();
            // Both collections report to one handler that keeps connectorList in step with added
            // and removed connectors.
            this.connectorIns.CollectionChanged += this.Connectors_CollectionChanged;
            this.connectorOuts.CollectionChanged += this.Connectors_CollectionChanged;

            // Icons are loaded once per item and released in Dispose.
            this.iconBookMarkEnable = new BitmapImage(new Uri(PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath.CommonPath.BOP_BookMark_Toggle));
            this.iconBookMarkDisable = new BitmapImage(new Uri(PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath.CommonPath.BOP_BookMark_Toggle));
            this.iconForceOn = new BitmapImage(new Uri(PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath.CommonPath.PRG_Forceon));
        }
        #endregion

        #region IProxyDataSource Interface
        /// <summary>
        /// Set data to connector point index
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public void SetConnectData(SFCLineSourceData data, ConnectPointType type)
        {
            // Only In and Out are handled; any other type is ignored, and the matching single
            // connector must already exist.
            if (type == ConnectPointType.In)
            {
                this.connectorIn.SetLineSourceData(data);
            }
            else if (type == ConnectPointType.Out)
            {
                this.connectorOut.SetLineSourceData(data);
            }
        }

        /// <summary>
        /// Set data to connector point index
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public virtual void SetConnectData(SFCLineSourceData data, int index)
        {

        }

        /// <summary>
        /// Check the point is connected
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool CheckPointIsConnected(int index)
        {
            // Takes the first connector whose owner index matches; with In at 0 and Out at 1,
            // index 1 checks the Out connector. An unknown index gives false.
            var items = this.ConnectorList.Where(item => item.OwnerLinkIndex == index);
            return items.Any() && items.First().LinkItem != null;
        }

        /// <summary>
        /// Unlike the index overload, a missing connector counts as not connected rather than
        /// failing.
        /// </summary>
        public bool CheckPointIsConnected(ConnectPointType type)
        {
            bool isFind = false;
            if (type == ConnectPointType.In)
            {
                if (this.connectorIn != null)
                {
                    isFind = this.connectorIn.LinkItem != null;
                }
            }
            else if (type == ConnectPointType.Out)
            {
                if (this.connectorOut != null)
                {
                    isFind = this.connectorOut.LinkItem != null;
                }
            }

            return isFind;
        }

        /// <summary>
        /// Listen for change in variable name (e.g. after modifying name in variable table)
        /// </summary>
        public void VarName_PropertyChanged(object sender, NameChangedEventArgs e)
        {
            // Only a real difference is applied; IsVarNameChange makes OnEditValueChanged skip the
            // edit-value change this causes, so a rename from the variable table does not open
            // IntelliSense.
            if (e.NewItem != this.Name)
            {
                this.IsVarNameChange = true;
                this.Name = e.NewItem;
            }
        }


        public void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Name changes are left to VarName_PropertyChanged; only Address is copied here.
            if (e.PropertyName == "Name")
            { 
                return; 
            }
            else if (e.PropertyName == "Address")
            {
                // While online the address is left unchanged; the sender must be a Variable for
                // the copy to work.
                if (!IsOnlineMode) { Address = (sender as PelreLin.DranoVel.Tag.Variable).Address; }
            }
        }
        #endregion

        #region ISFCLink Interface
        /// <summary>
        /// Returns null when no connector has the requested owner index.
        /// </summary>
        public SFCLineSourceData GetLineSourceData(int index)
        {
            SFCLineSourceData data = null;
            var items = this.ConnectorList.Where(item => item.OwnerLinkIndex == index);
            if (items.Any())
            {
                data = items.First().LinkSourceData;
            }
            return data;
        }

        /// <summary>
        /// Null when the index is unknown or the matching connector has no link.
        /// </summary>
        public virtual SFCItemViewModelBase GetLinkSFCItem(int index)
        {
            SFCItemViewModelBase item = null;
            var items = this.ConnectorList.Where(i => i.OwnerLinkIndex == index);
            if (items.Any())
            {
                item = items.First().LinkItem;
            }
            return item;
        }

        /// <summary>
        /// Null-conditional access gives null for a missing connector or an unsupported type.
        /// </summary>
        public SFCItemViewModelBase GetLinkSFCItem(ConnectPointType type)
        {
            SFCItemViewModelBase rtn = null;
            switch (type)
            {
                case ConnectPointType.In:
                    rtn = this.connectorIn?.LinkItem;

                    break;
                case ConnectPointType.Out:
                    rtn = this.connectorOut?.LinkItem;
                    break;
                default:
                    break;
            }
            return rtn;
        }

        /// <summary>
        /// Returns the index of the connection point on the linked item, or -1 when this index is
        /// unknown.
        /// </summary>
        public virtual int GetLinkSFCItemIndex(int index)
        {
            int rtnIndex = -1;
            var items = this.ConnectorList.Where(i => i.OwnerLinkIndex == index);
            if (items.Any())
            {
                rtnIndex = items.First().LinkItemIndex;
            }
            return rtnIndex;
        }

        public int GetLinkSFCItemIndex(ConnectPointType type)
        {
            int rtnIndex = -1;
            switch (type)
            {
                case ConnectPointType.In:
                    // Reads the connector without a null check, so the requested side must exist;
                    // other types return -1.
                    rtnIndex = this.connectorIn.LinkItemIndex;

                    break;
                case ConnectPointType.Out:
                    rtnIndex = this.connectorOut.LinkItemIndex;
                    break;
                default:
                    break;
            }
            return rtnIndex;
        }

        public IEnumerable<SFCLineSourceData> GetAllLineSourceDatas()
        {
            // Connectors without line data are skipped; the order follows ConnectorList.
            return this.ConnectorList.Where(item => item.LinkSourceData != null).Select(item => item.LinkSourceData);
        }

        public IEnumerable<SFCItemViewModelBase> GetAllLinkSFCItem()
        {
            // Filters on LinkSourceData, so one entry appears for every connector that has line
            // data, whatever its LinkItem holds.
            return this.ConnectorList.Where(item => item.LinkSourceData != null).Select(item => item.LinkItem);
        }

        /// <summary>
        /// Reverse lookups: index to connector type, or type to the first matching index. Example:
        /// with In at 0, Out at 1 and two Ins at 2 and 3, GetIndexFromType(In) returns 0, not 2 or
        /// 3.
        /// </summary>
        public ConnectPointType GetTypeFromIndex(int index)
        {
            ConnectPointType rtnPointType = ConnectPointType.None;
            var items = this.ConnectorList.Where(i => i.OwnerLinkIndex == index);
            if (items.Any())
            {
                rtnPointType = items.First().ConnectorType;
            }
            return rtnPointType;
        }

        public int GetIndexFromType(ConnectPointType type)
        {
            int rtnIndex = -1;
            var items = this.ConnectorList.Where(i => i.ConnectorType == type);
            if (items.Any())
            {
                rtnIndex = items.First().OwnerLinkIndex;
            }
            return rtnIndex;
        }
        #endregion

        #region ISFCItem Interface
        public void ModelSetFocus(string searchText = null, bool IsGotoPosition = false)
        {
            this.ModelSetFocus(this, searchText, IsGotoPosition);
        }
        public void ModelSetFocus(ISFCCommon item, string searchText, bool IsGotoPosition = false)
        {
            // With no search text and the item itself, a plain focus request is raised; anything
            // else goes to ModelSetFocusItemEvent with editing off.
            if (string.IsNullOrEmpty(searchText) && item.Equals(this))
            {
                this.FocusEvent?.Invoke(this);
            }
            else
            {
                this.ModelSetFocusItemEvent?.Invoke(item, searchText, false, IsGotoPosition);
            }

        }

        public void ModelSetFocusToEdit(ISFCCommon item = null)
        {
            // firstFocus keeps the Return key-up that ends the opening gesture from counting as
            // Enter until OnPreviewKeyDown sees Tab or Return.
            firstFocus = true;
            if (item == null)
            {
                item = this;
            }
            // Same event as ModelSetFocus, but with an empty search and the edit flag set so the
            // host opens the in-place editor.
            this.ModelSetFocusItemEvent?.Invoke(item, "", true, false);
        }

        public void ModelSetLostFocus()
        {
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns null when no context menu view model is attached.
            return this.ContextMenuViewModel?.GetCommandHandler(command);
        }
        #endregion

        #region ISFCCommon Interface
        public void OnUndoManagerTransaction(bool state)
        {
            this.UndoManagerTransactionEvent?.Invoke(state);
        }

        public virtual bool CheckPointIsContain(Point p)
        {
            // Hit test against the item's bounds. Example: Position (10,20) with UIWidth 100 and
            // UIHeight 40 contains (50,30) but not (120,30).
            Rect r = new Rect(this.Position, new Size(this.UIWidth, this.UIHeight));
            return r.Contains(p);
        }
        #endregion

        #region Common Function

        #region Go to tag manager/trace registers
        public void OnGoToVariableTable()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                // Only the root variable is passed on: "Motor.Speed[2]" becomes "Motor" and
                // "Arr[3]" becomes "Arr".
                var filterName = this.Name.Split('.', '[').FirstOrDefault();
                OnGoToVariableTableEvent?.Invoke(filterName);
            }
        }

        public bool CanGoToVariableTable()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                var filterName = this.Name.Split('.', '[').FirstOrDefault();
                return CanGoToVariableTableEvent?.Invoke(filterName) ?? false;
            }
            return false;
        }

        public bool CanGoToRegisterUsageExecute()
        {
            // Unlike the variable-table checks, the full name is passed, member and index
            // included.
            return !string.IsNullOrEmpty(this.Name) && (CanGoToRegisterUsageEvent?.Invoke(this.Name) ?? false);
        }

        #endregion



        #region Find all reference

        public void OnFindAllReference()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                var filterName = this.Name.Split('.', '[').FirstOrDefault();

                // A name that starts with '.' or '[' gives an empty root, and no search is raised
                // for it.
                if (!string.IsNullOrWhiteSpace(filterName))
                {
                    OnFindAllReferenceEvent?.Invoke(filterName);
                }
            }
        }

        public bool CanFindAllReference()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                var filterName = this.Name.Split('.', '[').FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(filterName))
                {
                    return CanFindAllReferenceEvent?.Invoke(filterName) ?? false;
                }
            }

            return false;
        }

        #endregion

        #region Add var to monitor table

        public void OnAddVarToMonitorTable()
        {
            // The monitor, tracer, logger and device-register actions pass the full name, member
            // access and index included.
            if (!string.IsNullOrEmpty(Name))
            {
                OnAddVarToMonitorTableEvent?.Invoke(Name);
            }
        }

        public bool CanAddVarToMonitorTable()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return CanAddVarToMonitorTableEvent?.Invoke(Name) ?? false;
            }

            return false;
        }

        #endregion

        #region Add var to data tracer

        public void OnAddVarToDataTracer()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                OnAddVarToDataTracerEvent?.Invoke(Name);
            }
        }

        public bool CanAddVarToDataTracer()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return CanAddVarToDataTracerEvent?.Invoke(Name) ?? false;
            }
            return false;
        }

        #endregion

        #region Add Var to Data Logger

        public void OnAddVarToDataLogger()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                OnAddVarToDataLoggerEvent?.Invoke(Name);
            }
        }

        public bool CanAddVarToDataLogger()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return CanAddVarToDataLoggerEvent?.Invoke(Name) ?? false;
            }

            return false;
        }
        #endregion

        #region Go to device register

        public void OnGoToDeviceRegister()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                OnGoToDeviceRegisterEvent?.Invoke(Name);
            }
        }

        #endregion


        public Point GetPosition()
        {
            // Returns the field directly, as the Position getter does.
            return this.position;
        }

        /// <summary>
        /// when device info change update
        /// </summary>
        /// <param name="deviceinfo"></param>
        public bool CheckDeviceIsSameHandler(object deviceinfo)
        {
            // False when no handler is attached.
            return this.CheckDeviceIsSameEvent?.Invoke(deviceinfo) ?? false;
        }

        #endregion

        #region Command

        #region OnPreviewKeyUp
        /// <summary>
        /// 這裡處理TextEdit Enter事件, 因為觸發IntelliSense所以需要重新定義enter(如果是enter代表選取命令了)
        /// </summary>
        /// <param name="sender"></param>
        private void OnPreviewKeyUp(KeyEventArgs sender)
        {
            // Return counts as Enter only after the first key-down has cleared firstFocus and when
            // the last key-down did not finish an IntelliSense confirm; IsEnter then makes the
            // next edit-value change be skipped.
            if (sender.Key == Key.Return && firstFocus == false && IsIntelliSenseConfirm != true)
            {
                this.IsEnter = true;
                this.EnterLeaveEvent?.Invoke();
                sender.Handled = true;
            }
            else if (sender.Key == Key.Escape)
            {
                // IsEsc makes OnEditValueChanged skip the change the revert causes.
                this.IsEsc = true;
                // The host reports through its return value; false or no handler leads to
                // restoring the edited item's committed name below.
                bool ret = this.UpdateRemoveIntelliSenseListBox?.Invoke() ?? false;
                if (this.updateItem != null)
                {
                    if (!ret)
                    {
                        // Restores the name held before editing; updateItem is then dropped so
                        // OnLostFocus has nothing to commit.
                        this.updateItem.Name = this.updateItem.OldName;
                    }
                    this.updateItem = null;

                }
                this.FocusEvent?.Invoke(this);
            }
        }
        #endregion

        #region OnPreviewKeyDown
        private void OnPreviewKeyDown(KeyEventArgs sender)
        {
            SFCIntelliSenseEventArgs arg = null;

            // Navigation and confirm keys go to the IntelliSense list instead of the editor; other
            // keys fall through untouched.
            switch (sender.Key)
            {
                case Key.Tab:
                case Key.Return:
                    {
                        // Tab and Return end the first-focus state, so later Return key-ups count
                        // as Enter.
                        firstFocus = false;
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.Confirm);
                    }
                    break;
                case Key.Escape:
                    {
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.Cancel);
                    }
                    break;
                case Key.Up:
                    {
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.Previous);
                    }
                    break;
                case Key.Down:
                    {
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.Next);
                    }
                    break;
                case Key.PageUp:
                    {
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.PageUp);
                    }
                    break;
                case Key.PageDown:
                    {
                        arg = new SFCIntelliSenseEventArgs(SFCIntelliSenseEnum.PageDown);
                    }
                    break;
                default:
                    break;
            }

            if (arg != null)
            {
                this.UpdateIntelliSenseSelectState?.Invoke(arg);
                // The host fills ConfirmFinish; OnPreviewKeyUp reads it to tell an IntelliSense
                // pick apart from a plain Enter.
                this.IsIntelliSenseConfirm = arg.ConfirmFinish;
                // Handled stops the TextEdit from also acting on the key, such as moving the caret
                // on Up or Down.
                sender.Handled = true;
            }
        }
        #endregion      

        #region OnEditValueChanged
        private void OnEditValueChanged(EditValueChangedEventArgs sender)
        {
            if (this.IsActiveEditor)
            {
                // Each one-shot flag swallows exactly one change and is cleared; the first flag
                // set wins, so with IsEsc and IsEnter both set, two separate changes are skipped.
                if (IsVarNameChange)
                {
                    IsVarNameChange = false;
                    return;
                }
                if (this.IsEsc)
                {
                    this.IsEsc = false;
                    return;
                }
                if (this.IsEnter)
                {
                    this.IsEnter = false;
                    return;
                }
                if (IsModelChangeNameToUpper)
                {
                    this.IsModelChangeNameToUpper = false;
                    // Only typed text reaches here; it becomes the IntelliSense search for the
                    // editor that raised the change.
                    return;
                } OnUpdateIntelliSenseContentHandler(sender.Source as FrameworkElement, sender.NewValue as string);
            }
        }
        #endregion

        #region OnLostFocus      
        /// <summary>
        /// 這裡是切換到別的command或item其他地方 但TextEdit Text沒有改變時會發生的事件
        /// </summary>
        /// <param name="sender"></param>
        internal void OnLostFocus(RoutedEventArgs e = null)
        {
            // Cleared first so UpdateAndBingVarName, reached below through UpdateItemName, treats
            // the edit as finished.
            IsEditFocus = false;
            OnLostFocusCore();

            // At this point the keyboard focus is on the element that received it, so this finds
            // out whether focus moved into a list box.
            System.Windows.Controls.ListBox listbox = (Keyboard.FocusedElement as DependencyObject).GetDependencyObjectParent<System.Windows.Controls.ListBox>();

            // Online, the editor only hosts the boolean overlay: the overlay is hidden, the editor
            // released, and no name is committed.
            if (IsOnlineMode)
            {
                var canvas = GetCanvas(ItemTextEdit);
                if (canvas != null)
                {
                    ShowOnlineBooleanEditEvent?.Invoke(this, new SFCUpdateOnlineBooleanEditEventArgs(this, false) { edtCanvas = canvas });
                }
                this.ItemTextEdit = null;
                return;
            }
            else if (listbox != null && listbox.Name.Equals("SFCISListBox"))
            {
                // Focus moved into the IntelliSense list: the edit stays pending, and the editor
                // is released only when the edited item already marks an IntelliSense hit.
                if (this.UpdateItem?.IsHitIntelliSense ?? false)
                {
                    this.ItemTextEdit = null;
                }
            }
            else if (!this.IsOnlineMode)
            {
                // Plain focus loss without an IntelliSense hit closes the list, releases the
                // editor and commits the typed name, clearing updateItem.
                if (!(this.UpdateItem?.IsHitIntelliSense ?? false))
                {
                    this.UpdateRemoveIntelliSenseListBox?.Invoke();
                    this.ItemTextEdit = null;
                    this.UpdateItemName(true);
                }
            }
            // Transition input stops here, so a later UpdateItemName without new typing returns
            // early.
            if (this is TransitionViewModel) (this as TransitionViewModel).IsTextInput = false;

        }

        /// <summary>
        /// Hook for derived types, called before the base decides what to commit.
        /// </summary>
        protected virtual void OnLostFocusCore()
        {

        }
        #endregion
        #region valid
        protected void OnValidName(SFCItemNameValidEventArgs e)
        {
            // An empty name is not sent to the host, so the arguments keep their defaults.
            if (string.IsNullOrEmpty(e.Name)) return;
            this.IsValidInputNameEvent?.Invoke(this, e);
        }

        #region UpdateItemName
        public void UpdateItemName(bool clear)
        {
            if (this.updateItem != null)
            {
                // For transitions, text is committed only after real typing (IsTextInput) and is
                // normalized first; otherwise nothing happens, and updateItem is not cleared. A
                // null transition name skips this check.
                if (this is TransitionViewModel && this.updateItem.Name != null)
                {
                    if ((this as TransitionViewModel).IsTextInput)
                    {
                        this.updateItem.Name = NormalizeUtility.NormalizeIspAddress(this.updateItem.Name);
                    }
                    else
                    {
                        return;
                    }
                }
                // Commits from OldName to the current text of the edited item, which may be this
                // item or another one taken from the editor's DataContext.
                this.UpdateAndBingVarName(this.updateItem.OldName, this.updateItem.Name);
                if (clear)
                {
                    this.updateItem = null;
                }
            }
        }

        #region UpdateAndBingVarName
        /// <summary>
        /// Chooses how the edited name is applied: directly, upper-cased, or after the host's
        /// symbol check and symbol lookup.
        /// </summary>
        private void UpdateAndBingVarName(string oldName, string newName)
        {
            // Starts as the typed text; upper-casing or CheckSymbolName may replace it before
            // SetName.
            string addName = newName;
            bool isDirty = false;
            if (!string.IsNullOrEmpty(newName))
            {
                SFCItemNameValidEventArgs arg = new SFCItemNameValidEventArgs(newName);
                this.OnValidName(arg);
                if (this.SFCItemType == ItemType.Transition)
                {
                    // Transition text that the host reports as an address or TRUE/FALSE is stored
                    // upper-cased and taken as final, skipping the symbol check.
                    if (arg.IsBooleanAddress && arg.IsAddress || arg.IsTrueOrFalse || arg.IsAddress)
                    {
                        // The editor will show the upper-cased text; this flag makes
                        // OnEditValueChanged ignore that change.
                        this.IsModelChangeNameToUpper = true;
                        addName = newName.ToUpper();
                        isDirty = true;
                    }
                    // Booleans, existing transition names, POU names typed while the editor still
                    // has focus, and names with errors are also set directly without a symbol
                    // lookup.
                    if (arg.IsBooleanType || this.CheckNameIsTran(oldName, newName) || arg.IsPouName && IsEditFocus || !string.IsNullOrEmpty(arg.ErrorContent))
                    {
                        isDirty = true;
                    }
                }
                // An invalid name from the last IDataErrorInfo query skips the symbol check as
                // well.
                if (!this.updateItem.IsValid)
                {
                    isDirty = true;
                }
                // For a clean name the host decides; when it does not accept (false or no
                // handler), it is asked for a replacement symbol name and the typed name is not
                // applied here.
                if (!isDirty && !this.CheckSymbolName(oldName, newName, ref addName))
                {
                    // The lambda receives updateItem as its argument, so it renames the edited
                    // item rather than this one.
                    InvokeHelper.Invoke((o) =>
                    {
                        ISFCCommon p = o as ISFCCommon;
                        SFCGetNewSymbolNameEventArgs arg2 = new SFCGetNewSymbolNameEventArgs(oldName, newName, p);
                        GetNewSymbolNameEvent?.Invoke(p, arg2);


                        // The host's name is applied when the host allows it or when variable
                        // auto-declare is off; otherwise the item keeps its previous name.
                        if (arg2.IsCanSetName || !VariableTableSettingOption.Instance().IsVariableTableAutoDeclare)
                        {
                            p.SetName(arg2.SymbolName);
                        }

                    }, this.updateItem, false);
                    return;
                }
            }
            // Reached for empty text, for any case judged final above, and when the symbol check
            // accepted; addName may come from the check.
            this.updateItem.SetName(addName);
        }
        #endregion
        #endregion

        #endregion

        #region OnGotFocus
        private void OnGotFocus(RoutedEventArgs e)
        {
            // Only a TextEdit source attaches the editor; its DataContext, when it is an SFC item,
            // becomes the item to commit.
            if (e.Source is DevExpress.Xpf.Editors.TextEdit)
            {
                IsEditFocus = true;
                this.ItemTextEdit = e.Source as DevExpress.Xpf.Editors.TextEdit;

                if (((FrameworkElement)this.ItemTextEdit).DataContext is SFCItemViewModelBase)
                {
                    this.UpdateItem = ((FrameworkElement)this.ItemTextEdit).DataContext as SFCItemViewModelBase;
                }
            }
            // Raised on every focus, editor or not.
            FocusEvent?.Invoke(this);
            if (this.IsOnlineMode)
            {
                // A right-button press recorded by OnMouseDown suppresses the overlay for this one
                // focus, and the flag is consumed.
                if (!IsOnlineModeMouseRightDown)
                {
                    var canvas = GetCanvas(ItemTextEdit);
                    if (canvas != null)
                    {
                        // The editor's top-left corner in canvas coordinates and its actual size
                        // give the overlay rectangle.
                        Point ts = this.ItemTextEdit.TransformToAncestor(canvas).Transform(new Point(0, 0));
                        Rect rect = new Rect(ts.X, ts.Y, this.ItemTextEdit.ActualWidth, this.ItemTextEdit.ActualHeight);
                        ShowOnlineBooleanEditEvent?.Invoke(this, new SFCUpdateOnlineBooleanEditEventArgs(this, true) { edtArea = rect, edtCanvas = canvas });
                    }
                }
                else
                {
                    IsOnlineModeMouseRightDown = false;
                }
            }
        }
        #endregion

        #region UpdateIntelliSense Function
        private void OnTextChanging(EditValueChangingEventArgs e)
        {
        }

        #region OnUpdateIntelliSenseContentHandler
        private void OnUpdateIntelliSenseContentHandler(FrameworkElement sender, string search)
        {
            // Looked up once; a null result is retried on the next call because the field stays
            // null.
            if (this.currectCanvas == null)
            {
                this.currectCanvas = this.GetCanvas(sender);
            }

            if (currectCanvas == null)
            {
                Console.WriteLine("no canvas");
                return;
            }

            TextEdit editor = sender as TextEdit;
            Point ts = editor.TransformToAncestor(this.currectCanvas).Transform(new Point(0, 0));
            Rect rect = new Rect(ts.X, ts.Y, editor.ActualWidth, editor.ActualHeight);

            List<BaseType> baseTypeFilter = new List<BaseType>();
            bool isShow = true;
            // An empty search becomes a single space so the host still receives a non-empty search
            // string.
            if (string.IsNullOrEmpty(search))
            {
                search = " ";
            }
            // Steps and action associations suggest ACTION names when the editor's name contains
            // "Action", STEP names otherwise; transitions and every other type suggest booleans,
            // addresses, TRUE/FALSE and transition names.
            switch (SFCItemType)
            {
                case ItemType.Step:
                case ItemType.ActionAssociation:
                    {
                        if (editor.Name.Contains("Action"))
                        {
                            baseTypeFilter.Add(new DerivedType("ACTION"));
                        }
                        else
                        {
                            baseTypeFilter.Add(new DerivedType("STEP"));
                        }
                        // Text with a dot is a member access; no list is shown for steps or
                        // actions then.
                        if (search.Contains("."))
                        {
                            isShow = false;
                        }
                    }
                    break;
                case ItemType.Transition:
                default:
                    {
                        baseTypeFilter.Add(new ElementaryType(DranoVel.Tag.Type.ElementaryDataType.BOOL));
                        baseTypeFilter.Add(new ElementaryType(DranoVel.Tag.Type.ElementaryDataType.Address));
                        baseTypeFilter.Add(new ElementaryType(DranoVel.Tag.Type.ElementaryDataType.TrueOrFalse));
                        baseTypeFilter.Add(new DerivedType("TRANSITION"));
                    }
                    break;
            }


            if (isShow)
            {
                // The edited item is resolved only once per edit: an action grid row first, then a
                // TextEdit whose DataContext is an SFC item, the latter winning when both apply.
                if (this.UpdateItem == null && sender is TextEdit)
                {
                    TextEdit textEdit = sender as TextEdit;
                    if (textEdit.DataContext is EditGridCellData)
                    {
                        EditGridCellData Data = textEdit.DataContext as EditGridCellData;

                        this.UpdateItem = Data.RowData.Row as ActionAdapterItem;

                    }

                    if (((FrameworkElement)textEdit).DataContext is SFCItemViewModelBase)
                    {
                        this.UpdateItem = ((FrameworkElement)textEdit).DataContext as SFCItemViewModelBase;
                    }
                }

                // The rectangle lets the host place the list under the editor on the same canvas.
                this.UpdateIntelliSenseContentEvent?.Invoke(this.updateItem, new UpdateIntelliSenseContentEventArgs(this.updateItem, this.currectCanvas, rect, baseTypeFilter, search));
            }
        }
        #endregion

        #endregion

        #region OnPreviewLostKeyboardFocus
        private void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// These getters are computed, so each state change raises every property that depends on
        /// it.
        /// </summary>
        protected virtual void OnChangeRunningItemColor()
        {
            this.RaisePropertyChanged("IsRunningItem");
            this.RaisePropertyChanged("RunningColor");
            this.RaisePropertyChanged("IconForce");
        }

        /// <summary>
        /// Online mode switches both the text colour and the background rule.
        /// </summary>
        protected virtual void OnChangedOnlineMode()
        {
            this.RaisePropertyChanged("ItemColor");
            this.RaisePropertyChanged("RunningColor");
        }

        protected virtual void OnChangedDebugMode()
        {
            this.RaisePropertyChanged("ItemColor");
        }

        /// <summary>
        /// Every brush getter reads the palette, so all three are raised.
        /// </summary>
        protected virtual void OnChangedDisplayColor()
        {
            this.RaisePropertyChanged("RunningColor");
            this.RaisePropertyChanged("ItemColor");
            this.RaisePropertyChanged("SelectBorderBrush");
        }
        #endregion

        #region Common function method
        #region Set Symbol name

        /// <summary>
        /// update name and set it sfcitem
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="varName"></param>
        private bool CheckSymbolName(string oldName, string varName, ref string addName)
        {
            // The host may rewrite the name through AddName; that value is copied back whatever
            // the answer.
            CheckAddSymbolEventArgs arg = new CheckAddSymbolEventArgs(oldName, varName, this);
            bool? rtn = this.OnCheckSymbolNameEvent(this.updateItem, arg); ;
            addName = arg.AddName;

            // Only an explicit true counts; false or a missing handler means not accepted.
            return rtn == true;
        }

        protected bool? OnCheckSymbolNameEvent(object sender, CheckAddSymbolEventArgs e)
        {
            return this.CheckSymbolNameEvent?.Invoke(sender, e);
        }

        private bool CheckNameIsTran(string oldName, string varName)
        {
            // True only when the host answers true; no handler means the name is not treated as a
            // transition name.
            bool? rtn = this.CheckNameIsTranEvent?.Invoke(this.updateItem, new CheckAddSymbolEventArgs(oldName, varName, this));
            return rtn == true;
        }

        private Canvas GetCanvas(FrameworkElement control)
        {
            return control.GetDependencyObjectParent<System.Windows.Controls.Canvas>();
        }

        /// <summary>
        /// when Var Name Change update all SFC Item name
        /// </summary>
        private void VarNameChangeUpdate()
        {
            // Passes this item to VarNameChangedEvent and refreshes Tooltip, whose getter reads
            // Name.
            this.VarNameChangeUpdate(this);
            this.RaisePropertyChanged(() => Tooltip);
        }

        protected void VarNameChangeUpdate(ISFCCommon item)
        {
            this.VarNameChangedEvent?.Invoke(item);
        }
        #endregion

        #region Line Line Set Function

        /// <summary>
        /// Get SFC VM item link to this object.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected SFCItemViewModelBase GetSFCVMItem(SFCLineSourceData data)
        {
            SFCItemViewModelBase item = null;
            // When this item is the line's From end, the other end is To, and the reverse.
            if (data.FromID.Equals(ID))
            {
                item = data.To as SFCItemViewModelBase;

            }
            else
            {
                item = data.From as SFCItemViewModelBase;

            }

            return item;
        }

        protected int GetSFCVMItemLinkIndex(SFCLineSourceData data)
        {
            int index = -1;
            // The point index on the other item: EndPointIndex when this is the From end,
            // BeginPointIndex otherwise. Example: a line from this item's point 1 to another
            // item's point 0 returns 0.
            if (data.FromID.Equals(ID))
            {
                index = data.EndPointIndex;

            }
            else
            {
                index = data.BeginPointIndex;

            }

            return index;
        }


        protected virtual void OnSelected()
        {
            this.RaisePropertyChanged("SelectBorderBrush");
        }

        private DiagramPointCollection GetDiagramPoints()
        {
            // A new collection is returned on every call; nothing is cached.
            return new DiagramPointCollection(this.ConnectorList.Select(item => item.OwnerDiagramPoint.Point));
        }

        /// <summary>
        /// Order is fixed: In, Out, then each Ins and Outs entry, and each connector's owner index
        /// is its position; for In, Out and two Ins the indexes are 0, 1, 2, 3.
        /// </summary>
        /// <summary>
        /// Drops the numbered connector list, so it is built again after connectors were added or removed.
        /// </summary>
        protected void ResetConnectorList()
        {
            this.connectorList.Clear();
        }

        private void GetConnectorList()
        {
            // Clearing first means a repeated call rebuilds rather than appends.
            this.connectorList.Clear();
            if (this.connectorIn != null)
            {
                // The index is the list count just before Add, so it always equals the connector's
                // position.
                this.connectorIn.SetOwnerIndex(this.connectorList.Count);
                this.connectorList.Add(this.connectorIn);
            }

            if (this.connectorOut != null)
            {
                this.connectorOut.SetOwnerIndex(this.connectorList.Count);
                this.connectorList.Add(this.connectorOut);
            }
            if (this.connectorIns != null)
            {
                foreach (var item in this.connectorIns)
                {
                    item.SetOwnerIndex(this.connectorList.Count);
                    this.connectorList.Add(item);
                }
            }
            if (this.connectorOuts != null)
            {
                foreach (var item in this.connectorOuts)
                {
                    item.SetOwnerIndex(this.connectorList.Count);
                    this.connectorList.Add(item);
                }
            }
        }
        #endregion

        /// <summary>
        /// 打開相關子程序的programmingEditer
        /// </summary>
        protected void OnOpenProgramEditor(string name, System.Type type)
        {
            this.OpenProgrammingEditor?.Invoke(name, type);
        }

        #region set property


        /// <summary>
        /// Set position by UI.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="Raise"></param>
        internal virtual void SetPosition(Point point, bool Raise = false)
        {
            // Writes the field directly, with no undo record; only with Raise does the view hear
            // of it, together with the connector route refresh and sort-order update.
            this.SetPosition(point.X, point.Y);
            if (Raise)
            {
                this.RaisePropertyChanged("Position");
                this.RaisePropertyChanged("UpdateConnectorRoute");
                this.UpdateSortIndexEvent?.Invoke();
            }
        }

        internal virtual void SetOffsetY(double offset)
        {
            // Shifts and always raises. Example: position (100,50) with SetOffsetY(20) becomes
            // (100,70); SetOffsetX(-10) on that gives (90,70).
            double y = this.position.Y + offset;
            double x = this.position.X;
            this.SetPosition(new Point(x, y), true);
        }

        internal virtual void SetOffsetX(double offset)
        {
            double x = this.position.X + offset;
            double y = this.position.Y;
            this.SetPosition(new Point(x, y), true);
        }

        protected void SetPosition(double x, double y)
        {
            Point p = new Point(x, y);
            this.position = p;
        }

        protected virtual Guid GetConnectItmeID(ConnectPointType type)
        {
            // Guid.Empty for any type other than In or Out; those two require their connector to
            // exist.
            Guid linkItemID = Guid.Empty;
            switch (type)
            {
                case ConnectPointType.In:
                    linkItemID = this.connectorIn.LinkItmeID;
                    break;
                case ConnectPointType.Out:
                    linkItemID = this.connectorOut.LinkItmeID;
                    break;
                default:
                    break;
            }

            return linkItemID;
        }
        #endregion

        protected void OnFocus()
        {
            this.FocusEvent?.Invoke(this);
        }

        #region BookMark Icon


        #region Temporary save IconSource
        private ImageSource iconBookMarkEnable;
        private ImageSource iconBookMarkDisable;
        private ImageSource iconForceOn;
        #endregion

        #endregion

        protected void OnShowForceImageChanged()
        {
            this.RaisePropertyChanged("IconForce");
        }

        /// <summary>
        /// 滑鼠點在sfc節點 左右直接變成滑鼠按下 IconSource
        /// </summary>
        /// <param name="sender"></param>
        private void OnMouseEnter(MouseEventArgs sender)
        {

            // Tool hints only while no left button is held and the item is offline.
            if (sender.LeftButton == MouseButtonState.Released)
            {
                if (this.IsOnlineMode)
                {
                    return;
                }

                System.Windows.Shapes.Rectangle rect = sender.Source as System.Windows.Shapes.Rectangle;
                ActiveToolEventArgs args = null;
                bool isConnected = false;
                // Hot spots are Rectangles named after ConnectPointType members; a free point
                // offers the connector tool for its side, and a connected point gets
                // DrawActive.None.
                if (rect.Name == Enum.GetName(typeof(ConnectPointType), ConnectPointType.In))
                {
                    args = new ActiveToolEventArgs(DrawActive.Connector, this.SFCItemType, ConnectPointType.In);

                    isConnected = this.CheckPointIsConnected(ConnectPointType.In);
                }
                else if (rect.Name == Enum.GetName(typeof(ConnectPointType), ConnectPointType.Out))
                {
                    args = new ActiveToolEventArgs(DrawActive.Connector, this.SFCItemType, ConnectPointType.Out);
                    isConnected = this.CheckPointIsConnected(ConnectPointType.Out);
                }
                else
                {
                    // Any other rectangle sets isConnected, so it too ends in DrawActive.None.
                    args = new ActiveToolEventArgs(DrawActive.Pointer);
                    isConnected = true;
                }
                if (!isConnected)
                {
                    this.UpdateActiveTool?.Invoke(this, args);
                }
                else
                {
                    this.UpdateActiveTool?.Invoke(this, new ActiveToolEventArgs(DrawActive.None));
                }
            }
        }

        /// <summary>
        /// Leaving the item returns to the pointer tool, except online.
        /// </summary>
        private void OnMouseLeave(MouseEventArgs sender)
        {
            if (this.IsOnlineMode)
            {
                return;
            }
            UpdateActiveTool?.Invoke(this, new ActiveToolEventArgs(DrawActive.Pointer));
        }

        private void OnDoubleClick(MouseButtonEventArgs e)
        {
            // Only transitions open a program editor, by their name.
            if (SFCItemType == ItemType.Transition)
            {
                OnOpenProgramEditor(this.Name, typeof(Transition));
            }
        }

        private void OnMouseDown(MouseButtonEventArgs e)
        {
            if (this.IsOnlineMode)
            {
                // Only online clicks are tracked; the flag tells the next OnGotFocus whether a
                // right click opened it.
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    IsOnlineModeMouseRightDown = true;
                }
                else if (e.LeftButton == MouseButtonState.Pressed)
                {
                    IsOnlineModeMouseRightDown = false;
                }
            }
        }

        private void OnShowAddress()
        {
            // The host fills whether the name has an address and which one.
            if (IsShowAddressMode)
            {
                var arg = new CheckIsShowAddressByNameEventArgs(Name);
                this.CheckIsShowAddressByNameEvent?.Invoke(arg);
                this.IsCanShowAddress = arg.IsCanShowAddress;
                this.Address = arg.Address;
            }
            else
            {
                // Address keeps its last value; only the permission flag is cleared.
                this.IsCanShowAddress = false;
            }

        }


        #region New Solution
        /// <summary>
        /// One-shot flags: each is set just before a change the code causes itself, and
        /// OnEditValueChanged clears it while swallowing that change.
        /// </summary>
        private bool IsVarNameChange;
        private bool IsActionNameChange;
        private bool IsNotKeyWord;
        private bool IsEsc;
        private bool IsEnter;
        private bool IsEditFocus;
        private bool IsOnlineModeMouseRightDown;
        private bool IsModelChangeNameToUpper;
        /// <summary>
        /// The item whose name is being edited; may be another item than this.
        /// </summary>
        private ISFCCommon updateItem;

        protected SFCConnectorIn connectorIn;
        protected SFCConnectorOut connectorOut;
        protected ObservableCollection<SFCConnectorIn> connectorIns;
        protected ObservableCollection<SFCConnectorOut> connectorOuts;
        /// <summary>
        /// Flattened connector list read through ConnectorList.
        /// </summary>
        private List<SFCConnectorBase> connectorList;
        private string oldName;
        private string address;

        /// <summary>
        /// Nullable result of the last IntelliSense key-down; OnPreviewKeyUp compares it with true.
        /// </summary>
        private System.Nullable<bool> IsIntelliSenseConfirm = false;

        #endregion


        void Connectors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Additions are appended without an owner index; other actions such as Reset, Replace
            // and Move leave the list unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    var newItem = (SFCConnectorBase)item;
                    if (!this.connectorList.Contains(newItem))
                    {
                        this.connectorList.Add(newItem);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removed connectors leave the flat list, so the later loops in Dispose do not
                // dispose them twice.
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        var removeItem = (SFCConnectorBase)item;
                        if (this.connectorList.Contains(removeItem))
                        {
                            this.connectorList.Remove(removeItem);
                        }
                    }
                }
            }
        }
        #endregion

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose call a no-op.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The derived hook runs first, while connectors and events are still attached.
                    this.OnDispose();

                    if (connectorIns != null)
                    {
                        // Iterates a copy because Remove changes the collection; each removal also
                        // takes the connector out of connectorList through the collection handler.
                        foreach (var item in connectorIns.ToList())
                        {
                            connectorIns.Remove(item);
                            item.Dispose();
                        }
                        connectorIns.CollectionChanged -= Connectors_CollectionChanged;
                        connectorIns = null;
                    }
                    if (connectorOuts != null)
                    {
                        foreach (var item in connectorOuts.ToList())
                        {
                            connectorOuts.Remove(item);
                            item.Dispose();
                        }
                        connectorOuts.CollectionChanged -= Connectors_CollectionChanged;
                        connectorOuts = null;
                    }
                    // What remains here are connectors not held in the collections, such as the
                    // single In and Out, which are disposed too.
                    if (connectorList.Any())
                    {
                        foreach (var item in connectorList.ToList())
                        {
                            connectorList.Remove(item);
                            item.Dispose();
                        }
                    }

                    connectorList = null;                    

                    iconBookMarkEnable = null;
                    iconBookMarkDisable = null;
                    iconForceOn = null;

                    // Handler lists are dropped so the host's subscribers are not reached after
                    // disposal.
                    this.VarNameChangedEvent = null;

                    this.UpdateSortIndexEvent = null;
                    this.ModelSetFocusItemEvent = null;

                    // The view is closed before Content is cleared.
                    if (this.Content is ISFCGraphView)
                    {
                        (this.Content as ISFCGraphView).CloseView();
                    }

                    this.Content = null;

                    this.IsClosing = false;                   
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose()
        {

        }

        #endregion

        /// <summary>
        /// Guard read and set only by Dispose(bool).
        /// </summary>
        private new bool disposedValue = false;
        /// <summary>
        /// Set by ModelSetFocusToEdit and cleared by a Tab or Return key-down; while true, a Return
        /// key-up is not treated as Enter.
        /// </summary>
        private bool firstFocus = false;
    }
}
