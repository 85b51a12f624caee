// The editor view model's own members that no file of part 134 holds (its constructor, the properties
// that 145's PouViewManager sets, the events the view and 145 attach to, and the helpers the other
// parts call), written from their callers in 134 and 145.
using System;
using System.Linq;
using System.Windows;
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using Obledex.GraphicEngine.CFC.Enums;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using SolsaVel.Programming.CFC;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel
    {
        /// <summary>
        /// Ties the view model to the graphic editor: the editor asks it for its operator list,
        /// its toolbar and context-menu commands, the information of blocks, labels and variables,
        /// and sends it the values written while monitoring.
        /// </summary>
        public CFCEditViewModel(CfcGraphicViewContainer container)
        {
            cfcContainer = container;
            componentCommandMgr = new CfcUiCommandManager(this);

            Controller controller = Controller;
            controller.UiSupportHandler.GetOpApiListEvt = GetOpApiList;
            controller.UiSupportHandler.GetToolBarMenuItemListEvt = GetToolBarMenuList;
            controller.UiSupportHandler.GetPopupMenuItemListEvt = GetPopupMenuList;
            controller.UiSupportHandler.RefreshMenuItemEvt = RefreshMenuItem;
            controller.UiSupportOnlineHandleer.SetBitDeviceOnOffEvt = SetBitDeviceOnOff;
            controller.UiSupportOnlineHandleer.SetRegisterValueEvt = SetRegisterValue;
            controller.IntellisenseHandle.GetSpecifyDataTypeIdentifierSuggestedListEvt = GetSpecifyDataTypeIdentifierSuggestedList;

            if (controller.WorkSheet.AppImpFuncObj is CfcAppImpFuncObject appImpFuncObj)
            {
                appImpFuncObj.GetApiBlockInfoEvt += GetApiBlockInformation;
                appImpFuncObj.GetLabelInfoEvt += GetLabelInformation;
                appImpFuncObj.GetVariableInfoEvt += GetVariableInformation;
                appImpFuncObj.GetNormalizeRegisterDeviceNameEvt += GetNormalizeRegisterDeviceName;
            }
        }

        #region Editor

        public CfcGraphicViewContainer CfcContainer => cfcContainer;

        /// <summary>The controller of the graphic editor; null once the view model is disposed.</summary>
        public Controller Controller => cfcContainer?.GraphicControl?.Controller;

        internal CfcUiCommandManager UiCommandManager => componentCommandMgr;

        public CfcEditView CfcEditorView { get; set; }

        public object FocusView { get; set; }

        #endregion

        #region What the project manager sets

        public POU Pou
        {
            get { return curPou; }
            set
            {
                curPou = value;
                GlobalId = value?.GlobalId ?? Guid.Empty;
                POUName = value?.Name;
                DisplayName = value?.Name;
            }
        }

        public FbInstance FbInstance
        {
            get { return fbInstance; }
            set { fbInstance = value; }
        }

        public ProgrammingProject Project
        {
            get { return programmingProject; }
            set
            {
                programmingProject = value;
                variableHelper = value != null ? new VariableHelper(value) : null;
            }
        }

        public ProgrammingProjectFileReader ProjectReader
        {
            get { return projectReader; }
            set { projectReader = value; }
        }

        public new DeviceInfoObject DeviceInfoObject
        {
            get { return deviceInfoObject; }
            set
            {
                deviceInfoObject = value;
                base.DeviceInfoObject = value;
                if (value != null && cfcContainer != null)
                {
                    SynchronizeDeviceInfoObjectStatus();
                }
            }
        }

        public AddressManager AddressManager
        {
            get { return addressManager; }
            set { addressManager = value; }
        }

        public AddressCommentManager AddressCommentManager
        {
            get { return addressCommentManager; }
            set { addressCommentManager = value; }
        }

        public VarSubCmtManager VarSubCmtManager
        {
            get { return varSubCmtManager; }
            set { varSubCmtManager = value; }
        }

        public VarAddressManager VarAddressManager
        {
            get { return varAddressManager; }
            set { varAddressManager = value; }
        }

        public VarNameChecker VarNameChecker
        {
            get { return varNameChecker; }
            set { varNameChecker = value; }
        }

        public VariableTable.IVariableOptionManager VariableOptionManager
        {
            get { return variableOptionManager; }
            set { variableOptionManager = value; }
        }

        public LibraryFunction LibraryFunction
        {
            get { return libraryFunction; }
            set { libraryFunction = value; }
        }

        public InstructionWizardManager InstructionWizardManager { get; set; }

        public VariableTable.AddSymbolView AddSymbolView
        {
            get { return addSymbolView; }
            set { addSymbolView = value; }
        }

        /// <summary>The local variable table shown above the chart.</summary>
        public object VariableTableView
        {
            get { return GetProperty(() => VariableTableView); }
            set { SetProperty(() => VariableTableView, value); }
        }

        internal VariableHelper VariableHelper => variableHelper;

        /// <summary>Keywords that a variable name may not take; they come with the device's instruction set.</summary>
        private Checker.KeyWord.KeyWordManager keyWordManager => InstructionWizardManager?.KeyWordManager;

        #endregion

        #region Variable table

        public event Action<bool> IsExpandedChangedEvent;

        public event Action HideVariableTableEvent;

        /// <summary>Whether the local variable table may be shown (an FB instance shows none).</summary>
        public bool CanShowVariableTable => VariableTableView != null && fbInstance == null;

        public bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }
            set
            {
                if (SetProperty(() => IsExpanded, value))
                {
                    IsExpandedChangedEvent?.Invoke(value);
                }
            }
        }

        #endregion

        #region Events

        public event Action OnDisposedEvent
        {
            add { _OnDisposedEvent += value; }
            remove { _OnDisposedEvent -= value; }
        }

        public event Action<POU> GoToPouDefinitionEvent
        {
            add { _GoToPouDefinitionEvent += value; }
            remove { _GoToPouDefinitionEvent -= value; }
        }

        public event Action<FbInstance, ProgramLocation> InvokeFbInstanceViewEvent
        {
            add { _InvokeFbInstanceViewEvent += value; }
            remove { _InvokeFbInstanceViewEvent -= value; }
        }

        public event Action<GlobalVarWorkSheet, string> GoToGlobalVariableTableEvent
        {
            add { _GoToGlobalVariableTableEvent += value; }
            remove { _GoToGlobalVariableTableEvent -= value; }
        }

        public event Action<POU, string> GoToLocalVariableTableEvent
        {
            add { _GoToLocalVariableTableEvent += value; }
            remove { _GoToLocalVariableTableEvent -= value; }
        }

        #endregion

        #region IPouEditor

        public Guid GlobalId { get; set; }

        public string POUName { get; set; }

        public string FBInstancePrefix { get; set; }

        public VarWorkSheet VarWorkSheet => curPou?.GetVarWorkSheet();

        #endregion

        public SetRegisterWrappedModel SetRegisterWrappedModel => setRegisterWrappedModel;

        public event Action<IFindReplaceInfo> FindAllReferenceEvent
        {
            add { _FindAllReferenceEvent += value; }
            remove { _FindAllReferenceEvent -= value; }
        }

        /// <summary>
        /// The edit commands of the main menu act on the chart, unless the variable table has the
        /// focus, which then handles them itself.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                return ((VariableTableView as System.Windows.Controls.UserControl)?.DataContext as ICommandRerouter)?.GetCommandHandler(command);
            }

            switch (command)
            {
                case UndoCommand _: return new UndoCommandHandler(this);
                case RedoCommand _: return new RedoCommandHandler(this);
                case CopyCommand _: return new CopyCommandHandler(this);
                case CutCommand _: return new CutCommandHandler(this);
                case PasteCommand _: return new PasteCommandHandler(this);
                case DeleteCommand _: return new DeleteCommandHandler(this);
                case SelectAllCommand _: return new SelectAllCommandHandler(this);
                case BookmarkToggleCommand _: return new ToggleBookmarkCommandHandler(this);
                case BookmarkNextInDocCommand _: return new BookmarkNextInDocCommandHandler(this);
                case BookmarkPreviousInDocCommand _: return new BookmarkPreviousInDocCommandHandler(this);
                case BookmarksClearAllInDocCommand _: return new ClearAllBookmarkInDocCommandHandler(this);
                case BookmarksClearAllCommand _: return new ClearAllBookmarkCommandHandler(this);
            }

            return null;
        }

        /// <summary>
        /// Called by the project manager once every property is set: the search logics and the
        /// variable name checks follow the POU.
        /// </summary>
        public void Init()
        {
            if (programmingProject != null && curPou != null)
            {
                varNameChecker = varNameChecker ?? new VarNameChecker(programmingProject);
            }

            if (FbInstance != null)
            {
                HideVariableTableEvent?.Invoke();
            }

            SynchronizeDeviceInfoObjectStatus();
        }

        /// <summary>First load of the view: bookmarks and the variable table as the POU left them.</summary>
        public void View_Loaded()
        {
            if (isFirstViewLoaded)
            {
                return;
            }

            isFirstViewLoaded = true;
            if (!CanShowVariableTable)
            {
                HideVariableTableEvent?.Invoke();
            }
            else
            {
                IsExpandedChangedEvent?.Invoke(IsExpanded);
            }

            ReloadBookmarks(true);
        }

        /// <summary>
        /// Follows the device: the chart can be edited while the device is offline, or in online
        /// edit mode when this editor is the target; an FB instance or a read-only POU never.
        /// </summary>
        private void SynchronizeDeviceInfoObjectStatus()
        {
            if (deviceInfoObject != null)
            {
                IsOnline = deviceInfoObject.IsOnline;
                IsDebugMode = deviceInfoObject.IsDebugMode;
            }

            bool canEdit = fbInstance == null
                && curPou?.IsReadOnly != true
                && (!IsOnline || CheckOnlineEditTarget);
            Controller?.SetEditMode(canEdit ? EditModes.CanEdit : EditModes.NotEdit);
            Controller?.UpdateButtonStatus();
        }

        private string GetEditorName()
        {
            return fbInstance != null ? fbInstance.Name : curPou?.Name ?? string.Empty;
        }

        private bool CanShowPouWindow(POU pou)
        {
            return pou != null && !pou.IsDeltaLib;
        }

        private void PopupMsgBox(string messageKey, string captionKey, MessageBoxImage image)
        {
            MessageBox.Show(UIFrameworkManager.LanguageManager.GetString(messageKey),
                UIFrameworkManager.LanguageManager.GetString(captionKey), MessageBoxButton.OK, image);
        }

        #region Instruction wizard

        public bool CanInvokeInstructionWizard =>
            InstructionWizardManager != null && Controller != null && Controller.CanEdit && deviceInfoObject?.IsOnline != true;

        /// <summary>The wizard builds an instruction; its name becomes a block on the chart.</summary>
        public void OnInvokeInstructionWizard()
        {
            if (deviceInfoObject?.IsOnline == true)
            {
                PopupMsgBox("PRG_W_Online_Cannot_Invoke_InstructionWizard", "BOP_INFORMATION", MessageBoxImage.Warning);
                return;
            }

            if (!CanInvokeInstructionWizard)
            {
                return;
            }

            var view = new InstructionWizardView(InstructionWizardManager, programmingLanguage: ProgrammingLanguage.CFC) { POU = curPou };
            view.Confirmed += text =>
            {
                string apiName = text?.Trim().Split(' ', '(').FirstOrDefault();
                var blockInfo = string.IsNullOrEmpty(apiName) ? null : GetApiBlockInformation(apiName);
                if (blockInfo != null)
                {
                    CreateCommandBlock(blockInfo, false);
                }
            };
            view.ShowWindow();
            view.Dispose();
        }

        #endregion
    }
}
