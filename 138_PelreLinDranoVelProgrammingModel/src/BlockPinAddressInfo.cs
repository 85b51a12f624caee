using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The addresses that a pin of a block uses.
    /// </summary>
    public class BlockPinAddressInfo
    {
        public IObject PinObject { get; set; }
        public List<string> PinAddresses { get; set; }
        public long PinID { get; set; }

        public BlockPinAddressInfo(IObject pinObject, List<string> pinAddresses, long pinID)
        {
            PinObject = pinObject;
            PinAddresses = pinAddresses;
            PinID = pinID;
        }
    }
}
