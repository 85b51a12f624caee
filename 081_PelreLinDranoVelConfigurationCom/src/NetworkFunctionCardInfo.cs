using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
        /// <summary>
        /// Holds what is known about one function card: its slot, port, firmware and device
        /// description.
        /// </summary>
        public class NetworkFunctionCardInfo
    {
        /// <summary>
        /// slotId
        /// </summary>
        public int SlotId { get; set; }

        /// <summary>
        /// functionCardName
        /// </summary>
        public string FunctionCardName { get; set; }

        /// <summary>
        /// portId
        /// </summary>
        public int PortId { get; set; }

        /// <summary>
        /// firmwareVersion
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// ddf
        /// </summary>
        public PelreLin.DranoVel.Product.DDF.IDeviceDescription Ddf { get; set; }
    }
}
