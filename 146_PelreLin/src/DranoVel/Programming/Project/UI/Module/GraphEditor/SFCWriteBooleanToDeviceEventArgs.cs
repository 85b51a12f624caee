/*
 * Requests a write of a state string to a device address, with format and bit defaults of DEFAULT
 * and BOOL; only Result has a public setter, so a handler can report the outcome.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using PelreLin.DranoVel.Programming.Utility.Conversion;
    using System;

    public class SFCWriteBooleanToDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// The protected setters allow changes only from this class or a subclass after
        /// construction.
        /// </summary>
        public string Address { get; protected set; }
        public string State { get; protected set; }
        public DisplayFormat DisplayFormat { get; protected set; }
        public DisplayBit DisplayBit { get; protected set; }
        public bool Result { get; set; }

        public SFCWriteBooleanToDeviceEventArgs(string address,string state, DisplayFormat displayformat = DisplayFormat.DEFAULT, DisplayBit displaybit = DisplayBit.BOOL)
        {
            Address = address;
            State = state;

            DisplayBit = displaybit;
            DisplayFormat = displayformat;
        }
    }
}
