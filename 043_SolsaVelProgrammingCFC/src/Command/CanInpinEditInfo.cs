using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DranoVel.Tag.Type;

namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// can edit pin information setting
    /// </summary>
    public class CanInpinEditInfo
    {
        /// <summary>
        /// min pin number limit
        /// </summary>
        public int MinInPinNumber { get; set; } = 1;

        /// <summary>
        /// max pin number limit
        /// </summary>
        public int MaxInPinNumber { get; set; } = 10;

        /// <summary>
        /// input pin basic information
        /// </summary>
        public CfcPinInfo InpinInfo { get; private set; } = new CfcPinInfo();

        /// <summary>
        /// constructor, init the setting
        /// </summary>
        public CanInpinEditInfo()
        {
            // The template pin is always an input, so pins added from it get the VAR_INPUT class.
            InpinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
        }
    }
}
