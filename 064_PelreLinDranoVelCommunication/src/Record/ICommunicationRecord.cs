/*
 * Log sink for communication messages, optionally with raw bytes, exposing a debug flag and a
 * device name.
 */
namespace PelreLin.DranoVel.Communication.Record
{
    public interface ICommunicationRecord
    {
        bool IsEnableDebugMode { get; }
        string CustomDeviceName { get; }

        void Record(string message);
        void Record(string message, byte[] byteArray);
    }
}
