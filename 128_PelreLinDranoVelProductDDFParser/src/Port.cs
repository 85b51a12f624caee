/*
 * Builds one port of a device from its XML element. Scalar attributes become the Id, the name, the
 * scan-table size and three on/off flags, and every child element becomes a PortItem. The child
 * whose name is "Item-" plus the DefItemNum attribute is also parsed a second time as the default
 * item. The Has…PortItem checks then search the items by interface, and CommunicationInfo uses
 * them to pick the default Ethernet item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Port
    {
        private int id;
        private int scanTableQuan;
        private string name;
        private string defItemNum;
        private bool isQIPProtEnb;
        private bool isForwardEnb;
        private bool isPortScanEnb;
        private PortItem defPortItem;
        private List<PortItem> items = new List<PortItem>();

        public int Id
        {
            get
            {
                return id;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public PortItem DefaultPortItem
        {
            get
            {
                return defPortItem;
            }
        }
        public bool IsQIPProtocolEnable
        {
            get
            {
                return isQIPProtEnb;
            }
        }
        public bool IsForwardEnable
        {
            get
            {
                return isForwardEnb;
            }
        }
        public bool IsPortScanEnable
        {
            get
            {
                return isPortScanEnb;
            }
        }
        public int ScanTableQuan
        {
            get
            {
                return scanTableQuan;
            }
        }
        public List<PortItem> PortItems
        {
            get
            {
                return items;
            }
        }

        public Port(XElement PortNode)
        {
            try
            {
                name = PortNode.Attribute("Name")?.Value;
                // A missing or non-numeric Id or ScanTableQuan leaves the field at 0.
                int.TryParse(PortNode?.Attribute("Id")?.Value, out id);
                int.TryParse(PortNode?.Attribute("ScanTableQuan")?.Value, out scanTableQuan);
                int val;
                // Flags are stored as integers; Convert.ToBoolean makes any nonzero value true,
                // e.g. "2" gives true, while a missing or non-numeric value keeps false.
                if (int.TryParse(PortNode?.Attribute("IsQIPProtEnb")?.Value, out val))
                {
                    isQIPProtEnb = Convert.ToBoolean(val);
                }
                if (int.TryParse(PortNode?.Attribute("IsFwdEnb")?.Value, out val))
                {
                    isForwardEnb = Convert.ToBoolean(val);
                }
                if (int.TryParse(PortNode?.Attribute("IsPortScanEnb")?.Value, out val))
                {
                    isPortScanEnb = Convert.ToBoolean(val);
                }

                // E.g. DefItemNum="2" gives "Item-2", which is compared with each child's element
                // name below.
                defItemNum = "Item-" + PortNode.Attribute("DefItemNum")?.Value;

                // Every child becomes a PortItem whatever its name, and each PortItem resolves
                // baud and format references three levels up, so the port element must sit inside
                // the list element under the block that holds Baudrate and Format.
                foreach (XElement item in PortNode.Elements())
                {
                    PortItem tmp = new PortItem(item);
                    items.Add(tmp);

                    if (item.Name == defItemNum)
                    {
                        // A separate PortItem is parsed for the default, so DefaultPortItem is
                        // never the same instance as the matching entry in PortItems; if several
                        // children share the default name, the last wins.
                        defPortItem = new PortItem(item);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// True when any item's interface is RS-232, RS-422 or RS-485; items with no parsed
        /// interface never match.
        /// </summary>
        public bool HasSerialPortItem()
        {
            if (PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs232)))
            {
                return true;
            }
            if (PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs422)))
            {
                return true;
            }
            if (PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs485)))
            {
                return true;
            }
            return false;
        }
        public bool HasEthernetPortItem()
        {
            if (PortItems.Exists(item => item.Interface.Equals(InterfaceType.Ethernet)))
            {
                return true;
            }
            return false;
        }
        public bool HasUsbPortItem()
        {
            if (PortItems.Exists(item => item.Interface.Equals(InterfaceType.Usb)))
            {
                return true;
            }
            return false;
        }
    }
}
