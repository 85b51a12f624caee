namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class BitRegisterEntry
    {
        public bool Value { get; set; }

        /// <summary>The value (added for 117).</summary>
        public bool getBoolValue() => Value;
    }
}
