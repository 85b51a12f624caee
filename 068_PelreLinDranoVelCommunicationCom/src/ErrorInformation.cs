namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The errors a controller reports in its system data, one per bit.
    /// </summary>
    public enum ErrorInformation
    {
        NoError,
        SyntaxCheckError,
        FirmwareRestorationError,
        ILCodeRestorationError,
        MMS,
    }
}
