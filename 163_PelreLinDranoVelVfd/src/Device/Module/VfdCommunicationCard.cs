/*
 * Represents a VFD communication card built from a device description. The constructor stores the
 * description, takes Type from its product type and then calls Initial. Initial derives the card
 * spec from that description and wraps it in a VfdCommCardCommunication, so Communication is ready
 * once construction ends.
 */
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using DDF = PelreLin.DranoVel.Product.DDF;
using System;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;
using PelreLin.DranoVel.Vfd.Device.Module.Function.Communication;
using PelreLin.DranoVel.Product.DDF;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Device.Module
{
    public class VfdCommunicationCard : IVfdCard
    {
        public object ID
        {
            get
            {
                return id;
            }
            private set
            {
                if (id != value)
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// Each card gets a fresh GUID as its ID. The private setter assigns only when the new
        /// value differs.
        /// </summary>
        private object id = Guid.NewGuid();

        public string Type { get; }
        public IDeviceDescription DeviceDescription { get; protected set; }
        public IVfdCommCardCommunucation Communication { get; protected set; }

        public VfdCommunicationCard(DDF.DeviceDescription ddf)
        {
            this.DeviceDescription = ddf;
            this.Type = ddf.Product.ProdType;
            this.Initial();
        }

        void Initial()
        {
            // The spec has to exist before the communication object, which builds its Ethernet
            // setup from it.
            IVfdCommCardSpec spec = VfdCommCardSpec.CreateWithDDF(this.DeviceDescription as DDF.DeviceDescription);
            Communication = new VfdCommCardCommunication(spec);
        }

        public void AppendXml(XElement source)
        {
        }

        public void ParserXml(XElement source)
        {
        }
    }
}
