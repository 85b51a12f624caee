/*
 * Edits the IP configuration of one network node in a dialog and hands all reading, validation and
 * writing to a product-specific component. That component is chosen once in the constructor from
 * the node's product class. The constructor loads the current configuration type, address, subnet
 * mask and gateway from the component into bindable inputs, and choosing the Static type enables
 * manual editing. Four validity flags feed the computed IsValid, and CheckIsValidInputValue
 * returns the component's message for one named input. OK writes every input back through the
 * component, logs the outcome and raises Confirmed; Cancel only raises Canceled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public sealed class NetworkIPSettingViewModel : ViewModelBase
    {
        #region Properties

        public ICommand CancelCommand { get; }

        public ICommand OKCommand { get; }

        /// <summary>
        /// Each of the four flag setters also raises a notification for IsValid, because IsValid
        /// has no stored value and is recomputed from the flags on every read.
        /// </summary>
        public bool Gateway_IsValid
        {
            get { return GetProperty(() => Gateway_IsValid); }
            set
            {
                SetProperty(() => Gateway_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public string Input_Gateway
        {
            get { return GetProperty(() => Input_Gateway); }
            set
            {
                SetProperty(() => Input_Gateway, value);
            }
        }

        public string Input_IPAddress
        {
            get { return GetProperty(() => Input_IPAddress); }
            set
            {
                SetProperty(() => Input_IPAddress, value);
            }
        }

        public string Input_SubnetMask
        {
            get { return GetProperty(() => Input_SubnetMask); }
            set
            {
                SetProperty(() => Input_SubnetMask, value);
            }
        }

        public bool IPAddress_IsValid
        {
            get { return GetProperty(() => IPAddress_IsValid); }
            set
            {
                SetProperty(() => IPAddress_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool IPConfig_IsValid
        {
            get { return GetProperty(() => IPConfig_IsValid); }
            set
            {
                SetProperty(() => IPConfig_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// The selectable types are supplied by the component rather than stored here.
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<IPConfiguredType>> IPConfigTypeItemSources
        {
            get { return _component.IPConfigTypeItemSources; }
        }

        public bool IsIPSettingEnable
        {
            get { return GetProperty(() => IsIPSettingEnable); }
            set
            {
                SetProperty(() => IsIPSettingEnable, value);
            }
        }

        public bool IsValid
        {
            // True only when all four flags are true.
            get { return IPConfig_IsValid && IPAddress_IsValid && SubnetMask_IsValid && Gateway_IsValid; }
        }

        public EnumToMultiLanguage<IPConfiguredType> SelectedIPConfigTypeItem
        {
            get { return GetProperty(() => SelectedIPConfigTypeItem); }
            set
            {
                // A Static type enables the address fields and any other type disables them; a
                // null selection is still stored, but it disables the fields and logs a warning.
                if (value != null)
                {
                    SetProperty(() => SelectedIPConfigTypeItem, value);
                    IsIPSettingEnable = value.Value == IPConfiguredType.Static;
                }
                else
                {
                    SetProperty(() => SelectedIPConfigTypeItem, value);
                    IsIPSettingEnable = false;
                    LogService.Warn("NetworkIPSettingViewModel: The value of SelectedIPConfigTypeItem is null.");
                }
            }
        }

        public bool SubnetMask_IsValid
        {
            get { return GetProperty(() => SubnetMask_IsValid); }
            set
            {
                SetProperty(() => SubnetMask_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Only the PLC, MMC and Vfd product classes get a component, and every member below reads
        /// _component, so callers must pass a node of one of these classes. A PLC with a DVPEN02SL
        /// controller module gets its own component.
        /// </summary>
        public NetworkIPSettingViewModel(NetworkNodeInfo devModel, IDevice projDev, string curPortIdStr, IParametersUnit rtuParaUnit = null)
        {
            switch (devModel.ProductClass)
            {
                case ProductClassCode.Plc:
                    if (devModel.ControllerModule?.IsDVPEN02SLModule == true)
                    {
                        _component = new NetworkIPSettingViewModelComponent_DvpEn02(devModel, projDev, curPortIdStr, rtuParaUnit);
                    }
                    else
                    {
                        _component = new NetworkIPSettingViewModelComponent_Plc(devModel, projDev, curPortIdStr, rtuParaUnit);
                    }
                    break;
                case ProductClassCode.MMC:
                    _component = new NetworkIPSettingViewModelComponent_Gmc(devModel, projDev, curPortIdStr, rtuParaUnit);
                    break;
                case ProductClassCode.Vfd:
                    _component = new NetworkIPSettingViewModelComponent_Vfd(devModel, projDev, curPortIdStr, rtuParaUnit);
                    break;
            }

            // The type is set first, so IsIPSettingEnable already reflects the loaded type when
            // the address fields are filled.
            SelectedIPConfigTypeItem = _component.GetIPConfigurationType();
            Input_IPAddress = _component.GetIPAddress();
            Input_SubnetMask = _component.GetSubnetMask();
            Input_Gateway = _component.GetGatewayAddress();

            OKCommand = DelegateCommandFactory.Create(OnOK);
            CancelCommand = DelegateCommandFactory.Create(OnCancel);
        }
        #endregion Constructors

        #region Events

        public event EventHandler Canceled;

        public event EventHandler Confirmed;

        #endregion Events

        #region Methods

        /// <summary>
        /// category is the name of one of the three input properties; the component fills the
        /// message through its out parameter, and the boolean it returns is not used here. Any
        /// other category returns string.Empty.
        /// </summary>
        internal string CheckIsValidInputValue(string category, string inputValue)
        {
            var msg = string.Empty;
            switch (category)
            {
                case nameof(Input_IPAddress):
                    _component.ValidateIPAddress(inputValue, out msg);
                    break;
                case nameof(Input_SubnetMask):
                    _component.ValidateSubnetMask(inputValue, out msg);
                    break;
                case nameof(Input_Gateway):
                    _component.ValidateGatewayAddress(inputValue, out msg);
                    break;
                default:
                    break;
            }
            return msg;
        }

        private void OnCancel()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Confirmed is raised whether or not the write succeeded; the outcome only reaches the
        /// log.
        /// </summary>
        private void OnOK()
        {
            if (SyncNewIPSettingToParameterSetting() == true)
            {
                LogService.Info($"{nameof(NetworkIPSettingViewModel)}.{nameof(SyncNewIPSettingToParameterSetting)}(): The parameters of device [{_component.NetworkNodeInfo.DeviceName}] was succeed.");
            }
            else
            {
                LogService.Info($"{nameof(NetworkIPSettingViewModel)}.{nameof(SyncNewIPSettingToParameterSetting)}(): The parameters setting of device [{_component.NetworkNodeInfo.DeviceName}] was failed.");
            }
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every setter is tried even after an earlier one fails, so a rejected subnet mask still
        /// leaves the new address and gateway written, and the method returns false. A null
        /// selected type short-circuits before SetIPConfigurationType is called and counts as a
        /// failure.
        /// </summary>
        private bool SyncNewIPSettingToParameterSetting()
        {
            var isSucc = true;

            if (SelectedIPConfigTypeItem == null || _component.SetIPConfigurationType(SelectedIPConfigTypeItem.Value) == false)
            {
                isSucc = false;
            }

            if (_component.SetIPAddress(Input_IPAddress) == false)
            {
                isSucc = false;
            }

            if (_component.SetSubnetMask(Input_SubnetMask) == false)
            {
                isSucc = false;
            }

            if (_component.SetGatewayAddress(Input_Gateway) == false)
            {
                isSucc = false;
            }

            return isSucc;
        }

        /// <summary>
        /// Assigned once in the constructor and shared by every property, validation and write in
        /// this class.
        /// </summary>
        private readonly NetworkIPSettingViewModelComponent _component;

        #endregion Methods
    }
}
