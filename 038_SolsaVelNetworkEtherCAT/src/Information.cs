namespace SolsaVel.Network.EtherCAT
{
    using Common.Utility;
    using Structure;
    using DescriptionFile.Manager;

    /// <summary>
    /// This class implements the <see cref="SolsaVel.Common.Utility.PropertyObservable" />
    /// </summary>
    /// <seealso cref="SolsaVel.Common.Utility.PropertyObservable" />
    public class Information : PropertyObservable
    {
        private readonly Structure.EtherCAT _etherCAT;

        /// <summary>
        ///   站號
        /// </summary>
        private uint _stationAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="Information"/> class.
        /// </summary>
        /// <param name="etherCAT">The reference.</param>
        public Information(Structure.EtherCAT etherCAT)
        {
            // A null EtherCAT makes every getter return the built-in drive identity instead of
            // values from the description file.
            _etherCAT = etherCAT;

            if (_etherCAT != null)
            {
                // The vendor name is resolved once at construction, so later changes to the device
                // are not reflected here.
                VendorName = EsiReader.GetVendorNameByEsiDevice(_etherCAT.DeviceInfo.EsiDevice);
            }
            else
            {
                VendorName = "Obledex Electronics, Inc.";
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                if (_etherCAT != null)
                {
                    // Displays as device type followed by the station in brackets; for example
                    // station 3 gives "Type[3]".
                    return $"{_etherCAT.DeviceInfo.DeviceType.Value}[{StationAddress}]";
                }

                return $"ASDA-A2-E CoE Drive[{StationAddress}]";
            }
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get
            {
                if (_etherCAT != null)
                {
                    // A null device type gives an empty name, while Name would show an empty type
                    // before the brackets.
                    return _etherCAT.DeviceInfo.DeviceType.Value ?? "";
                }

                return "ASDA-A2-E CoE Drive";
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                if (_etherCAT != null)
                {
                    return _etherCAT.DeviceInfo.DisplayName;
                }

                return "ASDA-A2-E EtherCAT(CoE) Drive Rev4";
            }
        }

        /// <summary>
        /// Gets the name of the vendor.
        /// </summary>
        /// <value>The name of the vendor.</value>
        public string VendorName { get; private set; }

        /// <summary>
        /// Gets the vendor identifier.
        /// </summary>
        /// <value>The vendor identifier.</value>
        public uint VendorId
        {
            get
            {
                if (_etherCAT != null)
                {
                    return _etherCAT.DeviceInfo.EsiDevice.VendorId;
                }

                return 0x1DD;
            }
        }

        /// <summary>
        /// Gets the product code.
        /// </summary>
        /// <value>The product code.</value>
        public uint ProductCode
        {
            get
            {
                if (_etherCAT != null)
                {
                    return _etherCAT.DeviceInfo.EsiDevice.ProductCode;
                }

                return 0x10305070;
            }
        }

        /// <summary>
        /// Gets the revision no.
        /// </summary>
        /// <value>The revision no.</value>
        public uint RevisionNo
        {
            get
            {
                if (_etherCAT != null)
                {
                    return _etherCAT.DeviceInfo.EsiDevice.RevisionNo;
                }

                return 0x2040608;
            }
        }

        /// <summary>
        /// 站號
        /// </summary>
        public uint StationAddress
        {
            get { return _stationAddress; }
            // Name includes the station address, so a change to the address must also raise Name
            // for bound views.
            internal set
            {
                _stationAddress = value;
                OnPropertyChanged("StationAddress");
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the alias address.
        /// </summary>
        public uint AliasAddress { get; set; }
    }
}
