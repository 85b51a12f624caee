using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// Values are Windows locale identifiers, not indexes; 1033 is the LCID for English (United
    /// States).
    /// </summary>
    public enum LCID
    {
        EnglishUS = 1033,
    }


    /// <summary>
    /// PDO Info
    /// </summary>
    public enum PdoMappingType
    {
        /// <summary>
        /// Display names show the receive slot first and the transmit slot second, with "--" for an
        /// unused slot.
        /// </summary>
        [Display(Name = "-- --")]
        None = 0,

        [Display(Name = "-- TX")]
        TxPdo = 1,

        [Display(Name = "RX --")]
        RxPdo = 2,

        /// <summary>
        /// 3 equals TxPdo | RxPdo (1 | 2), so masking with either single value tells whether that
        /// direction is mapped.
        /// </summary>
        [Display(Name = "RX TX")]
        TxOrRxPdo = 3,
    }


    /// <summary>
    /// Defines the SWAP Type for PDO Data.
    /// </summary>
    public enum PdoSwapData
    {
        /// <summary>
        /// 0 is also the value of an unset field, so no swap applies unless one is chosen.
        /// </summary>
        None = 0,
        Swap_HB_LB = 1,
        Swap_HW_LW = 2,
        /// <summary>
        /// 3 equals 1 | 2, both swaps together; a mask with Swap_HB_LB or Swap_HW_LW tests each
        /// swap alone.
        /// </summary>
        Swap_HB_LB_HW_LW = 3,
    }


    /// <summary>
    /// Defines the Profile NO.
    /// </summary>
    public enum ProfileNo
    {
        /// <summary>
        /// -1, not 0, marks no profile, so default(ProfileNo) is 0 and not None; the other members
        /// equal their profile numbers, e.g. 402 for CiA402.
        /// </summary>
        [Display(Name = "Undefined")]
        None = -1,

        [Display(Name = "CiA 402")]
        CiA402 = 402,

        [Display(Name = "Mdp 5001")]
        Mdp5001 = 5001,
    }


    /// <summary>
    /// Inside this namespace an unqualified ValueType names this enum, not System.ValueType;
    /// qualify the system type where both are meant.
    /// </summary>
    public enum ValueType
    {
        Hex = 0,
        Decimal = 1,
    }


    public enum ModuleAction
    {
        /// <summary>
        /// Add to end of list.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Delete from list.
        /// </summary>
        Delete = 1,

        /// <summary>
        /// Replace by other module ident.
        /// </summary>
        Replace = 2,
    }


    /// <summary>
    /// Subindex 0 Information Type (Only for y_DELTA<s>).
    /// </summary>
    public enum ObjectInfoType
    {
        /// <summary>
        /// Default String Information.
        /// </summary>
        DefaultString = 0,

        /// <summary>
        /// Sequence Information.
        /// </summary>
        SequenceData = 1,

        /// <summary>
        /// Sequence Range Information.
        /// </summary>
        SequenceValue = 2,

        /// <summary>
        /// Sub-Item Name Information.
        /// </summary>
        SubItem = 3,
    }


    /// <summary>
    /// Sub-Item Data Type (Only for y_DELTAs).
    /// </summary>
    public enum ObjectDataType
    {
        /// <summary>
        /// First member and so the value 0: an ObjectDataType that was never set reads as Normal.
        /// </summary>
        Normal,

        /// <summary>
        /// Defines the Enumeration object.
        /// </summary>
        Enum,

        /// <summary>
        /// Defines the Array object.
        /// </summary>
        Array,
    }


    /// <summary>
    /// ESI (EtherCAT Slave Information) defines the device information 
    /// of EtherCAT slaves.
    /// </summary>
    public interface IVendorType
    {
        // Optional
        uint Id { get; }

        /// <summary>
        /// Gets the name from table by language ID.
        /// </summary>
        IReadOnlyList<INameType> NameList { get; }

        /// <summary>
        /// Gets the name from table by language ID.
        /// </summary>
        string DisplayName { get; }

        // Optional
        Bitmap Image { get; }

        // Optional
        byte[] ImageData { get; set; }

        // Optional
        string ImageFile { get; set; }
    }


    /// <summary>
    /// Defines the Setting-Only Info.
    /// </summary>
    public interface ISubDevice
    {
        string Value { get; }

        /// <summary>
        /// Only for YDevices.
        /// </summary>
        uint? ProductCode { get; }

        /// <summary>
        /// Only for YDevices.
        /// </summary>
        uint? RevisionNo { get; }

        // Optional
        int? PreviousDevice { get; }

        // Optional
        int? PreviousPortNo { get; }
    }


    /// <summary>
    /// Defines the General State Machine Behavior.
    /// </summary>
    public interface IStateMachineBehavior
    {
        /// <summary>
        /// The nullable flags below are optional; null means the setting was not given, which is
        /// not the same as false.
        /// </summary>
        BehaviorType Behavior { get; }

        // Optional
        bool? StartToInit { get; }

        // Optional
        bool? StartToPreop { get; }

        // Optional
        bool? StartToSafeop { get; }

        // Optional
        bool? StartToSafeopNoSync { get; }
    }


    /// <summary>
    /// Defines the state machine timeout.
    /// </summary>
    public interface IStateMachineTimeout
    {
        /// <summary>
        /// INIT - PREOP.
        /// </summary>
        int PreopTimeout { get; }

        /// <summary>
        /// PREOP - SAFEOP.
        /// </summary>
        int SafeOpTimeout { get; }

        /// <summary>
        /// OP - INIT.
        /// </summary>
        int BackToInitTimeout { get; }

        /// <summary>
        /// OP - SAFEOP.
        /// </summary>
        int BackToSafeopTimeout { get; }
    }


    /// <summary>
    /// Defines the sub-item.
    /// </summary>
    public interface ISubItemType : IObjectBaseType
    {
        // Only for... SubItem != Val_NULL.
        /// <summary>
        /// The value must equal or greater than 1.
        /// </summary>
        uint? SubIdx { get; }

        /// <summary>
        /// The name is valid only if the SubItem object 
        /// does not equal to NULL. If the name does 
        /// not exist, it will return a NULL string.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the name from table by language ID.
        /// </summary>
        IReadOnlyList<INameType> DisplayNameList { get; }

        // OPTIONAL... default value is 0.
        /// <summary>
        /// The value is valid only if:
        /// SubItem != Val_NULL and DataType == y_BOOLEAN.
        /// </summary>
        int BitOffs { get; }

        string DefaultString { get; }

        /// <summary>
        /// The value is only valid if:
        /// DataType == y_BOOLEAN
        /// SubItem==Val_NULL.
        /// </summary>
        string DefaultData { get; }

        /// <summary>
        /// The value must equal or greater than DataType's minimum value.
        /// </summary>
        int? MinValue { get; }

        /// <summary>
        /// The value must equal or less than DataType's maximum value.
        /// </summary>
        int? MaxValue { get; }

        /// <summary>
        /// The value is only valid if:
        /// SubItem==Val_NULL.
        /// </summary>
        int? DefaultValue { get; }
    }
}
