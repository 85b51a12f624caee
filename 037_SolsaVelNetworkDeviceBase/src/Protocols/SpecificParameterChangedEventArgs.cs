/*
 * Event data that carries a label name and a list of int and string pairs exposed as IpList; the
 * constructor keeps the given list itself rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase.Protocols
{
    public class SpecificParameterChangedEventArgs : EventArgs
    {
        #region Property
        public string LabelName { get; }

        public List<(int, string)> IpList { get; }
        #endregion

        #region Constructor
        public SpecificParameterChangedEventArgs(string labelName, List<(int, string)> ipList)
        {
            LabelName = labelName;
            IpList = ipList;
        }
        #endregion
    }
}
