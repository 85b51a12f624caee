/*
 * Builds and keeps current a flat, parent-linked list of view models for the device's parameter
 * groups, for a settings view to bind to. The constructor subscribes to the hardware
 * configuration's PropertyChanged event and builds the list at once. Every later property change
 * rebuilds the whole list and then calls RefreshData so the view can redraw. Derived classes
 * supply the caption, the list storage and the handlers for validation, factory reset, password
 * change and certificate clearing. Dispose detaches the handler.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
{
    public abstract class UserControl_IndustrialInternetOfThings_ViewController : IDisposable
    {
        protected HardwareConfiguration _hardwareConfiguration;

        public abstract string Caption { get; }

        public abstract BindingList<UserControl_IndustrialInternetOfThings_ViewModel> ViewModelList { get; protected set; }

        /// <summary>
        /// RefreshData is still null here, so the first build inside this constructor notifies no
        /// one; callers set RefreshData afterwards.
        /// </summary>
        protected UserControl_IndustrialInternetOfThings_ViewController(NodeInfoShell nodeInfoShell, HardwareConfiguration hardwareConfiguration, Type viewControllerType)
        {
            NodeInfoShell = nodeInfoShell;
            _hardwareConfiguration = hardwareConfiguration;
            ((PropertyObservable)_hardwareConfiguration).PropertyChanged += HardwareConfiguration_PropertyChanged;
            ViewControllerType = viewControllerType;
            ViewModelList = new BindingList<UserControl_IndustrialInternetOfThings_ViewModel>();
            InitialViewModel();
        }

        public NodeInfoShell NodeInfoShell { get; }

        public Type ViewControllerType { get; }

        public Action RefreshData { get; set; }

        /// <summary>
        /// Localized text that sub-group names are matched against, picked by the current UI
        /// culture, with the English text as the fallback.
        /// </summary>
        protected string LOG_TABLE_NODE
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                    return "表";
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                    return "表";

                return "Table";
            }
        }

        protected string CERTIFICATE_NODE
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                    return "OPC UA 伺服器憑證管理";
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                    return "OPC UA 服务器证书管理";

                return "OPC UA Server Certification Management";
            }
        }

        /// <summary>
        /// Unsubscribing drops the configuration's reference to this controller, so no rebuild runs
        /// once the view is gone.
        /// </summary>
        public void Dispose()
        {
            RefreshData = null;
            ((PropertyObservable)_hardwareConfiguration).PropertyChanged -= HardwareConfiguration_PropertyChanged;
        }

        private void InitialViewModel()
        {
            // Suppressing list events keeps Clear and each Add from firing one ListChanged apiece
            // on a bound view; RefreshData is the single signal once the list is complete.
            ViewModelList.RaiseListChangedEvents = false;
            ViewModelList.Clear();

            var viewModelList = new List<UserControl_IndustrialInternetOfThings_ViewModel>();
            // The tree is stored flat: a child points to its parent through ParentID. For example,
            // a device with ID 5 gives a group ID 6 with parent 5, and that group's first
            // sub-group gets ID 7 with parent 6.
            var device = new UserControl_IndustrialInternetOfThings_ViewModel()
            {
                Name = _hardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType
            };
            viewModelList.Add(device);

            foreach (var group in _hardwareConfiguration.DdfInfo.Parameter.GroupList)
            {
                var groupNode = new UserControl_IndustrialInternetOfThings_ViewModel(device.ID)
                {
                    Name = group.Name,
                    Group = group,
                    IsCertificateManagementNode = group.Name.Equals(CERTIFICATE_NODE)
                };
                viewModelList.Add(groupNode);
                foreach (var sub1Group in group.Sub1GroupList)
                {
                    var sub1GroupNode = new UserControl_IndustrialInternetOfThings_ViewModel(groupNode.ID)
                    {
                        Name = sub1Group.Name,
                        Group = sub1Group,
                        IsLogTableNode = sub1Group.Name.StartsWith(LOG_TABLE_NODE),
                    };
                    viewModelList.Add(sub1GroupNode);
                    foreach (var sub2Group in sub1Group.Sub2GroupList)
                    {
                        var sub2GroupNode = new UserControl_IndustrialInternetOfThings_ViewModel(sub1GroupNode.ID)
                        {
                            Name = sub2Group.Name,
                            Group = sub2Group,
                        };
                        viewModelList.Add(sub2GroupNode);
                    }
                }
            }
            // The nodes go in parent-before-child order because each level is added before its
            // children.
            viewModelList.ForEach(ViewModelList.Add);
            ViewModelList.RaiseListChangedEvents = true;
            RefreshData?.Invoke();
        }

        /// <summary>
        /// Any property change rebuilds everything; the new nodes get fresh IDs because the counter
        /// is never reset.
        /// </summary>
        private void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InitialViewModel();
        }

        public abstract bool IsIiotSettingValid();
        public abstract void FactoryReset_Click();
        public abstract void PasswordChanged_Click();
        public abstract void OpcuaClearCertificate_Click();
    }
}
