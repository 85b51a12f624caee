namespace EcEniEngine.Xml.Esi
{
    // The ESI side's enumerations: the same members, in the same order, as the engine's own ones in EcTypes.cs.

    public enum EcEsiTransitionType : int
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
        ESs,
    }

    public enum EcEsiVersionCheckType : int
    {
        ENone,
        EEq,
        ELwEq,
        EHwEq,
        EEqOrG,
        ELwEqHwEqOrG,
        EHwEqLwEqOrG
    }

    public enum EcEsiFmmuType : int
    {
        EUndefined,
        EOutputs,
        EInputs,
        EMboxstate
    }

    public enum EcEsiPdoType : int
    {
        EInput,
        EOutput,
        EBoth,
        ESafetyParaMapping
    ,
    }

    public enum EcEsiPdoEntrySwapDataType : int
    {
        ENoSwap,
        ESwapHbLb,
        ESwapHwLw,
        ESwapBoth
    }

    public enum EcEsiPortIdx : int
    {
        EPortDIdx,
        EPortBIdx,
        EPortCIdx
    }

    public enum EcEsiPort : int
    {
        EPortUndef = -1,
        EPortA = 10,
        EPortB = 11,
        EPortC = 12,
        EPortD = 13,
        EPortBackplane = 187
    }

    public enum EcEsiPortPhysics : int
    {
        EUnused,
        EEbus,
        EEthernet,
        EBackplane,
        EHotConnect
    }

    public enum EcEsiInfoOdCategory : int
    { 
        EOptional,
        EMandatory,
        EConditional
    }

    public enum EcEsiInfoOdAccessFlags : int
    {
        ERo,
        ERw,
        EWo
    }

    public enum EcEsiInfoOdPdoMapping : int
    {
        ENone,
        ENo,
        ETxPdo,
        ERxPdo,
        ETxOrRxPdo
    }

    public enum EcEsiInfoOdAccessRestrictions : int
    {
        ENone,
        ENoRestrictions,
        EPreOp,
        EPreOpSafeOp,
        EPreOpOp,
        ESafeOp,
        ESafeOpOp,
        EOp
    }

    public enum EcEsiOdDataType : int
    {
        EUnknown,
        ENoEntry,
        EBoolean,
        EBit,
        EByte,
        EWord,
        EDword,
        EBit1,
        EBit2,
        EBit3,
        EBit4,
        EBit5,
        EBit6,
        EBit7,
        EBit8,
        EBit9,
        EBit10,
        EBit11,
        EBit12,
        EBit13,
        EBit14,
        EBit15,
        EBit16,
        EBitArr8,
        EBitArr16,
        EBitArr32,
        EInteger8,
        EInteger16,
        EInteger24,
        EInteger32,
        EInteger40,
        EInteger48,
        EInteger56,
        EInteger64,
        EUnsigned8,
        EUnsigned16,
        EUnsigned24,
        EUnsigned32,
        EUnsigned40,
        EUnsigned48,
        EUnsigned56,
        ETimeOfDay,
        ETimeDifference,
        EUnsigned64,
        EReal32,
        EReal64,
        EVisibleString,
        EOctetString,
        EUnicodeString,
        EArrayOfInteger16,
        EArrayOfInteger8,
        EArrayOfInteger32,
        EArrayOfUnsigned32,
    }

    public enum EcEsiOdAccessFlags : int
    {
        ENoAccess,
        EReadOnly,
        EWriteOnly,
        EReadWrite
    }

    public enum EcEsiOdEthercatState : int
    {
        EPreop,
        ESafeop,
        EOp
    }

    // Same numbers as EniGenerator's EcSyncManagerType, which casts these values directly.
    public enum EcEsiSyncManagerType : int
    {
        EMboxOut,
        EMboxIn,
        EOutputs,
        EInputs,
        EUndefined
    }

    public enum EEsiTreeviewType : int
    {
        ESlotgroup,
        ESlot,
        EPdo
    }

    public enum EcEsiInfoOdSdoAccess : int
    {
        ENotSet,
        ECompleteAccess,
        ESubIndexAccess
    }

    public enum EcEsiInfoOdSafetyMapping : int
    {
        ENone,
        ENo,
        ESafetyInputs,
        ESafetyOutputs,
        ESafetyInputOrOutput,
        ESafetyParameterSet
    }

    public enum EcEsiInfoProfileNo : int
    {
        EUndefined,
        Empty,
        ENoProfile,
        ECia402,
        EMdp5001
    }

    public enum EEsiEoeFrameType : int
    {
        eftMac,
        eftIp,
        eftDes,
        eftMacNextArpReply
    }
}
