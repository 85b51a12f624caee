/*
 * Tree node for a product subseries that holds its devices and links to its parent Series. Setting
 * IsSelected raises PropertyChanged, which the node's own handler catches. The handler copies the
 * value down to every device and, when all sibling subseries agree, pushes it up to the Series.
 * The parameterless constructor leaves Series, DeviceList and the handler unset.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    public class Subseries : ViewModelBase
    {
        /// <summary>
        /// Counts handled property changes across all instances, and goes up for every change, not
        /// only IsSelected.
        /// </summary>
        public static int Tmpcount = 0;

        public bool? IsSelected
        {
            get { return GetProperty(() => IsSelected); }
            set { SetProperty(() => IsSelected, value); }
        }

        /// <summary>
        /// Never set here, so CanBeSelectedToUninstall stays false.
        /// </summary>
        private bool canBeSelectedToUninstall = false;

        public bool CanBeSelectedToUninstall
        {
            get
            {
                return this.canBeSelectedToUninstall;
            }
        }
        public string Name { get; set; }

        public ProductSubseries ProdSubseries { get; private set; }

        public Series Series { get; set; }

        public Subseries()
        {
        }

        public Subseries(Series series, string name)
        {
            Series = series;
            Name = name;
            ProdSubseries = EnumParser.ParseProductSubseries(name);
            DeviceList = new List<IDeviceInfo>();
            IsSelected = false;
            // The handler is attached after IsSelected is set to false, so that first assignment
            // does not reach it.
            PropertyChanged += Subseries_PropertyChanged;
        }

        // Subseries have a list of device info
        public List<IDeviceInfo> DeviceList { get; set; }

        private readonly string NodeAttrName_Device = "Device";


        private void Subseries_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Subseries.Tmpcount++;
            if (e.PropertyName == nameof(IsSelected))
            {
                // Check all of the device is selected according to itself is selected.
                this.SetDeviceIsSelected(this.DeviceList, this.IsSelected);

                // Check Series is selected according to all subseries selected.
                if (this.Series.SubseriesList.All(x => x.IsSelected == true))
                {
                    // Checking first avoids reassigning the Series when it already matches; a mix
                    // of checked and unchecked subseries leaves the Series unchanged.
                    if (this.Series.IsSelected != true)
                    {
                        this.Series.IsSelected = true;
                    }
                }
                else if (this.Series.SubseriesList.All(x => x.IsSelected == false))
                {
                    if (this.Series.IsSelected != false)
                    {
                        this.Series.IsSelected = false;
                    }
                }
            }

        }

        private void SetDeviceIsSelected(List<IDeviceInfo> deviceList, bool? isSelected)
        {
            if (deviceList.Any())
            {
                deviceList.ForEach(x => { x.IsSelected = IsSelected; });
            }
        }
    }
}
