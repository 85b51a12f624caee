using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// View model of the SFC editor view: the document (SFCViewModel) talks to it, and it passes
    /// the events, state and commands on to the canvas view model of its SFC canvas, plus the
    /// editor's own toolbar state (zoom, fold, variable/address toggle).
    /// </summary>
    public class SFCEditorViewModel : ViewModelBase
    {
        private const double ZoomStep = 0.1;
        private const double MinZoom = 0.5;
        private const double MaxZoom = 4;

        private UIElement sfcCanvasView;
        private UIElement sfcRenderView;
        private string displayName;
        private object sfcFold;
        private object toggleBase;
        private ImageSource iconFold;
        private ImageSource iconToggleBase;
        private bool isFold;

        /// <summary>The canvas (an SFCCanvasView).</summary>
        public UIElement SFCCanvasView
        {
            get => sfcCanvasView;
            set => SetProperty(ref sfcCanvasView, value, "SFCCanvasView");
        }

        /// <summary>The view the chart is printed from.</summary>
        public UIElement SFCRenderView
        {
            get => sfcRenderView;
            set => SetProperty(ref sfcRenderView, value, "SFCRenderView");
        }

        /// <summary>The canvas's view model, which holds the chart.</summary>
        public SFCCanvasViewModel Canvas => (sfcCanvasView as FrameworkElement)?.DataContext as SFCCanvasViewModel;

        public string DisplayName
        {
            get => displayName;
            set => SetProperty(ref displayName, value, "DisplayName");
        }

        /// <summary>Language key of the fold button.</summary>
        public object SFC_Fold
        {
            get => sfcFold;
            set => SetProperty(ref sfcFold, value, "SFC_Fold");
        }

        public ImageSource IconFold
        {
            get => iconFold;
            set => SetProperty(ref iconFold, value, "IconFold");
        }

        /// <summary>Language key of the variable/address toggle button.</summary>
        public object ToggleBase
        {
            get => toggleBase;
            set => SetProperty(ref toggleBase, value, "ToggleBase");
        }

        public ImageSource IconToggleBase
        {
            get => iconToggleBase;
            set => SetProperty(ref iconToggleBase, value, "IconToggleBase");
        }

        /// <summary>Whether the steps' action blocks are folded.</summary>
        public bool IsFold
        {
            get => isFold;
            set
            {
                if (SetProperty(ref isFold, value, "IsFold"))
                {
                    Canvas?.FoldChange(!value);
                }
            }
        }

        /// <summary>Set while a replace-all runs over the chart.</summary>
        public bool IsReplaceAllMode { get; private set; }

        /// <summary>Marks the canvas closed (its pending work then stops) when the document closes.</summary>
        public void IsClosed(bool isClosed)
        {
            if (Canvas != null) Canvas.IsClosed = isClosed;
        }

        public POU Pou
        {
            get => Canvas?.Pou;
            set => Canvas.Pou = value;
        }

        public SFCDisplayColor DisplayColor
        {
            get => Canvas?.DisplayColor;
            set => Canvas.DisplayColor = value;
        }

        public UndoableActionManager UndoActionManager
        {
            get => Canvas?.UndoActionManager;
            set => Canvas.UndoActionManager = value;
        }

        public IBookMarkItem BookMarkParent
        {
            get => Canvas?.BookMarkParent;
            set => Canvas.BookMarkParent = value;
        }

        public List<ActionQualifier> SFCActionQualifiers
        {
            get => Canvas?.SFCActionQualifiers;
            set => Canvas.SFCActionQualifiers = value;
        }

        public IntelliSenseListBox IntelliSenseListBox
        {
            get => Canvas?.IntelliSenseListBox;
            set => Canvas.IntelliSenseListBox = value;
        }

        public MonitorAdaptor MonitorAdaptor
        {
            get => Canvas?.MonitorAdaptor;
            set => Canvas.MonitorAdaptor = value;
        }

        #region events of the canvas
        public event Action ActivateEvent { add => Canvas.ActivateEvent += value; remove => Canvas.ActivateEvent -= value; }
        public event SFCCheckSymboNamelHandler CheckSymbolNameEvent { add => Canvas.CheckSymbolNameEvent += value; remove => Canvas.CheckSymbolNameEvent -= value; }
        public event EventHandler<SFCItemNameValidEventArgs> IsValidInputNameEvent { add => Canvas.IsValidInputNameEvent += value; remove => Canvas.IsValidInputNameEvent -= value; }
        public event Action<AddressValidEventArgs> IsValidObjectNameIsAddressEvent { add => Canvas.IsValidObjectNameIsAddressEvent += value; remove => Canvas.IsValidObjectNameIsAddressEvent -= value; }
        public event Action<CheckCanUseAddressEventArgs> IsVaildAddressCanUseEvent { add => Canvas.IsVaildAddressCanUseEvent += value; remove => Canvas.IsVaildAddressCanUseEvent -= value; }
        public event Action<GetAddressAndTypeEventArgs> TryGetAddressAndTypeByVarNameEvent { add => Canvas.TryGetAddressAndTypeByVarNameEvent += value; remove => Canvas.TryGetAddressAndTypeByVarNameEvent -= value; }
        public event Action<AddActionEventArgs> OnPopupNewAction { add => Canvas.AddNewActionEvent += value; remove => Canvas.AddNewActionEvent -= value; }
        public event Action<string, System.Type> OpenProgrammingEditor { add => Canvas.OpenProgrammingEditor += value; remove => Canvas.OpenProgrammingEditor -= value; }
        public event EventHandler<SFCGetNewSymbolNameEventArgs> GetNewSymbolNameEvent { add => Canvas.GetNewSymbolNameEvent += value; remove => Canvas.GetNewSymbolNameEvent -= value; }
        public event EventHandler<SFCWriteBooleanToDeviceEventArgs> WriteBooleanToDeviceEvent { add => Canvas.WriteBooleanToDeviceEvent += value; remove => Canvas.WriteBooleanToDeviceEvent -= value; }
        public event Action<CheckIsShowAddressByNameEventArgs> CheckIsShowAddressByNameEvent { add => Canvas.CheckIsShowAddressByNameEvent += value; remove => Canvas.CheckIsShowAddressByNameEvent -= value; }
        public event Func<object, bool> CheckDeviceIsSameEvent { add => Canvas.CheckDeviceIsSameEvent += value; remove => Canvas.CheckDeviceIsSameEvent -= value; }
        public event Action<string> OnGoToVariableTableEvent { add => Canvas.OnGoToVariableTableEvent += value; remove => Canvas.OnGoToVariableTableEvent -= value; }
        public event Func<string, bool> CanGoToVariableTableEvent { add => Canvas.CanGoToVariableTableEvent += value; remove => Canvas.CanGoToVariableTableEvent -= value; }
        public event Func<string, bool> CanGoToRegisterUsageEvent { add => Canvas.CanGoToRegisterUsageEvent += value; remove => Canvas.CanGoToRegisterUsageEvent -= value; }
        public event Action<string> OnFindAllReferenceEvent { add => Canvas.OnFindAllReferenceEvent += value; remove => Canvas.OnFindAllReferenceEvent -= value; }
        public event Func<string, bool> CanFindAllReferenceEvent { add => Canvas.CanFindAllReferenceEvent += value; remove => Canvas.CanFindAllReferenceEvent -= value; }
        public event Action<string> OnAddVarToMonitorTableEvent { add => Canvas.OnAddVarToMonitorTableEvent += value; remove => Canvas.OnAddVarToMonitorTableEvent -= value; }
        public event Func<string, bool> CanAddVarToMonitorTableEvent { add => Canvas.CanAddVarToMonitorTableEvent += value; remove => Canvas.CanAddVarToMonitorTableEvent -= value; }
        public event Action<string> OnAddVarToDataTracerEvent { add => Canvas.OnAddVarToDataTracerEvent += value; remove => Canvas.OnAddVarToDataTracerEvent -= value; }
        public event Func<string, bool> CanAddVarToDataTracerEvent { add => Canvas.CanAddVarToDataTracerEvent += value; remove => Canvas.CanAddVarToDataTracerEvent -= value; }
        public event Action<string> OnAddVarToDataLoggerEvent { add => Canvas.OnAddVarToDataLoggerEvent += value; remove => Canvas.OnAddVarToDataLoggerEvent -= value; }
        public event Func<string, bool> CanAddVarToDataLoggerEvent { add => Canvas.CanAddVarToDataLoggerEvent += value; remove => Canvas.CanAddVarToDataLoggerEvent -= value; }
        public event Action<string> OnGoToDeviceRegisterEvent { add => Canvas.OnGoToDeviceRegisterEvent += value; remove => Canvas.OnGoToDeviceRegisterEvent -= value; }
        public event Func<POU> GetPouEvent { add => Canvas.GetPouEvent += value; remove => Canvas.GetPouEvent -= value; }
        #endregion

        /// <summary>Zoom commands act on the editor; every other command on the selected element.</summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is ZoomInCommand) return new ZoomInCommandHandler(this);
            if (command is ZoomOutCommand) return new ZoomOutCommandHandler(this);
            return Canvas?.GetCommandHandler(command);
        }

        public void ZoomIn()
        {
            Canvas?.ZoomChange(Math.Min(MaxZoom, Canvas.ZoomFactor + ZoomStep));
        }

        public void ZoomOut()
        {
            Canvas?.ZoomChange(Math.Max(MinZoom, Canvas.ZoomFactor - ZoomStep));
        }

        public void OnOnlineMode(bool isOnline) { if (Canvas != null) Canvas.IsOnlineMode = isOnline; }

        public void OnMonitorMode(bool isMonitor) { if (Canvas != null) Canvas.IsMonitorMode = isMonitor; }

        public void OnCanMonitorMode(bool isReadOnlyWithNoMonitorable) { if (Canvas != null) Canvas.IsReadOnlyWithNoMonitorable = isReadOnlyWithNoMonitorable; }

        public void MonitorAdd() => Canvas?.MonitorAdd();

        public void MonitorUpdate() => Canvas?.MonitorUpdate();

        public void GoToSelectItem(object contentId) => Canvas?.OnGoToSelectItem(contentId);

        public void ClearSelectItem() => Canvas?.ClearSelectItem();

        public void FocusDiagramcontrol() => (SFCCanvasView as SFCCanvasView)?.FocusDiagramControl();

        public bool IsHasSelectItem() => Canvas?.SelectItemVM != null;

        public Guid GetSeleItemID() => Canvas?.SelectItemVM?.ID ?? Guid.Empty;

        public bool PrintCanvas(object sender) => Canvas?.Print(sender) ?? false;

        public bool FindNext(IFindReplaceInfo info) => Canvas?.FindNext(info) ?? false;

        public bool Replace(IFindReplaceInfo info) => Canvas?.Replace(info) ?? false;

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info) => Canvas?.ReplaceAll(info) ?? new IFindResultInfo[0];

        public void SetReplaceAllModel(bool isReplaceAll)
        {
            IsReplaceAllMode = isReplaceAll;
        }
    }
}
