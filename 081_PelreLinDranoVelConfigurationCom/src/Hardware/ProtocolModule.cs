using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Protocol Module of Card
    /// </summary>
    public class ProtocolModule
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string FWVersion = "";

        /// <summary>
        /// Module Name
        /// </summary>
        public string ModuleName;

        /// <summary>
        /// Status Indicator
        /// </summary>
        public StatusIndicator ModuleStatusIndicator;

        public Int32 SlotIdx;

        /// <summary>
        /// Cards keyed by an integer; the dictionary starts empty, so duplicate keys are rejected
        /// by Add.
        /// </summary>
        public Dictionary<Int32, ProtocolCard> ModuleCardDict;

        /// <summary>
        /// Indicator starts with all three icons hidden.
        /// </summary>
        public ProtocolModule()
        {
            ModuleStatusIndicator = new StatusIndicator();
            ModuleCardDict = new Dictionary<int, ProtocolCard>();
        }
    }
}
