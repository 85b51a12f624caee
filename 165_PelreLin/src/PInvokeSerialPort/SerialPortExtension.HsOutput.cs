/*
 * Handshake output modes with explicit codes: None 0, Online 1, Handshake 2, Gate 3.
 */
namespace PInvokeSerialPort
{

    public enum HsOutput
    {
        Handshake = 0x02,
        Gate = 0x03,
        Online = 0x01,
        None = 0x00
    }
}
