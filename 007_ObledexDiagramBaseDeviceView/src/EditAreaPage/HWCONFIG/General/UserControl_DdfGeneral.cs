using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General
{
    /// <summary>
    /// The General page of a module in the edit area: the module's own data on top and, below it,
    /// one parameter page per parameter group of its description file, with the buttons that write
    /// the parameters to the device. The device views pass the controller types of their devices:
    /// one UserControl_DdfGeneral_ViewController and one parameter page controller.
    /// </summary>
    public sealed class UserControl_DdfGeneral : XtraUserControl
    {
        private readonly Type _viewControllerType;
        private readonly Type _parameterViewControllerType;
        private readonly MyRestrictTreeList _treeList = new MyRestrictTreeList { Dock = DockStyle.Top, Height = 60 };
        private readonly XtraTabControl _groupTabControl = new XtraTabControl { Dock = DockStyle.Fill };
        private readonly SimpleButton _buttonUpdate = new SimpleButton { Text = UserInterface.Update, Dock = DockStyle.Right };
        private readonly SimpleButton _buttonPvToSv = new SimpleButton { Text = UserInterface.PvToSv, Dock = DockStyle.Right };
        private readonly List<UserControl_DdfGeneralPageParameterSetting> _parameterPages = new List<UserControl_DdfGeneralPageParameterSetting>();
        private UserControl_DdfGeneral_ViewController _viewController;
        private NodeInfoShell _nodeInfoShell;
        private UiState _uiState = UiState.Offline;

        public UserControl_DdfGeneral(NodeInfoShell nodeInfoShell, IEnumerable<Type> viewControllerTypes)
        {
            _nodeInfoShell = nodeInfoShell;
            _viewControllerType = viewControllerTypes.First(x => typeof(UserControl_DdfGeneral_ViewController).IsAssignableFrom(x));
            _parameterViewControllerType = viewControllerTypes.FirstOrDefault(x => typeof(UserControl_DdfGeneralPageParameterSetting_ViewController).IsAssignableFrom(x));

            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttonPanel.Controls.Add(_buttonPvToSv);
            buttonPanel.Controls.Add(_buttonUpdate);
            Controls.Add(_groupTabControl);
            Controls.Add(_treeList);
            Controls.Add(buttonPanel);

            _buttonUpdate.Click += (s, e) => { _viewController?.UpdateParameter(); RefreshData(); };
            _buttonPvToSv.Click += (s, e) => { _viewController?.PvToSv(); RefreshData(); };
        }

        public string Caption => UserInterface.General;

        /// <summary>Shows the page for another module: a new controller and one page per parameter group.</summary>
        public void UpdateFocus(BuildingBlock focus, NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;
            _viewController?.Dispose();
            _viewController = (UserControl_DdfGeneral_ViewController)Activator.CreateInstance(_viewControllerType, nodeInfoShell, focus);
            _viewController.RefreshData = RefreshData;
            _viewController.InitViewModel();
            _treeList.DataSource = _viewController.ViewModelList;

            foreach (var page in _parameterPages)
                page.Dispose();
            _parameterPages.Clear();
            _groupTabControl.TabPages.Clear();
            if (_parameterViewControllerType == null || _viewController.ModuleBase == null)
                return;

            foreach (var group in GetParameterGroups(_viewController.ModuleBase))
            {
                var page = new UserControl_DdfGeneralPageParameterSetting(_parameterViewControllerType) { Dock = DockStyle.Fill };
                page.UpdateFocus(nodeInfoShell, group, focus);
                page.SetUiState(_uiState);
                _parameterPages.Add(page);
                var tabPage = new XtraTabPage { Text = group.Name };
                tabPage.Controls.Add(page);
                _groupTabControl.TabPages.Add(tabPage);
            }
        }

        /// <summary>The groups of the module's description file that list parameters, sub-groups included.</summary>
        private static IEnumerable<IGroupBase> GetParameterGroups(ModuleBase moduleBase)
        {
            var groups = moduleBase.FieldBus.HardwareConfiguration?.DdfInfo?.Parameter?.GroupList ?? Enumerable.Empty<IGroup>();
            foreach (var group in groups)
            {
                if (!string.IsNullOrWhiteSpace(group.ParamNo)) yield return group;
                foreach (var sub1 in group.Sub1GroupList ?? new List<ISub1Group>())
                {
                    if (!string.IsNullOrWhiteSpace(sub1.ParamNo)) yield return sub1;
                    foreach (var sub2 in sub1.Sub2GroupList ?? new List<ISub2Group>())
                        if (!string.IsNullOrWhiteSpace(sub2.ParamNo)) yield return sub2;
                }
            }
        }

        /// <summary>Shows and enables the buttons as the device's controller allows, online or offline.</summary>
        public void UpdateButtonState()
        {
            if (_viewController == null)
            {
                _buttonUpdate.Visible = _buttonPvToSv.Visible = false;
                return;
            }

            if (_nodeInfoShell.GetNodeOperator().IsOnlineMode())
            {
                _buttonUpdate.Visible = _viewController.IsVisibleUpdateButtonWhileOnline();
                _buttonUpdate.Enabled = _viewController.IsEnableUpdateButtonWhileOnline();
                _buttonPvToSv.Visible = _viewController.IsVisiblePvToSvButtonWhileOnline();
                _buttonPvToSv.Enabled = _viewController.IsEnablePvToSvButtonWhileOnline();
            }
            else
            {
                _buttonUpdate.Visible = _viewController.IsVisibleUpdateButtonWhileOffline();
                _buttonUpdate.Enabled = true;
                _buttonPvToSv.Visible = false;
            }
        }

        /// <summary>Reads the module's data again, as it shows online (device) or offline (project).</summary>
        public void UpdateVersion(bool isOnlineMode)
        {
            _viewController?.InitViewModel();
            UpdateButtonState();
        }

        public void RefreshData()
        {
            this.SafeInvoke(() =>
            {
                _treeList.RefreshDataSource();
                foreach (var page in _parameterPages)
                    page.Refresh();
            });
        }

        public void SetUiState(UiState uiState)
        {
            _uiState = uiState;
            foreach (var page in _parameterPages)
                page.SetUiState(uiState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _viewController?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>One line of the module's own data on the General page.</summary>
    public sealed class UserControl_DdfGeneral_ViewModel
    {
        public UserControl_DdfGeneral_ViewModel(string productName, string comment = null)
        {
            ProductName = productName;
            Comment = comment;
        }

        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ModuleName))]
        public string ProductName { get; }

        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
        public string Comment { get; }
    }

    /// <summary>
    /// Gives the General page the focused module's data and tells it which buttons a device
    /// offers; the device views derive one for their devices.
    /// </summary>
    public class UserControl_DdfGeneral_ViewController : IDisposable
    {
        protected readonly NodeInfoShell _nodeInfoShell;
        protected readonly BuildingBlock _focus;
        protected readonly ModuleBase _moduleBase;

        public UserControl_DdfGeneral_ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
        {
            _nodeInfoShell = nodeInfoShell;
            _focus = focus;
            _moduleBase = nodeInfoShell.GetNodeOperator().GetModuleBase(focus.RackId, focus.ModuleId);
            if (_moduleBase?.FieldBus.HardwareConfiguration != null)
                _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += HardwareConfiguration_PropertyChanged;
        }

        public BindingList<UserControl_DdfGeneral_ViewModel> ViewModelList { get; } = new BindingList<UserControl_DdfGeneral_ViewModel>();

        public Action RefreshData { get; set; }

        public ModuleBase ModuleBase => _moduleBase;

        /// <summary>One line with the module's name and comment.</summary>
        public virtual void InitViewModel()
        {
            ViewModelList.RaiseListChangedEvents = false;
            ViewModelList.Clear();
            var hardwareConfiguration = _moduleBase?.FieldBus.HardwareConfiguration;
            if (hardwareConfiguration != null)
                ViewModelList.Add(new UserControl_DdfGeneral_ViewModel(hardwareConfiguration.ProductInfo.Name, hardwareConfiguration.ProductInfo.Comment));
            ViewModelList.RaiseListChangedEvents = true;
            ViewModelList.ResetBindings();
            RefreshData?.Invoke();
        }

        /// <summary>Writes the module's parameters to the device; the base device writes none.</summary>
        public virtual bool UpdateParameter() { return false; }

        /// <summary>Takes the values read from the device as the set values; the base device has none.</summary>
        public virtual bool PvToSv() { return false; }

        public virtual bool IsEnableUpdateButtonWhileOnline() { return true; }
        public virtual bool IsVisibleUpdateButtonWhileOnline() { return true; }
        public virtual bool IsEnablePvToSvButtonWhileOnline() { return true; }
        public virtual bool IsVisiblePvToSvButtonWhileOnline() { return true; }
        public virtual bool IsVisibleUpdateButtonWhileOffline() { return false; }

        /// <summary>A changed module shows its data again.</summary>
        public virtual void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InitViewModel();
        }

        public virtual void Dispose()
        {
            if (_moduleBase?.FieldBus.HardwareConfiguration != null)
                _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged -= HardwareConfiguration_PropertyChanged;
        }
    }
}
