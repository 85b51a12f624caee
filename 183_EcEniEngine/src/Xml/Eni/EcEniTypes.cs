using System;

namespace EcEniEngine.Xml.Eni
{
    // The ENI side's enumerations. The generator fills them by casting its own values, so each
    // one keeps the members and values of the type it is cast from.

    /// <summary>EtherCAT command (cast from the generator's EcCommandType, written as a number).</summary>
    public enum EcEniCommandType
    {
        ENop = 0,
        EAprd,
        EApwr,
        EAprw,
        EFprd,
        EFpwr,
        EFprw,
        EBrd,
        EBwr,
        EBrw,
        ELrd,
        ELwr,
        ELrw,
        EArmw,
        EFrmw
    }

    /// <summary>State transition of an init command (cast from the ESI transition type).</summary>
    public enum EcEniTransitionType
    {
        EUndef,
        EIp,
        EPs,
        EPi,
        ESp,
        ESo,
        ESi,
        EOs,
        EOp,
        EOi,
        EIb,
        EBi,
        EIi,
        EPp,
        ESs
    }

    /// <summary>When an init command is required (cast from EcRequiresType).</summary>
    public enum EcEniRequiresType
    {
        EUndefined,
        EFrame,
        ECycle
    }

    /// <summary>Comparison of a validated init command.</summary>
    public enum EcEniValidateType
    {
        EUndefined,
        EEqual,
        ENotEqual,
        EEqualOrGreater,
        EEqualOrLower,
        EGreater,
        ELower,
        ENotCompared
    }

    /// <summary>Sync manager type (cast from the generator's EcSyncManagerType).</summary>
    public enum EcEniSyncManagerType
    {
        EMboxOut = 0,
        EMboxIn = 1,
        EOutputs = 2,
        EInputs = 3,
        EUndefined = 4
    }

    /// <summary>Direction of a PDO (cast from the generator's EcPdoType).</summary>
    public enum EcEniPdoType
    {
        EInput,
        EOutput,
        EBoth,
        ESafetyParaMapping
    }

    /// <summary>Byte swapping of a PDO entry (cast from the generator's EcPdoEntrySwapDataType).</summary>
    public enum EcEniPdoEntrySwapDataType
    {
        ENotSet,
        ESwapHbLb,
        ESwapHwLw,
        ESwapBoth
    }

    /// <summary>Port of the previous slave.</summary>
    public enum EcEniPortNumber
    {
        EPortUndef,
        EPortA,
        EPortB,
        EPortC,
        EPortD
    }

    /// <summary>SoE service (cast from the SoE init command's op code, written as a number).</summary>
    public enum EcEniSoeOpCode : byte
    {
        EReadReq = 1,
        EReadRsp,
        EWriteReq
    }

    /// <summary>SoE element flags (cast from the SoE init command, written as a number).</summary>
    [Flags]
    public enum EcEniSoeElementFlags : byte
    {
        EDataState = 1 << 0,
        EName = 1 << 1,
        EAttribute = 1 << 2
    }

    /// <summary>EoE frame type (cast from the EoE init command's frame type).</summary>
    public enum EEniEoeFrameType
    {
        EUnknown = -1,
        EFragmentRequest = 0x00,
        ETimestampResponse = 0x01,
        EIpParameterRequest = 0x02,
        ESetMacAddressFilterRequest = 0x04
    }
}
