namespace Obledex.Interface
{
    /// <summary>Outcome of decoding received bytes.</summary>
    public enum ResultType
    {
        /// <summary>A whole, valid response frame.</summary>
        OK,
        /// <summary>The bytes so far are the start of a frame; more must be received.</summary>
        WaitNextPacket,
        /// <summary>The bytes are no frame of this protocol (wrong station, wrong check sum).</summary>
        NoPacket,
        /// <summary>A whole frame in which the device reports an exception code.</summary>
        Exception
    }

    /// <summary>Frames requests and takes responses apart for one station.</summary>
    public interface IProtocol
    {
        int StationNumber { get; set; }
        void Encode(byte[] source, out byte[] destination);
        /// <summary>
        /// Adds the received bytes to what came before and, once a frame is whole, gives it back
        /// without its check sum.
        /// </summary>
        ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int start, out int resultLength);
    }
}
