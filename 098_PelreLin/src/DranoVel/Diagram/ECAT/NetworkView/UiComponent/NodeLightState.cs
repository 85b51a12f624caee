using System;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// The colour a node's run or error light shows; the node's state icon is chosen from it.
    /// </summary>
    internal enum NodeLightState
    {
        Off,
        Green,
        Yellow,
        Red,
        Blinking,
        OnOff
    }

    internal static class NodeLightStateExtension
    {
        /// <summary>The light of the same name as a run or error light state, else null.</summary>
        public static NodeLightState? ToNodeLightState(this Enum lightState)
        {
            return Enum.TryParse(lightState.ToString(), out NodeLightState light) ? light : (NodeLightState?)null;
        }
    }
}
