// Stand-in for the TEConcept IO-Link/IODD library: the collections of an IODD model (events,
// variables, process data) and the enumerations the model uses.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Datatypes;

namespace TEConcept.IOLink.IODD.Types
{
    public enum UserRole
    {
        Observer,
        Maintenance
    }

    public enum Access
    {
        Unknown,
        None,
        ReadOnly,
        WriteOnly,
        ReadWrite
    }

    public enum ValueState
    {
        Default,
        SetByUser,
        SetByConstantInitialValue
    }

    public enum EventType
    {
        Notification,
        Warning,
        Error
    }

    /// <summary>
    /// How the answer to a read or write of a device variable (ISDU) ended.
    /// </summary>
    public enum IsduResponse
    {
        NO_ERROR,
        NO_SERVICE,
        BUSY,
    }

    /// <summary>
    /// The IODD data types, by their names in the file.
    /// </summary>
    public enum Type
    {
        BooleanT,
        UIntegerT,
        IntegerT,
        RecordT
    }

    public class DeviceIdentity_t
    {
        public DeviceVariantCollection_t DeviceVariantCollection { get; internal set; }
    }

    public class Event_t
    {
        public ushort Code { get; internal set; }
        public EventType EventType { get; internal set; }
        public Text_t Name { get; internal set; }
        public Text_t Description { get; internal set; }
    }

    public class EventCollection_t
    {
        public List<Event_t> Events { get; } = new List<Event_t>();
    }

    public class StandardError_t
    {
        public ushort Code { get; internal set; }
        public ushort AdditionalCode { get; internal set; }
        public Text_t Description { get; internal set; }
    }

    /// <summary>
    /// A variable of the device, read and written by its index.
    /// </summary>
    public class Variable_t
    {
        public ushort Index { get; internal set; }
        public Text_t Name { get; internal set; }
        public Access AccessRights { get; internal set; }
        public Datatype_t Datatype { get; internal set; }
        public ValueState ValueState { get; set; }
    }

    public class VariableCollection_t
    {
        public List<Variable_t> Variables { get; } = new List<Variable_t>();

        /// <summary>
        /// The variable whose value selects the process data layout, if the device has one.
        /// </summary>
        public Variable_t ProcessDataCondition { get; internal set; }
    }

    public class RecordItem_t
    {
        public byte Subindex { get; internal set; }
        public ushort BitOffset { get; internal set; }
        public Text_t Name { get; internal set; }
        public Datatype_t Datatype { get; internal set; }

        public ushort GetBitLength() => Datatype.BitLength;
    }

    public class ProcessDataCondition_t
    {
        public string Value { get; internal set; }
        public RecordItem_t RecordItem { get; internal set; }
    }

    /// <summary>
    /// The input or the output data of one process data definition.
    /// </summary>
    public class ProcessDataInOut_t
    {
        public string Id { get; internal set; }
        public ushort BitLength { get; internal set; }
        public Text_t Name { get; internal set; }
        public Datatype_t Datatype { get; internal set; }
    }

    public class ProcessData_t
    {
        public string Id { get; internal set; }
        public ProcessDataCondition_t Condition { get; internal set; } = new ProcessDataCondition_t();
        public ProcessDataInOut_t ProcessDataIn { get; internal set; }
        public ProcessDataInOut_t ProcessDataOut { get; internal set; }
    }

    public class ProcessDataCollection_t
    {
        public List<ProcessData_t> Items { get; } = new List<ProcessData_t>();
    }
}

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// How a received raw value addresses the data: by index (the whole variable) or by subindex.
    /// </summary>
    public enum ReceivedValueType
    {
        Index,
        Subindex
    }
}
