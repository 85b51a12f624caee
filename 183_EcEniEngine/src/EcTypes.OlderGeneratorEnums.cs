using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace EcEniEngine
{
    internal enum EcFmmuType : int
    {
        EUndefined,
        EOutputs,
        EInputs,
        EMboxstate
    }

    internal enum EcPdoType:int
    {
        EInput,
        EOutput,
        EBoth,
        ESafetyParaMapping
    ,
    }

    internal enum ECmdId : int
    {
        EUndefined,
        EPdLogical,
        EPdFixed,
        EDcRecvTime,
        EDcSystemTime1,
        EDcSystemTime2,
        EDcSystemTimeDifference,
        EAlStatus,
        EMboxState,
        ETraceData
    }

    internal enum EcCommandType : int
    {
        ENop,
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

    internal enum EcPdoEntrySwapDataType : int
    {
        ENoSwap,
        ESwapHbLb,
        ESwapHwLw,
        ESwapBoth
    }

    /// <summary>
    /// These indices start at port D, not port A, so they do not line up with EcPortNumber or
    /// EcEniPort.
    /// </summary>
    internal enum EcEniPortIdx : int
    {
        EPortDIdx,
        EPortBIdx,
        EPortCIdx
    }

    /// <summary>
    /// Explicit values, including -1 for undefined, mean these cannot be cast to or from
    /// EcPortNumber directly.
    /// </summary>
    internal enum EcEniPort : int
    {
        EPortUndef = -1,
        EPortA = 10,
        EPortB = 11,
        EPortC = 12,
        EPortD = 13,
        EPortBackplane = 187
    }

    internal enum EcEniPortPhysics : int
    {
        EUnused,
        EEbus,
        EEthernet,
        EBackplane,
        EHotConnect
    }

    public enum EcInfoOdCategory : int
    { 
        EOptional,
        EMandatory,
        EConditional
    }

    public enum EcInfoOdAccessFlags : int
    {
        ERo,
        ERw,
        EWo
    }

    public enum EcInfoOdPdoMapping : int
    {
        ENone,
        ETxPdo,
        ERxPdo,
        ETxOrRxPdo
    }

    public enum EcInfoOdAccessRestrictions : int
    {
        ENoRestrictions,
        EPreOp,
        EPreOpSafeOp,
        EPreOpOp,
        ESafeOp,
        ESafeOpOp,
        EOp
    }

    /// <summary>
    /// Value 3 is not defined; casting 3 gives an unnamed value rather than EUnknown.
    /// </summary>
    internal enum EEoeFrameType : int
    {
        EUnknown = -1,
        EFragmentRequest = 0,
        ETimestampResponse = 1,
        EIpParameterRequest = 2,
        ESetMacAddressFilterRequest = 4,
    }

    /// <summary>
    /// Each member is the start address of a two-byte register, as the trailing comments give.
    /// </summary>
    internal enum EcEscReg : UInt16
    {
        EAlControl = 0x0120,			// AL Control (0x0120 - 0x0121)
        EAlStatus = 0x0130,			// AL Status (0x0130 - 0x0131)
        EAlStatusCode = 0x0134,			// AL Status Code (0x0134 - 0x0135)
    }
}
