/*
 * Describes the user-defined items themselves: modes, normal exchange inputs and outputs, device
 * input and output ranges, function cards, menus, physical ports and supported protocols.
 * UserDefineRelated gathers one list per kind and creates all ten empty, so they can be filled one
 * record at a time. Most item types carry a long ItemId, while PhysicalPort, SupportProtocol and
 * FunctionCard carry PortId, ProtocolId and CardNo instead. None of these ids is checked for
 * uniqueness. Layout values such as WordBegin, BitBegin and Length are kept as raw strings, so any
 * parsing or range check falls to the code that reads them.
 */
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML
{

/// <summary>
/// A named mode with a GroupAttr string. Both strings stay null until set, and ItemId defaults to
/// 0.
/// </summary>
internal sealed class Mode {
    
    private long itemIdField;
    
    private string nameField;
    
    private string groupAttrField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string GroupAttr {
        get {
            return this.groupAttrField;
        }
        set {
            this.groupAttrField = value;
        }
    }
}

/// <summary>
/// Same shape as NormalExchangeInput but a separate type, so output and input entries go into
/// different lists and cannot be mixed. Name, NameCHT and NameCHS are separate strings, with no
/// fallback from one to another.
/// </summary>
internal sealed class NormalExchangeOutput {
    
    private long itemIdField;
    
    private string nameField;
    
    private string dataUnitField;
    
    /// <summary>
    /// WordBegin, BitBegin and Length are strings, not numbers. An empty or non-numeric value is
    /// stored without complaint and can only fail where it is converted.
    /// </summary>
    private string wordBeginField;
    
    private string bitBeginField;
    
    private string lengthField;
    
    private string nameCHTField;
    
    private string nameCHSField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string DataUnit {
        get {
            return this.dataUnitField;
        }
        set {
            this.dataUnitField = value;
        }
    }
    
    public string WordBegin {
        get {
            return this.wordBeginField;
        }
        set {
            this.wordBeginField = value;
        }
    }
    
    public string BitBegin {
        get {
            return this.bitBeginField;
        }
        set {
            this.bitBeginField = value;
        }
    }
    
    public string Length {
        get {
            return this.lengthField;
        }
        set {
            this.lengthField = value;
        }
    }
    
    public string NameCHT {
        get {
            return this.nameCHTField;
        }
        set {
            this.nameCHTField = value;
        }
    }
    
    public string NameCHS {
        get {
            return this.nameCHSField;
        }
        set {
            this.nameCHSField = value;
        }
    }
}

/// <summary>
/// Input-side counterpart of NormalExchangeOutput, with the same eight members.
/// </summary>
internal sealed class NormalExchangeInput {
    
    private long itemIdField;
    
    private string nameField;
    
    private string dataUnitField;
    
    /// <summary>
    /// Position and size values stay in text form here, as in NormalExchangeOutput.
    /// </summary>
    private string wordBeginField;
    
    private string bitBeginField;
    
    private string lengthField;
    
    private string nameCHTField;
    
    private string nameCHSField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string DataUnit {
        get {
            return this.dataUnitField;
        }
        set {
            this.dataUnitField = value;
        }
    }
    
    public string WordBegin {
        get {
            return this.wordBeginField;
        }
        set {
            this.wordBeginField = value;
        }
    }
    
    public string BitBegin {
        get {
            return this.bitBeginField;
        }
        set {
            this.bitBeginField = value;
        }
    }
    
    public string Length {
        get {
            return this.lengthField;
        }
        set {
            this.lengthField = value;
        }
    }
    
    public string NameCHT {
        get {
            return this.nameCHTField;
        }
        set {
            this.nameCHTField = value;
        }
    }
    
    public string NameCHS {
        get {
            return this.nameCHSField;
        }
        set {
            this.nameCHSField = value;
        }
    }
}

/// <summary>
/// An output range described by a Type string and two long sizes. No rule here ties FillSize to
/// Size, so a FillSize larger than Size is accepted.
/// </summary>
internal sealed class DeviceRangeOutput {
    
    private long itemIdField;
    
    private string typeField;
    
    private long sizeField;
    
    private long fillSizeField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    public long Size {
        get {
            return this.sizeField;
        }
        set {
            this.sizeField = value;
        }
    }
    
    public long FillSize {
        get {
            return this.fillSizeField;
        }
        set {
            this.fillSizeField = value;
        }
    }
}

/// <summary>
/// Input-side twin of DeviceRangeOutput, with the same four members.
/// </summary>
internal sealed class DeviceRangeInput {
    
    private long itemIdField;
    
    private string typeField;
    
    private long sizeField;
    
    private long fillSizeField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    public long Size {
        get {
            return this.sizeField;
        }
        set {
            this.sizeField = value;
        }
    }
    
    public long FillSize {
        get {
            return this.fillSizeField;
        }
        set {
            this.fillSizeField = value;
        }
    }
}

/// <summary>
/// Identified by a numeric CardNo, while ModuleId is text. The two are independent fields, and
/// nothing here looks one up from the other.
/// </summary>
internal sealed class FunctionCard {
    
    private long cardNoField;
    
    private string moduleIdField;
    
    public long CardNo {
        get {
            return this.cardNoField;
        }
        set {
            this.cardNoField = value;
        }
    }
    
    public string ModuleId {
        get {
            return this.moduleIdField;
        }
        set {
            this.moduleIdField = value;
        }
    }
}

/// <summary>
/// A menu entry with an ItemId and three name strings, Name, NameCHT and NameCHS, each set on its
/// own.
/// </summary>
internal sealed class DataExchangeMenu {
    
    private long itemIdField;
    
    private string nameField;
    
    private string nameCHTField;
    
    private string nameCHSField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string NameCHT {
        get {
            return this.nameCHTField;
        }
        set {
            this.nameCHTField = value;
        }
    }
    
    public string NameCHS {
        get {
            return this.nameCHSField;
        }
        set {
            this.nameCHSField = value;
        }
    }
}

/// <summary>
/// Same members as DataExchangeMenu but a distinct type, so parameter menus and data exchange menus
/// live in separate lists.
/// </summary>
internal sealed class ParamMenu {
    
    private long itemIdField;
    
    private string nameField;
    
    private string nameCHTField;
    
    private string nameCHSField;
    
    public long ItemId {
        get {
            return this.itemIdField;
        }
        set {
            this.itemIdField = value;
        }
    }
    
    public string Name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public string NameCHT {
        get {
            return this.nameCHTField;
        }
        set {
            this.nameCHTField = value;
        }
    }
    
    public string NameCHS {
        get {
            return this.nameCHSField;
        }
        set {
            this.nameCHSField = value;
        }
    }
}

/// <summary>
/// Keyed by PortId rather than ItemId. Type is free text.
/// </summary>
internal sealed class PhysicalPort {
    
    private long portIdField;
    
    private string typeField;
    
    public long PortId {
        get {
            return this.portIdField;
        }
        set {
            this.portIdField = value;
        }
    }
    
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
}

/// <summary>
/// Keyed by ProtocolId with a free-text Type, in the same shape as PhysicalPort.
/// </summary>
internal sealed class SupportProtocol {
    
    private long protocolIdField;
    
    private string typeField;
    
    public long ProtocolId {
        get {
            return this.protocolIdField;
        }
        set {
            this.protocolIdField = value;
        }
    }
    
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
}

/// <summary>
/// Each list is created empty in the constructor, so a loader can Add straight away. The
/// auto-property setters accept any list, null included, and replace the one made here.
/// </summary>
internal sealed class UserDefineRelated {

    public UserDefineRelated()
    {
        PhysicalPortList = new List<PhysicalPort>();
        ParamMenuList = new List<ParamMenu>();
        SupportProtocolList = new List<SupportProtocol>();
        FunctionCardList = new List<FunctionCard>();
        DataExchangeMenuList = new List<DataExchangeMenu>();
        DeviceRangeInputList = new List<DeviceRangeInput>();
        DeviceRangeOutputList = new List<DeviceRangeOutput>();
        NormalExchangeInputList = new List<NormalExchangeInput>();
        NormalExchangeOutputList = new List<NormalExchangeOutput>();
        ModeList = new List<Mode>();
    }

    public List<PhysicalPort> PhysicalPortList { get; set; }

    public List<ParamMenu> ParamMenuList { get; set; }

    public List<SupportProtocol> SupportProtocolList { get; set; }

    public List<FunctionCard> FunctionCardList { get; set; }

    public List<DataExchangeMenu> DataExchangeMenuList { get; set; }

    public List<DeviceRangeInput> DeviceRangeInputList { get; set; }

    public List<DeviceRangeOutput> DeviceRangeOutputList { get; set; }

    public List<NormalExchangeInput> NormalExchangeInputList { get; set; }

    public List<NormalExchangeOutput> NormalExchangeOutputList { get; set; }

    public List<Mode> ModeList { get; set; }
}

}
