/*
 * Two-value enum that separates device data channels from expression channels.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    public enum DeviceChannelType
    { 
        DeviceData,
        Expression
    }

}
