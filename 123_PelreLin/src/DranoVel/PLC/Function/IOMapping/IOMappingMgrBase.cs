/*
 * Ties the I/O mapping items of one PLC device to global variables. It creates, renames, validates
 * and removes the variable that each mapping item holds, and reports rejected names to the error
 * list through an IOMapMessage. Derived classes supply the mapping type, the variable flag and the
 * walk over nested items. Both adding and renaming go through VarNameIllegal before a worksheet is
 * touched, and renaming may open a modal dialog that asks whether references should be refactored
 * as well. Language, device-name and device-data handlers are attached in the constructor and stay
 * attached until Dispose runs.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Programming.UI;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.UI.Utility;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.UIFramework.Modules.Option.Interface;


namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    public abstract class IOMappingMgrBase : PlcNodeBase, IDisposable
    {
        protected GlobalVarManager _globalVarManager;
        protected IOMappingTreeNodeManager _ioMappingTreeNodeManager;
        protected PlcResource _resource;
        protected IOMapMessage _ioMapMessage;

        /// <summary>
        /// Public field that the constructor does not set; SetUIVisibleIOMappingList sends nothing
        /// while it is null.
        /// </summary>
        public MonitorAdaptor MonitorAdaptor;

        /// <summary>
        /// Null when the device is not an IProgrammingDevice or has no programming project
        /// function, and in that case VarNameIllegal skips the keyword check.
        /// </summary>
        private KeyWordManager _keyWordManager;

        #region Property
        public abstract IOMappingType IOMappingType { get; }

        public abstract bool HasVariable { get; }

        public string ControllerName
        {
            get { return _resource?.DeviceName; }
        }
        public IIOMappingItem SelectedIOMapItem
        {
            get { return GetProperty(() => SelectedIOMapItem); }
            set { SetProperty(() => SelectedIOMapItem, value); }
        }
        
        public virtual ObservableCollection<GlobalVarWorkSheet> GlobalVariableSheetList
        {
            // Builds a new collection from the manager's list on every read, so each read returns
            // a different instance and adding to it does not change the manager's worksheets.
            get { return new ObservableCollection<GlobalVarWorkSheet>( _globalVarManager.GlobalVarWorkSheetList); }
        }

        public bool IsOnline
        {
            get
            {
                // Reads the device's live online flag; Device_DataChanged raises the change
                // notification for this property.
                if (_resource == null) return false;
                else return _resource.Device.IsOnLine;
            }
        }

        private ObservableCollection<IIOMappingItem> _deviceIOMapItemList = new ObservableCollection<IIOMappingItem>();
        public ObservableCollection<IIOMappingItem> DeviceIOMapItemList
        {
            get { return _deviceIOMapItemList; }
           
        }

        private ObservableCollection<IIOMappingItem> _uiVisibleIOMappingItemList;
        public ObservableCollection<IIOMappingItem> UIVisibleIOMappingItemList
        {
            get { return _uiVisibleIOMappingItemList; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The resource and its Device are both dereferenced here and in InitialRegistryEvents, so
        /// neither may be null.
        /// </summary>
        public IOMappingMgrBase(PlcResource resource, GlobalVarManager globalVarManager, MonitorAdaptor monitorAdaptor, IOMappingTreeNodeManager treeNodeMgr) : base(resource)
        {
            _globalVarManager = globalVarManager;
            _resource = resource;
            _ioMappingTreeNodeManager = treeNodeMgr;
            _ioMapMessage = new IOMapMessage();

            InitialRegistryEvents();

            if (_resource.Device is IProgrammingDevice programmingDevice)
            {
                _keyWordManager = programmingDevice.ProgrammingProjectFunction?.KeyWordManager;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The base implementation does nothing and reports success; derived classes override it to
        /// apply variables.
        /// </summary>
        public virtual bool ApplyAllVariable()
        {
            return true;
        }

        public virtual bool ClearAllVariable()
        {
            // Walks the tree depth-first: an item that has sub-items is treated only as a group
            // and is recursed into, while each leaf has its variable removed. The method returns
            // true in every case.
            void RemoveAllVariablesFromRegisterList(ObservableCollection<IIOMappingItem> registerDataInfoList)
            {
                foreach (IIOMappingItem item in registerDataInfoList)
                {
                    if (item.SubIOMapItemList.Any())
                    {
                        RemoveAllVariablesFromRegisterList(item.SubIOMapItemList);
                    }
                    else
                    {
                        IOMapItemRemoveVariable(item, this.IOMappingType);
                    }
                }
            }

            RemoveAllVariablesFromRegisterList(this.DeviceIOMapItemList);
            return true;
        }

        public virtual bool IOMapItemAddNewVariable(IIOMappingItem ioMapItem, string varName, IOMappingType iOMappingType)
        {
            // If the helper returns true for the limit of 42, or if the name is already in use,
            // the name is replaced by one the global variable manager generates; the checks below
            // then run on the replaced name.
            if (ValidationNameHelper.IsNameLengthUnderLimit(varName, 42) || _globalVarManager.CheckNameDuplicated(varName))
            {
                //修改為預設型態
                varName = _globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(varName);
            }
            // VarNameIllegal returns true when the name passes. On false, an error item has
            // already been logged or the item has no worksheet, and nothing is created.
            if (!VarNameIllegal(ioMapItem, varName, iOMappingType)) return false;

            String address = ioMapItem.Address;
            Variable newVariable = null;

            // The item's DataType is parsed case-insensitively. An unrecognised type returns false
            // after validation has passed, and the item is left unchanged.
            if (Enum.TryParse<ElementaryDataType>(ioMapItem.DataType, true, out ElementaryDataType varType))
            {
                ElementaryType t_elementryType = new ElementaryType(varType);

                if (!ioMapItem.IsArrayType)
                {
                    newVariable = new Variable(varName, t_elementryType, VarScope.VAR_GLOBAL);
                }
                else
                {
                    List<Dimension> dimension = new List<Dimension>();
                    // Bounds are zero-based. An ArrayCount of 8 gives 0..7, and an ArrayCount of 0
                    // gives 0..-1.
                    Dimension d = new Dimension(0, ioMapItem.ArrayCount - 1);

                    dimension.Add(d);

                    ArrayType t_arrayType = new ArrayType(dimension, t_elementryType);
                    newVariable = new Variable(varName, t_arrayType, VarScope.VAR_GLOBAL);
                }

                newVariable.Address = address;
                // The worksheet is non-null at this point, because VarNameIllegal returns true
                // only when one is assigned.
                ioMapItem.AssignedVarWorkSheet.VariableWorkSheet.Add(newVariable);
                ioMapItem.AssignedVariable = newVariable;
               ioMapItem.SetAddress(newVariable.Address);
            }
            else
                return false;

            
            // After a freshly created variable has been attached to an EtherCAT item, its flag for
            // mapping an existing variable is cleared.
            if (IOMappingType.EtherCAT == iOMappingType && ioMapItem is EtherCATIOMappingItem eipItem && eipItem?.IsMappingExistingVariable == true)
            {
                eipItem.IsMappingExistingVariable = false;
            }
 
            return true;
        }

        public virtual bool IOMapItemRenameVariable(IIOMappingItem ioMapItem, string varName, IOMappingType iOMappingType)
        {
            return RenameVariable(ioMapItem, varName, iOMappingType);
        }

        /// <summary>
        /// Does nothing when no variable is assigned. The worksheet must be read to remove the
        /// variable before it is cleared, and the item's address is reset to empty.
        /// </summary>
        public virtual void IOMapItemRemoveVariable(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            // remove Variable
            if (ioMapItem.AssignedVariable != null)
            {
                ioMapItem.AssignedVarWorkSheet.RemoveVariable(ioMapItem.AssignedVariable);
                ioMapItem.AssignedVariable = null;
                ioMapItem.AssignedVarWorkSheet = null;
                ioMapItem.SetAddress(string.Empty);
            }
        }

        /// <summary>
        /// Derived classes flatten ItemList, including nested items, into allPdoItems.
        /// </summary>
        public abstract void FindAllIOMappingItem(ref List<IIOMappingItem> allPdoItems, ObservableCollection<IIOMappingItem> ItemList);

        public void SetUIVisibleIOMappingList(ObservableCollection<IIOMappingItem> uiIOmappingItemList)
        {
            _uiVisibleIOMappingItemList = uiIOmappingItemList;
            // The list is stored even when it is null or empty, but addresses are sent only when
            // it has at least one item. Null items and empty addresses are skipped: three items,
            // one of them with an empty address, send two addresses.
            if(_uiVisibleIOMappingItemList?.Count() > 0)
            {
                var address = new List<string>();
                foreach (var item in _uiVisibleIOMappingItemList)
                {
                    if (!string.IsNullOrEmpty(item?.Address))
                    {
                        address.Add(item.Address);
                    }
                }
                MonitorAdaptor?.SendResgiterList(address);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Needs ioMapItem.AssignedVariable to be non-null. Unlike the add path, validation runs on
        /// the requested name, and the duplicate replacement happens afterwards.
        /// </summary>
        private bool RenameVariable(IIOMappingItem ioMapItem, string newName, IOMappingType ioMappingtype)
        {

            if (!VarNameIllegal(ioMapItem, newName, ioMappingtype)) return false;

            if (_globalVarManager.CheckNameDuplicated(newName))
            {
                //修改為預設型態
                newName = _globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(newName);
            }

            // With automatic refactoring enabled in the option, references are flagged for
            // refactoring and the name is set without asking.
            if (VariableTableSettingOption.Instance().IsVariableTableAutoRefactoringRename)//如果使用者設定為自動重構
            {
                ioMapItem.AssignedVariable.IsNeedRefactoringRename = true;
                ioMapItem.AssignedVariable.Name = newName;
                return true;
            }
            else//手動重構確認
            {
                var t_windowService = IoC.Get<UIFramework.IShell>() as IVarRefactoringRenameFunc;
                // The dialog appears only when the shell implements IVarRefactoringRenameFunc and
                // its setting is AskEveryTime.
                if (t_windowService != null &&
                    t_windowService.DoNotAskRefactoringRename == VarRefactoringRenameState.AskEveryTime)
                {
                    bool isVariableChange = false;
                    bool isNeedChangeAll = false;

                    var t_checkView = new RefactoringRenameCheckView();
                    var t_windowView = new PopupWindowView();
                    t_windowView.Title = IoC.Get<ILanguageManager>().GetString("PRG_VAR_REFACTORING_RENAME_TITLE");
                    t_windowView.Content = t_checkView;
                    t_windowView.SizeToContent = SizeToContent.Height;
                    t_windowView.Width = 600;
                    t_windowView.Owner = Application.Current.MainWindow;
                    t_windowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    t_windowView.ShowIcon = false;


                    var t_viewModel = new RefactoringRenameCheckViewModel();
                    // Maps the user's choice: Confirm sets both flags, which turns refactoring on;
                    // Deny sets only the change flag, which turns it off. Cancel or closing the
                    // window sets neither, so the refactoring flag keeps its earlier value, but
                    // the name is still assigned.
                    t_viewModel.Confirmed += (s, vme) =>
                    {
                        t_windowView.Close();
                        isVariableChange = true;
                        isNeedChangeAll = true;
                    };
                    t_viewModel.Deny += (s, vme) =>
                    {
                        t_windowView.Close();
                        isVariableChange = true;
                    };
                    t_viewModel.Cancel += (s, vme) =>
                    {
                        t_windowView.Close();
                    };
                    // Opens the options view owned by the popup and leaves the dialog open.
                    t_viewModel.Option += (s, vme) =>
                    {
                        t_windowService.ShowOptionView(t_windowView);
                    };

                    t_viewModel.OldName = ioMapItem.AssignedVariable.Name;
                    t_viewModel.NewName = newName;
                    t_windowView.DataContext = t_viewModel;
                    // ShowDialog blocks until a handler closes the window, so the flags read below
                    // reflect the user's choice.
                    t_windowView.ShowDialog();

                    
                    if (isVariableChange)
                    {
                        if (isNeedChangeAll)
                            ioMapItem.AssignedVariable.IsNeedRefactoringRename = true;
                        else
                            ioMapItem.AssignedVariable.IsNeedRefactoringRename = false;
                        ioMapItem.AssignedVariable.Name = newName;
                    }
                    else
                    {
                        ioMapItem.AssignedVariable.Name = newName;
                    }
                }
                else
                {
                    // Without a dialog, references are refactored only when the setting is
                    // DonotAskAndAutoRefactoring.
                    ioMapItem.AssignedVariable.IsNeedRefactoringRename = t_windowService.DoNotAskRefactoringRename == VarRefactoringRenameState.DonotAskAndAutoRefactoring;
                }
            }
            // Every path that reaches this line assigns the new name, whatever the dialog
            // returned.
            ioMapItem.AssignedVariable.Name = newName;
            return true;
        }

        private void DeviceInfo_DeviceNameChanged(object sender, System.EventArgs e)
        {
            ReloadDisplayName();
        }

        protected virtual void ReloadDisplayName()
        {

        }

        /// <summary>
        /// Checks run in this order: worksheet size, name syntax, reserved keyword, then whether a
        /// worksheet is present. Each of the first three failures logs an error item with the
        /// device name and mapping type and returns false.
        /// </summary>
        private bool VarNameIllegal(IIOMappingItem ioMapItem, string varName, IOMappingType iOMappingType)
        {
            // A worksheet that already holds 32767 or more variables rejects the name; the check
            // is skipped when no worksheet is assigned.
            const int maxVariableCountPerUser = 32767;

            if (ioMapItem.AssignedVarWorkSheet != null && ioMapItem.AssignedVarWorkSheet.VariableWorkSheet.Count() >= maxVariableCountPerUser)
            {
                string errorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_ADDVAR_AMOUNTLIMIT_MSG");
                _ioMapMessage.AddErrorListItem(ErrorListItemType.Error, errorMessage, _resource.Device.Name, iOMappingType);
                return false;
            }

            string ErrorMsg = string.Empty;
            ErrorMsg = ValidationNameHelper.GetNameError(varName);
            if (!String.IsNullOrEmpty(ErrorMsg))
            {
                _ioMapMessage.AddErrorListItem(ErrorListItemType.Error, ValidationNameHelper.GetNameError(varName), _resource.Device.Name, iOMappingType);
                return false;
            }
            else if (_keyWordManager != null && !_keyWordManager.IsValidObjectName(varName))
            {
                _ioMapMessage.AddErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("PRG_E_KeyWordIsNotAllowed"), _resource.Device.Name, iOMappingType);
                return false;
            }

            // A missing worksheet is rejected last, and no error item is logged for it.
            if (ioMapItem.AssignedVarWorkSheet == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Field / Property Changed
        private void InitialRegistryEvents()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged += OnLanguageChanged;

            if (_resource != null)
            {
                _resource.DeviceNameChanged += new System.EventHandler(DeviceInfo_DeviceNameChanged);
                _resource.Device.DataChanged += Device_DataChanged;
            }
        }

        /// <summary>
        /// Only the "IsOnLine" message is forwarded as an IsOnline change; other device messages
        /// are ignored.
        /// </summary>
        private void Device_DataChanged(IDevice Device, DeviceEventArgs args)
        {
            if (args.Message == "IsOnLine")
            {
                RaisePropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// Also clears _resource, so IsOnline returns false from then on.
        /// </summary>
        private void UnRegistryEvents()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;

            if (_resource != null)
            {
                _resource.DeviceNameChanged -= DeviceInfo_DeviceNameChanged;
                _resource.Device.DataChanged -= Device_DataChanged;
                _resource = null;
            }
        }

        protected virtual void OnLanguageChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// After this call the manager, message and tree fields are null, so the instance can no
        /// longer be used for variable work.
        /// </summary>
        public virtual void Dispose()
        {
            // 解除事件註冊
            UnRegistryEvents();

            // 執行釋放
            _ioMappingTreeNodeManager = null;
            _ioMapMessage = null;
            _globalVarManager = null;
            _resource = null;
            SelectedIOMapItem = null;
        }

        #endregion


    }
}
