/*
 * Whole-file view of a parsed EDS. It gives the identity, images, the source XElement, vendor and
 * product names, Ethernet link and TCP/IP interface data, and enumerable sections for classes,
 * assemblies, enums, parameter groups, parameters and the three kinds of connection. The first
 * three methods work on the connection selected by its key string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsInfo
    {
        IEdsDevice EdsDevice { get; }

        Image NetworkImage { get; set; }

        string IconContent { get; }

        XElement XmlElement { get; }

        string VendorName { get; }

        int ProductTypeCode { get; }

        string ProductName { get; }

        string ProdTypeStr { get; }

        string ProdName { get; }

        string Catalog { get; }

        IEthernetLink EthernetLink { get; }

        ITcpIpInterface TcpIpInterface { get; }

        IEnumerable<IEdsClass> DeviceClassification { get;}

        IEnumerable<IEdsAssem> Assembly { get; }

        IEnumerable<IEdsEnum> Enum { get; }

        string Revision { get; }

        IDlr Dlr { get; }

        IEnumerable<IEdsGroup> ParameterGroups { get; }

        IEnumerable<IEdsParam> Params { get; }

        IEnumerable<IEdsConnect> ConnectionList { get; }

        IEnumerable<IEdsProxiedConnect> ProxiedConnectList { get; }



        IEnumerable<IEdsProxyConnect> ProxyConnectList { get; }

        uint GetSupportMulticast(string connectionKey);

        uint GetSupportTriggerMode(string connectionKey);

        ushort SetTriggerMode(string connectionKey, ushort userTrigger);

        /// <summary>
        /// Takes hex text and a bit range given as two shorts, fromBit and toBit, and returns a
        /// uint.
        /// </summary>
        uint Hex2binary(string hexvalue, short fromBit, short toBit);
    }
}
