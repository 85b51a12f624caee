using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using EdsConnection = PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// Connection mode, tag mode and IO parameters of an EIP connection row, read from the slave's EDS,
    /// and loading of the row's project structure.
    /// </summary>
    public partial class EIPData
    {
        #region Connection mode / tag mode

        /// <summary>
        /// Fills the connection modes from the Connection Manager section of the slave EDS and selects
        /// the default one; false when the EDS offers no connection.
        /// </summary>
        private bool SetConnectionMode()
        {
            var eds = new EdsConnection();
            var keys = new List<string>();
            try
            {
                eds.GetAllConnectionKey(SlaveEdsName, ref keys, IsRTUConn);
            }
            catch (Exception)
            {
                keys = new List<string>();
            }

            ConnKeyDictionary = new Dictionary<string, string>();
            var modes = new ObservableCollection<ConnectionMode>();
            foreach (string key in keys)
            {
                string name = eds.GetConnectionName(SlaveEdsName, key);
                if (string.IsNullOrEmpty(name)) name = key;
                ConnKeyDictionary[key] = name;
                modes.Add(new ConnectionMode(name, eds.GetConnectionPath_Property(SlaveEdsName, key)));
            }
            ConnectionModeList = modes;
            if (modes.Count == 0)
                return false;

            CheckDefaultConnectionMode();
            return true;
        }

        /// <summary>
        /// A row without a (still offered) connection mode takes the first one that fits its tag switch.
        /// </summary>
        public void CheckDefaultConnectionMode()
        {
            if (ConnectionModeList == null || ConnectionModeList.Count == 0)
                return;
            if (SelectedConnectionMode != null && ConnectionModeList.Any(c => c.CurConnectionMode == SelectedConnectionMode.CurConnectionMode))
                return;
            SelectedConnectionMode = ConnectionModeList.FirstOrDefault(c => c.IsTagMode() == IsTagEnable) ?? ConnectionModeList.First();
        }

        /// <summary>The slave offers a tag (SYMBOL_ANSI) connection.</summary>
        public bool IsSupportTagMode()
        {
            return ConnectionModeList?.Any(c => c.IsTagMode()) == true;
        }

        /// <summary>Tag mode can be left only when the slave offers a register connection too.</summary>
        public bool CanCancelTagMode()
        {
            return ConnectionModeList?.Any(c => !c.IsTagMode()) == true;
        }

        /// <summary>
        /// Tags can be used on an enabled row whose slave offers a tag connection; a refused row adds a
        /// warning to the error list when isShowMessage.
        /// </summary>
        public bool IsTagEditable(bool isShowMessage)
        {
            if (IsDataExEnable && IsSupportTagMode())
                return true;
            if (isShowMessage)
            {
                string message = UIFrameworkManager.LanguageManager.GetString(IsDataExEnable ? "NWC_DATAEX_EIP_MSG_NOT_SUPPORT_TAG" : "NWC_DATAEX_EIP_MSG_ENABLE_DATA_EXCHANGE_TABLE");
                string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, message, title, string.Empty, string.Empty);
            }
            return false;
        }

        /// <summary>The tag switch follows the selected connection: a tag connection turns it on, else off.</summary>
        private void CheckedAndSetIsTagConnection()
        {
            if (SelectedConnectionMode != null && IsTagEnable != SelectedConnectionMode.IsTagMode())
                IsTagEnable = SelectedConnectionMode.IsTagMode();
        }

        /// <summary>
        /// Shows the tag or the register columns and makes the connection follow the tag switch.
        /// </summary>
        private void SetTag()
        {
            EIPTableViewFactory.IsDisplayedWithTag = IsTagEnable;
            EIPTableViewFactory.IsDisplayedWithNoTag = !IsTagEnable;
            if (ConnectionModeList == null || (SelectedConnectionMode != null && SelectedConnectionMode.IsTagMode() == IsTagEnable))
                return;
            ConnectionMode mode = ConnectionModeList.FirstOrDefault(c => c.IsTagMode() == IsTagEnable);
            if (mode != null)
                SelectedConnectionMode = mode;
        }

        #endregion

        #region IO parameters

        /// <summary>
        /// RPI, time-out, multicast, trigger mode, keying and transport type of the selected connection:
        /// from the general device's defaults, else from the slave EDS.
        /// </summary>
        private void SetIOParameter()
        {
            var eds = new EdsConnection();
            string connKey = ConnKeyDictionary?.FirstOrDefault(conn => conn.Value == SelectedConnectionMode?.CurConnectionMode).Key;

            uint defRpi = 10, minRpi = 1, maxRpi = 10000;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE && GeneralDevice != null)
            {
                GeneralDevice.GetRPIList(out defRpi, out minRpi, out maxRpi);
                MulticastList = GeneralDevice.GetMulticastList();
            }
            else
            {
                string min = null, max = null;
                uint edsRpi = 0;
                if (connKey != null && eds.GetRPI(SlaveEdsName, connKey, ref edsRpi, ref min, ref max))
                {
                    // the EDS gives microseconds, the table shows milliseconds
                    if (edsRpi > 0) defRpi = Math.Max(1, edsRpi / 1000);
                    if (uint.TryParse(min, out uint v)) minRpi = Math.Max(1, v / 1000);
                    if (uint.TryParse(max, out v) && v / 1000 >= minRpi) maxRpi = v / 1000;
                }
                // bits 21..22 of the connection parameters: 1 multicast, 2 point to point; 3 (none read) offers both
                uint multicast = connKey == null ? 3 : eds.GetSupportMulticast(SlaveEdsName, connKey);
                MulticastList = new ObservableCollection<EnumToMultiLanguage<Multicast>>();
                if ((multicast & 1) != 0 || multicast == 0) MulticastList.Add(new EnumToMultiLanguage<Multicast>(Multicast.MULTICAST));
                if ((multicast & 2) != 0 || multicast == 0) MulticastList.Add(new EnumToMultiLanguage<Multicast>(Multicast.POINT_TO_POINT));
            }
            RpiMin = minRpi;
            RpiMax = maxRpi;
            SelectedRPI = Math.Min(Math.Max(defRpi, minRpi), maxRpi);
            SelectedMulticastIndex = 0;

            TimeOutList = new ObservableCollection<string>(new[] { 4, 8, 16, 32, 64, 128, 256, 512 }.Select(x => "RPI x " + x));
            SelectedTimeOut = TimeOutList[0];

            // bits 16..18 of the trigger word: cyclic, change of state, application triggered; none read offers cyclic
            uint trigger = connKey == null ? 0 : eds.GetSupportTriggerMode(SlaveEdsName, connKey);
            TriggerModeList = new ObservableCollection<EnumToMultiLanguage<TriggerMode>>();
            if ((trigger & 1) != 0 || trigger == 0) TriggerModeList.Add(new EnumToMultiLanguage<TriggerMode>(TriggerMode.TRIGGER_CYCLIC));
            if ((trigger & 2) != 0) TriggerModeList.Add(new EnumToMultiLanguage<TriggerMode>(TriggerMode.TRIGGER_CHANGE));
            if ((trigger & 4) != 0) TriggerModeList.Add(new EnumToMultiLanguage<TriggerMode>(TriggerMode.TRIGGER_APPLICATION));
            SelectedTriggerModeIndex = 0;

            ElectronicKeyingList = new ObservableCollection<EnumToMultiLanguage<ElectronicKeying>>(
                ((ElectronicKeying[])Enum.GetValues(typeof(ElectronicKeying))).Select(k => new EnumToMultiLanguage<ElectronicKeying>(k)));
            SelectedElectronicKeyingIndex = ElectronicKeyingList.FindIndex(k => k.Value == ElectronicKeying.COMPATIABLE_KEYING);

            TransportTypeList = new ObservableCollection<EnumToMultiLanguage<TransportType>>(
                ((TransportType[])Enum.GetValues(typeof(TransportType))).Select(t => new EnumToMultiLanguage<TransportType>(t)));
            SelectedTransportTypeIndex = 0;
            EIPTableViewFactory.IsDisplayTransportType = DisplayMode == DisplayModeEnum.GENERAL_MODE && !IsTagEnable;
        }

        #endregion

        #region Project structure

        private void LoadPlcStructure(Project_exSlaveProductClass productClass) => LoadXmlForPLC(ToXElement(DataExchangeTableOpenXMLTag.SlaveProductClass, productClass));

        private void LoadVfdStructure(Project_exSlaveProductClass productClass) => LoadXmlForVFD(ToXElement(DataExchangeTableOpenXMLTag.SlaveProductClass, productClass));

        private void LoadGeneralDeviceOrThirdStructure(Project_exSlaveProductClass productClass) => LoadXmlForGeneralorThirdPartyDevice(ToXElement(DataExchangeTableOpenXMLTag.SlaveProductClass, productClass));

        /// <summary>
        /// The element the project file holds for a structure: plain values as attributes named after
        /// the properties, objects as child elements, lists as Item children.
        /// </summary>
        private static XElement ToXElement(string name, object structure)
        {
            var element = new XElement(name);
            if (structure == null)
                return element;
            foreach (var property in structure.GetType().GetProperties())
            {
                object value = property.GetValue(structure);
                if (value == null)
                    continue;
                string tag = property.Name == nameof(Project_exConnectionPathParameter.PortSegment) ? DataExchangeTableOpenXMLTag.PortSegementEnable : property.Name;
                if (value is string || value is Enum || value.GetType().IsPrimitive)
                    element.Add(new XAttribute(tag, value));
                else if (value is IEnumerable items)
                {
                    foreach (object item in items)
                        element.Add(ToXElement(DataExchangeTableOpenXMLTag.Item, item));
                }
                else
                    element.Add(ToXElement(tag, value));
            }
            return element;
        }

        #endregion

        private static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return (expression.Body as MemberExpression)?.Member.Name;
        }
    }
}
