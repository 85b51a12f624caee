/*
 * Drives one SFC program document that pairs a diagram editor view with a variable table view for
 * a single POU. Commands, find and replace, printing and focus switching go to whichever of the
 * two views last took keyboard focus, which is recorded in FocusView. Assigning SFCEditorView
 * subscribes the editor's view model to a set of handlers here for name validation, address
 * checks, symbol creation, navigation and device writes, and hands it the POU, colours, undo
 * manager, bookmark parent and action qualifiers. Replacing or clearing that view removes those
 * subscriptions. Pou, IntelliSenseFunction and the manager properties need to be set before the
 * editor view is assigned, and a device must be attached before the panel closes.
 * OnChangedDeviceInfoObject links device state and the monitor adaptor to the editor, and OnClosed
 * tears all of it down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using DelegateFunction = PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.IntelliSense.Function;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	/// <summary>
	/// Acts as the shell around two child views: it holds no SFC model logic itself but answers the
	/// editor's questions by consulting the POU, the address and variable managers, and the lookup
	/// events that its owner subscribes.
	/// </summary>
	public class SFCViewModel : DeviceDocumentPanelViewModel, ICommandRerouter, IPouEditor, IVarEditor, IObserver, IToolBoxFunction, IApiToolBoxFunction, IFindReplace, IBatchReplaceRegister, IPreCheck, IFindAllReference
	{
		#region Property
		/// <summary>
		/// Step and transition insertion commands always go to the SFC editor, and
		/// AddVariableCommand always goes to the variable table, whatever has focus. Any other
		/// command goes to the focused view. The result is null when no rule matches or when the
		/// chosen view's DataContext is not the expected view model.
		/// </summary>
		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			ICommandHandler handler = null;
			if (command is InsertJumpStepCommand || command is InsertStepAboveCommand || command is InsertStepLeftCommand || command is InsertStepLeftStimuCommand
				|| command is InsertStepRightCommand || command is InsertStepRightStimuCommand || command is InsertStepUnderCommand || command is InsertTransitionLeftCommand 
				|| command is InsertTransitionLeftStepCommand || command is InsertTransitionRightCommand || command is InsertTransitionRightStepCommand)
			{
				// The null-conditional chain yields null if the view is not a Control or its
				// DataContext is another type, so a missing editor simply leaves the command
				// unhandled.
				handler = ((SFCEditorView as Control)?.DataContext as SFCEditorViewModel)?.GetCommandHandler(command);
			}
			else if (command is AddVariableCommand)
			{
				handler = ((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
			}
			else if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				handler = ((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.GetCommandHandler(command);
			}
			else if (FocusView != null && FocusView.Equals(SFCEditorView))
			{
				handler = ((SFCEditorView as Control)?.DataContext as SFCEditorViewModel)?.GetCommandHandler(command);
			}
			return handler;
		}
		#region IProject
		/// <summary>
		/// Cached view model of the variable table, refreshed whenever VariableTableView changes
		/// and used directly by FindNext, Replace and ReplaceAll.
		/// </summary>
		private PelreLin.DranoVel.VariableTable.VariableTableViewModel variableTableVM;
		private LibraryFunction libraryFunction;
		private IntelliSenseFunction intelliSenseFunction;
		private PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject;
		private PelreLin.DranoVel.Programming.Project.Type.PouManager pouManager;
		private GlobalVarManager globalVarManager;
		private DutManager dutManager;
		private AddSymbolView addSymbolView;
		private POU pou;
		#endregion
		/// <summary>
		/// Created on first read of ContextMenuCommands.
		/// </summary>
		ObservableCollection<ICommandModel> contextMenuCommands;
		/// <summary>
		/// Adaptor of the current device; kept so this panel can be removed as an observer from the
		/// old adaptor when the device changes and when the panel closes.
		/// </summary>
		PelreLin.DranoVel.Communication.MonitorAdaptor.MonitorAdaptor monitorAdaptor;
		public event Action<POU, AddActionEventArgs> OnPopupNewActionEvent;
		public event DelegateFunction.GraphicLangTryGetVarInLocalAndGlobalHandler OnGraphicLangTryGetVarInLocalAndGlobalEvent;
		public event DelegateFunction.GraphicLangTryGetVarInLocalHandler OnGraphicLangTryGetVarInLocalEvent;
		public event DelegateFunction.GraphicLangTryGetFbPouByNameHandler OnGraphicLangTryGetFbPouByNameEvent;
		public event Action<SfcAction> OnOpenActionProgramEditor;
		public event Action<Transition> OnOpenTransitionProgramEditor;
		public event Action<GlobalVarWorkSheet, string> GoToGlobalVariableTableEvent;
		
		public event Action<IFindReplaceInfo> FindAllReferenceEvent;

		/// <summary>
		/// Set at the start of OnClosed so the SFCEditorView setter knows the view is being
		/// released for good.
		/// </summary>
		bool isDispose = false;
		
		private ICommand switchFocusCmd;
		public ICommand SwitchFocusCmd => switchFocusCmd;

		/// <summary>
		/// Given the POU name, its result is passed to the editor's OnCanMonitorMode; when no
		/// delegate is set the value false is used.
		/// </summary>
		public Func<string, bool> GetIsReadOnlyWithNoMonitorable { get; set; }
		public Guid GlobalId { get; set; }
		public string POUName { get; set; }
		public string FBInstancePrefix { get; set; }

		public VarWorkSheet VarWorkSheet => pou?.GetVarWorkSheet();

		/// <summary>
		/// Holds whichever of VariableTableView or SFCEditorView last raised GotFocus, or was set
		/// by OnSwitchFocus; routing compares it with Equals against both views.
		/// </summary>
		public object FocusView
		{
			get => GetProperty<object>(() => FocusView);
			set => SetProperty(() => FocusView, value);
		}
		public object VariableTableView
		{
			get => GetProperty<object>(() => VariableTableView);
			// The GotFocus handler is detached from the outgoing view before the new one is
			// stored, and OnVariableTableViewChanged then attaches it to the new view and re-reads
			// the cached view model.
			set
			{
				if (VariableTableView != value &&  VariableTableView!=null)
				{
					(VariableTableView as UserControl).GotFocus -= VariableTableView_GotFocus;
				}
				SetProperty(() => VariableTableView, value, OnVariableTableViewChanged);
			}
		}
		public object SFCEditorView
		{
			get => GetProperty<object>(() => SFCEditorView);
			// Before a different view is stored, every handler on the outgoing editor is removed;
			// the callback then wires the incoming view, so a view swap never leaves handlers on
			// both editors.
			set
			{
				if(SFCEditorView != value && SFCEditorView!=null)
				{
					OnUnRegisterSFCEditorViewEvent();
					if(isDispose)
					{
						(SFCEditorView as UserControl).DataContext = null;//Workaround for DX Diagram memory leak.
					}
				}
				SetProperty(() => SFCEditorView, value, OnRegisterSFCEditorViewEvent);
			}
		}
		#region IProject
		public LibraryFunction LibraryFunction
		{
			get => libraryFunction;
			set => libraryFunction = value;
		}
		public IntelliSenseFunction IntelliSenseFunction
		{
			get => intelliSenseFunction;
			set => intelliSenseFunction = value;
		}
		public ProgrammingProject ProgrammingProject
		{
			get => programmingProject;
			set => programmingProject = value;
		}
		public PouManager PouManager
		{
			get => pouManager;
			set => pouManager = value;
		}
		public GlobalVarManager GlobalVarManager
		{
			get => globalVarManager;
			set => globalVarManager = value;
		}
		public DutManager DutManager
		{
			get => dutManager;
			set => dutManager = value;
		}
		/// <summary>
		/// Shared dialog content reused by every add-symbol request; it has to be set before the
		/// editor asks for a new symbol.
		/// </summary>
		public AddSymbolView AddSymbolView
		{
			get => addSymbolView;
			set
			{
				if (addSymbolView != value)
				{
					addSymbolView = value;
				}
			}
		}
		public KeyWordManager KeyWordManager { get; set; }
		public AddressManager AddressManager { get; set; }
		public VarAddressManager VarAddressManager { get; set; }
		public VarTypeChecker VarTypeChecker { get; set; }
		public POU Pou { 
			get => pou;
			// Besides storing the POU, a non-null value also becomes ContentId, which
			// BookMarkParent uses for its lookup; assigning null leaves ContentId as it was.
			set 
			{ 
				pou = value;
				OnRegisterManager(pou);
			} 
		}
		#endregion
		public SFCDisplayColor DisplayColor { get; set; }
		/// <summary>
		/// Passed as the last argument of every register write made by WriteBooleanToDevice.
		/// </summary>
		readonly bool isIecDecimalPlace = true;
		/// <summary>
		/// One undo history shared with the editor view model for the lifetime of the panel; it is
		/// cleared and dropped in OnClosed.
		/// </summary>
		UndoableActionManager undoActionManager = new UndoableActionManager();
		/// <summary>
		/// Looked up afresh on each read from the bookmark manager using DisplayName and ContentId,
		/// so it reflects the ContentId set from the POU.
		/// </summary>
		public IBookMarkItem BookMarkParent
		{
			get
			{
				IBookMarkManager bookMarkManager = IoC.Get<IBookMarkManager>();
				return bookMarkManager.GetItem(DisplayName, ContentId);
			}
		}

		List<ActionQualifier> sfcActionQualifiers;
		public List<ActionQualifier> SFCActionQualifiers
		{
			get => sfcActionQualifiers;
			// The value is pushed on to the editor view model without a null check, so this setter
			// needs the editor view to be registered first.
			set
			{
				sfcActionQualifiers = value;
				EditorViewModel.SFCActionQualifiers = SFCActionQualifiers;
			}
		}

		/// <summary>
		/// Cached when the editor view is wired and set to null when it is unwired; members reading
		/// it through EditorViewModel with a null-conditional become no-ops while no editor is
		/// attached.
		/// </summary>
		SFCEditorViewModel editorViewModel;
		SFCEditorViewModel EditorViewModel => editorViewModel;
		
		ICommand expandVarTableCmd;

		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}

		/// <summary>
		/// Explicit interface member that forwards to the base class property, so both names refer
		/// to the same device.
		/// </summary>
		DeviceInfoObject IVarEditor.DeviceInfoObject
		{
			get => base.DeviceInfoObject;
			set => base.DeviceInfoObject = value;
		}
		
		#endregion
		#region Function
		
		/// <summary>
		/// Mirrors the variable table's expanded state; every change raises IsExpandedChangedEvent
		/// with the new value.
		/// </summary>
		public bool IsExpanded
		{
			get => GetProperty<bool>(() => IsExpanded);
			set => SetProperty(() => IsExpanded, value, IsExpandedChanged);
		}

		public event Action<bool> IsExpandedChangedEvent;

		private void IsExpandedChanged()
		{
			IsExpandedChangedEvent?.Invoke(IsExpanded);
		}

		/// <summary>
		/// Subscribed to the variable table's own expansion event so that toggling the table
		/// updates IsExpanded here.
		/// </summary>
		void SetExpanded(bool value)
		{
			IsExpanded = value;
		}

		/// <summary>
		/// Needs VariableTableView to already carry its view model. The handler is attached before
		/// the table is opened, so later changes of the table's IsExpanded reach SetExpanded; if
		/// the view model is missing nothing is attached.
		/// </summary>
		public void AttachEventsAfterViewLoaded()
		{
			VariableTableViewModel variableTableViewModel = (VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel;
			if (variableTableViewModel != null)
			{
				variableTableViewModel.IsExpandedChangedEvent += SetExpanded;
				variableTableViewModel.IsExpanded = true;
			}
		}

		#endregion
		#region Initial
		/// <summary>
		/// The switch-focus command is always executable, and the PropertyChanged subscription
		/// forwards later DisplayName changes to the editor.
		/// </summary>
		public SFCViewModel()
		{
			this.switchFocusCmd = DelegateCommandFactory.Create(OnSwitchFocus, true);
			
			PropertyChanged += SFCViewModel_PropertyChanged;
		}

		/// <summary>
		/// The editor's DataContext is told about the language change only when it implements
		/// ISFCLanguageChange, and this happens before the base class reacts.
		/// </summary>
		protected override void OnLanguageChanged()
		{
			if (SFCEditorView != null)
			{
				object context = (SFCEditorView as UserControl).DataContext;
				if (context is ISFCLanguageChange)
				{
					(context as ISFCLanguageChange).LanguageChanged();
				}
			}
			base.OnLanguageChanged();
		}
		/// <summary>
		/// Copies the panel title into the editor view model; this assumes the editor view and its
		/// view model are present whenever DisplayName changes.
		/// </summary>
		private void SFCViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(DisplayName))
			{
				((this.SFCEditorView as UserControl).DataContext as SFCEditorViewModel).DisplayName = DisplayName;
			}
		}
		#region Implement IPreCompile
		/// <summary>
		/// Moves focus to the variable table before compiling and never vetoes the compile, since
		/// it always returns true.
		/// </summary>
		public bool PreCompileHandler()
		{
			(VariableTableView as VariableTableView)?.FocusVariableTableView();
			return true;
		}
		#endregion
		#region Implement IToolBoxFunction
		/// <summary>
		/// Offers no toolbox items for this editor.
		/// </summary>
		public IEnumerable<IToolBoxItem> GetToolboxItems()
		{
			return null;
		}
		#endregion
		#region Implement IApiToolBoxFunction
		/// <summary>
		/// return instruction manual url via api name
		/// </summary>
		/// <param name="apiName"></param>
		/// <returns></returns>
		public string GetApiHelpUrl(string apiName)
		{
			// An empty string is returned when the API name or LibraryFunction is null, when there
			// is no API library manager, or when no manual key is known for the name; otherwise
			// the path is built from the device's product suffix, the topic and the current UI
			// culture.
			if (apiName != null && LibraryFunction != null)
			{
				string topic;
				if (LibraryFunction.ApiLibraryManager != null && LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out topic))
				{
					string productSuffix = ManualUtility.GetProductSuffix(DeviceInfoObject.ProductType);

					return ManualUtility.GetManualWebbrowserPathByTopic(ResourcePath.Manual, ResourcePath.InstructionManual,
						productSuffix, topic, UIFrameworkManager.LanguageManager.CurrentCulture);
				}
			}
			return "";
		}
		#endregion
		/// <summary>
		/// Does nothing while no editor view model is attached.
		/// </summary>
		public void GoToSFCItem(object contentId)
		{
			EditorViewModel?.GoToSelectItem(contentId);
		}
		#region ISort
		/// <summary>
		/// Nothing happens when the new device is null, and the previous adaptor then keeps this
		/// panel as an observer. Otherwise device property changes are weakly subscribed, the panel
		/// moves from the old adaptor to the new one, and the editor is brought into line with the
		/// device's online, monitorable and can-monitor state. The editor view and Pou must already
		/// be set.
		/// </summary>
		protected override void OnChangedDeviceInfoObject()
		{
			if (DeviceInfoObject != null)
			{
				DeviceInfoObject.WeekRegisterEvent(DeviceDataChanged);
				SFCEditorViewModel viewModel = (SFCEditorView as UserControl).DataContext as SFCEditorViewModel;

				if (monitorAdaptor != null)
				{
					monitorAdaptor.RemoveObserver(this);
				}

				// The chained assignment makes the field and the editor share the same adaptor
				// instance.
				viewModel.MonitorAdaptor = monitorAdaptor = DeviceInfoObject.MonitorAdaptor;
				viewModel.OnOnlineMode(DeviceInfoObject.IsOnline);
				viewModel.OnMonitorMode(DeviceInfoObject.IsMonitorable);
				viewModel.OnCanMonitorMode(GetIsReadOnlyWithNoMonitorable?.Invoke(pou.Name) ?? false);

				// Registration comes last so that the editor already knows its modes before
				// monitoring starts.
				monitorAdaptor.RegisterObserver(this);
			}
		}
		#endregion
		#endregion
		#region EventHandler
		/// <summary>
		/// A toggle between the two views: from the table, focus moves to the diagram control; from
		/// the editor, or when nothing has focus yet, the editor's selection is cleared and the
		/// table takes focus. With FocusView null the first call therefore selects the table.
		/// </summary>
		private void OnSwitchFocus()
		{
			if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				FocusView = SFCEditorView;
				EditorViewModel.FocusDiagramcontrol();
			}
			else
			{
				EditorViewModel.ClearSelectItem();
				FocusView = VariableTableView;
			}
		}
		/// <summary>
		/// Each device property is mapped to one editor mode; an IsOnline change also re-evaluates
		/// the can-monitor state for this POU, and other property names are ignored.
		/// </summary>
		private void DeviceDataChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == nameof(DeviceInfoObject.IsOnline))
			{
				EditorViewModel?.OnOnlineMode(DeviceInfoObject.IsOnline);
				EditorViewModel?.OnCanMonitorMode(GetIsReadOnlyWithNoMonitorable?.Invoke(pou.Name) ?? false);
			}
			else if (args.PropertyName == nameof(DeviceInfoObject.IsMonitorable))
			{
				EditorViewModel?.OnMonitorMode(DeviceInfoObject.IsMonitorable);
			}
			else if (args.PropertyName == nameof(DeviceInfoObject.CanNotEdit))
			{
				// The CanNotEdit value is fed into OnOnlineMode, so the editor's online mode
				// follows whichever of IsOnline or CanNotEdit changed last.
				EditorViewModel?.OnOnlineMode(DeviceInfoObject.CanNotEdit);
			}
		}
		/// <summary>
		/// A null view leaves no handler attached and sets the cached view model to null.
		/// </summary>
		private void OnVariableTableViewChanged()
		{
			if (VariableTableView != null)
			{
				(VariableTableView as UserControl).GotFocus += VariableTableView_GotFocus;
			}
			variableTableVM = ((VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
		}
		/// <summary>
		/// The sender is the view the handler was attached to, so FocusView ends up equal to
		/// VariableTableView and the Equals checks elsewhere match.
		/// </summary>
		private void VariableTableView_GotFocus(object sender, RoutedEventArgs e)
		{
			FocusView = sender;
		}
		/// <summary>
		/// Wiring order matters: the cached table view model is filled in if the editor arrives
		/// before it was read, the editor view model is cached, all request events are subscribed,
		/// and the editor receives the POU, colours, undo history, bookmark parent and a fresh
		/// qualifier list. The new editor then takes focus.
		/// </summary>
		private void OnRegisterSFCEditorViewEvent()
		{
			if (SFCEditorView != null)
			{
				UserControl control = SFCEditorView as UserControl;
				control.GotFocus += SFCEditorView_GotFocus;
				if (variableTableVM == null)
				{
					variableTableVM = ((VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
				}
				
				editorViewModel = control.DataContext as SFCEditorViewModel;
				editorViewModel.CheckSymbolNameEvent += OnCheckSymbolName;
				editorViewModel.IsValidInputNameEvent += OnIsValidInputNameHandler;
				editorViewModel.IsValidObjectNameIsAddressEvent += OnIsVaildObjectNameIsAddress;
				editorViewModel.IsVaildAddressCanUseEvent += OnIsVaildAddressCanUseAddressHandler;
				editorViewModel.TryGetAddressAndTypeByVarNameEvent += OnTryGetVarAddressByVarName;
				// Reads Pou.GlobalId, so Pou must be assigned before the editor view.
				editorViewModel.IntelliSenseListBox = new IntelliSenseListBox(string.Empty, null, IntelliSenseFunction, Pou.GlobalId);
				editorViewModel.OnPopupNewAction += SFCViewModel_OnPopupNewAction;
				editorViewModel.OpenProgrammingEditor += SFCViewModel_OpenActionProgrammingEditor;
				editorViewModel.GetNewSymbolNameEvent += OnAddNewSymbol;
				editorViewModel.ActivateEvent += SFCEditorViewModel_ActivateEvent;
				editorViewModel.WriteBooleanToDeviceEvent += WriteBooleanToDevice;
				editorViewModel.CheckIsShowAddressByNameEvent += OnIsValidUserKeyinVarAddressInTagByVarName;
				editorViewModel.CheckDeviceIsSameEvent += OnCheckDeviceIsSameHandler;
				editorViewModel.OnGoToVariableTableEvent += OnGoToVariableTableHandler;
				editorViewModel.CanGoToVariableTableEvent += CanGoToVariableTableHandler;
				editorViewModel.CanGoToRegisterUsageEvent += CanGoToRegisterUsageHandler;
				editorViewModel.OnFindAllReferenceEvent += OnFindAllReferenceHandler;
				editorViewModel.CanFindAllReferenceEvent += CanFindAllReferenceHandler;
				editorViewModel.OnAddVarToMonitorTableEvent += OnAddVarToMonitorTableHandler;
				editorViewModel.CanAddVarToMonitorTableEvent += CanAddVarToMonitorTableHandler;
				editorViewModel.OnAddVarToDataTracerEvent += OnAddVarToDataTracerHandler;
				editorViewModel.CanAddVarToDataTracerEvent += CanAddVarToDataTracerHandler;
				editorViewModel.OnAddVarToDataLoggerEvent += OnAddVarToDataLoggerHandler;
				editorViewModel.CanAddVarToDataLoggerEvent += CanAddVarToDataLoggerHandler;
				editorViewModel.OnGoToDeviceRegisterEvent += OnGoToDeviceRegisterHandler;
				editorViewModel.GetPouEvent += GetPouHandler;
				editorViewModel.PropertyChanged += SFCEditorViewModel_PropertyChanged;
				editorViewModel.Pou = Pou;
				editorViewModel.DisplayColor = DisplayColor;
				editorViewModel.UndoActionManager = undoActionManager;
				editorViewModel.BookMarkParent = BookMarkParent;
				// Goes straight to the editor and not through the SFCActionQualifiers property, so
				// the sfcActionQualifiers field keeps its previous value.
				editorViewModel.SFCActionQualifiers = GetActionQualifier();
				FocusView = SFCEditorView;
			}
		}

		/// <summary>
		/// True only when the argument is a DeviceInfoObject with the same ID as the current
		/// device; a null current device or a null or foreign argument gives false.
		/// </summary>
		private bool OnCheckDeviceIsSameHandler(object arg)
		{
			return DeviceInfoObject != null && arg != null && arg is DeviceInfoObject && DeviceInfoObject.ID.Equals((arg as DeviceInfoObject).ID);
		}

		/// <summary>
		/// Undoes OnRegisterSFCEditorViewEvent on the current view, then marks the editor closed,
		/// clears its DataContext and drops the cached editor view model, after which
		/// null-conditional callers here do nothing.
		/// </summary>
		private void OnUnRegisterSFCEditorViewEvent()
		{
			if (SFCEditorView != null)
			{
				UserControl control = SFCEditorView as UserControl;
				control.GotFocus -= SFCEditorView_GotFocus;
				SFCEditorViewModel viewModel = control.DataContext as SFCEditorViewModel;
				viewModel.CheckSymbolNameEvent -= OnCheckSymbolName;
				viewModel.IsValidInputNameEvent -= OnIsValidInputNameHandler;
				viewModel.IsValidObjectNameIsAddressEvent -= OnIsVaildObjectNameIsAddress;
				viewModel.TryGetAddressAndTypeByVarNameEvent -= OnTryGetVarAddressByVarName;
				viewModel.OnPopupNewAction -= SFCViewModel_OnPopupNewAction;
				viewModel.OpenProgrammingEditor -= SFCViewModel_OpenActionProgrammingEditor;
				viewModel.GetNewSymbolNameEvent -= OnAddNewSymbol;
				viewModel.PropertyChanged -= SFCEditorViewModel_PropertyChanged;
				viewModel.ActivateEvent -= SFCEditorViewModel_ActivateEvent;
				viewModel.WriteBooleanToDeviceEvent -= WriteBooleanToDevice;
				viewModel.CheckIsShowAddressByNameEvent -= OnIsValidUserKeyinVarAddressInTagByVarName;
				viewModel.IsVaildAddressCanUseEvent -= OnIsVaildAddressCanUseAddressHandler;
				viewModel.CheckDeviceIsSameEvent -= OnCheckDeviceIsSameHandler;
				viewModel.OnGoToVariableTableEvent -= OnGoToVariableTableHandler;
				viewModel.CanGoToVariableTableEvent -= CanGoToVariableTableHandler;
				viewModel.CanGoToRegisterUsageEvent -= CanGoToRegisterUsageHandler;
				viewModel.OnFindAllReferenceEvent -= OnFindAllReferenceHandler;
				viewModel.CanFindAllReferenceEvent -= CanFindAllReferenceHandler;
				viewModel.OnAddVarToMonitorTableEvent -= OnAddVarToMonitorTableHandler;
				viewModel.CanAddVarToMonitorTableEvent -= CanAddVarToMonitorTableHandler;
				viewModel.OnAddVarToDataTracerEvent -= OnAddVarToDataTracerHandler;
				viewModel.CanAddVarToDataTracerEvent -= CanAddVarToDataTracerHandler;
				viewModel.OnAddVarToDataLoggerEvent -= OnAddVarToDataLoggerHandler;
				viewModel.CanAddVarToDataLoggerEvent -= CanAddVarToDataLoggerHandler;
				viewModel.OnGoToDeviceRegisterEvent -= OnGoToDeviceRegisterHandler;
				viewModel.GetPouEvent -= GetPouHandler;
				viewModel.MonitorAdaptor = null;
				viewModel.UndoActionManager = null;
				viewModel.DisplayColor = null;
				// Each child bookmark's double-click delegate is cleared before the parent
				// reference is released, so the bookmark items no longer hold or call those
				// delegates.
				if(viewModel.BookMarkParent != null && viewModel.BookMarkParent.ChildItems.Any())
				{
					foreach(IBookMarkItem childitem in viewModel.BookMarkParent.ChildItems)
					{
						childitem.OnDoubleClick = null; 
					}
				}
				viewModel.BookMarkParent = null;
				viewModel.SFCActionQualifiers = null;
				viewModel.IntelliSenseListBox = null;
				viewModel.IsClosed(true);
				control.DataContext = null;
				editorViewModel = null;
			}
		}
		/// <summary>
		/// Returns a new list of every ActionQualifier value except L and SL, in the order
		/// Enum.GetValues yields them, which is by underlying value.
		/// </summary>
		private List<ActionQualifier> GetActionQualifier()
		{
			List<ActionQualifier> qualifiers = new List<ActionQualifier>();
			var actionQualifiers = Enum.GetValues(typeof(ActionQualifier)).Cast<ActionQualifier>();
			qualifiers.AddRange(actionQualifiers.Where(s => !(s == ActionQualifier.L || s == ActionQualifier.SL)));// 先移除 L=時間限制型 和 SL=儲存時間限制型
			return qualifiers;
		}
		private void OnIsVaildAddressCanUseAddressHandler(CheckCanUseAddressEventArgs obj)
		{
			// For a force check, a valid address at location U, W or M is allowed, and a valid
			// address at any other location is passed to CanAddressBeForceOnAndOff. An address
			// that does not parse is passed to CanAddressBeForceOnAndOff.
			switch(obj.CheckType)
			{
				case CheckAddressType.Force:
					Addressing addressing = null;
					if (AddressManager.ValidateAddressFormat(obj.Address, out addressing))
					{
						if(addressing.Location == "U" || addressing.Location == "W" || addressing.Location == "M")
						{
							obj.IsCanUse = true;
						}
						else
						{
							obj.IsCanUse = AddressManager.CanAddressBeForceOnAndOff(obj.Address);
						}
					}
					else
					{
						obj.IsCanUse = AddressManager.CanAddressBeForceOnAndOff(obj.Address);
					}
					break;
				// On/off and trigger checks are each answered by the matching AddressManager query
				// on the raw address.
				case CheckAddressType.OnOff:
					obj.IsCanUse = AddressManager.CanAddressBeSetOnAndOff(obj.Address);
					break;
				case CheckAddressType.Trigger:
					obj.IsCanUse = AddressManager.CanAddressBeTrigger(obj.Address);
					break;
				// Any other check type is refused.
				default:
					obj.IsCanUse = false;
					break;
			}
		}
		/// <summary>
		/// Only a non-null POU changes ContentId.
		/// </summary>
		private void OnRegisterManager(POU pou)
		{
			if (pou != null)
			{
				ContentId = pou.GlobalId;
			}
		}
		private void SFCEditorView_GotFocus(object sender, RoutedEventArgs e)
		{
			FocusView = sender;
		}
		/// <summary>
		/// Lets the editor bring this panel to the front through the panel's own Activate.
		/// </summary>
		private void SFCEditorViewModel_ActivateEvent()
		{
			Activate();
		}
		
		/// <summary>
		/// Return values: null when no lookup event is subscribed, false when the name is not found
		/// and the item is not a step, true otherwise. For a step or initial step a missing name
		/// creates a local STEP variable; an existing STEP variable is reused; an existing variable
		/// of another type leads to a new STEP variable under a non-duplicate name, which is
		/// reported through e.AddName.
		/// </summary>
		private bool? OnCheckSymbolName(object sender, CheckAddSymbolEventArgs e)
		{
			string oldName = e.OldName;
			string newName = e.NewName;
			ISFCCommon item = e.Item;
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
			{
				Variable variable;
				if (!OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, newName, out variable, false))
				{
					if (item.SFCItemType == ItemType.SFCStep || item.SFCItemType == ItemType.SFCInitialState)//SFC初始狀態 和SFC步
					{
						// A new local variable of derived type STEP with scope VAR is added to the
						// POU's own worksheet under exactly the typed name.
						variable = new Variable(newName, new DerivedType("STEP"), VarScope.VAR);
						pou.GetVarWorkSheet().AddVariable(variable);
						return true;
					}
					return false;
				}
				else
				{
					if (item.SFCItemType == ItemType.SFCStep || item.SFCItemType == ItemType.SFCInitialState)//SFC初始狀態 和SFC步
					{
						//STEP类型的变量名
						string stepVarYypeName = "STEP";
						//已存在步Step变量名
						if (variable.DataType is DerivedType && (variable.DataType as DerivedType).Name.EqualsIgnoreCase(stepVarYypeName))
						{
							//直接引用变量
							return true;
						}
						else
						{
							//若已存在非步Step变量名则获取一个不重复存在的本地变量名重新创建变量
							string name = pou.GetVaildLocalVarNameWithoutDuplicate(newName);
							variable = new Variable(name, new DerivedType("STEP"), VarScope.VAR);
							pou.GetVarWorkSheet().AddVariable(variable);
							//返回成功代表符号表中不向用户返回该变量名已存在的错误异常且符号表名称将赋值为AddName属性值;
							e.AddName = name;
							return true;
						}
					}
					// Non-step items whose name already resolves are accepted without changes.
					return true;
				}
			}
			return null;
		}
		/// <summary>
		/// Collects every validity fact about a typed name in one pass: the format error, whether
		/// that error still needs the variable-name message, the address facts and the keyword
		/// check.
		/// </summary>
		private void OnIsValidInputNameHandler(object sender, SFCItemNameValidEventArgs e)
		{
			//设置编辑文本时报错
			e.ErrorContent = OnValidAndGetNameError(e.Name);
			if (!string.IsNullOrEmpty(e.ErrorContent))
			{
				e.IsNeedVarName = IsNeedVarNameError(e.Name, e.ErrorContent);
			}
			//判断是否为内部寄存器
			AddressValidEventArgs addressValidEventArgs = new AddressValidEventArgs(e.Name);
			// The address check is reused through a temporary AddressValidEventArgs built from the
			// name, and its results are copied field by field into e.
			OnIsVaildObjectNameIsAddress(addressValidEventArgs);
			//寄存器第一层分量判断
			e.IsFirstLayerRegisterAddress = addressValidEventArgs.IsFirstLayerRegisterAddress;
			//绝对、相对寄存器判断
			e.IsAddress = addressValidEventArgs.IsAddress;
			//布尔类型寄存器判断
			e.IsBooleanAddress = addressValidEventArgs.IsBooleanAddress;
			//HMI Local变量判断 U M W
			e.Location = addressValidEventArgs.Location;
			//关键字
			e.IsNotKeyWord = OnIsValidVarNameIsKeyWord(e.Name);
		}
		/// <summary>
		/// When no KeyWordManager is set the result is false, so e.IsNotKeyWord reports the name as
		/// a keyword.
		/// </summary>
		private bool OnIsValidVarNameIsKeyWord(string varName)
		{
			return KeyWordManager?.IsValidObjectName(varName) ?? false;
		}
		/// <summary>
		/// True only when the POU and its action manager exist and know an action of that name.
		/// </summary>
		private bool InIsValidActionName(string varName)
		{
			return pou?.ActionManager?.IsActionExist(varName) == true;
		}
		/// <summary>
		/// Does nothing without an AddressManager. A name that does not parse as an address is
		/// looked up as a register-usage name of this POU and replaced by its real address;
		/// Location is set only when parsing succeeds. All later checks use the possibly replaced
		/// address, and VarAddressManager, VarTypeChecker and pou must be set.
		/// </summary>
		private void OnIsVaildObjectNameIsAddress(AddressValidEventArgs args)
		{
			if (AddressManager != null)
			{
				//判断输入的变量名是不是寄存器
				Addressing addressing;
				string validAddress = args.ValidString;
				string actualAddress = null;
				if (AddressManager.ValidateAddressFormat(validAddress, out addressing))
				{
					args.Location = addressing.Location;
				}
				else
				{
					//判断输入的变量名是否为寄存器用途说明的变量名
					BaseType type;
					if (VarAddressManager.TryGetRegisterUsageAddressAndType(pou.Name, validAddress, out actualAddress, out type))
					{
						validAddress = actualAddress;
						{
							if (AddressManager.ValidateAddressFormat(validAddress, out addressing))
							{
								args.Location = addressing.Location;
							}
						}
					}
				}
				//寄存器第一层分量判断
				if (validAddress.Contains("."))
				{
					string[] strAddress = validAddress.Split('.');
					args.IsFirstLayerRegisterAddress = AddressManager.IsValidUserKeyinVarAddressInCode(strAddress[0]);
				}
				//绝对、相对地址
				args.IsAddress = AddressManager.IsValidUserKeyinVarAddressInCode(validAddress);
				//布尔类型寄存器
				args.IsBooleanAddress = VarTypeChecker.IsValidDataTypeAddressInVarTable(new ElementaryType(ElementaryDataType.BOOL), validAddress, VarWorkSheet);
				//定时器计数器类型
				args.IsValidAddressInTransition = VarTypeChecker.IsValidDataTypeAddressInVarTable(new ElementaryType(ElementaryDataType.BOOL), validAddress, VarWorkSheet)
					|| VarTypeChecker.IsValidDataTypeAddressInVarTable(new ElementaryType(ElementaryDataType.COUNTER), validAddress, VarWorkSheet)
					|| VarTypeChecker.IsValidDataTypeAddressInVarTable(new ElementaryType(ElementaryDataType.TIMER), validAddress, VarWorkSheet);
			}
		}

		
		/// <summary>
		/// 获取符号表中是否有配置该变量的地址 或者 是否有该变量可被监视（非BIT）
		/// </summary>
		/// <param name="e"></param>
		void OnTryGetVarAddressByVarName(GetAddressAndTypeEventArgs e)
		{
			// Address and BaseType are copied even when the lookup fails, so callers should read
			// IsGet first.
			string address;
			BaseType type;
			e.IsGet = VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, e.VarName, out address, out type);
			e.Address = address;
			e.BaseType = type;
		}
		/// <summary>
		/// For a dotted name the address lookup is tried first and the type lookup second; for a
		/// plain name only the type lookup runs. The flags are then set from the resolved type; a
		/// name that resolves to neither leaves every flag as it was.
		/// </summary>
		void OnTryGetVarTypeByVarName(SFCItemNameValidEventArgs args)
		{
			BaseType type;
			string inputVar = args.Name;//输入值或变量
			if (inputVar.Contains("."))//判断变量名是否为层级变量
			{
				string address;
				//先获取问的变量的信息
				args.IsExistVariable = VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, inputVar, out address, out type);
				//获取层次变量值的第一级子变量名，并以此来获取一级子变量值的类型
				if (!args.IsExistVariable)
				{
					args.IsExistVariable = VarAddressManager.TryGetVarTypeInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, inputVar, out type);
				}
				if (args.IsExistVariable)
				{
					//获取第一层级的变量名
					LayerVarTokenInfo layerVarTokenInfo = new VarTokenParser().GetLayerVariableInfo(inputVar);
					BaseType firstBaseType;
					VarAddressManager.TryGetVarTypeInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, layerVarTokenInfo.LayerVariables[0].BaseName, out firstBaseType);
					//判断类型
					if (type.GetType().Equals(typeof(ElementaryType)))
					{
						var element = type as ElementaryType;
						if (element.DataType == ElementaryDataType.BOOL)
						{
							args.IsBooleanType = true;
						}
						// BOOL sets both flags, while COUNTER and TIMER set only the transition
						// flag.
						if (element.DataType == ElementaryDataType.BOOL || element.DataType == ElementaryDataType.COUNTER || element.DataType == ElementaryDataType.TIMER)
						{
							args.IsValidTypeOrAddressInTransition = true;
						}
					}
					else if (type.GetType().Equals(typeof(DerivedType)))
					{
						var derivedType = type as DerivedType;
						if (derivedType.Name.EqualsIgnoreCase("STEP"))
						{
							args.IsStepVar = true;
						}
						else if (derivedType.Name.EqualsIgnoreCase("ACTION"))
						{
							args.IsActionVar = true;
						}
					}
				}
			}
			else
			{
				args.IsExistVariable = VarAddressManager.TryGetVarTypeInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, inputVar, out type);
				if (args.IsExistVariable)
				{
					//判断类型
					if (type.GetType().Equals(typeof(ElementaryType)))
					{
						var element = type as ElementaryType;
						if (element.DataType == ElementaryDataType.BOOL)
						{
							args.IsBooleanType = true;
						}
						if (element.DataType == ElementaryDataType.BOOL || element.DataType == ElementaryDataType.COUNTER || element.DataType == ElementaryDataType.TIMER)
						{
							args.IsValidTypeOrAddressInTransition = true;
						}
					}
					else if (type.GetType().Equals(typeof(DerivedType)))
					{
						var derivedType = type as DerivedType;
						if (derivedType.Name.EqualsIgnoreCase("STEP"))
						{
							args.IsStepVar = true;
						}
						else if (derivedType.Name.EqualsIgnoreCase("ACTION"))
						{
							args.IsActionVar = true;
						}
					}
				}
			}
		}
		/// <summary>
		/// 通过变量名判断变量是否显示地址。指定添加地址为ME地址并写入符号表功能（Element）
		/// </summary>
		/// <param name="e"></param>
		private void OnIsValidUserKeyinVarAddressInTagByVarName(CheckIsShowAddressByNameEventArgs e)
		{
			// Reuses the local and global address lookup; when the name is not found, e is left
			// unchanged and no address is shown.
			GetAddressAndTypeEventArgs args = new GetAddressAndTypeEventArgs(e.VarName);
			OnTryGetVarAddressByVarName(args);
			if (args.IsGet)
			{
				e.Address = args.Address;
				e.IsCanShowAddress = AddressManager.IsValidUserKeyinVarAddressInTag(args.Address,false);
			}
		}
		/// <summary>
		/// 检查名称格式合法性（字符类型、字符长度）
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private string OnValidAndGetNameError(string name)
		{
			// The second argument is the maximum name length passed to the shared validator.
			return ValidationNameHelper.GetNameError(name, 42);
		}
		/// <summary>
		/// 判断是否为Bool类型输入
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool OnValidTrueOrFalse(string name)
		{
			// Case-insensitive, so "true", "True" and "FALSE" all pass.
			var var = name;
			if (var.EqualsIgnoreCase("TRUE") || var.EqualsIgnoreCase("FALSE"))
			{
				return true;
			}
			return false;
		}
		private bool OnVaildIsNumberTrueOrFalse(string name)
		{
			var var = name;
			int i = -1;
			// Only a single character that parses to 0 or 1 passes; "01" fails on length and "5"
			// fails on value.
			if (var.Length == 1 && int.TryParse(var, out i))
			{
				if (i == 1 || i == 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 变量名称是否为POU名
		/// </summary>
		/// <param name="varname"></param>
		/// <returns></returns>
		private bool OnIsValidVarNameIsPOUName(string varname)
		{
			return PouManager?.IsPouExist(varname) ?? false;
		}
		/// <summary>
		/// 变量名称是否为Transition名
		/// </summary>
		/// <param name="varname"></param>
		/// <returns></returns>
		private bool OnIsValidVarNameIsTransitionName(string varname)
		{
			return PouManager?.IsTransitionExist(varname) ?? false;
		}
		/// <summary>
		/// 变量名为地址时将报错信息只报“至少填写一个字母”，其它报错信息均作提示，实际是为手动输入字母还是直接手动输入地址产生两种提示内容
		/// </summary>
		/// <param name="text"></param>
		/// <param name="nameError"></param>
		/// <returns></returns>
		private bool IsNeedVarNameError(string text, string nameError)
		{
			// Result false means the error is shown only as a hint. That happens in two cases: a
			// length error on a name containing ".", "[" or "]", or a special-character error on a
			// name containing "@E" whose text before the first "@" resolves to a variable. Both
			// comparisons use strings from the current language, so they must match the text
			// produced by GetNameError.
			bool result = true;
			string s1 = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION");//"文字超过指定长度";
			string s2 = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");//"特殊符號";
			if (nameError.Equals(s1))
			{
				if (text.Contains(".") || text.Contains("[") || text.Contains("]"))
				{
					result = false;
				}
			}
			else if (nameError.Equals(s2))
			{
				//中文导入后，变量名变为 阿拉伯数字字母的情况，符号表将报错 “变量名不符合规范”
				//应屏蔽以@E结尾的TAG导入名称
				//@E结尾的TAG导入到POU含义：
				//Transition：填脉冲 和 高低电平
				//SFC步：填脉冲，必须预先声明该脉冲变量
				//SFC动作：填信号位
				if (text.Contains("@E"))
				{
					//提取下@符号前的字符串 然后判断该变量名是否为全局变量的SYMBOL
					string leftText = text.Substring(0, text.IndexOf("@"));
					Variable variable;
					VarAddressManager.TryGetVarInLocalAndGlobal(VarWorkSheet as LocalVarWorkSheet, leftText, out variable, true);
					if (variable != null)
					{
						result = false;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Forwards the editor's request together with the POU this panel edits.
		/// </summary>
		private void SFCViewModel_OnPopupNewAction(AddActionEventArgs args)
		{
			OnPopupNewActionEvent?.Invoke(pou, args);
		}
		// 添加符号
		private void OnAddNewSymbol(object sender, SFCGetNewSymbolNameEventArgs e)
		{
			OnCreateViewToAddSymbol(e);
		}
		/// <summary>
		/// The single shared AddSymbolView is reset and pre-filled with the requested name, then
		/// shown in a modal window. Confirming copies the chosen name and data type into args;
		/// cancelling or closing leaves args untouched. The Closing handler removes the three
		/// handlers again so the shared view model does not collect them across repeated dialogs.
		/// </summary>
		private void OnCreateViewToAddSymbol(SFCGetNewSymbolNameEventArgs args)
		{
			AddSymbolViewModel addsymbolVM = addSymbolView.DataContext as AddSymbolViewModel;
			addsymbolVM.InitialDefaultValue();
			addsymbolVM.VariableModel.Name = args.NewName;

			// Key presses in the popup window are passed on to the dialog's view model.
			KeyEventHandler keydown = new KeyEventHandler((s, e) => { addsymbolVM.OnKeyDown(e); });

			PopupWindowView view = new PopupWindowView
			{
				ResizeMode = ResizeMode.CanMinimize,
				Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_VARIABLE_TO_POU"),
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ShowIcon = false,
				CustomContent = addSymbolView
			};
			view.KeyDown += keydown;

			EventHandler cancel = new EventHandler((s, e) => view.Close());
			ItemChangedEventHandler confirmed = new ItemChangedEventHandler((s, e) =>
			{
				Variable newItem = e.NewItem as Variable;
				args.SymbolName = newItem.Name;
				args.DataType = newItem.DataType;
				view.Close();
			});
			addsymbolVM.Cancel += cancel;
			addsymbolVM.Confirmed += confirmed;

			view.Closing += (s, e) =>
			{
				view.KeyDown -= keydown;
				addsymbolVM.Cancel -= cancel;
				addsymbolVM.Confirmed -= confirmed;
			};
			// ShowDialog blocks until the window closes, so args is already filled in when the
			// editor's request returns.
			view.ShowDialog();
		}
		/// <summary>
		/// Leaves args untouched when no lookup event is subscribed; an empty name yields a null
		/// Variable without a lookup.
		/// </summary>
		private void TryGetVariableByName(GetVariableEventArgs args)
		{
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
			{
				Variable variable = null;
				if(!string.IsNullOrEmpty(args.Name))
				{
					OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, args.Name, out variable, false);
				}
				args.Variable = variable;
			}
		}
		
		/// <summary>
		/// Looks the item up by name in the POU's action or transition manager and raises the
		/// matching open event; an unknown name or any other type raises nothing.
		/// </summary>
		private void SFCViewModel_OpenActionProgrammingEditor(string name, System.Type type)
		{
			if (type.Equals(typeof(SfcAction)))
			{
				SfcAction sfcAction = Pou.ActionManager.GetSFCActionItem(name);
				if (sfcAction != null)
				{
					OnOpenActionProgramEditor?.Invoke(sfcAction);
				}
			}
			else if (type.Equals(typeof(Transition)))
			{
				Transition transition = pou.TransitionManager.GetTransitionItem(name);
				if (transition != null)
				{
					OnOpenTransitionProgramEditor?.Invoke(transition);
				}
			}
		}
		private void DoubleClickEvent(object sender, ToolItemEventArgs e)
		{

		}
		private void KeyDownEvent(object sender, ToolItemEventArgs e)
		{

		}
		private void SFCEditorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{

		}

		#endregion

		#region Search Result
		/// <summary>
		/// Refreshes the project's local variable information for this POU before searching it;
		/// with no POU the result is an empty list.
		/// </summary>
		public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
		{
			List<IFindResultInfo> list = new List<IFindResultInfo>();
			if (pou != null)
			{
				ProgrammingProject?.UpdateLocalVarInfos(info, pou);
				list.AddRange(pou.FindAll(info));
			}
			return list;
		}

		/// <summary>
		/// Everything other than table focus, including no focus at all, is sent to the editor,
		/// which is therefore expected to be present.
		/// </summary>
		public bool FindNext(IFindReplaceInfo info)
		{
			if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				return variableTableVM.FindNext(info);
			}
			else
			{
				return ((SFCEditorView as UserControl).DataContext as SFCEditorViewModel).FindNext(info);
			}
		}

		public bool Replace(IFindReplaceInfo info)
		{
			// Replacing instructions in the current SFC document is refused with a message and
			// false, before any view is touched.
			if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument
			  && info.ProgrammingLookAtMode == ProgrammingLookAtMode.Instructions)
			{
				//在SFC程式編輯器不允許取代指令
				MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CurrnetDocumentCannotReplaceInstruction"),
					UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), MessageBoxImage.Asterisk);
				return false;
			}
			
			if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				return variableTableVM.Replace(info);
			}
			else
			{
				return ((SFCEditorView as UserControl).DataContext as SFCEditorViewModel).Replace(info);
			}
		}

		/// <summary>
		/// The refused case returns null, not an empty list. Otherwise both the variable table and
		/// the diagram are processed regardless of focus, table first, and their results are
		/// concatenated.
		/// </summary>
		public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
		{
			if (info.SearchDocumentMode == SearchDocumentMode.CurrentDocument
			  && info.ProgrammingLookAtMode == ProgrammingLookAtMode.Instructions)
			{
				//在SFC程式編輯器不允許取代指令
				MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CurrnetDocumentCannotReplaceInstruction"),
					UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), MessageBoxImage.Asterisk);
				return null;
			}
			List<IFindResultInfo> list = new List<IFindResultInfo>();

			var result = variableTableVM.ReplaceAll(info);
			list.AddRange(result);
			SFCEditorViewModel viewModel = (SFCEditorView as UserControl).DataContext as SFCEditorViewModel;
			// The editor is switched into replace-all mode only around its own ReplaceAll call and
			// switched back afterwards.
			viewModel.SetReplaceAllModel(true);
			var sfcResult = viewModel.ReplaceAll(info);
			list.AddRange(sfcResult);
			viewModel.SetReplaceAllModel(false);
			return list;
		}
		#endregion

		/// <summary>
		/// Monitor refreshes are skipped while the document is not visible on screen.
		/// </summary>
		public void Update()
		{
			if (!IsShowOnScreen)
			{
				return;
			}
			EditorViewModel?.MonitorUpdate();
		}

		/// <summary>
		/// Does nothing when no editor view model is attached.
		/// </summary>
		public void AddToMonitor()
		{
			EditorViewModel?.MonitorAdd();
		}


		#region Write To Device
		/// <summary>
		/// The state text is compared in upper case, so "true" writes "1"; any other text, not only
		/// "FALSE", writes "0". e.Result reports whether the device write was accepted.
		/// </summary>
		public void WriteBooleanToDevice(object sender, SFCWriteBooleanToDeviceEventArgs e)
		{
			string val = "0";
			if (e.State.ToUpper() == "TRUE")
			{
				val = "1";
			}
			else if (e.State.ToUpper() == "FALSE")
			{
				val = "0";
			}
			//强制ON/OFF
			bool b = DeviceInfoObject.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(e.Address, val, e.DisplayFormat,
				e.DisplayBit, 3, 0, isIecDecimalPlace);
			e.Result = b;
		}
		#endregion


		#region Implement OnDispose

		public event Action OnDisposedEvent;

		public void RaiseOnDisposeEvent()
		{
			OnDisposedEvent?.Invoke();
		}

		/// <summary>
		/// Listeners of OnDisposedEvent are notified before the base class disposes.
		/// </summary>
		protected override void OnDispose()
		{
			RaiseOnDisposeEvent();
			base.OnDispose();
		}

		/// <summary>
		/// Nothing happens unless the name resolves through the lookup event. A variable found in
		/// this POU's table gets its row selected and the table focused; otherwise its worksheet
		/// name is looked up among the global worksheets and GoToGlobalVariableTableEvent is raised
		/// with it.
		/// </summary>
		private void OnGoToVariableTableHandler(string variableName)
		{
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null
				&& OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, variableName, out var variable, false))
			{
				if ((VariableTableView as FrameworkElement)?.DataContext is VariableTableViewModel viewModel
					&& viewModel.TrySetCurrentRowByVarName(variableName))
				{
					FocusView = VariableTableView;
				}
				else if (TryGetGlobalVarWorksheet(variable.VarWorkSheetName, out var worksheet))
				{
					GoToGlobalVariableTableEvent?.Invoke(worksheet, variableName);
				}
			}
		}

		/// <summary>
		/// True exactly when the name resolves locally or globally, which is the precondition
		/// OnGoToVariableTableHandler checks.
		/// </summary>
		private bool CanGoToVariableTableHandler(string variableName)
		{
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null
				&& OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, variableName, out var variable, false))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when the name is a register-usage name of this POU.
		/// </summary>
		private bool CanGoToRegisterUsageHandler(string variableName)
		{
			string actualAddress = null;
			Tag.Type.BaseType type;
			if (VarAddressManager.TryGetRegisterUsageAddressAndType(pou.Name, variableName, out actualAddress, out type))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A register-usage name is swapped for its real address; any other text is passed on
		/// unchanged to the register usage view.
		/// </summary>
		private void OnGoToDeviceRegisterHandler(string variableName)
		{
			string actualAddress = null;
			Tag.Type.BaseType type;
			if (VarAddressManager.TryGetRegisterUsageAddressAndType(pou.Name, variableName, out actualAddress, out type))
			{
				variableName = actualAddress;
			}
			AddressManager?.OpenRegisterUsageView.Invoke(variableName);
		}

		/// <summary>
		/// A name found in the POU's local variables searches the current POU only; one found only
		/// through the local-and-global lookup searches at POU scope. An unresolved name raises
		/// nothing.
		/// </summary>
		private void OnFindAllReferenceHandler(string variableName)
		{
			IFindReplaceInfo findAllReferenceInfo = null;
			if (OnGraphicLangTryGetVarInLocalEvent != null)
			{
				Variable variable;
				if (OnGraphicLangTryGetVarInLocalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, variableName, out variable))
				{
					findAllReferenceInfo = FindAllReferenceUtility.GetFindAllReferenceInfo(variableName, FindAllReferenceType.CurrentPou);
				}
				else if (OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, variableName, out variable, false))
				{
					findAllReferenceInfo = FindAllReferenceUtility.GetFindAllReferenceInfo(variableName, FindAllReferenceType.POU);
				}
			}
			if (findAllReferenceInfo != null)
			{
				FindAllReferenceEvent?.Invoke(findAllReferenceInfo);
			}
		}

		private bool CanFindAllReferenceHandler(string variableName)
		{
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null
				&& OnGraphicLangTryGetVarInLocalAndGlobalEvent(pou.GetVarWorkSheet() as LocalVarWorkSheet, variableName, out var variable, false))
			{
				return true;
			}
			return false;
		}
		private void OnAddVarToMonitorTableHandler(string variableName)
		{
			((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				TryAddVarToMonitorTable(variableName);
		}

		/// <summary>
		/// Reports false when the table view or its view model is missing.
		/// </summary>
		private bool CanAddVarToMonitorTableHandler(string variableName)
		{
			return ((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				CanAddVarToMonitorTable(variableName) == true;
		}

		private void OnAddVarToDataTracerHandler(string variableName)
		{
			((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				TryAddVarToDataTracer(variableName);
		}

		private bool CanAddVarToDataTracerHandler(string variableName)
		{
			return ((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				CanAddVarToDataTracer(variableName) == true;
		}

		private void OnAddVarToDataLoggerHandler(string variableName)
		{
			((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				TryAddVarToDataLogger(variableName);
		}

		private bool CanAddVarToDataLoggerHandler(string variableName)
		{
			return ((VariableTableView as Control)?.DataContext as VariableTableViewModel)?.
				CanAddVarToDataLogger(variableName) == true;
		}

		private POU GetPouHandler()
		{
			return pou;
		}

		/// <summary>
		/// Returns false with a null worksheet when no GlobalVarManager is set or the name is
		/// unknown.
		/// </summary>
		private bool TryGetGlobalVarWorksheet(string worksheetName, out GlobalVarWorkSheet workSheet)
		{
			workSheet = null;
			if (globalVarManager?.TryGetVarWorkSheetByName(worksheetName, out workSheet) == true)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Implement Dispose

		/// <summary>
		/// isDispose is set first so clearing SFCEditorView below also clears its DataContext. The
		/// table view model is read before VariableTableView is cleared, because its expansion
		/// handler can only be removed through it. RemoveObserver is called on the adaptor
		/// directly, so a device must have been attached. Clearing the two views runs their
		/// setters, which detach focus handlers and unwire the editor.
		/// </summary>
		protected override void OnClosed()
		{
			isDispose = true;
			VariableTableViewModel variableTableViewModel = (VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel;

			PropertyChanged -= SFCViewModel_PropertyChanged;
			monitorAdaptor.RemoveObserver(this);
			monitorAdaptor = null;
			undoActionManager.Clear();
			undoActionManager = null;
			DisplayColor = null;
			GetIsReadOnlyWithNoMonitorable = null;
			// Assigning null through the property runs OnRegisterManager, which ignores null and
			// keeps ContentId.
			Pou = null;
			PouManager = null;
			GlobalVarManager = null;
			AddressManager = null;
			DutManager = null;
			LibraryFunction = null;
			VarAddressManager = null;
			VarTypeChecker = null;
			VariableTableView = null;
			KeyWordManager = null;
			SFCEditorView = null;
			FocusView = null;
			IntelliSenseFunction = null;
			AddSymbolView = null;
			if (switchFocusCmd is IDisposable)
			{
				(switchFocusCmd as IDisposable).Dispose();
			}
			switchFocusCmd = null;

			OnPopupNewActionEvent = null;
			OnGraphicLangTryGetVarInLocalAndGlobalEvent = null;
			OnGraphicLangTryGetFbPouByNameEvent = null;
			OnOpenActionProgramEditor = null;
			OnOpenTransitionProgramEditor = null;

			base.OnClosed();

			// Unsubscribed only after the base class has closed, using the view model captured at
			// the start.
			if (variableTableViewModel != null)
			{
				variableTableViewModel.IsExpandedChangedEvent -= SetExpanded;
			}
		}
		#endregion

		/// <summary>
		/// 保存当前文档特有的内容到元素（Programming元素中）
		/// 
		/// [序列化]
		/// </summary>
		/// <param name="element">保存元素</param>
		public override void SaveDocument(XElement element)
		{
			// Records the POU's GlobalId and, when the editor has a selection, the selected item's
			// ID as SubLocation; both pou and the editor must be present.
			XElement xEle = new XElement("Programming");
			xEle.Add(new XAttribute("GlobalId", pou.GlobalId.ToString()));
			if (EditorViewModel.IsHasSelectItem())
			{
				xEle.Add(new XAttribute("SubLocation", EditorViewModel.GetSeleItemID().ToString()));
			}
			element.Add(xEle);
		}

		/// <summary>
		/// Print the focused part of the document: the variable table or the SFC canvas.
		/// </summary>
		/// <param name="sender"></param>
		/// <returns></returns>
		public override bool PrintDocument(object sender)
		{
			var isPrintSuccess = false;
			if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				isPrintSuccess = ((DocumentPanelViewModel)((VariableTableView as Control)?.DataContext as VariableTableViewModel)).PrintDocument(sender);
			}
			else if (FocusView != null && FocusView.Equals(SFCEditorView))
			{
				isPrintSuccess = EditorViewModel.PrintCanvas(sender);
			}
			return isPrintSuccess;
		}

		/// <summary>
		/// Always true, even though PrintDocument can still return false when no view has focus.
		/// </summary>
		public override bool CanPrintDocument(object sender)
		{
			return true;
		}

		#region Search All
		/// <summary>
		/// An empty or null batch list returns an empty list without touching anything. Otherwise
		/// the register pairs are appended to info.BatchRegisterPairs, skipped when info or that
		/// list is null, and ReplaceAll runs with them; a null result from ReplaceAll becomes an
		/// empty list.
		/// </summary>
		public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
		{
			List<IFindResultInfo> list = new List<IFindResultInfo>();
			if (batchList == null || batchList.ToList().Count == 0)
			{
				return list;
			}
			if (batchReplaceRegisterStrategy == null)
			{
				// Created once with the AddressManager current at the first call and reused
				// afterwards.
				batchReplaceRegisterStrategy = new BatchReplaceRegisterStrategy(AddressManager);
			}
			var result = batchReplaceRegisterStrategy.GetRegisterPairs(batchList);
			info?.BatchRegisterPairs?.AddRange(result);
			var detail = ReplaceAll(info);
			if (detail != null && detail.Any())
			{
				list.AddRange(detail);
			}
			return list;
		}

		BatchReplaceRegisterStrategy batchReplaceRegisterStrategy;
		/// <summary>
		/// 处理BIT-BIT场景
		/// </summary>
		/// <param name="batch"></param>
		/// <param name="findRegister"></param>
		/// <param name="replaceRegister"></param>
		void BatchBitToBit(IBatchInfo batch, Addressing findRegister, Addressing replaceRegister)
		{
			for (int i = batch.DevicePoint; i > 0; i--)
			{
				//计算创建进位需要的新bit地址
				if (int.TryParse(findRegister.Length, out var iFindLength) && int.TryParse(findRegister.DecimalPlaceValue, out var iFindDecimalPlaceValue))
				{
					int iFindLength2;
					int iFindDecimalPlaceValue2 = (iFindDecimalPlaceValue + i) - 1;
					if (iFindDecimalPlaceValue2 >= 16)
					{
						iFindDecimalPlaceValue2 = (iFindDecimalPlaceValue2 % 16);
						iFindLength2 = iFindLength + (i - 1 + iFindDecimalPlaceValue) / 16;
					}
					else
					{
						iFindLength2 = iFindLength;
					}
					if (int.TryParse(replaceRegister.Length, out var iReplaceLength) && int.TryParse(replaceRegister.DecimalPlaceValue, out var iReplaceDecimalPlaceValue))
					{
						int iReplaceLength2;
						int iReplaceDecimalPlaceValue2 = (iReplaceDecimalPlaceValue + i) - 1;
						if (iReplaceDecimalPlaceValue2 >= 16)
						{
							iReplaceDecimalPlaceValue2 = (iReplaceDecimalPlaceValue2 % 16);
							iReplaceLength2 = iReplaceLength + (i - 1 + iReplaceDecimalPlaceValue) / 16;
						}
						else
						{
							iReplaceLength2 = iReplaceLength;
						}
						//创建进位需要的新bit地址
						var newBitAddrss = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
						//如果dev文件存在新的Bit则替换
						if (AddressManager.IsValidUserKeyinVarAddressInTag(newBitAddrss, false))
						{
							//替换新需求Bit地址- 进Grobject的Model里比较
							List<ISFCObject> list = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.ToList();
							foreach (ISFCObject item in list)
							{
								if (item is TransitionGraphObject)
								{
									//查询与替换Transition
									if ((item as TransitionGraphObject).Condition.Reference == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as TransitionGraphObject).Condition.Reference = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
								else if (item is Step)
								{
									//查询与替换Step
									if ((item as Step).Name == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as Step).Name = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
								else if (item is JumpStep)
								{
									//查询与替换JumpStep
									if ((item as JumpStep).TargetName == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as JumpStep).TargetName = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The find side steps whole words, Length + i - 1, while the replace side steps bits with
		/// carry. Example: DevicePoint 3, find Length 10, replace bit 15: at i = 3 the find text is
		/// the location plus "12", and the replace bit is 17, which becomes bit 1 of the next word.
		/// </summary>
		void BatchWordToBit(IBatchInfo batch, Addressing findRegister, Addressing replaceRegister)
		{
			for (int i = batch.DevicePoint; i > 0; i--)
			{
				if (int.TryParse(findRegister.Length, out var iFindLength))
				{
					var iFindLength2 = iFindLength + i - 1;
					if (int.TryParse(replaceRegister.Length, out var iReplaceLength) && int.TryParse(replaceRegister.DecimalPlaceValue, out var iReplaceDecimalPlaceValue))
					{
						int iReplaceLength2;
						int iReplaceDecimalPlaceValue2 = (iReplaceDecimalPlaceValue + i) - 1;
						if (iReplaceDecimalPlaceValue2 >= 16)
						{
							iReplaceDecimalPlaceValue2 = (iReplaceDecimalPlaceValue2 % 16);
							iReplaceLength2 = iReplaceLength + (i - 1 + iReplaceDecimalPlaceValue) / 16;
						}
						else
						{
							iReplaceLength2 = iReplaceLength;
						}
						//创建进位需要的新bit地址
						var newBitAddrss = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
						//如果dev文件存在新的Bit则替换
						if (AddressManager.IsValidUserKeyinVarAddressInTag(newBitAddrss, false))
						{
							//替换新需求Bit地址- 进Grobject的Model里比较
							List<ISFCObject> list = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.ToList();
							foreach (ISFCObject item in list)
							{
								if (item is TransitionGraphObject)
								{
									//查询与替换Transition
									if ((item as TransitionGraphObject).Condition.Reference == findRegister.Location + iFindLength2.ToString())
									{
										(item as TransitionGraphObject).Condition.Reference = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
								else if (item is Step)
								{
									//查询与替换Step
									if ((item as Step).Name == findRegister.Location + iFindLength2.ToString())
									{
										(item as Step).Name = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
								else if (item is JumpStep)
								{
									//查询与替换JumpStep
									if ((item as JumpStep).TargetName == findRegister.Location + iFindLength2.ToString())
									{
										(item as JumpStep).TargetName = replaceRegister.Location + iReplaceLength2.ToString() + "." + iReplaceDecimalPlaceValue2.ToString();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reverse of BatchWordToBit: the find side steps bits with carry into the word number, and
		/// the replace side steps whole words, Length + i - 1, with no bit part.
		/// </summary>
		void BatchBitToWord(IBatchInfo batch, Addressing findRegister, Addressing replaceRegister)
		{
			for (int i = batch.DevicePoint; i > 0; i--)
			{
				if (int.TryParse(findRegister.Length, out var iFindLength) && int.TryParse(findRegister.DecimalPlaceValue, out var iFindDecimalPlaceValue))
				{
					int iFindLength2;
					int iFindDecimalPlaceValue2 = (iFindDecimalPlaceValue + i) - 1;
					if (iFindDecimalPlaceValue2 >= 16)
					{
						iFindDecimalPlaceValue2 = (iFindDecimalPlaceValue2 % 16);
						iFindLength2 = iFindLength + (i - 1 + iFindDecimalPlaceValue) / 16;
					}
					else
					{
						iFindLength2 = iFindLength;
					}
					if (int.TryParse(replaceRegister.Length, out var iReplaceLength))
					{
						var iReplaceLength2 = iReplaceLength + i - 1;
						//创建进位需要的新bit地址
						var newBitAddrss = replaceRegister.Location + iReplaceLength2.ToString();
						//如果dev文件存在新的Bit则替换
						if (AddressManager.IsValidUserKeyinVarAddressInTag(newBitAddrss, false))
						{
							//替换新需求Bit地址- 进Grobject的Model里比较
							List<ISFCObject> list = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.ToList();
							foreach (ISFCObject item in list)
							{
								if (item is TransitionGraphObject)
								{
									//查询与替换Transition
									if ((item as TransitionGraphObject).Condition.Reference == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as TransitionGraphObject).Condition.Reference = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
								else if (item is Step)
								{
									//查询与替换Step
									if ((item as Step).Name == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as Step).Name = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
								else if (item is JumpStep)
								{
									//查询与替换JumpStep
									if ((item as JumpStep).TargetName == findRegister.Location + iFindLength2.ToString() + "." + iFindDecimalPlaceValue2.ToString())
									{
										(item as JumpStep).TargetName = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Offsets run from DevicePoint - 1 down to 0, so find Length 100 and replace Length 200
		/// with DevicePoint 2 map 101 to 201 and then 100 to 200. Walking downward keeps an upward
		/// shift over an overlapping range from renaming an object twice: for 100..101 to 101..102,
		/// 101 becomes 102 before 100 becomes 101.
		/// </summary>
		void BatchWordToWord(IBatchInfo batch, Addressing findRegister, Addressing replaceRegister)
		{
			for (int i = batch.DevicePoint - 1; i >= 0; i--)
			{
				if (int.TryParse(findRegister.Length, out var iFindLength))
				{
					var iFindLength2 = iFindLength + i;
					if (int.TryParse(replaceRegister.Length, out var iReplaceLength))
					{
						var iReplaceLength2 = iReplaceLength + i;
						//创建进位需要的新bit地址
						var newBitAddrss = replaceRegister.Location + iReplaceLength2.ToString();
						//如果dev文件存在新的Bit则替换
						if (AddressManager.IsValidUserKeyinVarAddressInTag(newBitAddrss, false))
						{
							//替换新需求Bit地址- 进Grobject的Model里比较
							List<ISFCObject> list = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.ToList();
							foreach (ISFCObject item in list)
							{
								if (item is TransitionGraphObject)
								{
									//查询与替换Transition
									if ((item as TransitionGraphObject).Condition.Reference == findRegister.Location + iFindLength2.ToString())
									{
										(item as TransitionGraphObject).Condition.Reference = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
								else if (item is Step)
								{
									//查询与替换Step
									if ((item as Step).Name == findRegister.Location + iFindLength2.ToString())
									{
										(item as Step).Name = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
								else if (item is JumpStep)
								{
									//查询与替换JumpStep
									if ((item as JumpStep).TargetName == findRegister.Location + iFindLength2.ToString())
									{
										(item as JumpStep).TargetName = replaceRegister.Location + iReplaceLength2.ToString();
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region ExpandVarTable

		/// <summary>
		/// Created on first read and reused.
		/// </summary>
		public ICommand ExpandVarTableCmd
		{
			get
			{
				return expandVarTableCmd ?? (expandVarTableCmd = DelegateCommandFactory.Create(OnExpandVarTable, true));
			}
		}

		/// <summary>
		/// Toggles the variable table's expansion, which requires its view model to be present,
		/// then gives keyboard focus back to the SFC canvas if the editor view exposes one.
		/// </summary>
		private void OnExpandVarTable()
		{
			var vt = (VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel;
			vt.IsExpanded = !vt.IsExpanded;
			(((SFCEditorView as SFCEditorView)?.DataContext 
				as SFCEditorViewModel)?.SFCCanvasView as UIElement)?.Focus();
		}

		#endregion
	}
}
