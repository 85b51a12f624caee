/*
 * Document panel view model for the CFC graphic editor. It builds a CFCKernel from the canvas form
 * and worksheet, and every editing command it exposes is a lazily created ICommand that forwards
 * to one kernel method. The constructor hooks the canvas GotFocus event and fills the context menu
 * with redo, undo, cut, copy, paste and delete commands taken from the framework command manager.
 * FocusView records which view, the canvas or the variable table control, last got focus.
 * GetCommandHandler uses it to send framework commands to the variable table's view model first,
 * and otherwise to handlers bound to this view model.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.CFCEditor.Command;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using VariableTableViewModel = PelreLin.DranoVel.VariableTable.VariableTableViewModel;
#endregion

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	public class CFCViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
	{
		#region Fields

		/// <summary>
		/// Canvas control passed to the constructor; its GotFocus event marks the CFC editor as the
		/// focused view for command rerouting.
		/// </summary>
		private CanvasForm canvasForm;
		/// <summary>
		/// Kernel that does all the editing work; each command method in this class is a one-line
		/// call into it.
		/// </summary>
		private CFCKernel cfcVM;

		/// <summary>
		/// Backing fields for the command properties; each stays null until its property is first
		/// read, then keeps that instance.
		/// </summary>
		private ICommand orderDataFlowCommand;
		private ICommand orderTopologyCommand;
		private ICommand orderUpCommand;
		private ICommand orderDownCommand;
		private ICommand orderBackCommand;
		private ICommand orderFrontCommand;
		private ICommand setIsEnableEnCommand;
		private ICommand undoCommand;
		private ICommand redoCommand;
		private ICommand deleteCommand;
		private ICommand cutCommand;
		private ICommand pasteCommand;
		private ICommand copyCommand;
		private ICommand insertADD;
		private ICommand insertOR;
		private ICommand insertOUT;
		private ICommand insertComment;
		private ICommand insertInput;
		private ICommand insertOutput;
		private ICommand insertFunctionBlock;
		private ICommand selectAll;

		private ICommand addInPin;
		private ICommand deleteInPin;
		private ICommand addOutPin;
		private ICommand setPinPositive;
		private ICommand setPinNegate;
		private ICommand setPinNone;
		private ICommand runAutoArrange;

		#endregion

		#region Properties

		/// <summary>
		/// Built on first access, so the constructor's Add calls always find a collection.
		/// </summary>
		private ObservableCollection<ICommandModel> contextMenuCommands;
		/// <summary>
		/// Gets or sets the collection of Context Menus that are specific to the GraphEditor.
		/// </summary>
		/// <value>
		/// The context menu commands.
		/// </value>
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


		public ICommand OrderDataFlowCommand
		{
			// The ?? assignment builds the command on the first read and returns the cached one
			// afterwards, so every binding shares one instance.
			get { return orderDataFlowCommand ?? (orderDataFlowCommand = DelegateCommandFactory.Create(OrderDataFlow, true)); }
		}

		public ICommand OrderTopologyCommand
		{
			get { return orderTopologyCommand ?? (orderTopologyCommand = DelegateCommandFactory.Create(OrderTopology, true)); }
		}

		public ICommand OrderUpCommand
		{
			get { return orderUpCommand ?? (orderUpCommand = DelegateCommandFactory.Create(OrderUp, true)); }
		}

		public ICommand OrderDownCommand
		{
			get { return orderDownCommand ?? (orderDownCommand = DelegateCommandFactory.Create(OrderDown, true)); }
		}

		public ICommand OrderBackCommand
		{
			get { return orderBackCommand ?? (orderBackCommand = DelegateCommandFactory.Create(OrderBack, true)); }
		}

		public ICommand OrderFrontCommand
		{
			get { return orderFrontCommand ?? (orderFrontCommand = DelegateCommandFactory.Create(OrderFront, true)); }
		}

		public ICommand SetIsEnableEnCommand
		{
			get { return setIsEnableEnCommand ?? (setIsEnableEnCommand = DelegateCommandFactory.Create(SetIsEnabledEn, true)); }
		}

		public ICommand UndoCommand
		{
			get { return undoCommand ?? (undoCommand = DelegateCommandFactory.Create(Undo, true)); }
		}

		public ICommand RedoCommand
		{
			get { return redoCommand ?? (redoCommand = DelegateCommandFactory.Create(Redo, true)); }
		}

		public ICommand DeleteCommand
		{
			// Delete, cut, paste and copy pass a kernel query instead of a constant, so whether
			// they can run follows the kernel's current state.
			get { return deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(Delete, CanDelete)); }
		}

		public ICommand CutCommand
		{
			get { return cutCommand ?? (cutCommand = DelegateCommandFactory.Create(Cut, CanCut)); }
		}

		public ICommand PasteCommand
		{
			get { return pasteCommand ?? (pasteCommand = DelegateCommandFactory.Create(Paste, CanPaste)); }
		}

		public ICommand CopyCommand
		{
			get { return copyCommand ?? (copyCommand = DelegateCommandFactory.Create(Copy, CanCopy)); }
		}

		public ICommand InsertADD
		{
			// Runs OnInsertADD, which calls the kernel's ToolAND.
			get { return insertADD ?? (insertADD = DelegateCommandFactory.Create(OnInsertADD, true)); }
		}

		public ICommand InsertOR
		{
			get { return insertOR ?? (insertOR = DelegateCommandFactory.Create(OnInsertOR, true)); }
		}

		public ICommand InsertOUT
		{
			get { return insertOUT ?? (insertOUT = DelegateCommandFactory.Create(OnInsertOUT, true)); }
		}

		public ICommand InsertComment
		{
			get { return insertComment ?? (insertComment = DelegateCommandFactory.Create(OnInsertComment, true)); }
		}

		public ICommand InsertInput
		{
			get { return insertInput ?? (insertInput = DelegateCommandFactory.Create(OnInsertInput, true)); }
		}

		public ICommand InsertOutput
		{
			get { return insertOutput ?? (insertOutput = DelegateCommandFactory.Create(OnInsertOutput, true)); }
		}

		public ICommand InsertFunctionBlock
		{
			get { return insertFunctionBlock ?? (insertFunctionBlock = DelegateCommandFactory.Create(OnInsertFunctionBlock, true)); }
		}

		public ICommand SelectAll
		{
			get { return selectAll ?? (selectAll = DelegateCommandFactory.Create(OnSelectAll, true)); }
		}

		/// <summary>
		/// The pin commands act on whatever the kernel currently targets; this class passes no pin
		/// or block argument.
		/// </summary>
		public ICommand AddInPin
		{
			get { return addInPin ?? (addInPin = DelegateCommandFactory.Create(OnAddInPin, true)); }
		}

		public ICommand DeleteInPin
		{
			get { return deleteInPin ?? (deleteInPin = DelegateCommandFactory.Create(OnDeleteInPin, true)); }
		}

		public ICommand AddOutPin
		{
			get { return addOutPin ?? (addOutPin = DelegateCommandFactory.Create(OnAddOutPin, true)); }
		}

		/// <summary>
		/// Runs OnSetPinPositive, which calls the kernel's SetPinEdge.
		/// </summary>
		public ICommand SetPinPositive
		{
			get { return setPinPositive ?? (setPinPositive = DelegateCommandFactory.Create(OnSetPinPositive, true)); }
		}

		public ICommand SetPinNegate
		{
			get { return setPinNegate ?? (setPinNegate = DelegateCommandFactory.Create(OnSetPinNegate, true)); }
		}

		/// <summary>
		/// Runs OnSetPinNone, which calls the kernel's SetPinStorageModifierType.
		/// </summary>
		public ICommand SetPinNone
		{
			get { return setPinNone ?? (setPinNone = DelegateCommandFactory.Create(OnSetPinNone, true)); }
		}

		public ICommand RunAutoArrange
		{
			get { return runAutoArrange ?? (runAutoArrange = DelegateCommandFactory.Create(OnRunAutoArrange, true)); }
		}
		#endregion

		/// <summary>
		/// canvasForm is stored before _canvasForm goes to the kernel by ref, so the field keeps
		/// the original reference even if the kernel reassigns the parameter.
		/// </summary>
		public CFCViewModel(CanvasForm _canvasForm, CFCWorkSheet cfcWorkSheet)
			: base()
		{
			this.canvasForm = _canvasForm;
			cfcVM = new CFCKernel(ref _canvasForm, "", cfcWorkSheet);
			// After this, any focus on the canvas sets FocusView to it, which sends
			// GetCommandHandler past the variable table branch.
			canvasForm.GotFocus += CfcEditorViewGotFocus;

			// Framework command objects are looked up by type and cast to ICommandModel; the menu
			// order follows the Add order: redo, undo, cut, copy, paste, delete.
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(RedoCommand)));
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(UndoCommand)));
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
			ContextMenuCommands.Add((ICommandModel)UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
		}

		#region Override and event handling
		/// <summary>
		/// Handlers from here to OnRunAutoArrange carry no logic of their own; behaviour changes
		/// belong in CFCKernel.
		/// </summary>
		private void OrderDataFlow()
		{
			cfcVM.ExecutionOrderDataFlow();
		}

		private void OrderTopology()
		{
			cfcVM.ExecutionOrderTopology();
		}

		private void OrderUp()
		{
			cfcVM.ExecutionOrderUp();
		}

		private void OrderDown()
		{
			cfcVM.ExecutionOrderDown();
		}

		private void OrderBack()
		{
			cfcVM.ExecutionOrderBack();
		}

		private void OrderFront()
		{
			cfcVM.ExecutionOrderFront();
		}

		private void SetIsEnabledEn()
		{
			cfcVM.SetEnableEN();
		}

		private void Undo()
		{
			cfcVM.Undo();
		}

		private void Redo()
		{
			cfcVM.Redo();
		}

		/// <summary>
		/// Enablement predicate for DeleteCommand; the answer comes straight from the kernel.
		/// </summary>
		private bool CanDelete()
		{
			return cfcVM.CanDelete();
		}

		private void Delete()
		{
			cfcVM.Delete();
		}

		private bool CanCut()
		{
			return cfcVM.CanCut();
		}

		private void Cut()
		{
			cfcVM.Cut();
		}

		private bool CanCopy()
		{
			return cfcVM.CanCopy();
		}

		private void Copy()
		{
			cfcVM.Copy();
		}

		private bool CanPaste()
		{
			return cfcVM.CanPaste();
		}

		private void Paste()
		{
			cfcVM.Paste();
		}

		private void OnInsertADD()
		{
			cfcVM.ToolAND();
		}

		private void OnInsertOR()
		{
			cfcVM.ToolOR();
		}

		private void OnInsertOUT()
		{
			cfcVM.ToolOUT();
		}

		private void OnInsertComment()
		{
			cfcVM.ToolComment();
		}

		private void OnInsertInput()
		{
			cfcVM.ToolInput();
		}

		private void OnInsertOutput()
		{
			cfcVM.ToolOutput();
		}

		private void OnInsertFunctionBlock()
		{
			cfcVM.ToolFunctionBlock();
		}

		private void OnSelectAll()
		{
			cfcVM.SelectAll();
		}

		private void OnAddInPin()
		{
			cfcVM.AddInPin();
		}

		/// <summary>
		/// Runs for the DeleteInPin command; calls the kernel's DeletePin.
		/// </summary>
		private void OnDeleteInPin()
		{
			cfcVM.DeletePin();
		}

		private void OnAddOutPin()
		{
			cfcVM.AddOutPin();
		}

		private void OnSetPinPositive()
		{
			cfcVM.SetPinEdge();
		}

		private void OnSetPinNegate()
		{
			cfcVM.SetPinNegate();
		}

		private void OnSetPinNone()
		{
			cfcVM.SetPinStorageModifierType();
		}

		private void OnRunAutoArrange()
		{
			cfcVM.AutoArrange();
		}

		private void OnUpdateVariables(List<string> variables)
		{
		}
		#endregion
		#region Command Rerouting
		/// <summary>
		/// Holds the sender of the last GotFocus event handled here; GetCommandHandler compares it
		/// with VariableTableView by Equals.
		/// </summary>
		public object FocusView
		{
			// The value lives in the base class property store through GetProperty and
			// SetProperty, not in a field of this class.
			get { return GetProperty(() => FocusView); }
			set
			{
				SetProperty(() => FocusView, value);
			}
		}

		public object VariableTableView
		{
			get { return GetProperty(() => VariableTableView); }
			set
			{
				// The old control's GotFocus handler is removed before replacement, so a discarded
				// view can no longer set FocusView.
				if (VariableTableView != value)
				{
					if (VariableTableView != null)
					{
						(VariableTableView as UserControl).GotFocus -= VariableTableView_GotFocus;
					}
				}
				// OnVariableTableViewChanged is passed as the change callback and attaches the
				// focus handler to the new control.
				SetProperty(() => VariableTableView, value, OnVariableTableViewChanged);
			}
		}

		/// <summary>
		/// Pairs with the unsubscribe in the setter, so each control assigned here gets the handler
		/// once.
		/// </summary>
		public void OnVariableTableViewChanged()
		{
			(VariableTableView as UserControl).GotFocus += VariableTableView_GotFocus;
		}

		/// <summary>
		/// Makes the variable table the focused view, so its view model is asked first for command
		/// handlers.
		/// </summary>
		void VariableTableView_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			FocusView = sender;
		}

		/// <summary>
		/// Makes the canvas the focused view; since it is not VariableTableView, command lookup
		/// goes straight to this class's handlers.
		/// </summary>
		private void CfcEditorViewGotFocus(object sender, EventArgs e)
		{
			FocusView = sender;
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			ICommandHandler handler = null;
			// The variable table is consulted only while it is the focused view; a null answer
			// from its view model falls through to the CFC handlers below.
			if (FocusView != null && FocusView.Equals(VariableTableView))
			{
				handler = ((VariableTableView as UserControl)?.DataContext as VariableTableViewModel).GetCommandHandler(command);
			}
			// A non-null handler from the variable table wins, and no CFC handler is created.
			if (handler != null)
			{
				return handler;
			}

			// The is tests run in order and the first matching type wins; each call creates a new
			// handler bound to this view model.
			if (command is RedoCommand)
			{
				handler = new RedoCommandHandler(this);
			}
			else if (command is UndoCommand)
			{
				handler = new UndoCommandHandler(this);
			}
			else if (command is CutCommand)
			{
				handler = new CutCommandHandler(this);
			}
			else if (command is CopyCommand)
			{
				handler = new CopyCommandHandler(this);
			}
			else if (command is PasteCommand)
			{
				handler = new PasteCommandHandler(this);
			}
			else if (command is DeleteCommand)
			{
				handler = new DeleteCommandHandler(this);
			}
			else if (command is BookmarkToggleCommand)
			{
				handler = new BookmarkToggleCommandHandler(this);
			}
			else if (command is BookmarkDisableCommand)
			{
				// BookmarkDisableCommand is paired with BookmarkDisableAllCommandHandler.
				handler = new BookmarkDisableAllCommandHandler(this);
			}
			else if (command is BookmarkEnableCommand)
			{
				handler = new BookmarkEnableCommandHandler(this);
			}
			else if (command is BookmarkPreviousCommand)
			{
				handler = new BookmarkPreviousCommandHandler(this);
			}
			else if (command is BookmarkNextCommand)
			{
				handler = new BookmarkNextCommandHandler(this);
			}
			else if (command is BookmarksClearAllCommand)
			{
				handler = new BookmarksClearCommandHandler(this);
			}
			else if (command is BookmarkPreviousInDocCommand)
			{
				handler = new BookmarkPreviousInDocCommandHandler(this);
			}
			else if (command is BookmarkNextInDocCommand)
			{
				handler = new BookmarkNextInDocCommandHandler(this);
			}
			else if (command is BookmarksClearAllInDocCommand)
			{
				handler = new BookmarksClearInDocCommandHandler(this);
			}
			// Returns null when the variable table gave no handler and no type test matched.
			return handler;
		}
		#endregion
	}

}
