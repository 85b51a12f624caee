namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    /// <summary>
    /// The port of the drive that the link goes through.
    /// </summary>
    public enum CommPortType
    {
        CommPort = 1,
        USB,
    }
}
