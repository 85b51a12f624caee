/*
 * Builds a tree of product series, subseries and devices from repository XML and keeps a tri-state
 * selection in step across it. A Series reads either a DDF element, through Name attributes and
 * Device and Subseries children, or an EDS element, through ProdClass and EdsName tag matches; on
 * the XML path every device ends up under some Subseries. Selecting a node pushes the same value
 * down to its children, while clearing or partly clearing a node turns a fully selected parent
 * into null. Dispose detaches the selection handlers and disposes child subseries and devices
 * before dropping the lists.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

using PelreLin.DranoVel.Core;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.UIFramework.Controls.DiaControls;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository.Localization;
using PelreLin.DIAStudio.BribeLor.RegInfo;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    /// <summary>
    /// A group of subseries, or of devices when built by name without subseries, under a Category.
    /// Its IsSelected becomes null when a child is cleared while the series was fully selected.
    /// </summary>
    public class Series : ViewModelBase, IDisposable
    {
        private string prodCateName;
        private bool disposedValue;

        #region UI Properties
        /// <summary>
        /// IsSelected
        /// </summary>
        public bool? IsSelected
        {
            get
            {
                return GetProperty(() => IsSelected);
            }
            set
            {
                SetProperty(() => IsSelected, value);
            }
        }
        #endregion
        #region Device Properties

        /// <summary>
        /// Product category
        /// </summary>
        public Category Category { get; set; }

        /// <summary>
        /// Product series name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Product series name which transform from string type to enum type.
        /// </summary>
        public ProductSeries ProdSeries { get; private set; }

        public List<Subseries> SubseriesList { get; set; }

        /// <summary>
        /// Set only by the name constructor when hasSubSeries is false. The XML constructor leaves
        /// it null and places devices under subseries instead.
        /// </summary>
        public List<DeviceInfo> DeviceList { get; private set; }
        #endregion

        public Series()
        {
            // IsSelected is set before the handler is attached, so this initial false does not run
            // the cascade, which would dereference Category while it is still null.
            IsSelected = false;
            PropertyChanged += Series_PropertyChanged;            
        }

        public Series(string name, bool hasSubSeries) :
            this()
        {
            this.Name = name;

            ProductSeries prodSeries;
            // Hyphens become underscores to match enum member names, so "SOLRADEX-A2" parses as SOLRADEX_A2.
            // This parse is case-sensitive, and anything else gives Unknown.
            if (Enum.TryParse(name.Replace("-", "_"), out prodSeries))
            {
                this.ProdSeries = prodSeries;
            }
            else
            {
                this.ProdSeries = ProductSeries.Unknown;
            }

            // Exactly one of SubseriesList and DeviceList is created here; the other stays null,
            // and the handler and Dispose check for that.
            if (hasSubSeries)
            {
                this.SubseriesList = new List<Subseries>();
            }
            else
            {
                this.DeviceList = new List<DeviceInfo>();
            }
        }

        /// <summary>
        /// isDDF must match the element layout. True expects Name attributes on the element and on
        /// its parent; false uses the element's own tag as the series name.
        /// </summary>
        public Series(XElement seriesNode, bool isDDF)
            : this()
        {
            this.SubseriesList = new List<Subseries>();
            if (isDDF)
            {
                //find the correct MS category
                prodCateName = seriesNode.Parent.Attribute(XName.Get("Name")).Value;
                this.Name = seriesNode?.Attribute(XName.Get("Name"))?.Value?.Trim();

                ProductSeries prodSeries;
                // Unlike the name-only constructor, this parse ignores case, so "solradex-a2" still
                // gives SOLRADEX_A2.
                if (Enum.TryParse<ProductSeries>(this.Name.Replace("-", "_"), true, out prodSeries))
                {
                    this.ProdSeries = prodSeries;
                }
                else
                {
                    this.ProdSeries = ProductSeries.Unknown;
                }

                var eleNodeDev = seriesNode.Elements().Where(el => el.Name == NodeAttrName.Device);
                var eleNodeSubSeries = seriesNode.Elements().Where(el => el.Name == "Subseries");

                //{Subseries} is an option node. Create new "Subseries" model, if subseries node exists.
                if (eleNodeSubSeries != null && eleNodeSubSeries.Count() > 0)
                {
                    foreach (XElement eleSubSeriesNode in eleNodeSubSeries)
                    {
                        var subseries = new Subseries(eleSubSeriesNode, true);
                        subseries.Series = this;
                        // The Subseries constructor runs before its Series is assigned, so its
                        // devices were given a null Series. This line points each of them at this
                        // series.
                        subseries.DeviceList?.ForEach(d => d.Series = this);
                        this.SubseriesList.Add(subseries);
                    }
                }
                else
                {
                    // Without Subseries children, a single subseries is created to hold the
                    // devices, named category plus series: category "X" and series "AS300" give
                    // "X-AS300".
                    var subseries = new Subseries();
                    subseries.Series = this;
                    subseries.Name = prodCateName + "-" + this.Name;
                    this.SubseriesList.Add(subseries);
                    // If there are no Device children, this subseries keeps a null DeviceList.
                    if (eleNodeDev != null && eleNodeDev.Count() > 0)
                    {
                        subseries.DeviceList = new List<DeviceInfo>();
                        foreach (XElement eleNodeDevice in eleNodeDev)
                        {
                            DeviceInfo deviceinfo = new DeviceInfo(eleNodeDevice, true);
                            deviceinfo.Series = this;
                            deviceinfo.Subseries = subseries;
                            subseries.DeviceList.Add(deviceinfo);
                        }
                    }
                }
            }
            else
            {
                #region add edsuint
                this.ProdSeries = ProductSeries.Unknown;
                this.Name = seriesNode.Name.ToString();

                var eleNodeSubSeries = seriesNode.Elements().Where(el => el.Name.ToString().Contains("ProdClass"));
                // Each matched element is a direct child, so el.Parent is the series element
                // itself. The ProdClass test therefore drops all devices when the series tag
                // contains "ProdClass".
                var eleNodeDev = seriesNode.Elements().Where(el => el.Name.ToString().Contains("EdsName") && !el.Parent.Name.ToString().Contains("ProdClass"));//under the first MS layer, need to find if there is any device node, if yes will creat a new "-" ms. 

                if (eleNodeSubSeries?.Count() > 0)
                {
                    foreach (XElement eleSubSeriesNode in eleNodeSubSeries)
                    {
                        Subseries eds = new Subseries(eleSubSeriesNode, false);
                        eds.Series = this;
                        eds.DeviceList?.ForEach(d => d.Series = this);
                        this.SubseriesList.Add(eds);
                    }
                }

                // Unlike the DDF path, ProdClass subseries and this "-" subseries can both be
                // present; the latter holds EdsName devices found directly under the series.
                if(eleNodeDev != null && eleNodeDev.Count() > 0)
                {
                    Subseries subseries = new Subseries();
                    subseries.Series = this;
                    subseries.Name = "-";
                    this.SubseriesList.Add(subseries);
                    subseries.DeviceList = new List<DeviceInfo>();
                    foreach (XElement eleNodeDevice in eleNodeDev)
                    {
                        DeviceInfo deviceinfo = new DeviceInfo(eleNodeDevice, false);
                        deviceinfo.Series = this;
                        deviceinfo.Subseries = subseries;
                        subseries.DeviceList.Add(deviceinfo);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Keeps the tri-state selection consistent. True and false are copied to every subseries
        /// and device, and false or null turns a fully selected Category into null. Category must
        /// be set before IsSelected changes to false or null.
        /// </summary>
        private void Series_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // A child set to true only pushes further down, so selecting here never feeds back
                // up to this series.
                if(IsSelected == true)
                {
                    if (this.SubseriesList?.Count > 0)
                    {
                        foreach (var seri in SubseriesList)
                        {
                            seri.IsSelected = true;
                        }
                    }
                    if (this.DeviceList?.Count > 0)
                    {
                        foreach (var seri in DeviceList)
                        {
                            seri.IsSelected = true;
                        }
                    }
                }
                else if (IsSelected == false)
                {
                    // Each subseries goes false in turn; its handler sees that this series is no
                    // longer true and leaves it alone, so nothing loops back.
                    if (this.SubseriesList?.Count > 0)
                    {
                        foreach (var seri in SubseriesList)
                        {
                            seri.IsSelected = false;
                        }
                    }
                    if (this.DeviceList?.Count > 0)
                    {
                        foreach (var seri in DeviceList)
                        {
                            seri.IsSelected = false;
                        }
                    }
                    
                    if(this.Category.IsSelected == true)
                    {
                        this.Category.IsSelected = null;
                    }
                }
                else if(IsSelected == null)
                {
                    if(this.Category.IsSelected == true)
                    {
                        this.Category.IsSelected = null;
                    }
                }
            }
        }

        #region IDisposable Support

        // Cleanup
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeated calls, including a finalizer call after Dispose, into
            // no-ops.
            if (!disposedValue)
            {
                // With the handler detached first, an IsSelected change after disposal no longer
                // reaches the Category reference cleared below.
                PropertyChanged -= Series_PropertyChanged;
                if (this.DeviceList != null)
                {
                    foreach (var deviceInfo in DeviceList)
                    {
                        deviceInfo.Dispose();
                    }
                    this.DeviceList.Clear();
                    this.DeviceList = null;
                }
                if (this.SubseriesList != null)
                {
                    // Each subseries disposes its own devices, so devices held under subseries are
                    // disposed through this loop rather than through DeviceList.
                    foreach (var subseries in SubseriesList)
                    {
                        subseries.Dispose();
                    }
                    this.SubseriesList.Clear();
                    this.SubseriesList = null;
                }
                // Category is only unlinked, not disposed.
                if (this.Category != null)
                {
                    this.Category = null;
                }
                

                disposedValue = true;
            }
        }

        ~Series()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Holds the devices of one subseries and links back to its Series, which the selection handler
    /// demotes when this subseries is cleared.
    /// </summary>
    public class Subseries : ViewModelBase, IDisposable
    {
        private bool disposedValue;

        #region UI Properties
        /// <summary>
        /// IsSelected
        /// </summary>
        public bool? IsSelected
        {
            get
            {
                return GetProperty(() => IsSelected);
            }
            set
            {
                SetProperty(() => IsSelected, value);
            }
        }
        #endregion

        #region Device Properties
        /// <summary>
        /// Product Subseries name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Product subseries name which transform from string type to enum type.
        /// </summary>
        public ProductSubseries ProdSubseries { get; private set; }

        /// <summary>
        /// Assigned by the owning Series after construction, so it is null inside the constructors.
        /// It must be set before IsSelected changes to false or null.
        /// </summary>
        public Series Series { get; set; }

        public List<DeviceInfo> DeviceList { get; set; }
        #endregion       

        public Subseries()
        {
            IsSelected = false;
            PropertyChanged += Subseries_PropertyChanged;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so it repeats that setup and
        /// also starts with an empty DeviceList.
        /// </summary>
        public Subseries(string name)
        {
            Name = name;
            DeviceList = new List<DeviceInfo>();

            IsSelected = false;
            PropertyChanged += Subseries_PropertyChanged;
        }

        /// <summary>
        /// DDF mode reads a Name attribute and Device children. The other mode reads a ClassName
        /// attribute and turns every child element into a device, whatever its tag.
        /// </summary>
        public Subseries(XElement subseriesNode, bool isDDF)
            : this()
        {
            if (isDDF)
            {
                this.Name = subseriesNode?.Attribute(XName.Get("Name"))?.Value?.Trim();
                ProductSubseries prodSubseries;
                // Unlike the Series parse, this one is case-sensitive and keeps hyphens.
                this.ProdSubseries = Enum.TryParse<ProductSubseries>(this.Name, out prodSubseries) ? prodSubseries : ProductSubseries.Unknown;

                var eleNodeDev = subseriesNode.Elements().Where(el => el.Name == NodeAttrName.Device);

                // With no Device children, DeviceList stays null, which the selection handler and
                // Dispose handle through their null checks.
                if (eleNodeDev != null && eleNodeDev.Count() > 0)
                {
                    this.DeviceList = new List<DeviceInfo>();
                    foreach (XElement eleNodeDevice in eleNodeDev)
                    {
                        var deviceinfo = new DeviceInfo(eleNodeDevice, true);
                        deviceinfo.Subseries = this;
                        // this.Series is still null at this point; the calling Series reassigns
                        // each device's Series afterwards.
                        deviceinfo.Series = this.Series;
                        this.DeviceList.Add(deviceinfo);
                    }
                }
            }
            else
            {
                // Always created in this mode, so an EDS subseries with no children has an empty
                // list rather than null.
                this.DeviceList = new List<DeviceInfo>();
                this.Name = subseriesNode.Attribute(XName.Get("ClassName"))?.Value;

                if (subseriesNode.Elements()?.Count() > 0)
                {
                    foreach (XElement eleNodeDevice in subseriesNode.Elements())
                    {
                        var deviceinfo = new DeviceInfo(eleNodeDevice, false);
                        deviceinfo.Subseries = this;
                        deviceinfo.Series = this.Series;
                        this.DeviceList.Add(deviceinfo);
                    }
                }
            }
        }

        /// <summary>
        /// The same cascade as in Series, one level down. True and false are copied to each device,
        /// and false or null turns a fully selected Series into null, which in turn demotes its
        /// Category.
        /// </summary>
        private void Subseries_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                if (IsSelected == true)
                {
                    if (this.DeviceList?.Count > 0)
                    {
                        foreach (var seri in DeviceList)
                        {
                            seri.IsSelected = true;
                        }
                    }
                }
                else if (IsSelected == false)
                {
                    if (this.DeviceList?.Count > 0)
                    {
                        foreach (var seri in DeviceList)
                        {
                            seri.IsSelected = false;
                        }
                    }
                    if (this.Series.IsSelected == true)
                    {
                        this.Series.IsSelected = null;
                    }
                }
                else if(IsSelected == null)
                {
                    if (this.Series.IsSelected == true)
                    {
                        this.Series.IsSelected = null;
                    }
                }
            }            
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Detached first so that later IsSelected changes no longer dereference the Series
                // reference released below.
                PropertyChanged -= Subseries_PropertyChanged;
                if (this.DeviceList != null)
                {
                    foreach (var deviceInfo in DeviceList)
                    {
                        deviceInfo.Dispose();
                    }
                    this.DeviceList.Clear();
                    this.DeviceList = null;
                }
                // The Series is only unlinked, not disposed; disposal runs from Series down to
                // subseries and devices.
                if (this.Series != null)
                {
                    this.Series = null;
                }

                disposedValue = true;
            }
        }

        ~Subseries()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }    
}
