using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Core.IO;
using System.Xml.XPath;
namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// Tree level above Subseries and below Category; selecting it pushes the value down to every
    /// subseries and updates its category: checked or unchecked when all series agree, else mixed.
    /// </summary>
    public class Series : ViewModelBase
    {
        #region Fields
        private string prodCateName;

        #endregion Fields
        #region ConstStringMultilanguage
        private readonly string Multilang_KEY_DEVREPOS_EXPAND_NEXT_LEVEL = "DEVREPOS_EXPAND_NEXT_LEVEL";
        #endregion
        #region CanON
        private readonly string CANOPEN = "CANopen";
        #endregion
        #region EIP
        private readonly string EtherNetIP = "EtherNetIP";
        #endregion
        #region DeviceNet
        private readonly string NodeAttrName_Device = "Device";
        #endregion
        #region Constructors
        public Series()
        {
        }

        /// <summary>
        /// A series of a category; hasSubseries tells whether its devices sit in subseries or
        /// directly in the series. Both lists start empty.
        /// </summary>
        public Series(Category category, string name, bool hasSubseries)
        {
            Category = category;
            Name = name;
            ProdSeries = EnumParser.ParseProductSeries(name);
            SubseriesList = new List<Subseries>();
            DeviceList = new List<IDeviceInfo>();
            IsSelected = false;
            PropertyChanged += Series_PropertyChanged;
        }
        #endregion Constructors
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether Series is selected.
        /// </summary>
        public bool? IsSelected
        {
            get { return this.GetProperty(() => this.IsSelected); }
            set { this.SetProperty(() => this.IsSelected, value); }
        }

        /// <summary>
        /// A series starts not uninstallable until SetCanBeSelectedToUninstall is called.
        /// </summary>
        private bool canBeSelectedToUninstall = false;

        public bool CanBeSelectedToUninstall
        {
            get
            {
                return canBeSelectedToUninstall;
            }
        }

        public Category Category { get; set; }

        public string Name { get; set; }

        public ProductSeries ProdSeries { get; private set; }

        public List<Subseries> SubseriesList { get; set; }

        /// /// CANOPEN change the ConnectionNode ref to device
        public List<IDeviceInfo> DeviceList
        {
            get;
            set;
        }
        /// <summary>
        /// Set to uninstall
        /// </summary>
        public void SetCanBeSelectedToUninstall(bool rlt)
        {
            this.canBeSelectedToUninstall = rlt;
        }
        #endregion Properties
        #region Methods
        #region Event
        /// <summary>
        /// Check parent's select status.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">argument</param>
        private void Series_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName== "IsSelected")
            {
                // Children are set before the parent is checked, so the value flows down first and
                // then up.
                this.SetSubseriesIsSelected(this.SubseriesList, this.IsSelected);
                // Category and SubseriesList must be non-null here, since neither is null-checked.
                if (this.Category.SeriesList.All(x => x.IsSelected == true))
                {
                    if (this.Category.IsSelected != true)
                    {
                        this.Category.IsSelected = true;
                    }
                }
                else if (this.Category.SeriesList.All(x => x.IsSelected == false))
                {
                    if (this.Category.IsSelected != false)
                    {
                        this.Category.IsSelected = false;
                    }
                }
                else if (this.Category.IsSelected != null)
                {
                    this.Category.IsSelected = null;
                }
            }
        }
        #endregion event

        private void SetSubseriesIsSelected(List<Subseries> subseriesList, bool? isSelected)
        {
            // An empty list is skipped; a null list throws.
            if (subseriesList.Any() == true)
            {
                subseriesList.ForEach(x => { x.IsSelected = isSelected; });
            }
        }
        #endregion   Methods
    }
}
