/*
 * Loads the supported-servo-device XML once per process into DeviceObject records and serves them
 * through a lazily created single instance. The constructor reads the file under the application
 * path, and each child of the SupportDevice root becomes one record. A record is filled from the
 * attributes of its Properties element and from each named DeviceRange element, then gets an EDS
 * file name built from four of its hex codes. Lookups return the whole list or the first record
 * matching a name, product code or device type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// SupportedDevices.xml中關於伺服馬達設備欄位檔案的物件
    /// </summary>
    public class ServoDeviceDescription
    {
        private static ServoDeviceDescription staticInstance = null;

        internal List<DeviceObject> _DeviceObjects = new List<DeviceObject>();

        private ServoDeviceDescription()
        {
            LoadXmlFile(AxisSysDataPath.ApplicationPath + AxisSysDataPath.ServoDeviceInformationFile);
        }

        public static ServoDeviceDescription GetInstance()
        {
            // The instance is assigned only after the constructor finishes, so if loading throws
            // nothing is cached and the next call tries the file again.
            if (ServoDeviceDescription.staticInstance == null)
            {
                ServoDeviceDescription.staticInstance = new ServoDeviceDescription();
            }
            return ServoDeviceDescription.staticInstance;
        }

        public IEnumerable<DeviceObject> GetList()
        {
            // Returns the internal list itself, not a copy.
            return this._DeviceObjects;
        }

        public DeviceObject GetDeviceObjectByProperties(string memberName, string value)
        {
            // Only "Name", "ProductCode" and "DeviceType" are recognized, compared
            // case-sensitively; other names give null, while First throws when a recognized member
            // has no match.
            if (memberName == "Name")
            {
                return this._DeviceObjects.First(x => x.Name == value);
            }
            else if (memberName == "ProductCode")
            {
                return this._DeviceObjects.First(x => x.ProductCode == value);
            }
            else if (memberName == "DeviceType")
            {
                return this._DeviceObjects.First(x => x.DeviceType == value);
            }

            return null;
        }

        private void LoadXmlFile(string fileName)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched during Load.
                document.XmlResolver = null;
                document.Load(fileName);
                XmlNode root = document.DocumentElement;
                // A file whose root is not SupportDevice, or has no children, loads nothing and
                // leaves the list empty without error.
                if (root.Name == "SupportDevice" && root.HasChildNodes)
                {
                    foreach (XmlElement element in root.ChildNodes)
                    {
                        var p = new DeviceObject();
                        p.Name = element.GetAttribute("Name");

                        foreach (XmlElement el in element.ChildNodes)
                        {
                            if (el.Name.Equals("Properties"))
                            {
                                // Each attribute is copied only when present, so a missing one
                                // keeps whatever value DeviceObject starts with.
                                if (el.HasAttribute("VendorCode"))
                                {
                                    p.VenderCode = el.GetAttribute("VendorCode");
                                }
                                if (el.HasAttribute("DeviceType"))
                                {
                                    p.DeviceType = el.GetAttribute("DeviceType");
                                }
                                if (el.HasAttribute("ProductCode"))
                                {
                                    p.ProductCode = el.GetAttribute("ProductCode");
                                }
                                if (el.HasAttribute("ProductVersion"))
                                {
                                    p.ProductVersion = el.GetAttribute("ProductVersion");
                                }
                                if (el.HasAttribute("MaxResolution"))
                                {
                                    p.MaxResolution = el.GetAttribute("MaxResolution");
                                }
                                if (el.HasAttribute("Protocol"))
                                {
                                    p.Protocol = el.GetAttribute("Protocol");
                                }
                            }
                            else if (el.Name.Equals("DeviceRange"))
                            {
                                if (el.HasAttribute("Name"))
                                {
                                    DeviceObject.DeviceParamRrange range = new DeviceObject.DeviceParamRrange();
                                    range.Name = el.GetAttribute("Name");

                                    if (el.HasAttribute("Min"))
                                    {
                                        var x = el.GetAttribute("Min");
                                        // Min and Max are read as base-16 text, e.g. "1F" becomes
                                        // 31; a range element without Name is ignored.
                                        range.Min = Convert.ToUInt32(x, 16);
                                    }
                                    if (el.HasAttribute("Max"))
                                    {
                                        var x = el.GetAttribute("Max");
                                        range.Max = Convert.ToUInt32(x, 16);
                                    }

                                    p.DeviceRangeList.Add(range);
                                }
                            }
                        }

                        p.EdsFileName = this.GetEdsFileName(p);

                        this._DeviceObjects.Add(p);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or parsing, including bad hex text, is rethrown as a
                // plain Exception whose message prefixes the original one.
                throw new Exception("ServoDeviceObjectsManager.LoadXmlFile() error!\n" + ex.Message);
            }
        }

        private string GetEdsFileName(DeviceObject obj)
        {
            // Each code is parsed from hex and rewritten as eight upper-case hex digits, so codes
            // "1DD", "2", "6", "0" give 000001DD000000020000000600000000, 32 characters in all; a
            // missing code becomes 00000000.
            int vender = Convert.ToInt32(obj.VenderCode, 16);
            int deviceType = Convert.ToInt32(obj.DeviceType, 16);
            int productCode = Convert.ToInt32(obj.ProductCode, 16);
            int productVersion = Convert.ToInt32(obj.ProductVersion, 16);

            return vender.ToString("X8") + deviceType.ToString("X8") + productCode.ToString("X8") + productVersion.ToString("X8");
        }
    }
}
