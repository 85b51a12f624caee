using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// The DDF device database of Device.xml, kept as flat lists whose members point to their
    /// parents by UniqueId.
    /// </summary>
    [Serializable]
    public class DeviceDbModel : IDbModel
    {
        public DeviceDbModel()
        {
            ProdCateList = new List<ProdCateModel>();
            SeriesList = new List<SeriesModel>();
            SubseriesList = new List<SubseriesModel>();
            DeviceList = new List<DeviceModel>();
            PortList = new List<PortDbModel>();
            PortItemList = new List<PortItemDbModel>();
            DocumentList = new List<DocumentDbModel>();
        }

        public string XmlPath { get; internal set; }

        public DateTime CreateDateTime { get; internal set; }

        public string Version { get; internal set; }

        public int InstalledModule { get; internal set; }

        public List<ProdCateModel> ProdCateList { get; internal set; }
        public List<SeriesModel> SeriesList { get; internal set; }
        public List<SubseriesModel> SubseriesList { get; internal set; }
        public List<DeviceModel> DeviceList { get; internal set; }
        public List<PortDbModel> PortList { get; internal set; }
        public List<PortItemDbModel> PortItemList { get; internal set; }
        public List<DocumentDbModel> DocumentList { get; internal set; }
    }

    /// <summary>
    /// A product category of the device database.
    /// </summary>
    [Serializable]
    public class ProdCateModel : IDbDataModel
    {
        public ProdCateModel(DeviceDbModel deviceDb, ProdCate prodCategory)
        {
            DB = deviceDb;
            UniqueId = Utility.GetNextUniqueId(deviceDb.ProdCateList.Cast<IDbDataModel>());
            deviceDb.ProdCateList.Add(this);
            ProdCategory = prodCategory;
        }

        public int UniqueId { get; }

        public IDbModel DB { get; internal set; }

        public DeviceDbModel DeviceDb => DB as DeviceDbModel;

        public ProdCate ProdCategory { get; }

        /// <summary>
        /// The category name as Device.xml writes it: "Servo Drive" for ServoDrive.
        /// </summary>
        public string Name => EnumDescription(ProdCategory);

        public string ImageFile { get; internal set; }

        public List<SeriesModel> SeriesList => DeviceDb.SeriesList.Where(w => w.ParentProdCateId == UniqueId).ToList();

        /// <summary>
        /// The number of devices of this category, directly under a series or under a subseries.
        /// </summary>
        public int FileNumber => SeriesList.Sum(s => s.DeviceList.Count + s.SubseriesList.Sum(ss => ss.DeviceList.Count));

        private static string EnumDescription(ProdCate prodCate)
        {
            var field = typeof(ProdCate).GetField(prodCate.ToString());
            var attribute = (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return attribute?.Description ?? prodCate.ToString();
        }
    }

    /// <summary>
    /// A series of a product category.
    /// </summary>
    [Serializable]
    public class SeriesModel : IDbDataModel
    {
        public SeriesModel(DeviceDbModel deviceDb, int parentId)
        {
            DB = deviceDb;
            UniqueId = Utility.GetNextUniqueId(deviceDb.SeriesList.Cast<IDbDataModel>());
            deviceDb.SeriesList.Add(this);
            ParentProdCateId = parentId;
        }

        public int UniqueId { get; }

        public int ParentProdCateId { get; internal set; }

        public string Name { get; internal set; }

        public IDbModel DB { get; internal set; }

        public DeviceDbModel DeviceDb => DB as DeviceDbModel;

        public ProdCate ProdCategory => ParentProdCate.ProdCategory;

        public List<SubseriesModel> SubseriesList => DeviceDb.SubseriesList.Where(w => w.ParentSeriesId == UniqueId).ToList();

        public List<DeviceModel> DeviceList => DeviceDb.DeviceList.Where(w => w.ParentSeriesId == UniqueId).OrderBy(o => o.ProdType).ToList();

        internal ProdCateModel ParentProdCate => DeviceDb.ProdCateList.Find(f => f.UniqueId == ParentProdCateId);

        internal void SetValue(XElement elemSeries)
        {
            Name = elemSeries.Attribute("Name").Value;
        }
    }

    /// <summary>
    /// Finds the category, series and subseries of a device in the database, adding them when asked.
    /// </summary>
    internal static class DeviceDbOperator
    {
        public static ProdCateModel FindProdCate(DeviceDbModel deviceDb, ProdCate prodCate, bool isAddIfNotFound = true)
        {
            var model = deviceDb.ProdCateList.Find(f => f.ProdCategory == prodCate);
            if (model == null && isAddIfNotFound)
            {
                model = new ProdCateModel(deviceDb, prodCate);
            }
            return model;
        }

        public static SeriesModel FindSeries(DeviceDbModel deviceDb, ProdCate prodCate, string seriesName, bool isAddIfNotFound = false)
        {
            var parent = FindProdCate(deviceDb, prodCate, isAddIfNotFound);
            if (parent == null)
            {
                return null;
            }
            var model = parent.SeriesList.Find(f => f.Name == seriesName);
            if (model == null && isAddIfNotFound)
            {
                model = new SeriesModel(deviceDb, parent.UniqueId) { Name = seriesName };
            }
            return model;
        }

        public static SubseriesModel FindSubseries(DeviceDbModel deviceDb, ProdCate prodCate, string seriesName, string subseriesName, bool isAddIfNotFound = false)
        {
            var parent = FindSeries(deviceDb, prodCate, seriesName, isAddIfNotFound);
            if (parent == null)
            {
                return null;
            }
            var model = parent.SubseriesList.Find(f => f.Name == subseriesName);
            if (model == null && isAddIfNotFound)
            {
                model = new SubseriesModel(deviceDb, parent.UniqueId) { Name = subseriesName };
            }
            return model;
        }
    }
}
