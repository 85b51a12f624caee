namespace Obledex.Handler
{
    /// <summary>Carries the bytes a connector has sent or received.</summary>
    public delegate void BytesEventHandler(object sender, byte[] data);
}
