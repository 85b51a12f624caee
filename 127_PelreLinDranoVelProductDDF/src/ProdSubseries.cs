using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// A subseries level between a series and its devices, with a name and a device list.
    /// </summary>
    public class ProdSubseries
    {
        /// <summary>
        /// Product Series Name.
        /// </summary>
        private string subseriesName;

        /// <summary>
        /// Product Series Name.
        /// </summary>
        public string SubseriesName
        { get { return this.subseriesName; } }

        /// <summary>
        /// XEmlement list for the devices under this Prod Series.
        /// </summary>
        private List<DeviceInfo> deviceList = new List<DeviceInfo>();
        /// <summary>
        /// Get XEmlement list for the devices under this Prod Series.
        /// </summary>
        public List<DeviceInfo> DeviceList { get { return this.deviceList; } }

        /// <summary>
        /// Constructor 1 for Main Category Name = "ProdCate" or "Name".
        /// </summary>
        public ProdSubseries(XElement subseriesNode)
        {
            this.subseriesName = subseriesNode?.Attribute("Name")?.Value?.Trim();

            IEnumerable<XElement> elemList = subseriesNode.Elements().Where(el => el.Name == NodeAttrName.Device);
            foreach (XElement deviceElem in elemList)
            {
                DeviceInfo device = new DeviceInfo(deviceElem);
                this.deviceList.Add(device);
            }
        }

        /// <summary>
        /// Constructor 2 for Main Category Name is not "ProdCate" or "Name".
        /// </summary>
        public ProdSubseries(XElement subseriesNode, ProductNodeType nodeType, string mainCateName, string mainCateValue)
        {
            this.subseriesName = subseriesNode.Attribute("Name").Value.Trim();
            // Matches any Device below this subseries by the one attribute value; whether the node
            // type matches is tested afterwards for each device.
            IEnumerable<XElement> elemList = subseriesNode.Descendants(NodeAttrName.Device).Where(el =>
                                                      el?.Attribute(mainCateName)?.Value == mainCateValue);
            if (elemList != null)
            {
                foreach (XElement item in elemList)
                {
                    DeviceInfo device = new DeviceInfo(item, nodeType, mainCateName, mainCateValue);
                    // A device built with a node type that differs from nodeType keeps a null
                    // ProductType, so this test drops it.
                    if (device.ProdNodeType == nodeType && device.ProductType != null)
                    {
                        this.deviceList.Add(device);
                    }
                }
            }
        }
    }
}
