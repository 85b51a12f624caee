/*
 * Collects the per-port check results for one device and sums them up in a nullable overall
 * verdict. Each CheckData holds one immutable result, set only through its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    public class OnlineCheckInfo
    {
        public bool? IsConsistent
        {
            get
            {
                // An empty list gives null rather than true, so having no results is told apart
                // from a pass.
                if (this.CheckList.Count <= 0)
                {
                    return null;
                }
                // For example, three entries with one inconsistent give a count of 1, so the
                // result is false.
                return this.CheckList.Count(item => item.IsConsistent == false) == 0;
            }
        }

        public List<CheckData> CheckList { get; set; }

        public string DeviceID { get; set; }
        public OnlineCheckInfo()
        {
            this.CheckList = new List<CheckData>();
            this.DeviceID = string.Empty;
        }

        public void Add(CheckData item)
        {
            this.CheckList.Add(item);
        }
    }

    public class CheckData
    {
        public string FieldbusType { get; }

        public string PortID { get; }

        public bool IsConsistent { get; }

        public bool IsCPUorNIO { get; }

        public int SlotNo { get; }

        /// <summary>
        /// The consistency flag comes last in the argument order, after the slot number.
        /// </summary>
        public CheckData(string FieldbusType, string PortID, bool isCPUorNIO, int slotNo, bool IsConsistent)
        {
            this.FieldbusType = FieldbusType;
            this.PortID = PortID;
            this.IsConsistent = IsConsistent;
            this.IsCPUorNIO = isCPUorNIO;
            this.SlotNo = slotNo;
        }
    }
}
