namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum VerifyCommgrResultType
    {
        VCAT_Undefined,
        VERIFY_COMM_OK,
        Others,
    }
}
