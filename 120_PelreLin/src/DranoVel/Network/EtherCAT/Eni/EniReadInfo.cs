// 120's version of 038's EniReadInfo, on 120's own types.
using SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// One variable of the process image an ENI file lists (Config/ProcessImage/Inputs|Outputs):
    /// its name, direction, bit size and bit offset.
    /// </summary>
    public class VariableTypeInfo
    {
        public PdoType Type { get; set; }

        public string Name { get; set; }

        public int BitSize { get; set; }

        public int BitOffs { get; set; }
    }

    /// <summary>
    /// One slave an ENI file lists (Config/Slave/Info), in the order of the file.
    /// </summary>
    public class SlaveInfo
    {
        public string Name { get; set; }

        public int PhysAddr { get; set; }

        public string Physics { get; set; }

        public int VendorId { get; set; }

        public int ProductCode { get; set; }

        public int RevisionNo { get; set; }
    }
}
