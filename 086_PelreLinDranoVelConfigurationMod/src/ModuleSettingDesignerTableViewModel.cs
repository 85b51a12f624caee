/*
 * View model behind the module table: it holds the module setting manager, caches its ModuleEdit,
 * and exposes the selection plus cut, copy, paste, delete and open-parameter commands.
 * SelectedTreeListItem has no backing field: the getter reads the selected rack's SelectModule,
 * and the setter routes the value there through DistinguishSelectedItem, mapping an axis to the
 * module that owns it. The constructor subscribes to the selected rack's PropertyChanged, so a
 * SelectModule change from anywhere raises a SelectedTreeListItem notification. Each command is
 * created lazily through DelegateCommandFactory, and its can-execute asks ModuleEdit about the
 * current module and rack. GetCommandHandler maps framework command objects to new handlers built
 * on the same manager.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    public class ModuleSettingDesignerTableViewModel : DocumentPanelViewModel, ICommandRerouter
    {
        /// <summary>
        /// Cached in the constructor and used by the execute methods. The can-execute methods read
        /// ModuleSettingManager.ModuleEdit on every call instead, so both paths match only while
        /// the manager keeps the same ModuleEdit object.
        /// </summary>
        private IModuleEdit moduleEdit;
        #region 屬性
        /// <summary>
        /// ModuleSetting管理者(顯示用)
        /// </summary>
        public ModuleSettingManager ModuleSettingManager
        {
            get { return GetProperty(() => ModuleSettingManager); }
            private set { SetProperty(() => ModuleSettingManager, value); }
        }

        public object SelectedTreeListItem
        {
            get
            {
                // Returns null when the manager or its selected rack is missing.
                return ModuleSettingManager?.SelectRack?.SelectModule;
            }
            set
            {
                // Nothing is stored here; the rack's SelectModule is the single source of the
                // selection.
                DistinguishSelectedItem(value);
            }
        }

        public QuamevikContextMenuViewModel QuamevikContextMenuViewModel
        {
            get
            {
                return GetProperty(() => this.QuamevikContextMenuViewModel);
            }
            private set
            {
                SetProperty(() => this.QuamevikContextMenuViewModel, value);
            }
        }

        /// <summary>
        /// Only HWAxis and GeneralModule values change the selection. Null or any other type is
        /// ignored, so binding null here does not clear the selection.
        /// </summary>
        private void DistinguishSelectedItem(object obj)
        {
            if (obj is HWAxis)
            {
                HWAxis selectAxis = obj as HWAxis;
                // Skips modules with a null AxisList and takes the first module whose list
                // contains the axis by reference equality. For example, if axis X sits in module
                // M2's list, M2 becomes selected.
                object selectAxisInModule = ModuleSettingManager?.SelectRack?.ModuleList?.Where(x => x.AxisList != null)?.Where(x => x.AxisList.Any(y => y == selectAxis))?.FirstOrDefault();

                if (selectAxisInModule != null)
                {
                    this.ModuleSettingManager.SelectRack.SelectModule = selectAxisInModule as IModule;
                    // Assigning the property re-enters the setter with the module, and for a
                    // GeneralModule that sets the same SelectModule again.
                    this.SelectedTreeListItem = selectAxisInModule as IModule;
                    return;
                }
            }
            else if (obj is GeneralModule)
            {
                GeneralModule b = obj as GeneralModule;
                // Has no null check, so this branch requires a selected rack.
                this.ModuleSettingManager.SelectRack.SelectModule = b;
            }
        }

        #endregion

        #region command

        #region OpenParameterView        
        private ICommand onOpenParameterViewCommand;

        public ICommand OpenParameterViewCommand
        {
            get
            {
                // The command is built once on first read, and the setter can replace it.
                if (null == onOpenParameterViewCommand)
                    onOpenParameterViewCommand = DelegateCommandFactory.Create(OnOpenParameterSettingView, CanOpenParameterSettingViewExecute);
                return onOpenParameterViewCommand;
            }
            set
            {
                onOpenParameterViewCommand = value;
            }
        }


        /// <summary>
        /// 開啟該模組參數設定視窗
        /// 1. 器材設定書圖(property contents不用再開啟視窗)。
        /// 2. 虛擬模組(虛擬模組相關之屬性)，在器材設定治具上點選虛擬模組屬性，則會有畫面浮出。
        /// </summary>
        private void OnOpenParameterSettingView()
        {
            // With no selected module, neither branch runs.
            IModule module = this.ModuleSettingManager?.SelectRack?.SelectModule;

            if (module != null && module.IsDummyModule)  //虛擬模組
            {
                // A dummy module opens a modal toolbox dialog built from the manager and that
                // module.
                ModuleListToolBoxView item1 = new ModuleListToolBoxView(ModuleSettingManager, module);
                item1.ShowDialog();
            }
            else if (module != null && !module.IsDummyModule)   //實體模組
            {
                // A real module runs its DoubleClick delegate, if one is set.
                module.DoubleClick?.Invoke(); //將Param設定視窗打開   
            }
        }

        /// <summary>
        /// 能否開啟模組設定視窗
        /// 1. 虛擬模組且不是一般slot以外的虛擬模組。
        /// </summary>
        private bool CanOpenParameterSettingViewExecute()
        {
            // The command is enabled only when the selection is a DummyModule whose ModuleType is
            // Else, so through this command the real-module branch stays unavailable.
            bool res = false;

            //如果已經虛擬模組
            if (this.ModuleSettingManager?.SelectRack?.SelectModule as DummyModule != null)
            {
                //去掉else(general slot)以外的虛擬模組
                if (this.ModuleSettingManager.SelectRack.SelectModule.ModuleType == ModuleType.Else)
                {
                    res = true;
                }
            }

            return res;
        }


        #endregion

        #region cut
        private ICommand onCutCommand;

        public ICommand CutCommand
        {
            get
            {
                if (null == onCutCommand)
                    onCutCommand = DelegateCommandFactory.Create(OnCutExecute, CanCutExecute);
                return onCutCommand;
            }
            set
            {
                onCutCommand = value;
            }
        }

        private void OnCutExecute()
        {
            // There is no null guard on SelectRack here. CanCut is asked again at execution
            // because the selection may change after the can-execute query.
            IModule module = ModuleSettingManager.SelectRack.SelectModule;

            if (moduleEdit.CanCut(module, ModuleSettingManager?.SelectRack))
            {
                moduleEdit.ExecuteCut(module, ModuleSettingManager?.SelectRack);
            }
        }
        /// <summary>
        /// Cancels the pending edit action through the cached moduleEdit, the same call the view
        /// makes on Escape.
        /// </summary>
        private void OnEscapeExecute()
        {
            this.moduleEdit.CancelAction();
        }
        #endregion

        #region copy
        private ICommand onCopyCommand;

        public ICommand CopyCommand
        {
            get
            {
                if (null == onCopyCommand)
                    onCopyCommand = DelegateCommandFactory.Create(OnCopyExecute, CanCopyExecute);
                return onCopyCommand;
            }
            set
            {
                onCopyCommand = value;
            }
        }

        private void OnCopyExecute()
        {
            IModule module = this.ModuleSettingManager.SelectRack.SelectModule;

            if (moduleEdit.CanCopy(module, ModuleSettingManager?.SelectRack))
            {
                // Unlike the other actions, ExecuteCopy receives only the module and not the rack.
                moduleEdit.ExecuteCopy(module);
            }
        }
        #endregion

        #region paste
        private ICommand onPasteCommand;

        public ICommand PasteCommand
        {
            get
            {
                if (null == onPasteCommand)
                    onPasteCommand = DelegateCommandFactory.Create(OnPasteExecute, CanPasteExecute);
                return onPasteCommand;
            }
            set
            {
                onPasteCommand = value;
            }
        }
        private void OnPasteExecute()
        {
            IModule module = this.ModuleSettingManager.SelectRack.SelectModule;

            if (moduleEdit.CanPaste(module, ModuleSettingManager?.SelectRack))
            {
                // The currently selected module serves as the paste target.
                moduleEdit.ExecutePaste(module, ModuleSettingManager?.SelectRack);
            }
        }
        #endregion

        #region delete
        private ICommand onDeleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                if (null == onDeleteCommand)
                    onDeleteCommand = DelegateCommandFactory.Create(OnDeleteExecute, CanDeleteExecute);
                return onDeleteCommand;
            }
            set
            {
                onDeleteCommand = value;
            }
        }

        private void OnDeleteExecute()
        {
            IModule module = this.ModuleSettingManager.SelectRack.SelectModule;

            if (moduleEdit.CanDelete(module, ModuleSettingManager?.SelectRack))
            {
                // Deletion goes through the same check-then-execute pair as cut and paste.
                moduleEdit.ExecuteDelete(module, ModuleSettingManager?.SelectRack);
            }
        }

        private void OnEscape()
        {
            moduleEdit.CancelAction();
        }
        #endregion

        private bool CanCopyExecute()
        {
            // A missing rack or module is passed on as null, so ModuleEdit decides what null
            // means.
            return this.ModuleSettingManager.ModuleEdit.CanCopy(ModuleSettingManager?.SelectRack?.SelectModule, ModuleSettingManager?.SelectRack);
        }

        private bool CanDeleteExecute()
        {
            return this.ModuleSettingManager.ModuleEdit.CanDelete(ModuleSettingManager?.SelectRack?.SelectModule, ModuleSettingManager?.SelectRack);
        }

        private bool CanPasteExecute()
        {
            return ModuleSettingManager.ModuleEdit.CanPaste(ModuleSettingManager?.SelectRack?.SelectModule, ModuleSettingManager?.SelectRack);
        }

        private bool CanCutExecute()
        {
            return this.ModuleSettingManager.ModuleEdit.CanCut(ModuleSettingManager?.SelectRack?.SelectModule, ModuleSettingManager?.SelectRack);
        }
        #endregion
        public ModuleSettingDesignerTableViewModel(ModuleSettingManager moduleManager)
        {
            this.ModuleSettingManager = moduleManager;
            // The rack must be non-null and an EnityRackBase, or the cast gives null and the
            // subscription throws. Only the rack present at construction is observed.
            moduleEdit = this.ModuleSettingManager.ModuleEdit;

            //監控SelectRack下的SelectModule的變化
            (this.ModuleSettingManager.SelectRack as EnityRackBase).PropertyChanged += ModuleSettingDesignerTableViewModel_PropertyChanged;

            this.QuamevikContextMenuViewModel = new QuamevikContextMenuViewModel();
        }

        private void ModuleSettingDesignerTableViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property name as a string, so renaming SelectModule would silently stop
            // the refresh.
            if (e.PropertyName == "SelectModule")
            {
                this.RaisePropertyChanged("SelectedTreeListItem");
            }
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns null for any command type not listed below.
            ICommandHandler handler = null;

            if (command is PelreLin.DranoVel.UIFramework.Commands.CutCommand)
            {
                handler = new CutCommandHandler(this.ModuleSettingManager);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.CopyCommand)
            {
                handler = new CopyCommandHandler(this.ModuleSettingManager);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.PasteCommand)
            {
                handler = new PasteCommandHandler(this.ModuleSettingManager);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.DeleteCommand)
            {
                handler = new DeleteCommandHandler(this.ModuleSettingManager);
            }
            else if (command is PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK.OpenParameterViewCommand)
            {
                handler = new OpenParameterViewCommandHandler(this.ModuleSettingManager);
            }


            return handler;
        }
    }
}
