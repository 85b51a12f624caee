namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class BitRegisterEntry
    {
        public bool Value { get; set; }
    }
}
