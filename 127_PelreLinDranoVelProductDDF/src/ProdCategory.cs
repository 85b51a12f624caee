/*
 * Builds one product category from an XML node: a ProductCategory value parsed from its Name
 * attribute, and a list of ProdSeries. The one-argument constructor also keeps the ImageFile path
 * and builds every direct Series child with its whole device tree. The four-argument constructor
 * leaves the image path null. It keeps only the series that hold a matching Device, either
 * directly or inside a Subseries, where matching means the device's mainCateName attribute equals
 * mainCateValue. It builds each such series once and passes the filter and node type down to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    public class ProdCategory
    {
        /// <summary>
        /// Product's category.
        /// </summary>
        private ProductCategory prodCate;
        /// <summary>
        /// Product Cate's image file path.
        /// </summary>
        private string imagFilePath;

        /// <summary>
        /// The ProductCategory of this category.
        /// </summary>
        public ProductCategory ProductCate { get { return this.prodCate; } }

        /// <summary>
        /// Image file path of this product category.
        /// </summary>
        public string ImagFilePath { get { return this.imagFilePath; } }

        /// <summary>
        /// Series list.
        /// </summary>
        private List<ProdSeries> seriesList = new List<ProdSeries>();
        /// <summary>
        /// Get series list for this product category.
        /// </summary>
        public List<ProdSeries> SeriesList { get { return this.seriesList; } }

        /// <summary>
        /// Constructor 1 for Main Category Name = "ProdCate" or "Name".
        /// </summary>
        public ProdCategory(XElement prodCateNode)
        {
            // The name is normalized before a case-insensitive parse: "." becomes "_", and spaces
            // and "&" are removed. For example, "Sensor & Instrument Device" becomes
            // "SensorInstrumentDevice" and matches. A missing or unrecognized name gives Unknown.
            this.prodCate = Enum.TryParse(prodCateNode?.Attribute("Name")?.Value?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", ""), true, out this.prodCate)
                                        ? this.prodCate : ProductCategory.Unknown;
            this.imagFilePath = prodCateNode?.Attribute("ImageFile")?.Value;
            // prodCateNode must not be null here. Only direct Series children are taken, and each
            // ProdSeries builds its own devices and subseries.
            foreach (XElement seriesElem in prodCateNode.Elements().Where(el => el.Name == NodeAttrName.Series))
            {
                ProdSeries prodSeries = new ProdSeries(seriesElem);
                this.seriesList.Add(prodSeries);
            }
        }

        /// <summary>
        /// Constructor 2 for Main Category Name is not "ProdCate" or "Name".
        /// </summary>
        public ProdCategory(XElement prodCateNode, ProductNodeType nodeType, string mainCateName, string mainCateValue)
        {
            this.prodCate = Enum.TryParse(prodCateNode?.Attribute("Name")?.Value?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", ""), true, out this.prodCate)
                                        ? this.prodCate : ProductCategory.Unknown;

            // Device elements at any depth match. When mainCateValue is null, a device that lacks
            // the mainCateName attribute also matches, because null equals null.
            IEnumerable<XElement> elemList = prodCateNode.Descendants(NodeAttrName.Device).Where(el => el?.Attribute(mainCateName)?.Value == mainCateValue);
            if (elemList != null)
            {
                List<string> series = new List<string>();

                foreach (XElement item in elemList)
                {
                    // Only devices directly under a Series, or one level down under a Series's
                    // child, are placed. Devices anywhere else are skipped.
                    if (item.Parent.Name == NodeAttrName.Series)
                    {
                        string seriesName = item.Parent.Attribute("Name").Value.Trim();
                        // Series are deduplicated by trimmed name. Several matching devices in one
                        // series therefore build it once, and a later Series element with the same
                        // name is never built.
                        if (!series.Exists(x => x == seriesName))
                        {
                            series.Add(seriesName);
                            // The whole series element is passed down, and ProdSeries scans it
                            // again with the same filter. The matching devices are collected
                            // there, not here.
                            ProdSeries prodSeries = new ProdSeries(item.Parent, nodeType, mainCateName, mainCateValue);
                            if (prodSeries.DeviceList != null || prodSeries.DeviceList.Count != 0)
                            {
                                this.seriesList.Add(prodSeries);
                            }
                        }
                    }
                    else if (item.Parent.Parent.Name == NodeAttrName.Series)
                    {
                        // The grandparent is the series. It shares the same name list as the
                        // direct-device branch, so a series with both kinds of devices is still
                        // built only once.
                        string seriesName = item.Parent.Parent.Attribute("Name").Value.Trim();
                        if (!series.Exists(x => x == seriesName))
                        {
                            series.Add(seriesName);
                            ProdSeries prodSeries = new ProdSeries(item.Parent.Parent, nodeType, mainCateName, mainCateValue);
                            if (prodSeries.SubseriesList != null || prodSeries.SubseriesList.Count != 0)
                            {
                                this.seriesList.Add(prodSeries);
                            }
                        }
                    }
                }
            }
        }
    }
}
