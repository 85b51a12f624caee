/*
 * Holds the id links of a user-defined description. Mapping owns one list per link kind, and each
 * record in those lists pairs a ModeId and an ItemId with further ids, stored as plain longs (uint
 * lists in the one normal exchange record). Nothing here looks ids up or checks that they match
 * any other record, so a link is only as good as the values written into it, and an unset id reads
 * as 0. The constructor of Mapping creates every list empty, and callers fill them with Add or
 * replace whole lists through the setters.
 */
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure.DDF.UserDefine.Mapping
{
/// <summary>
/// All nine lists exist right after construction, so a reader or builder can Add or enumerate
/// without a null check. A setter stores whatever list it is given, including null, and later reads
/// return that same instance.
/// </summary>
internal sealed class Mapping {
    
    private List<MappingDataExchangeMenuDataExchange> dataExchangeMenuDataExchangeField;
    
    private List<MappingDeviceRange> deviceRangeField;
    
    private List<MappingNormalExchange> normalExchangeField;
    
    private List<MappingParamMenuParamRW> paramMenuParamRWField;
    
    private List<MappingPhysicalPortDataExchange> physicalPortDataExchangeField;
    
    private List<MappingPhysicalPortFunctionCard> physicalPortFunctionCardField;
    
    private List<MappingPhysicalPortSupportProtocol> physicalPortSupportProtocolField;

    private List<MappingRedundant> mappingRedundantField;

    /// <summary>
    /// Has no access modifier, so it is private like the other backing fields.
    /// </summary>
    List<MappingDeviceStatus> deviceStatusField;

    public Mapping()
    {
        // Assigns through the properties rather than the fields. Both reach the same backing
        // field, because each setter only stores the value.
        DataExchangeMenuDataExchangeList = new List<MappingDataExchangeMenuDataExchange>();
        DeviceRangeList = new List<MappingDeviceRange>();
        NormalExchangeList = new List<MappingNormalExchange>();
        ParamMenuParamRWList = new List<MappingParamMenuParamRW>();
        PhysicalPortDataExchangeList = new List<MappingPhysicalPortDataExchange>();
        PhysicalPortFunctionCardList = new List<MappingPhysicalPortFunctionCard>();
        PhysicalPortSupportProtocolList = new List<MappingPhysicalPortSupportProtocol>();
        MappingRedundantList = new List<MappingRedundant>();
        DeviceStatusList = new List<MappingDeviceStatus>();
    }

    public List<MappingDataExchangeMenuDataExchange> DataExchangeMenuDataExchangeList {
        get {
            return this.dataExchangeMenuDataExchangeField;
        }
        set {
            this.dataExchangeMenuDataExchangeField = value;
        }
    }
    
    public List<MappingDeviceRange> DeviceRangeList {
        get {
            return this.deviceRangeField;
        }
        set {
            this.deviceRangeField = value;
        }
    }
    
    public List<MappingNormalExchange> NormalExchangeList
    {
        get
        {
            return this.normalExchangeField;
        }
        set
        {
            this.normalExchangeField = value;
        }
    }
    
    public List<MappingParamMenuParamRW> ParamMenuParamRWList
    {
        get
        {
            return this.paramMenuParamRWField;
        }
        set
        {
            this.paramMenuParamRWField = value;
        }
    }
    
    public List<MappingPhysicalPortDataExchange> PhysicalPortDataExchangeList
    {
        get
        {
            return this.physicalPortDataExchangeField;
        }
        set
        {
            this.physicalPortDataExchangeField = value;
        }
    }
    
    public List<MappingPhysicalPortFunctionCard> PhysicalPortFunctionCardList
    {
        get
        {
            return this.physicalPortFunctionCardField;
        }
        set
        {
            this.physicalPortFunctionCardField = value;
        }
    }
    
    public List<MappingPhysicalPortSupportProtocol> PhysicalPortSupportProtocolList
    {
        get
        {
            return this.physicalPortSupportProtocolField;
        }
        set
        {
            this.physicalPortSupportProtocolField = value;
        }
    }

    public List<MappingRedundant> MappingRedundantList
    {
        get
        {
            return this.mappingRedundantField;
        }
        set
        {
            this.mappingRedundantField = value;
        }
    }


    public List<MappingDeviceStatus> DeviceStatusList
    {
        get
        {
            return this.deviceStatusField;
        }
        set
        {
            this.deviceStatusField = value;
        }
    }
}

/// <summary>
/// Links a DataExchangeMenuId to a DataExchangeId under one mode and item. The four ids are
/// independent longs that default to 0.
/// </summary>
internal sealed class MappingDataExchangeMenuDataExchange {

    private long modeIdField;

    private long itemIdField;
    
    private long dataExchangeMenuIdField;
    
    private long dataExchangeIdField;

    public long ModeId
    {
        get
        {
            return this.modeIdField;
        }
        set
        {
            this.modeIdField = value;
        }
    }
    public long ItemId
    {
        get
        {
            return this.itemIdField;
        }
        set
        {
            this.itemIdField = value;
        }
    }

    public long DataExchangeMenuId {
        get {
            return this.dataExchangeMenuIdField;
        }
        set {
            this.dataExchangeMenuIdField = value;
        }
    }
    
    public long DataExchangeId {
        get {
            return this.dataExchangeIdField;
        }
        set {
            this.dataExchangeIdField = value;
        }
    }
}

/// <summary>
/// Ties one input range id and one output range id to a mode and item. The two ids are kept apart,
/// so an entry can name different input and output ranges.
/// </summary>
internal sealed class MappingDeviceRange {
    
    private long modeIdField;
    
    private long itemIdField;
    
    private long deviceRangeInputIdField;
    
    private long deviceRangeOutputIdField;
    
    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public long DeviceRangeInputId {
        get {
            return this.deviceRangeInputIdField;
        }
        set {
            this.deviceRangeInputIdField = value;
        }
    }
    
    public long DeviceRangeOutputId {
        get {
            return this.deviceRangeOutputIdField;
        }
        set {
            this.deviceRangeOutputIdField = value;
        }
    }
}

/// <summary>
/// Carries its input and output entries as lists of uint instead of a single long id, so one mode
/// and item can point at many entries in each direction.
/// </summary>
internal sealed class MappingNormalExchange {
    
    private long modeIdField;
    
    private long itemIdField;

    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    /// <summary>
    /// These auto-properties have no initializer. Unlike the lists in Mapping, they stay null until
    /// assigned, so code reading a freshly built record must allow for null.
    /// </summary>
    public List<uint> NormalExchangeInput { get; set; }

    public List<uint> NormalExchangeOutput { get; set; }

}

/// <summary>
/// Links a ParamMenuId to a ParamRWId for one mode and item.
/// </summary>
internal sealed class MappingParamMenuParamRW {
    
    private long modeIdField;
    
    private long itemIdField;
    
    private long paramMenuIdField;
    
    private long paramRWIdField;
    
    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public long ParamMenuId {
        get {
            return this.paramMenuIdField;
        }
        set {
            this.paramMenuIdField = value;
        }
    }
    
    public long ParamRWId {
        get {
            return this.paramRWIdField;
        }
        set {
            this.paramRWIdField = value;
        }
    }
}

/// <summary>
/// Links a physical port id to a data exchange id. Several records may name the same port, since
/// the list allows duplicates and nothing here enforces uniqueness.
/// </summary>
internal sealed class MappingPhysicalPortDataExchange {
    
    private long modeIdField;
    
    private long itemIdField;
    
    private long physicalPortIdField;
    
    private long dataExchangeIdField;
    
    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public long PhysicalPortId {
        get {
            return this.physicalPortIdField;
        }
        set {
            this.physicalPortIdField = value;
        }
    }
    
    public long DataExchangeId {
        get {
            return this.dataExchangeIdField;
        }
        set {
            this.dataExchangeIdField = value;
        }
    }
}

/// <summary>
/// Places a card id on a physical port for one mode and item. OccupySlotCount is a plain long, so
/// any value, including 0 or a negative number, is stored as given.
/// </summary>
internal sealed class MappingPhysicalPortFunctionCard {
    
    private long modeIdField;
    
    private long itemIdField;
    
    private long physicalPortIdField;
    
    private long cardIdField;
    
    private long occupySlotCountField;
    
    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public long PhysicalPortId {
        get {
            return this.physicalPortIdField;
        }
        set {
            this.physicalPortIdField = value;
        }
    }
    
    public long CardId {
        get {
            return this.cardIdField;
        }
        set {
            this.cardIdField = value;
        }
    }
    
    public long OccupySlotCount {
        get {
            return this.occupySlotCountField;
        }
        set {
            this.occupySlotCountField = value;
        }
    }
}


/// <summary>
/// Keeps one NormalExchangedInputId per mode and item. It is a single long rather than the uint
/// lists that MappingNormalExchange uses for its inputs.
/// </summary>
internal sealed class MappingDeviceStatus
{

    private long modeIdField;

    private long itemIdField;

    private long normalExchangedInputIdField;


    public long ModeId
    {
        get
        {
            return this.modeIdField;
        }
        set
        {
            this.modeIdField = value;
        }
    }

    public long ItemId
    {
        get
        {
            return this.itemIdField;
        }
        set
        {
            this.itemIdField = value;
        }
    }

    public long NormalExchangedInputId
    {
        get
        {
            return this.normalExchangedInputIdField;
        }
        set
        {
            this.normalExchangedInputIdField = value;
        }
    }

}

/// <summary>
/// Links a physical port id to a protocol id. A port with several protocols needs one record per
/// protocol, since each record holds exactly one ProtocolId.
/// </summary>
internal sealed class MappingPhysicalPortSupportProtocol {
    
    private long modeIdField;
    
    private long itemIdField;
    
    private long physicalPortIdField;
    
    private long protocolIdField;
    
    public long ModeId {
        get {
            return this.modeIdField;
        }
        set {
            this.modeIdField = value;
        }
    }
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public long PhysicalPortId {
        get {
            return this.physicalPortIdField;
        }
        set {
            this.physicalPortIdField = value;
        }
    }
    
    public long ProtocolId {
        get {
            return this.protocolIdField;
        }
        set {
            this.protocolIdField = value;
        }
    }
}

}
