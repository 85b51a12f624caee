namespace SolsaVel.Define.Module
{
    /// <summary>The kind of a message of a module's hardware-configuration check.</summary>
    public enum CheckMessageType
    {
        Error,
        Warning,
        // The AS remote I/O mode of the module is set wrong (shown once for all modules).
        AsRtuModeBadSetting,
    }

    /// <summary>One message of a module's hardware-configuration check.</summary>
    public class CheckMessage
    {
        public CheckMessage(CheckMessageType type, string text)
        {
            Type = type;
            Text = text;
        }

        public CheckMessageType Type { get; }

        public string Text { get; }
    }
}
