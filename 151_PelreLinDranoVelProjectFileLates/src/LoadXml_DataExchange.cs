/*
 * Reads a data exchange table file from disk and appends the network devices it describes to a
 * Project_DataExchange object. LoadXmlDataExchange loads the whole file, then builds each
 * NetworkDevice element through a chain of private builders, one per nested element type. Each
 * builder returns a new object filled from its element's attributes and from the first matching
 * descendant elements. Most attribute names are taken from model property names with nameof, so
 * the XML and the model classes share names. No builder catches exceptions; any parse failure
 * travels up to LoadXmlDataExchange, which logs it and returns false.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_DataExchange
    {
        public static readonly string DATAEXTABLE_FILENAME = "DataExchangeTable.diaex";
        /// <summary>
        /// These names are searched with Descendants, so matches are found at any depth, not only
        /// among direct children.
        /// </summary>
        private static readonly string NETWORKDEVICE    = "NetworkDevice";
        private static readonly string ITEM             = "Item";

        private readonly Project_DataExchange _projectDataExchange;
        /// <summary>
        /// File read by LoadXmlDataExchange; each call loads it from disk again.
        /// </summary>
        private readonly string _fullPath;

        public LoadXml_DataExchange(Project_DataExchange projectDataExchange, string fullPath)
        {
            _fullPath = fullPath;
            _projectDataExchange = projectDataExchange;
        }

        public bool LoadXmlDataExchange()
        {
            try
            {
                // Throws for a missing file or malformed XML; both cases land in the catch below.
                var xmlRoot = XElement.Load(_fullPath);

                // NetworkDevice elements are taken in document order, at any depth below the root.
                var networkDevices = xmlRoot.Descendants(NETWORKDEVICE);
                foreach (var element in networkDevices)
                {
                    var networkDevice = GetProjectExNetworkDevice(element);
                    // Devices are appended rather than replacing the list. Calling this twice adds
                    // the same devices again, and if a later device fails to parse, the ones added
                    // before it remain.
                    _projectDataExchange.NetworkDeviceList.Add(networkDevice);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers see only false.
                LogService.Error("[ProjectManagement] LoadXmlDataExchange failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Attribute names come from nameof, so renaming a property of Project_exNetworkDevice also
        /// changes the attribute name looked up in the file.
        /// </summary>
        Project_exNetworkDevice GetProjectExNetworkDevice(XElement element)
        {
            var projectExNetworkDevice = new Project_exNetworkDevice
            {
                DeviceName = element.Attribute(nameof(Project_exNetworkDevice.DeviceName))?.Value,
                DeviceId = element.Attribute(nameof(Project_exNetworkDevice.DeviceId))?.Value,
                PortID = element.Attribute(nameof(Project_exNetworkDevice.PortID))?.Value,
            };

            // Enum values here are parsed case-sensitively, unlike the communication loader. A
            // blank or missing value leaves the property's initial value, and an unknown name
            // throws and fails the whole load.
            var fieldbusType = element.Attribute(nameof(Project_exNetworkDevice.FieldbusType))?.Value;
            if (!string.IsNullOrWhiteSpace(fieldbusType))
            {
                projectExNetworkDevice.FieldbusType = (FieldbusType)Enum.Parse(typeof(FieldbusType), fieldbusType);
            }

            var startMode = element.Attribute(nameof(Project_exNetworkDevice.StartMode))?.Value;
            if (!string.IsNullOrWhiteSpace(startMode))
            {
                projectExNetworkDevice.StartMode = (StartMode)Enum.Parse(typeof(StartMode), startMode);
            }

            // Every direct child is treated as an item whatever its element name, so any other
            // child under a NetworkDevice would also be read as an item.
            var items = element.Elements(); //Item
            foreach (var item in items)
            {
                var projectExItem = GetProjectExItem(item);
                projectExNetworkDevice.ItemList.Add(projectExItem);
            }

            return projectExNetworkDevice;
        }

        Project_exItem GetProjectExItem(XElement element)
        {
            // These five fields are read for both kinds of item.
            var projectExItem = new Project_exItem
            {
                No = element.Attribute(nameof(Project_exItem.No)).ToInt(),
                Enable = element.Attribute(nameof(Project_exItem.Enable)).ToBoolean(),
                IPAddress = element.Attribute(nameof(Project_exItem.IPAddress))?.Value,
                SelectedDeviceName = element.Attribute(nameof(Project_exItem.SelectedDeviceName))?.Value,
                DeviceId = element.Attribute(nameof(Project_exItem.DeviceId))?.Value,
            };

            // A SlaveProductClass element anywhere below the item selects which fields are read.
            // Without it: station address, sync flag, cycle, timeout and the Read/Write blocks.
            // With it: the tag flag, the EDS file name and the product class subtree. Fields of
            // the branch not taken stay unset.
            var slaveProductClass = element.Descendants(nameof(Project_exItem.SlaveProductClass)).FirstOrDefault();
            if (slaveProductClass == null)
            {
                projectExItem.StationAddress = element.Attribute(nameof(Project_exItem.StationAddress)).ToUInt();
                projectExItem.IsSyncReadWrite = element.Attribute(nameof(Project_exItem.IsSyncReadWrite)).ToBoolean();
                projectExItem.UpdateCycle = element.Attribute(nameof(Project_exItem.UpdateCycle))?.Value;
                projectExItem.ConnectionTimeout = element.Attribute(nameof(Project_exItem.ConnectionTimeout))?.Value;

                // Only the first Read and the first Write descendant are used; any further ones
                // are ignored.
                var read = element.Descendants(nameof(Project_exItem.Read)).FirstOrDefault();
                if (read != null)
                {
                    projectExItem.Read = GetProjectExReadWrite(read);
                }

                var write = element.Descendants(nameof(Project_exItem.Write)).FirstOrDefault();
                if (write != null)
                {
                    projectExItem.Write = GetProjectExReadWrite(write);
                }
            }
            else
            {
                projectExItem.IsTagEnable = element.Attribute(nameof(Project_exItem.IsTagEnable)).ToBoolean();
                projectExItem.SlaveEdsFileName = element.Attribute(nameof(Project_exItem.SlaveEdsFileName))?.Value;
                projectExItem.SlaveProductClass = GetProjectExSlaveProductClass(slaveProductClass);
            }

            return projectExItem;
        }

        Project_exSlaveProductClass GetProjectExSlaveProductClass(XElement element)
        {
            // The product class comes from an attribute also named SlaveProductClass on this
            // element; it holds a hexadecimal code that GetProductClassEnum converts.
            var productClass = element.Attribute(nameof(Project_exItem.SlaveProductClass))?.Value;
            var projectExSlaveProductClass = new Project_exSlaveProductClass
            {
                ProductClass = GetProductClassEnum(productClass),
                Connection = element.Attribute(nameof(Project_exSlaveProductClass.Connection))?.Value,
            };

            // Each sub-block is optional, and a missing one leaves the property at its initial
            // value; where several match in the subtree, only the first is used.
            var iO_ParameterSetting = element.Descendants(nameof(Project_exSlaveProductClass.IO_ParameterSetting)).FirstOrDefault();
            if (iO_ParameterSetting != null)
            {
                projectExSlaveProductClass.IO_ParameterSetting = GetProjectExIOParameterSetting(iO_ParameterSetting);
            }

            var connectionPathParameter = element.Descendants(nameof(Project_exSlaveProductClass.ConnectionPathParameter)).FirstOrDefault();
            if (connectionPathParameter != null)
            {
                projectExSlaveProductClass.ConnectionPathParameter = GetProjectExConnectionPathParameter(connectionPathParameter);
            }

            var configure = element.Descendants(nameof(Project_exSlaveProductClass.Configure)).FirstOrDefault();
            if (configure != null)
            {
                projectExSlaveProductClass.Configure = GetProjectExConfigure(configure);
            }

            // Read and Write here belong to the product class, not to the item, and are taken from
            // the subtree under this element.
            var read = element.Descendants(nameof(Project_exSlaveProductClass.Read)).FirstOrDefault();
            if (read != null)
            {
                projectExSlaveProductClass.Read = GetProjectExReadWrite(read);
            }

            var write = element.Descendants(nameof(Project_exSlaveProductClass.Write)).FirstOrDefault();
            if (write != null)
            {
                projectExSlaveProductClass.Write = GetProjectExReadWrite(write);
            }

            return projectExSlaveProductClass;
        }

        Project_exReadWrite GetProjectExReadWrite(XElement element)
        {
            var projectExReadWrite = new Project_exReadWrite
            {
                Length = element.Attribute(nameof(Project_exReadWrite.Length)).ToUInt(),
                Type = element.Attribute(nameof(Project_exReadWrite.Type))?.Value,
                IsEnableDownloadParameters = element.Attribute(nameof(Project_exReadWrite.IsEnableDownloadParameters))?.Value,
            };

            // Optional and case-sensitive; blank keeps the initial value, and an unknown name
            // throws and fails the whole load.
            var transferFormat = element.Attribute(nameof(Project_exReadWrite.TransferFormat))?.Value;
            if (!string.IsNullOrWhiteSpace(transferFormat))
            {
                projectExReadWrite.TransferFormat = (TransferFormat)Enum.Parse(typeof(TransferFormat), transferFormat);
            }

            // Local and remote registers share the same builder; each is optional and uses only
            // the first match.
            var localRegister = element.Descendants(nameof(Project_exReadWrite.LocalRegister)).FirstOrDefault();
            if (localRegister != null)
            {
                projectExReadWrite.LocalRegister = GetProjectExRegister(localRegister);
            }

            var remoteRegister = element.Descendants(nameof(Project_exReadWrite.RemoteRegister)).FirstOrDefault();
            if (remoteRegister != null)
            {
                projectExReadWrite.RemoteRegister = GetProjectExRegister(remoteRegister);
            }

            return projectExReadWrite;
        }

        Project_exRegister GetProjectExRegister(XElement element)
        {
            var projectExRegister = new Project_exRegister
            {
                Name = element.Attribute(nameof(Project_exRegister.Name))?.Value,
                Address = element.Attribute(nameof(Project_exRegister.Address))?.Value,
                Tag = element.Attribute(nameof(Project_exRegister.Tag))?.Value,
            };

            // Collects every Item element at any depth below the register, in document order, and
            // reads each one as a configuration item.
            var items = element.Descendants(ITEM);
            foreach (var item in items)
            {
                var configItem = GetProjectExConfigureItem(item);
                projectExRegister.ItemList.Add(configItem);
            }

            return projectExRegister;
        }

        Project_exIO_ParameterSetting GetProjectExIOParameterSetting(XElement element)
        {
            var projectExIO_ParameterSetting = new Project_exIO_ParameterSetting
            {
                PRI = element.Attribute(nameof(Project_exIO_ParameterSetting.PRI)).ToUInt(),
                TimeOut = element.Attribute(nameof(Project_exIO_ParameterSetting.TimeOut))?.Value,
            };

            // Each of the four enum attributes below is optional: blank or missing keeps the
            // initial value, while a present value must match a member name exactly or Enum.Parse
            // throws.
            var multicast = element.Attribute(nameof(Project_exIO_ParameterSetting.Multicast))?.Value;
            if (!string.IsNullOrWhiteSpace(multicast))
            {
                projectExIO_ParameterSetting.Multicast = (Multicast)Enum.Parse(typeof(Multicast), multicast);
            }

            var triggerMode = element.Attribute(nameof(Project_exIO_ParameterSetting.TriggerMode))?.Value;
            if (!string.IsNullOrWhiteSpace(triggerMode))
            {
                projectExIO_ParameterSetting.TriggerMode = (TriggerMode)Enum.Parse(typeof(TriggerMode), triggerMode);
            }

            var electronicKeying = element.Attribute(nameof(Project_exIO_ParameterSetting.ElectronicKeying))?.Value;
            if (!string.IsNullOrWhiteSpace(electronicKeying))
            {
                projectExIO_ParameterSetting.ElectronicKeying = (ElectronicKeying)Enum.Parse(typeof(ElectronicKeying), electronicKeying);
            }

            var transportType = element.Attribute(nameof(Project_exIO_ParameterSetting.TransportType))?.Value;
            if (!string.IsNullOrWhiteSpace(transportType))
            {
                projectExIO_ParameterSetting.TransportType = (TransportType)Enum.Parse(typeof(TransportType), transportType);
            }

            return projectExIO_ParameterSetting;
        }

        Project_exConnectionPathParameter GetProjectExConnectionPathParameter(XElement element)
        {
            var projectExConnectionPathParameter = new Project_exConnectionPathParameter
            {
                InputInstance = element.Attribute(nameof(Project_exConnectionPathParameter.InputInstance)).ToInt(),
                OutputInstance = element.Attribute(nameof(Project_exConnectionPathParameter.OutputInstance)).ToInt(),
                ConfigureInstance = element.Attribute(nameof(Project_exConnectionPathParameter.ConfigureInstance)).ToInt(),
                PortNumber = element.Attribute(nameof(Project_exConnectionPathParameter.PortNumber)).ToInt(),
                LinkAddress = element.Attribute(nameof(Project_exConnectionPathParameter.LinkAddress)).ToInt(),
            };

            // This attribute name is a literal, not taken from nameof, and differs from the
            // property name PortSegment. Renaming the property does not change what is read, and
            // the literal must keep matching the name used in the files.
            var portSegment = element.Attribute("PortSegementEnable")?.Value;
            if (!string.IsNullOrWhiteSpace(portSegment))
            {
                projectExConnectionPathParameter.PortSegment = (PortSegmentStatus)Enum.Parse(typeof(PortSegmentStatus), portSegment);
            }

            return projectExConnectionPathParameter;
        }

        Project_exConfigure GetProjectExConfigure(XElement element)
        {
            var projectExConfigure = new Project_exConfigure
            {
                ConfigureSize = element.Attribute(nameof(Project_exConfigure.ConfigureSize)).ToInt(),
            };

            // Optional and case-sensitive, like the other enum attributes in this class.
            var configureType = element.Attribute(nameof(Project_exConfigure.ConfigureType))?.Value;
            if (!string.IsNullOrWhiteSpace(configureType))
            {
                projectExConfigure.ConfigureType = (ConfigureDataType)Enum.Parse(typeof(ConfigureDataType), configureType);
            }

            // Every Item below the Configure element, at any depth, is added in document order.
            var items = element.Descendants(ITEM);
            foreach (var item in items)
            {
                var configItem = GetProjectExConfigureItem(item);
                projectExConfigure.ConfigItemList.Add(configItem);
            }

            return projectExConfigure;
        }

        Project_exConfigItem GetProjectExConfigureItem(XElement element)
        {
            var projectExConfigItem = new Project_exConfigItem
            {
                No = element.Attribute(nameof(Project_exConfigItem.No)).ToInt(),
                ConfigName = element.Attribute(nameof(Project_exConfigItem.ConfigName))?.Value,
                ConfigValue = element.Attribute(nameof(Project_exConfigItem.ConfigValue))?.Value,
                ConfigValueByteNumber = element.Attribute(nameof(Project_exConfigItem.ConfigValueByteNumber))?.Value,
            };

            // A blank or missing type leaves the item's initial ConfigureType.
            var configureType = element.Attribute(nameof(Project_exConfigItem.ConfigureType))?.Value;
            if (!string.IsNullOrWhiteSpace(configureType))
            {
                projectExConfigItem.ConfigureType = (ConfigureDataType)Enum.Parse(typeof(ConfigureDataType), configureType);
            }

            return projectExConfigItem;
        }

        ProductClassCode GetProductClassEnum(string productClass)
        {
            // The text is read as base 16 into a 16-bit value and then narrowed to a byte: "0C"
            // gives 12, while "1FF" gives 511, which Convert.ToByte rejects with
            // OverflowException. Non-hex text throws FormatException, and a null string converts
            // to 0.
            var code = Convert.ToByte(Convert.ToInt16(productClass, 16));
            // Enum.ToObject does not check that the number names a member, so a code with no
            // defined member still yields a ProductClassCode value.
            return (ProductClassCode)Enum.ToObject(typeof(ProductClassCode), code);
        }
    }
}
