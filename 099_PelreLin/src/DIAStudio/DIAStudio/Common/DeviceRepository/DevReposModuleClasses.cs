/*
 * Models the category level of a device repository tree built from XML, plus a visibility
 * converter for image buttons and a table of element and attribute names. A Category is built
 * either from a node with a Name attribute and Series children, or from a vendor node. From a
 * vendor node, it groups Master and Slave elements, ProdClass elements and loose EdsName elements
 * into Series, Subseries and DeviceInfo objects that refer back to their parents. Setting
 * IsSelected to true or false on a category pushes the same value down to every series. Dispose
 * detaches that handler and disposes the series the category holds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;
using PelreLin.DIAStudio.Resources;
using PelreLin.DIAStudio.BribeLor.RegInfo;
using System.Windows;
using System.Windows.Data;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF;
using Microsoft.Win32;
using log4net;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;


namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class Category : ViewModelBase, IDisposable
    {
        private bool disposedValue;

        /// <summary>
        /// Nullable so that a category can show a mixed state. Only true and false are passed on to
        /// the series; null changes nothing below it.
        /// </summary>
        public bool? IsSelected
        {
            get => GetProperty(() => IsSelected);
            set => SetProperty(() => IsSelected, value);
        }

        public string Name { get; private set; }

        public ProductClass ProdClass { get; private set; }

        public List<Series> SeriesList { get; private set; }

        /// <summary>
        /// Builds an empty category whose series are added later by the caller. The selection
        /// handler is wired here just as in the XML constructor.
        /// </summary>
        public Category(string name, ProductClass prodclass)
        {
            this.Name = name;
            this.ProdClass = prodclass;
            this.SeriesList = new List<Series>( );
            this.IsSelected = false;
            this.PropertyChanged += Category_PropertyChanged;
        }

        /// <summary>
        /// isDDF picks the schema. True reads the Name attribute and Series children, and false
        /// reads the VendorName attribute and the vendor layout.
        /// </summary>
        public Category( XElement prodCateNode, bool isDDF )
        {
            // IsSelected is set before the handler is attached, so this initial false does not
            // walk the series list.
            this.IsSelected = false;
            this.PropertyChanged += Category_PropertyChanged;
            this.SeriesList = new List<Series>( );

            if( isDDF )
            {
                this.Name = prodCateNode.Attribute( NodeAttrName.Name ).Value;
                foreach( XElement series in prodCateNode.Elements( ).Where( el => el.Name == NodeAttrName.Series ) )
                {
                    // Each series is parsed with the DDF flag and linked back to this category.
                    Series serie = new Series( series, true );
                    serie.Category = this;
                    this.SeriesList.Add( serie );
                }
            }
            else
            {
                // Series are appended in a fixed order: Master and Slave series first, then the
                // ProdClass placeholder, then the direct-device placeholder. Up to two series
                // named "-" can therefore appear.
                this.Name = prodCateNode.Attribute( "VendorName" ).Value;

                // The name test uses Contains, so names such as MasterPort also pass here. The
                // loop below keeps only elements named exactly Master or Slave.
                var mSlaveList = prodCateNode.Elements( ).Where( el => el.Name.ToString( ).Contains( "Master" ) || el.Name.ToString( ).Contains( "Slave" ) );
                var SubSeriesList = prodCateNode.Elements( ).Where( el => el.Name.ToString( ).Contains( "ProdClass" ) );
                var DeviceInfoList = prodCateNode.Elements( ).Where( el => el.Name.ToString( ).Contains( "EdsName" ) );

                if( mSlaveList != null && mSlaveList.Count( ) > 0 )
                {
                    foreach( var series in mSlaveList )
                    {
                        if( series.Name.ToString( ) == "Master" || series.Name.ToString( ) == "Slave" )
                        {
                            // A Master or Slave element becomes a series only when some
                            // descendant's name contains EdsName, so elements without devices are
                            // dropped.
                            var seriesDeviceInfoList = series.Descendants( ).Where( el => el.Name.ToString( ).Contains( "EdsName" ) );
                            if( seriesDeviceInfoList != null && seriesDeviceInfoList.Count( ) > 0 )
                            {
                                Series serie = new Series( series, false );
                                serie.Category = this;
                                this.SeriesList.Add( serie );
                            }
                        }
                    }
                }

                if( SubSeriesList != null && SubSeriesList.Count( ) > 0 )
                {
                    // One ProdClass element with EdsName descendants is enough. Then every
                    // ProdClass element, including empty ones, becomes a subseries of a single
                    // placeholder series named "-".
                    bool anyData = false;

                    foreach( var subSeries in SubSeriesList )
                    {
                        var subSeriesDeviceInfoList = subSeries.Descendants( ).Where( el => el.Name.ToString( ).Contains( "EdsName" ) );
                        if( subSeriesDeviceInfoList != null && subSeriesDeviceInfoList.Count( ) > 0 )
                        {
                            anyData = true;
                        }
                    }

                    if( anyData )
                    {
                        Series serie = new Series( );
                        serie.Name = "-";
                        serie.Category = this;
                        this.SeriesList.Add( serie );
                        serie.SubseriesList = new List<Subseries>( );

                        foreach( XElement subSeries in SubSeriesList )
                        {
                            Subseries subserie = new Subseries( subSeries, false );
                            subserie.Series = serie;
                            serie.SubseriesList.Add( subserie );
                        }
                    }

                }

                // Device elements sitting directly under the vendor node go into one placeholder
                // series and one placeholder subseries, both named "-". Each device keeps
                // references to both.
                if( DeviceInfoList != null && DeviceInfoList.Count( ) > 0 )
                {
                    Series serie = new Series( );
                    serie.Name = "-";
                    serie.Category = this;
                    Subseries subserie = new Subseries( );
                    subserie.Name = "-";
                    subserie.Series = serie;
                    serie.SubseriesList = new List<Subseries>( );
                    serie.SubseriesList.Add( subserie );
                    this.SeriesList.Add( serie );
                    subserie.DeviceList = new List<DeviceInfo>( );

                    foreach( XElement device in DeviceInfoList )
                    {
                        DeviceInfo dev = new DeviceInfo( device, false );
                        dev.Subseries = subserie;
                        dev.Series = serie;
                        subserie.DeviceList.Add( dev );
                    }
                }
            }
        }

        /// <summary>
        /// Cascades a true or false selection to every series; a null value leaves the series
        /// untouched.
        /// </summary>
        private void Category_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "IsSelected" )
            {
                if( IsSelected == true )
                {
                    if( this.SeriesList != null && this.SeriesList?.Count > 0 )
                    {
                        foreach( Series series in SeriesList )
                        {
                            series.IsSelected = true;
                        }
                    }
                }
                else if( IsSelected == false )
                {
                    if( this.SeriesList != null && this.SeriesList?.Count > 0 )
                    {
                        foreach( Series series in SeriesList )
                        {
                            series.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The disposing flag is not read, so the finalizer path does the same unsubscribing and
        /// series disposal. disposedValue turns repeated calls into no-ops.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( !this.disposedValue )
            {
                this.PropertyChanged -= Category_PropertyChanged;

                if (this.SeriesList != null)
                {
                    foreach (var serie in this.SeriesList)
                    {
                        serie.Dispose();
                    }
                    // After its series are disposed, the list is cleared and dropped, so the
                    // category no longer holds them.
                    this.SeriesList.Clear();
                    this.SeriesList = null;
                }

                disposedValue = true;
            }
        }

         ~Category( )
        {
             // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
             Dispose( disposing: false );
         }

        public void Dispose( )
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose( disposing: true );
        }
    }

    /// <summary>
    /// Shows an image button only for the BMP and Image_DDF formats. Null, values that are not
    /// FileFormat, and every other format collapse it.
    /// </summary>
    public class DevReposImageBtnVisibilityConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            FileFormat format ;
            if( value is FileFormat && Enum.TryParse( value.ToString( ), true, out format ) )
            {
                if (format == FileFormat.BMP || format == FileFormat.Image_DDF)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// One-way only: any conversion back throws.
        /// </summary>
        object IValueConverter.ConvertBack( object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }

    /// <summary>
    /// Element and attribute names used when reading repository XML.
    /// </summary>
    static class NodeAttrName
    {
        public static readonly string Prodcate = "ProdCate";
        public static readonly string Series = "Series";
        public static readonly string Device = "Device";
        public static readonly string Prodclass = "ProdClass";
        public static readonly string Prodclasscode = "ProdClassCode";
        public static readonly string Prodcode = "ProdCode";
        public static readonly string Prodtype = "ProdType";
        public static readonly string Nodetype = "NodeType";
        public static readonly string Prodfuncname = "ProdFuncName";
        public static readonly string Serialnumber = "SerialNumber";
        public static readonly string Latestver = "LatestVer";
        public static readonly string Name = "Name";
        public static readonly string Subseries = "Subseries";
    }
}
