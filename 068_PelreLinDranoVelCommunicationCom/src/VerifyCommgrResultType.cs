namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum VerifyCommgrResultType
    {
        VCAT_Undefined,
        VERIFY_COMM_OK,
        Others,
        Without_ConnectVM,
        Find_Device_Fail,
        Find_Another_Device,
        Commgr_Not_Started,
        Comm_Setup_Error,
        // used by the ISP (VFD) programming (106)
        UnreadableSettingFile,
        // added for 117 (motion controller)
        SUSPECT,
        // used by the PLC device (123)
        ConnectFail,
        LostCommgrConnection,
        PhysicalPortOccupied
    }
}
