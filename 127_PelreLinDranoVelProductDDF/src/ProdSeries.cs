using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// A product series with its devices and subseries, taken either in full or filtered by one
    /// attribute value.
    /// </summary>
    public class ProdSeries
    {
        /// <summary>
        /// Product Series Name.
        /// </summary>
        private string seriesName;

        /// <summary>
        /// Product Series Name.
        /// </summary>
        public string SeriesName
        {
            get { return this.seriesName; }
        }

        /// <summary>
        /// Sub category list for this prod series.
        /// </summary>
        private List<ProdSubseries> subseriesList = new List<ProdSubseries>();
        /// <summary>
        /// Get sub category list for this prod series.
        /// </summary>
        public List<ProdSubseries> SubseriesList { get { return this.subseriesList; } }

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
        public ProdSeries(XElement seriesNode)
        {
            this.seriesName = seriesNode?.Attribute("Name")?.Value?.Trim();

            // Only direct children count; devices inside a Subseries belong to that subseries'
            // list.
            IEnumerable<XElement> deviceElems = seriesNode.Elements().Where(el => el.Name == NodeAttrName.Device);
            IEnumerable<XElement> subseriesElems = seriesNode.Elements().Where(el => el.Name == NodeAttrName.Subseries);

            foreach (XElement deviceElem in deviceElems)
            {
                DeviceInfo device = new DeviceInfo(deviceElem);
                this.deviceList.Add(device);
            }

            foreach (XElement subseriesElem in subseriesElems)
            {
                ProdSubseries subseries = new ProdSubseries(subseriesElem);
                this.subseriesList.Add(subseries);
            }
        }

        /// <summary>
        /// Constructor 2 for Main Category Name is not "ProdCate" or "Name".
        /// </summary>
        public ProdSeries(XElement seriesNode, ProductNodeType nodeType, string mainCateName, string mainCateValue)
        {
            this.seriesName = seriesNode.Attribute("Name").Value.Trim();

            // All matching devices at any depth, including those inside subseries, which the
            // branch below sends on to their subseries.
            IEnumerable<XElement> elemList = seriesNode.Descendants(NodeAttrName.Device).Where(el => el?.Attribute(mainCateName)?.Value == mainCateValue);
            if (elemList != null)
            {
                // Names of subseries already built, so each subseries is constructed once however
                // many of its devices match.
                List<string> subseries = new List<string>();
                foreach (XElement item in elemList)
                {
                    if (item.Parent.Name == NodeAttrName.Subseries)
                    {
                        string subseriesName = item.Parent.Attribute("Name").Value.Trim();
                        if (!subseries.Exists(x => x == subseriesName))
                        {
                            subseries.Add(subseriesName);
                            ProdSubseries prodSubseries = new ProdSubseries(item.Parent, nodeType, mainCateName, mainCateValue);
                            // The list is never null, so this is always true and an empty
                            // subseries is kept.
                            if (prodSubseries.DeviceList != null || prodSubseries.DeviceList.Count != 0)
                            {
                                this.subseriesList.Add(prodSubseries);
                            }
                        }
                    }
                    else
                    {
                        // A device sitting directly in the series is kept only when its NodeType
                        // equals nodeType and its ProdType attribute is present.
                        DeviceInfo device = new DeviceInfo(item, nodeType, mainCateName, mainCateValue);
                        if (device.ProdNodeType == nodeType && device.ProductType != null)
                        {
                            this.deviceList.Add(device);
                        }
                    }
                }
            }
        }
    }
}
