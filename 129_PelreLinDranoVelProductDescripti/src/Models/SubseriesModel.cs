using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// A subseries of a series. Its devices are not stored here but filtered from the shared
    /// DeviceDb.DeviceList by ParentSubseriesId each time DeviceList is read.
    /// </summary>
    [Serializable]
    public class SubseriesModel : IDbDataModel
    {
        /// <summary>
        /// Create a new SubseriesModel instance.
        /// </summary>
        /// <param name="deviceDb">Indicate which the root resource in this instance.</param>
        /// <param name="parentId">Indicate the Id of parent series.</param>
        public SubseriesModel(DeviceDbModel deviceDb, int parentId)
        {
            this.DB = deviceDb;
            // The id is taken from the current list before this instance is added, so it is
            // computed against existing subseries only. Adding first would count this instance
            // too.
            this.UniqueId = Utility.GetNextUniqueId(deviceDb.SubseriesList.Cast<IDbDataModel>());
            deviceDb.SubseriesList.Add(this);
            // ParentSeriesId is assigned after registration, so the instance is already in
            // SubseriesList while its parent id is still 0.
            this.ParentSeriesId = parentId;
        }

        /// <summary>
        /// An id value that is not duplicate and unique.
        /// </summary>
        public int UniqueId { get; }

        /// <summary>
        /// The Id of parent series.
        /// </summary>
        public int ParentSeriesId { get; internal set; }

        /// <summary>
        /// Subseries name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// The same root resource as IProductNodeModel.DeviceDb.
        /// </summary>
        public IDbModel DB { get; internal set; }

        /// <summary>
        /// The root resource in this instance, in concrete form.
        /// </summary>
        public DeviceDbModel DeviceDb => DB as DeviceDbModel;

        /// <summary>
        /// The product category of parent series.
        /// </summary>
        public ProdCate ProdCategory => this.ParentProdCate.ProdCategory;

        /// <summary>
        /// The name of parent series.
        /// </summary>
        public string SeriesName => this.ParentSeries.Name;

        /// <summary>
        /// Specify the child device list which children of this instance.
        /// </summary>
        public List<DeviceModel> DeviceList
        {
            get
            {
                // The LINQ query never yields null, so it gives an empty sequence when no device
                // matches. The query runs again on every read of DeviceList.
                IEnumerable<DeviceModel> deviceList = from o in this.DeviceDb.DeviceList
                                                      where o.ParentSubseriesId == this.UniqueId
                                                      orderby o.ProdType
                                                      select o;
                // This branch is never taken. An empty result falls through to the other branches
                // and still yields an empty list.
                if (deviceList == null)
                {
                    return new List<DeviceModel>();
                }
                else if (this.ProdCategory == ProdCate.InverterDrive && this.Name.StartsWith("C") && this.Name.Contains("2000"))
                {
                    // For InverterDrive subseries whose name starts with "C" and contains "2000",
                    // devices are reordered by the leading number of ProdType. For example
                    // "VFD150XYZ" gives 150, so it sorts after "VFD40XYZ", which gives 40. A plain
                    // string order would put 150 first.
                    return deviceList.OrderBy(o =>
                    {
                        var str = o.ProdType.Replace("VFD", string.Empty);
                        var charList = str.ToList();
                        var lastNumberIndex = charList.Count;
                        foreach (char c in charList)
                        {
                            if (!int.TryParse(c.ToString(), out int number))
                            {
                                // IndexOf returns the first occurrence of that character. That is
                                // also the index currently being visited, because every earlier
                                // character is a digit.
                                lastNumberIndex = charList.IndexOf(c);
                                break;
                            }
                        }
                        // When ProdType has no leading digits after "VFD" is removed, the key is 0
                        // and the device sorts first. OrderBy is stable, so the earlier ProdType
                        // order is kept among equal keys.
                        if (!int.TryParse(str.Substring(0, lastNumberIndex), out int number2)) { return 0; };
                        return number2;
                    }).ToList();
                }
                else
                {
                    return deviceList.ToList();
                }
            }
        }

        /// <summary>
        /// The product category model of parent series.
        /// </summary>
        private ProdCateModel ParentProdCate => ParentSeries.ParentProdCate;

        /// <summary>
        /// Find returns null when no series has this id. SeriesName and ProdCategory then throw
        /// NullReferenceException.
        /// </summary>
        private SeriesModel ParentSeries => this.DeviceDb.SeriesList.Find(f => f.UniqueId == this.ParentSeriesId);

        #region internal methods

        /// <summary>
        /// Throws NullReferenceException if the element has no Name attribute.
        /// </summary>
        internal void SetValue(XElement elemSubseries)
        {
            this.Name = elemSubseries.Attribute("Name").Value;
        }

        #endregion
    }
}
