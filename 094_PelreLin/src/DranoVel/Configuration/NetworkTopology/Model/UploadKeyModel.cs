/*
 * Plain data holder for an upload key: master port ID, fieldbus type, slot number and two flags
 * describing the port, with no behaviour.
 */
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    public class UploadKeyModel
    {
        public int MasterPortId { get; set; }

        public FieldbusType FieldbusType { get; set; }

        public bool isFunctionCardPort { get; set; }

        public bool isCPUorNIO { get; set; }
        public int SlotNo { get; set; }
    }
}
