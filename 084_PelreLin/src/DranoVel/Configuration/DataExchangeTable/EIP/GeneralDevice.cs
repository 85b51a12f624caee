/*
 * Supplies fixed connection parameters and table-editing helpers for a device treated as generic.
 * Constant instance numbers, port, link address and read/write lengths are exposed as read-only
 * properties. The constructor builds a single list of four data-type descriptions, and
 * SetConfigureSize gives every Configure row it creates that same list, so each row picks its type
 * from it. Other helpers build the RPI and multicast choice lists and decide, from an EDS file
 * name, whether a device counts as generic.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.ErrorCodeDefinition;
    using PelreLin.DranoVel.Localization;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using EIPModel = PelreLin.DranoVel.Configuration.NetworkTopology.Model;

    public class GeneralDevice
    {
        /// <summary>
        /// Default RPI that GetRPIList reports; it lies inside that method's range of 1 to 10000.
        /// </summary>
        private const int rpiDefaultValue = 20;

        private const int inputInstance = 101;

        private const int outputInstance = 100;

        private const int configureInstance = 128;

        /// <summary>
        /// The read and write lengths default to 200 within a range of 0 to 505; the public
        /// properties return them as uint through constant conversion.
        /// </summary>
        private const int readLength = 200;

        private const int readMinLength = 0;

        private const int readMaxLength = 505;

        private const int writeLength = 200;

        private const int writeMinLength = 0;

        private const int writeMaxLength = 505;

        private const int portNumber = 1;

        private const int linkAddress = 0;

        private const int defaultByteNumber = 1;

        private const ConfigureDataType defaultDataTypeEnum = ConfigureDataType.Byte;

        public int InputInstance
        {
            get
            {
                return GeneralDevice.inputInstance;
            }
        }

        public int OutputInstance
        {
            get
            {
                return GeneralDevice.outputInstance;
            }
        }

        public int ConfigureInstance
        {
            get
            {
                return GeneralDevice.configureInstance;
            }
        }

        public int PortNumber
        {
            get
            {
                return GeneralDevice.portNumber;
            }
        }

        public int LinkAddress
        {
            get
            {
                return GeneralDevice.linkAddress;
            }
        }

        public uint ReadLength
        {
            get
            {
                return GeneralDevice.readLength;
            }
        }

        public uint ReadMinLength
        {
            get
            {
                return GeneralDevice.readMinLength;
            }
        }

        public uint ReadMaxLength
        {
            get
            {
                return GeneralDevice.readMaxLength;
            }
        }

        public uint WriteLength
        {
            get
            {
                return GeneralDevice.writeLength;
            }
        }

        public uint WriteMinLength
        {
            get
            {
                return GeneralDevice.writeMinLength;
            }
        }

        public uint WriteMaxLength
        {
            get
            {
                return GeneralDevice.writeMaxLength;
            }
        }

        public int ConfigDataSize { get; set; }

        ObservableCollection<DataTypeDescription> cfgDataTypeItemList;
        /// <summary>
        /// Read-only reference to the list built in the constructor; its contents can still be
        /// changed, and every row that shares it sees the change.
        /// </summary>
        public ObservableCollection<DataTypeDescription> CfgDataTypeItemList
        {
            get
            {
                return cfgDataTypeItemList;
            }
        }

        /// <summary>
        /// Fills the list in the order Byte, Word, DWord, LWord, each description paired with two
        /// text keys; SetConfigureSize needs the Byte entry, since First throws when it finds no
        /// match.
        /// </summary>
        public GeneralDevice()
        {
            cfgDataTypeItemList = new ObservableCollection<DataTypeDescription>();
            DataTypeDescription byteDescription = new DataTypeDescription(ConfigureDataType.Byte, "NWC_DATAEX_UI_BYTE_KEYWORD", "NWC_DATAEX_UI_BYTE_DESCRIPTION");
            DataTypeDescription wordDescription = new DataTypeDescription(ConfigureDataType.Word, "NWC_DATAEX_UI_WORD_KEYWORD", "NWC_DATAEX_UI_WORD_DESCRIPTION");
            DataTypeDescription dWordDescription = new DataTypeDescription(ConfigureDataType.DWord, "NWC_DATAEX_UI_DWORD_KEYWORD", "NWC_DATAEX_UI_DWORD_DESCRIPTION");
            DataTypeDescription lWordDescription = new DataTypeDescription(ConfigureDataType.LWord, "NWC_DATAEX_UI_LWORD_KEYWORD", "NWC_DATAEX_UI_LWORD_DESCRIPTION");

            cfgDataTypeItemList.Add(byteDescription);
            cfgDataTypeItemList.Add(wordDescription);
            cfgDataTypeItemList.Add(dWordDescription);
            cfgDataTypeItemList.Add(lWordDescription);
        }

        /// <summary>
        /// Sets each item's RowNumber to its one-based position by reflection; T must have a public
        /// writable int RowNumber, or GetProperty returns null and the call throws. IndexOf finds
        /// the first match, so an instance listed twice gets the first position both times, and
        /// each lookup rescans the list.
        /// </summary>
        private void RefreshDataListRowNumber<T>(ObservableCollection<T> dataList)
        {
            foreach (T data in dataList)
            {
                int index = dataList.IndexOf(data);
                data.GetType().GetProperty("RowNumber").SetValue(data, index + 1);
            }
        }

        /// <summary>
        /// Returns false only when the name is non-empty, the lookup by file name without extension
        /// succeeds and the device type is not GenericDevice; an empty name or any exception counts
        /// as generic. For example, "Drive.eds" is looked up as "Drive".
        /// </summary>
        public static bool IsGeneralDevice(string edsName)
        {
            bool isGeneralDevice = false;
            try
            {
                if (!string.IsNullOrEmpty(edsName))
                {
                    if (EIPModel.NetworkDataAPI.GetEIPEDSNetworkNodeInfo(System.IO.Path.GetFileNameWithoutExtension(edsName)).CIPDeviceType == CIPDeviceType.GenericDevice)
                    {
                        isGeneralDevice = true;
                    }
                }
                else
                {
                    isGeneralDevice = true;
                }
            }
            catch (Exception)
            {
                isGeneralDevice = true;
            }

            return isGeneralDevice;
        }

        /// <summary>
        /// Returns every RPI value from 1 to 10000, 10000 items in all; the out bounds are set
        /// before the loop because the loop runs over them.
        /// </summary>
        public ObservableCollection<uint> GetRPIList(out uint defaultValue, out uint minValue, out uint maxValue)
        {
            minValue = 1;
            maxValue = 10000;
            defaultValue = rpiDefaultValue;

            ObservableCollection<uint> lists = new ObservableCollection<uint>();
            for (uint i = minValue; i <= maxValue; i++)
            {
                lists.Add(i);
            }

            return lists;
        }

        /// <summary>
        /// Point-to-point is added first, so index 0 is point-to-point and index 1 is multicast.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<Multicast>> GetMulticastList()
        {
            ObservableCollection<EnumToMultiLanguage<Multicast>> lists = new ObservableCollection<EnumToMultiLanguage<Multicast>>();
            lists.Add(new EnumToMultiLanguage<Multicast>(Multicast.POINT_TO_POINT));
            lists.Add(new EnumToMultiLanguage<Multicast>(Multicast.MULTICAST));

            return lists;
        }

        /// <summary>
        /// Resizes configureList to amount rows, or builds a new list when it is null. A non-null
        /// list whose Count is at most amount is grown in place when amount is above 0; any other
        /// non-null list is shrunk, so an amount of 0 or below clears it. The null-conditional
        /// comparison is false for a null list, which therefore reaches the last branch.
        /// </summary>
        public ObservableCollection<Configure> SetConfigureSize(decimal amount, ObservableCollection<Configure> configureList = null)
        {
            decimal amount_t = amount;

            if (configureList?.Count <= amount_t && amount > 0)
            {
                // New rows get value "0" as Byte rows that share this device's type list. With a
                // decimal amount the loop runs while i < amount, so growing 1 row toward 2.5 adds
                // two rows, for a total of 3; growing 2 rows to 5 adds rows 3 to 5.
                for (int i = configureList.Count; i < amount; i++)
                {
                    Configure configure = new Configure()
                    {
                        RowNumber = i + 1,
                        CanEditCfgValue = true,
                        CfgValue = "0",
                        ByteNumber = 1,
                        CfgDataTypeItemList = this.cfgDataTypeItemList,
                        CfgDataType = this.CfgDataTypeItemList.First(x => x.CurDataType == ConfigureDataType.Byte),
                    };

                    configureList.Add(configure);
                }

                // Renumbering also covers the rows that were already in the list, which may have
                // carried other numbers.
                this.RefreshDataListRowNumber(configureList);
                return configureList;
            }
            else if (configureList != null)
            {
                // Removes from the end, so shrinking 5 rows to 3 drops indexes 4 and 3 and leaves
                // the first three rows in place.
                for (int i = configureList.Count - 1; i >= amount; i--)
                {
                    configureList.RemoveAt(i);
                }

                this.RefreshDataListRowNumber(configureList);
                return configureList;
            }
            else
            {
                // A null list gets fresh rows numbered 1 to amount, so no renumbering follows; an
                // amount of 0 or below returns an empty list.
                var configureList_t = new ObservableCollection<Configure>();
                for (int i = 0; i < amount; i++)
                {
                    Configure configure = new Configure()
                    {
                        RowNumber = i + 1,
                        CanEditCfgValue = true,
                        CfgValue = "0",
                        ByteNumber = 1,
                        CfgDataTypeItemList = this.cfgDataTypeItemList,
                    };

                    configure.CfgDataType = this.CfgDataTypeItemList.First(x => x.CurDataType == ConfigureDataType.Byte);
                    configureList_t.Add(configure);
                }

                return configureList_t;
            }
        }
    }
}
