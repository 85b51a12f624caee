/*
 * Holds one top-level category of the device library and the series, subseries and devices under
 * it. A category is built from a description-file model (DDF devices), from a format and name with
 * an empty series list, or from a vendor element of an EDS index file, which creates CANopen or
 * EtherNet/IP devices per Eds entry. Every constructor subscribes the category to its own
 * PropertyChanged, so setting IsSelected to true or false pushes that value to every series.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// 大类
    /// </summary>
    public class Category : ViewModelBase
    {
        string Multilang_KEY_DEVREPOS_EXPAND_NEXT_LEVEL = PelreLin.DranoVel.UIFramework.TranslateMarkup.TranslationString("Multilang_KEY_DEVREPOS_EXPAND_NEXT_LEVEL");
        string CANOPEN = DranoVel.UIFramework.TranslateMarkup.TranslationString("DEVREPOS_CANOPENS");
        string EtherNetIP = DranoVel.UIFramework.TranslateMarkup.TranslationString("DEVREPOS_EtherNetIPS");
        #region 属性,默认取消所有安装
        /// <summary>
        /// 是否被选中要安装
        /// </summary>
        public bool? IsSelected { get => GetProperty(() => IsSelected); set => SetProperty(() => IsSelected, value); }

        private bool canBeSelectedToUninstall = true;
        public bool CanBeSelectedToUninstall => canBeSelectedToUninstall;

        /// <summary>
        /// 大系列的显示名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 通讯类型
        /// </summary>
        public ProductClass ProdClass { get; private set; }

        /// <summary>
        /// 大系列下面的子系列列表
        /// </summary>
        public List<Series> SeriesList { get; private set; }

        public FileFormat FileFormat { get; private set; }
        #endregion

        /// <summary>
        /// A category of the installed library with its series, subseries and devices.
        /// </summary>
        public Category(ProdCateModel prodCate)
        {
            Name = prodCate.Name;
            FileFormat = FileFormat.DDF;
            // Each series is created before its subseries so that each Subseries can point back to
            // it; all devices are wrapped as DDFDeviceInfo.
            SeriesList = prodCate.SeriesList.Select(s =>
            {
                var series = new Series { Category = this, Name = s.Name, DeviceList = s.DeviceList.Select(d => (IDeviceInfo)new DDFDeviceInfo(d)).ToList() };
                series.SubseriesList = s.SubseriesList.Select(ss => new Subseries { Series = series, Name = ss.Name, DeviceList = ss.DeviceList.Select(d => (IDeviceInfo)new DDFDeviceInfo(d)).ToList() }).ToList();
                return series;
            }).ToList();
            // Watching its own property changes is what lets IsSelected cascade down to the
            // series.
            PropertyChanged += Category_PropertyChanged;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the series list and handler exist before
        /// ProdClass is set.
        /// </summary>
        public Category(FileFormat fileFormat, string name, ProductClass prodClass)
            : this(fileFormat, name)
        {
            ProdClass = prodClass;
        }

        public Category(FileFormat fileFormat, string name)
        {
            FileFormat = fileFormat;
            Name = name;
            SeriesList = new List<Series>();
            PropertyChanged += Category_PropertyChanged;
        }

        /// <summary>
        /// A vendor (ProdVendor element) of an EDS index file. CANopen: a series element per series,
        /// holding Eds entries and ProdClass (subseries) elements; EtherNet/IP: a ProdClass element
        /// per product type, holding Eds entries.
        /// </summary>
        public Category(XElement vendorNode, FileFormat fileFormat)
            : this(fileFormat, vendorNode.Attribute("VendorName")?.Value ?? vendorNode.Attribute("ProdVendorCode")?.Value)
        {
            // Eds elements directly under the vendor are not visited; every other child becomes a
            // series.
            foreach (XElement seriesNode in vendorNode.Elements().Where(el => el.Name != "Eds"))
            {
                // ProdClass children take their ClassName; any other child is named by its tag,
                // e.g. an element named Drives gives "Drives".
                string seriesName = seriesNode.Name == "ProdClass" ? seriesNode.Attribute("ClassName")?.Value : seriesNode.Name.LocalName;
                // The last argument tells the series whether this node has ProdClass children.
                var series = new Series(this, seriesName, seriesNode.Elements("ProdClass").Any());
                foreach (XElement edsNode in seriesNode.Elements("Eds"))
                {
                    // Direct Eds children become devices of the series itself.
                    series.DeviceList.Add(CreateDevice(edsNode, fileFormat));
                }
                foreach (XElement classNode in seriesNode.Elements("ProdClass"))
                {
                    // Each nested ProdClass becomes a subseries holding its own direct Eds
                    // devices.
                    var subseries = new Subseries(series, classNode.Attribute("ClassName")?.Value);
                    subseries.DeviceList.AddRange(classNode.Elements("Eds").Select(edsNode => CreateDevice(edsNode, fileFormat)));
                    series.SubseriesList.Add(subseries);
                }
                SeriesList.Add(series);
            }
        }

        private static IDeviceInfo CreateDevice(XElement edsNode, FileFormat fileFormat)
        {
            // Only EDS_EIP gives EtherNet/IP devices; every other format yields CANEDSDeviceInfo.
            return fileFormat == FileFormat.EDS_EIP ? new EIPEDSDeviceInfo(edsNode) : new CANEDSDeviceInfo(edsNode);
        }

        #region 其他方法
        /// <summary>
        /// Stores the flag that CanBeSelectedToUninstall returns.
        /// </summary>
        public void SetCanBeSelectedToUninstall(bool rlt)
        {
            canBeSelectedToUninstall = rlt;
        }
        #endregion

        #region 私有事件
        /// <summary>
        /// 大系列属性发生变化时，如果是IsSelected变化，则将子级小系列设置相同的值
        /// </summary>
        private void Category_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsSelected) && this.IsSelected != null)
            {
                // Pushes the category's value down to every series. Null only marks a mixed set
                // of series, so it is not pushed down.
                SetSeriesIsSelected(this.SeriesList, this.IsSelected);
            }
        }

        /// <summary>
        /// 设置小系列下的子级的勾选情况
        /// </summary>
        /// <param name="seriesList"></param>
        /// <param name="isSelected"></param>
        private void SetSeriesIsSelected(List<Series> seriesList, bool? isSelected)
        {
            if (seriesList.Any())
            {
                seriesList.ForEach(x =>
                {
                    // Each series receives the same true or false value.
                    x.IsSelected = isSelected;
                });
            }
        }
        #endregion
    }
}
