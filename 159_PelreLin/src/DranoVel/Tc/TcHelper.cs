/*
 * Maps a 14-character product code to a controller model. Characters 6 to 9 choose the model from
 * a fixed table. A DTC1000 with '2' at index 10 becomes DTC2000. Any other length or an unlisted
 * code yields TC_Unknow.
 */
using PelreLin.DranoVel.Tc.Product;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Tc
{
    public class TcHelper
    {
        public static TcDeviceType GetTcDeviceType(string productCode)
        {
            Dictionary<string, TcDeviceType> dis = new Dictionary<string, TcDeviceType>
            {
                { "0001",TcDeviceType.TIC400},
                { "0002",TcDeviceType.TIC600},
                { "0003",TcDeviceType.TIC800},
                { "0004",TcDeviceType.DTC1000},
                { "0005",TcDeviceType.DTC3000},
            };

            TcDeviceType tcDeviceType = TcDeviceType.TC_Unknow;
            // A null productCode makes Count() throw ArgumentNullException instead of returning
            // TC_Unknow.
            if (productCode.Count() == 14)
            {
                string pn = productCode.Substring(6, 4);

                if (dis.ContainsKey(pn))
                {
                    tcDeviceType = dis[pn];
                    // Example: "0004" at indexes 6 to 9 followed by "2" at index 10 gives DTC2000;
                    // any other character there keeps DTC1000.
                    if (tcDeviceType == TcDeviceType.DTC1000 && productCode.Substring(10, 1) == "2")
                    {
                        tcDeviceType = TcDeviceType.DTC2000;
                    }
                }
            }

            return tcDeviceType;
        }
    }
}
