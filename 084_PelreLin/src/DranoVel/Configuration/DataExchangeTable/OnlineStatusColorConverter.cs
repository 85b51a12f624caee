/*
 * Turns an online status and an error code into a display message and a color string.
 */
using System;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    using System.Windows.Media;

    public static class OnlineStatusColorConverter
    {
        public static void Converter(OnlineStatus status, string errorCode, out string msg, out string color)
        {
            switch (status)
            {
                case OnlineStatus.OK:
                    msg = "OK";
                    color = Colors.Green.ToString();
                    break;
                case OnlineStatus.FAIL:
                    // The error code is prefixed as given, so "1A" shows as "0x1A".
                    msg = "0x" + errorCode;
                    color = Colors.Red.ToString();
                    break;
                // Any other status value shows N/A in gray. Every path sets both outputs.
                default:
                    msg = "N/A";
                    color = Colors.Gray.ToString();
                    break;
            }
        }
    }
}
