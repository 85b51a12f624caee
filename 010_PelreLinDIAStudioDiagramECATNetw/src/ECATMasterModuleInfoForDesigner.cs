/*
 * Holds the master-module description shown by the network designer and reports changes in two
 * ways. Each property setter raises a property-changed notification only when the value actually
 * differs. The product code and firmware setters, and SetReferenceModule, also raise
 * OnMasterModuleChanged. Values arrive through the parameterized constructor, which normalizes the
 * product code, or through SetReferenceModule, which stores its arguments unchanged. After
 * construction, SetReferenceModule is the only member that can set the product code, device type
 * and main-module flag; RemoveMasterModule only clears the existence flag.
 */
using System;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using SolsaVel.Common.Utility;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    public class ECATMasterModuleInfoForDesigner : PropertyObservable, IECATMasterModuleInfo
    {
        /// <summary>
        /// Raised by the ProdCode and FWVer setters when their value changes, and once more at the
        /// end of every SetReferenceModule call, so one SetReferenceModule call can raise it up to
        /// three times.
        /// </summary>
        public event EventHandler OnMasterModuleChanged;

        /// <summary>
        /// Backing field for IsMasterModuleExist; the field and property names differ but hold the
        /// same flag.
        /// </summary>
        private bool _isReferenceModuleExist;
        private string _fWVer;
        private bool _isMainModule;
        private Type _deviceType;
        private Guid _moduleId;
        private string _prodCode;
        private string _deviceName;
        private string _userDefineName;

        /// <summary>
        /// Placeholder state for when no module is known: DeviceName stays null and the firmware
        /// reads as all zeros. No OnMasterModuleChanged handler can be attached yet, so the changes
        /// made here reach no listener.
        /// </summary>
        public ECATMasterModuleInfoForDesigner()
        {
            IsMasterModuleExist = false;
            UserDefineName = "Unknown Device";
            ProdCode = String.Empty;
            FWVer = "00.00.00";
            ModuleId = default(Guid);
            DeviceType = null;
            IsMainModule = false;
        }

        public ECATMasterModuleInfoForDesigner(
            string userDefineName, string deviceName, string prodCode, string fWVer, Guid moduleId, Type deviceType = null, bool isMainModule = false)
        {
            // A module counts as present only when the user-defined name has non-whitespace text;
            // an empty or whitespace name is still stored below.
            if (String.IsNullOrWhiteSpace(userDefineName))
            {
                IsMasterModuleExist = false;
            }
            else
            {
                IsMasterModuleExist = true;
            }

            UserDefineName = userDefineName;
            DeviceName = deviceName;
            
            // handle prod code
            prodCode = prodCode.ToLower();
            // prodCode must not be null, because it is lowercased first. Lowercasing before the
            // prefix test lets an upper-case "0X" match as well; for example "0X00AB12" becomes
            // "0x00ab12" and then "00ab12".
            if (prodCode.StartsWith("0x"))
            {
                prodCode = prodCode.Replace("0x", "");
            }
            ProdCode = prodCode;
            
            FWVer = fWVer;
            ModuleId = moduleId;
            DeviceType = deviceType;
            IsMainModule = isMainModule;
        }

        public string UserDefineName
        {
            get { return _userDefineName; }
            set
            {
                if (_userDefineName == value) return;
                _userDefineName = value;
                OnPropertyChanged("UserDefineName");
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (_deviceName == value) return;
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        public string ProdCode
        {
            get { return _prodCode; }
            private set
            {
                // Assigning the value already held raises nothing. A real change raises the
                // property notification first and then OnMasterModuleChanged.
                if (_prodCode == value) return;
                _prodCode = value;
                OnPropertyChanged("ProdCode");
                OnMasterModuleChanged?.Invoke(this, new EventArgs());
            }
        }

        public string FWVer
        {
            get { return _fWVer; }
            set
            {
                if (_fWVer == value) return;
                _fWVer = value;
                OnPropertyChanged("FWVer");
                OnMasterModuleChanged?.Invoke(this, new EventArgs());
            }
        }

        public Guid ModuleId
        {
            get { return _moduleId; }
            set
            {
                if (_moduleId == value) return;
                _moduleId = value;
                OnPropertyChanged("ModuleId");
            }
        }

        public Type DeviceType
        {
            get { return _deviceType; }
            private set
            {
                if (_deviceType == value) return;
                _deviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }

        public bool IsMasterModuleExist
        {
            get { return _isReferenceModuleExist; }
            private set
            {
                if (_isReferenceModuleExist == value) return;
                _isReferenceModuleExist = value;
                OnPropertyChanged("IsMasterModuleExist");
            }
        }

        /// <summary>
        /// The designer module never carries a hardware configuration, so this is always false.
        /// </summary>
        public bool HasHardwareConfiguration => false;

        public bool IsMainModule
        {
            get { return _isMainModule; }
            private set
            {
                if (_isMainModule == value) return;
                _isMainModule = value;
                OnPropertyChanged("IsMainModule");
            }
        }

        /// <summary>
        /// Only clears the existence flag; name, product code, firmware and id keep their values,
        /// and the call always reports success.
        /// </summary>
        public bool RemoveMasterModule()
        {
            IsMasterModuleExist = false;
            return true;
        }

        /// <summary>
        /// The designer's master has no module base: it is set by SetReferenceModule, so a module base is not taken.
        /// </summary>
        public bool SetMasterModule(object moduleBase)
        {
            return false;
        }

        /// <summary>
        /// Copies every argument straight into the properties, so prodCode is stored as given,
        /// without the lowercasing and "0x" removal the constructor applies. deviceName lands in
        /// UserDefineName, not DeviceName.
        /// </summary>
        public void SetReferenceModule(string deviceName, string prodCode, string fWVer, Guid moduleId, Type deviceType, bool isReferenceModuleExist,
            bool isMainModule)
        {
            UserDefineName = deviceName;
            ProdCode = prodCode;
            FWVer = fWVer;
            ModuleId = moduleId;
            DeviceType = deviceType;
            IsMasterModuleExist = isReferenceModuleExist;
            IsMainModule = isMainModule;
            // Raised even when no property changed, so listeners always hear of a reference
            // update; if ProdCode or FWVer changed as well, listeners have already received those
            // events.
            OnMasterModuleChanged?.Invoke(this, new EventArgs());
        }
    }
}
