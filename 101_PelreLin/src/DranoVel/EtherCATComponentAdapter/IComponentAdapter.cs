using PelreLin.DranoVel.CommonComponentAdapter;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SolsaVel.Common.Utility;
using System.Windows;
using System.Collections;
using PelreLin.DranoVel.EtherCATComponentAdapter.Definition;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DranoVel.Tag;
using System.CodeDom;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using System.Runtime.InteropServices.ComTypes;
using PelreLin.DIAStudio.RegistryInfo;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.UIFramework.Helpers;
using ErrorList = PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Project;
using System.ComponentModel.Design;
using PelreLin.DranoVel.Common.Utility;

namespace PelreLin.DranoVel.EtherCATComponentAdapter
{
    #region IEtherCATAdapter

    /// <summary>
    /// Ethercat Component Adapter
    /// </summary>
    public interface IEtherCATAdapter : IWinformAdapter, IDisposable
    {
        /// <summary>
        /// Network Id
        /// </summary>
        Guid NetworkId { get; }

        /// <summary>
        /// whether ethercat master has disable all slave while downloading
        /// </summary>
        bool HasDisableAllSlaveWhileDownloading { get; }

        /// <summary>
        /// IEdit
        /// </summary>
        /// <see cref="IEdit"/>
        IEdit Editor { get; }

        /// <summary>
        /// EtherCAT related communication
        /// </summary>
        /// <see cref="IEtherCATCommunication"/>
        IEtherCATCommunication Communication { get; }

        /// <summary>
        /// Event Interface
        /// </summary>
        /// <see cref="IEventManager"/>
        IEventManager EventManager { get; }

        /// <summary>
        /// Check if project is modified
        /// </summary>
        bool IsProjectModified();

        /// <summary>
        /// Save IO Mapping
        /// </summary>
        void SaveIoMapping(Dictionary<Guid, List<(ulong, ulong , uint, string , string)>> ioMappings );

        /// <summary>
        /// Load IO Mapping
        /// </summary>
        void LoadIoMapping(ref Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings);

        /// <summary>
        /// Get deivce stream in order
        /// </summary>
        IEnumerable<DeviceInfo> GetDeivceStreamInOrder();

        /// <summary>
        /// Generate SecName-index tuple lists
        /// </summary>
        Dictionary<int, EcatTagInfo> GenerateEcatTagInfosBySecName(out string message);

        /// <summary>
        /// Clear all nodes
        /// </summary>
        void ClearAllNodes();

        /// <summary>
        /// Sets the user defined name of the master node, which is kept apart from the node name
        /// set by ChangeMasterNodeName.
        /// </summary>
        void ChangeMasterUserDefineName(string newName);

        /// <summary>
        /// Sets the node name of the master node, which is kept apart from the user defined name.
        /// </summary>
        void ChangeMasterNodeName(string newName);

        /// <summary>
        /// Change EtherCATMasterModuleType
        /// </summary>
        void ChangeMasterModuleType(EtherCATMasterModuleType etherCATMasterModuleType);

        /// <summary>
        /// Do etchercat all device and pdo variable duplicate check
        /// </summary>
        SolsaVel.Common.Utility.MyResult Compile();

        /// <summary>
        /// Do etchercat all device and pdo variable duplicate check
        /// </summary>
        bool Compile(out IEnumerable<(ErrorList.ErrorListItemType, string)> errorMessages);

        /// <summary>
        /// 貼上下載前的裝置狀態
        /// </summary>
        void UpdateOnlineResult(OnlineModuleInfo onlineModuleInfo);

        /// <summary>
        /// Check topology is inorder
        /// </summary>
        /// <returns>tuple with MyResult and request reorder result</returns>
        (SolsaVel.Common.Utility.MyResult, bool) CheckTopologyIsInorderAndAskReorder();

        /// <summary>
        /// Get a list only includes devices that share the same esi file and revision but have different module
        /// </summary>
        /// <remarks>
        /// This method will convert data into one string so it is only can be used on EIP-2021
        /// </remarks>
        IEnumerable<(string esiFileName, string deviceType)> GetUniqueListWhenModuleIsInUsed();

        /// <summary>
        /// Event for diagram control selection changed
        /// </summary>
        event Action OnDiagramControlSelectionChanged;
    }
    #endregion

    #region IEtherCATCommunication
    /// <summary>
    /// EtherCAT related communication
    /// </summary>
    public interface IEtherCATCommunication
    {
        /// <summary>
        /// Internal Scan event
        /// </summary>
        event Func<ScanResult> ScanEvent;

        /// <summary>
        /// Delegate event just for object dictionary
        /// </summary>
        event Func<ObjectDictionaryArg, IEnumerable<ParameterCommunicationResult>> ObjectDictionaryCommuncation;

        /// <summary>
        /// Download file to controller
        /// </summary>
        PelreLin.DranoVel.Common.Utility.MyResult Download(string path);

        /// <summary>
        /// Stop communicating event
        /// </summary>
        event Action<CommunicationType> StopCommunication;
    }
    #endregion

    #region IEtherCATUIProvider

    /// <summary>
    /// IEtherCATUIProvider
    /// </summary>
    public interface IEtherCATUIProvider : IBasicUIProvider, IOpenEtherCATView
    {
        /// <summary>
        /// 秀EtherCATlog
        /// </summary>
        void ShowDetailMessageLog(ShowEtherCATDetailMessageArgs messageArgs);
    }
    #endregion

    #region IEventManager

    /// <summary>
    ///  IEventManager
    /// </summary>
    public interface IEventManager : IPdoEvent, IDeviceEvent
    {
        /// <summary>
        /// Event for device Address Changed
        /// </summary>
        event EventHandler DevicesAddressingChanged;

        /// <summary>
        /// Event for AR Address Changed
        /// </summary>
        event EventHandler ArAddressesChanged;
    }
    #endregion

    #region IIOMappingItem
    /// <summary>
    /// IIOMappingItem
    /// </summary>
    public interface IIOMappingItem : IDisposable
    {
        /// <summary>
        /// Parent IOMappingItem
        /// </summary>
        IIOMappingItem ParentIOMappingItem { get; }

        /// <summary>
        /// whether is device
        /// </summary>
        bool IsDevice {get;}

        /// <summary>
        /// Can user modify address
        /// </summary>
        bool CanModifyAddress { get;}

        /// <summary>
        /// IIOMappingItem's IOType
        /// </summary>
        IOType IOType { get; }

        /// <summary>
        /// Description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Data length
        /// </summary>
        string BitLength { get; }

        /// <summary>
        /// Whether is array type
        /// </summary>
        bool IsArrayType { get; }

        /// <summary>
        /// Array count is array type
        /// </summary>
        int ArrayCount { get; }

        /// <summary>
        /// Data Type
        /// </summary>
        string DataType { get; }

        /// <summary>
        /// Base DataType
        /// </summary>
        string BasicDataType { get; }

        /// <summary>
        /// Assigned Address
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Assigned AddressVariable
        /// </summary>
        Variable AllocateAddressVariable { get; }

        /// <summary>
        /// Comment
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// PdoModel
        /// </summary>
        PdoModel PdoModel { get; }

        /// <summary>
        /// Sub IOMappingItem list
        /// </summary>
        ObservableCollection<IIOMappingItem> SubIOMapItemList { get; }

        /// <summary>
        /// whether is a mapping exist variable
        /// </summary>
        bool IsMappingExistingVariable { get; set; }

        /// <summary>
        /// GlobalVarWorkSheet
        /// </summary>
        GlobalVarWorkSheet AssignedVarWorkSheet { get; set; }

        /// <summary>
        /// Assigned variable
        /// </summary>
        Variable AssignedVariable { get; set; }

        /// <summary>
        /// Display Format
        /// </summary>
        EnumToMultiLanguage<DisplayFormat> SelectedDisplayFormat { get; set; }

        /// <summary>
        /// Display FormatList
        /// </summary>
        IEnumerable<EnumToMultiLanguage<DisplayFormat>> DisplayFormatList { get; }

        /// <summary>
        /// Actual Value
        /// </summary>
        string ActualValue { get; }

        /// <summary>
        /// Set Value
        /// </summary>
        string SetValue { get; set; }

        /// <summary>
        /// Property changed event
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// SetDescription
        /// </summary>
        void SetDescription(string descr);

        /// <summary>
        /// SetAddres
        /// </summary>
        void SetAddress(string address);

        /// <summary>
        /// Sets the value read from the device. ActualValue has no setter, so this method is the
        /// only way to change it.
        /// </summary>
        void SetActualValue(string value);

        /// <summary>
        /// Add SubIOMappingItem
        /// </summary>
        void AddSubIOMappingItem(IIOMappingItem ioMapItem);

        /// <summary>
        /// Set AllocateAddressVariable
        /// </summary>
        void SetAllocateAddressVariable(Variable variable);

        /// <summary>
        /// Set item data
        /// </summary>
        void SetItemData(GlobalVarWorkSheet varSheet, Variable variable, string address, string comment);

        /// <summary>
        /// Dispose
        /// </summary>
        new void Dispose();
    }
    #endregion

    #region IPdoEvent
    /// <summary>
    /// Pdo event processing interface
    /// </summary>
    public interface IPdoEvent
    {
        /// <summary>
        /// Event for Pdo changed
        /// </summary>
        [Obsolete]
        event Action<IEnumerable<PdoEntryChangedArgs>> OnPdoEntryChanged;

        /// <summary>
        /// Event for Pdo entries changed in pdo list
        /// </summary>
        event Action<IEnumerable<PdoEntriesChangedArgs>> OnPdoEntriesChanged;
    }
    #endregion

    #region IOpenEtherCATView
    /// <summary>
    /// IOpenEtherCATView
    /// </summary>
    public interface IOpenEtherCATView
    {
        /// <summary>
        /// Open EtherCAT view
        /// </summary>
        void OpenEtherCATView();
    }
    #endregion

    #region IDeviceEvent
    /// <summary>
    /// Device level changes are sent in batches: each event carries a sequence of changes, not a
    /// single one.
    /// </summary>
    public interface IDeviceEvent
    {
        /// <summary>
        /// Raised with every device changed in one operation, so handlers can process the whole set
        /// together.
        /// </summary>
        event Action<IEnumerable<DeviceInfoChangedArgs>> OnDeviceInfoChanged;
    }
    #endregion

    /// <summary>
    /// Names the communication that StopCommunication asks to end. None means no particular
    /// communication.
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// Default value, meaning no communication is selected.
        /// </summary>
        None,
        Scan,
        ObjectDictionary,
        // added for 117 (motion controller)
        DataExchanged
    }

    #region ParameterAction
    /// <summary>
    /// ParameterAction
    /// </summary>
    public enum ParameterAction
    {
        /// <summary>
        /// Default value, meaning no read or write is requested.
        /// </summary>
        None,
        Read,
        Write
    }
    #endregion

    #region PdoMappingType
    /// <summary>
    /// PdoMappingType
    /// </summary>
    public enum PdoMappingType
    {
        /// <summary>
        /// Transmit PDO. Its entries become inputs on the controller side.
        /// </summary>
        TxPdo,
        /// <summary>
        /// Receive PDO. Its entries are outputs written by the controller.
        /// </summary>
        RxPdo
    }
    #endregion

    #region IOType
    /// <summary>
    /// IOType
    /// </summary>
    public enum IOType
    {
        Input,
        Output,
        /// <summary>
        /// Used when an item is neither input nor output, as with a device node.
        /// </summary>
        UNKNOWN
    }
    #endregion

    #region IOMappingType
    /// <summary>
    /// IOMappingType
    /// </summary>
    public enum IOMappingType
    {
        EtherCAT,
        HardwareConfiguration,
        /// <summary>
        /// Default used when the mapping source cannot be found.
        /// </summary>
        UNKNOWN
    }
    #endregion

    #region LogSource
    /// <summary>
    /// LogSource
    /// </summary>
    public enum LogSource
    {
        Unknown,
        EtherCAT,
        Database
    }
    #endregion

    #region PdoEntryChangedType
    /// <summary>
    /// PdoEntryChangedType
    /// </summary>
    public enum PdoEntryChangedType
    {
        /// <summary>
        /// Only None is still valid. The other members belong to the obsolete OnPdoEntryChanged
        /// path, and PdoEntriesChangedType replaces them.
        /// </summary>
        None,
        [Obsolete]
        Add,
        [Obsolete]
        Remove,
        [Obsolete]
        Rename
    }
    #endregion

    #region PdoEntriesChangedType
    /// <summary>
    /// PdoEntriesChangedType
    /// </summary>
    public enum PdoEntriesChangedType
    {
        /// <summary>
        /// Tells a handler of OnPdoEntriesChanged how to apply a change. DoNothing lets a change go
        /// through without altering any mapping.
        /// </summary>
        DoNothing,
        AddEntries,
        RemoveEntries,
        /// <summary>
        /// Replaces every entry of a PDO at once, instead of adding or removing entries one by one.
        /// </summary>
        ReplacePdoAllEntries,
        RenameEntries,
        // added for 123: entries inserted into a PDO (the PLC I/O mapping has a case for it)
        Insert,
    }
    #endregion

    #region DataType
    /// <summary>
    /// DataType
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// The order of members fixes their integer values, so any value that is stored or compared
        /// as a number shifts if a member is inserted.
        /// </summary>
        BOOL,

        BYTE,

        WORD,

        DWORD,

        BITARR8,

        BITARR16,

        BITARR32,

        SINT,

        INT,

        INT24,

        DINT,

        INT40,

        INT48,

        INT56,

        LINT,

        USINT,

        UINT,

        UINT24,

        UDINT,

        UINT40,

        UINT48,

        UINT56,

        ULINT,

        /// <summary>
        /// Used when a type name cannot be matched to any member above.
        /// </summary>
        UNKNOWN
    }

    #region DataTypeBitLength
    /// <summary>
    /// DataTypeBitLength
    /// </summary>
    public enum DataTypeBitLength
    {
        /// <summary>
        /// Many members share one number, for example BYTE, BIT8, BITARR8, SINT, USINT and STRING
        /// are all 8. Parsing by name works, but turning a number back into a member returns one of
        /// the aliases with no set choice, so look up the Description through the member name, not
        /// the number.
        /// </summary>
        [Description("BOOL")]
        BOOL =1,
        /// <summary>
        /// BIT is an alias of BOOL, with the same value 1.
        /// </summary>
        [Description("BOOL")]
        BIT =1,
        [Description("BYTE")]
        BYTE =8,
        [Description("WORD")]
        WORD = 16,
        [Description("DWORD")]
        DWORD = 32,
        [Description("BOOL")]
        BIT1 = 1,
        [Description("BOOL")]
        BIT2 = 2,
        [Description("BOOL")]
        BIT3 = 3,
        [Description("BOOL")]
        BIT4 = 4,
        [Description("BOOL")]
        BIT5 = 5,
        [Description("BOOL")]
        BIT6 = 6,
        [Description("BOOL")]
        BIT7 = 7,
        [Description("BOOL")]
        BIT8 = 8,
        [Description("BOOL")]
        BIT9 = 9,
        [Description("BOOL")]
        BIT10 = 10,
        [Description("BOOL")]
        BIT11 = 11,
        [Description("BOOL")]
        BIT12 = 12,
        [Description("BOOL")]
        BIT13 = 13,
        [Description("BOOL")]
        BIT14 = 14,
        [Description("BOOL")]
        BIT15 = 15,
        [Description("BOOL")]
        BIT16 = 16,
        /// <summary>
        /// BITARR8, BITARR16 and BITARR32 are described as BOOL, so they map to bit arrays, not to
        /// BYTE, WORD or DWORD.
        /// </summary>
        [Description("BOOL")]
        BITARR8 = 8,
        [Description("BOOL")]
        BITARR16 = 16,
        [Description("BOOL")]
        BITARR32 = 32,
        [Description("SINT")]
        SINT = 8,
        [Description("INT")]
        INT = 16,
        /// <summary>
        /// INT24 is widened to DINT, the next integer type that holds it. In the same way INT40 to
        /// INT56 are widened to LINT.
        /// </summary>
        [Description("DINT")]
        INT24 = 24,
        [Description("DINT")]
        DINT = 32,
        [Description("LINT")]
        INT40 = 40,
        [Description("LINT")]
        INT48 = 48,
        [Description("LINT")]
        INT56 = 56,
        [Description("LINT")]
        LINT = 64,
        [Description("USINT")]
        USINT = 8,
        [Description("UINT")]
        UINT = 16,
        [Description("UDINT")]
        UINT24 = 24,
        [Description("UDINT")]
        UDINT = 32,
        /// <summary>
        /// UINT40 to UINT56 are widened to ULINT, the next unsigned type that holds them.
        /// </summary>
        [Description("ULINT")]
        UINT40 = 40,
        [Description("ULINT")]
        UINT48 = 48,
        [Description("ULINT")]
        UINT56 = 56,
        [Description("ULINT")]
        ULINT = 64,
        [Description("GUID")]
        GUID = 128,
        /// <summary>
        /// STRING is given 8 bits, the same value as BYTE, which makes it an alias of BYTE and the
        /// other 8-bit members.
        /// </summary>
        [Description("STRING")]
        STRING = 8,
        [Description("REAL")]
        REAL = 32,
        [Description("LREAL")]
        LREAL = 64,
        // added for 117 (motion controller)
        BIT32, BIT64
    }
    #endregion
    #endregion

    #region EtherCATMasterModuleType
    /// <summary>
    /// Each RESTRICTED value ties the master to one model family, and GENERAL applies to all other
    /// masters. The values are explicit, so stored numbers keep their meaning.
    /// </summary>
    public enum EtherCATMasterModuleType
    {
        /// <summary>
        /// Zero is the default value of the enum, so a field that was never assigned reads as
        /// UNKNOWN.
        /// </summary>
        UNKNOWN = 0, // Not Set Yet
        RESTRICTED_QUAMEVIK = 1, // Restricted for QUAMEVIK or it's derived models
        RESTRICTED_AS_FECAT = 2, // Restricted for AS_FECAT or it's derived models
        RESTRICTED_50MC = 3, // Restricted for 50MC or it's derived models
        RESTRICTED_DVP_TEC = 4, // Restricted for DVP_TEC or it's derived models
        // Master kinds that the EtherCAT adapter (010) tells apart besides the above: the AS low-class master and a
        // co-simulated master.
        AS_EtherCAT_LowClass = 5,
        Cosim_EtherCAT = 6,

        /// <summary>
        /// Kept well apart from the RESTRICTED values, so more restricted types can be added below
        /// it without renumbering.
        /// </summary>
        GENERAL = 1000,
        // used by the PLC device (123)
        EtherCAT_CAL_3110
    }
    #endregion

    #region DeviceInfoChangeAction
    /// <summary>
    /// Tells a handler of OnDeviceInfoChanged what happened to each device in the batch.
    /// </summary>
    public enum DeviceInfoChangeAction
    {
        /// <summary>
        /// Default value, meaning no change has been made.
        /// </summary>
        NONE,
        ADD,
        REMOVE,
        UPDATE,
    }
    #endregion
}
