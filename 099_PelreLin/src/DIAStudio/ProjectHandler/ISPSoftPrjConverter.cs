/*
 * Finds a product entry in a Device.xml catalog and returns its class, code and latest version for
 * a given product type. The catalog folder comes from a registry value, with a DeviceData folder
 * beside the application as the fallback. The lookup first tries a Subseries whose Name contains
 * the type, then any Device whose ProdType attribute contains it, and for one series it makes a
 * second attempt with a series prefix.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// ISPSoft version converter
    /// </summary>
    public class ISPSoftPrjConverter : ProjectConverterBase
    {
            #region REGISTRY_INSTALLED_INFO_SETTING
            /// <summary>
            /// This is the registry value name read under the key below.
            /// </summary>
            private static readonly String KEY_DEVICEDATAPATH = "DeviceDataPath";
            /// <summary>
            /// This key sits in the 32-bit registry view on 64-bit Windows; when the key or value
            /// is absent, GetValue returns null and the fallback folder is used.
            /// </summary>
            private static readonly String REGISTRY_DEVICEDATA_PATH = "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Delta Industrial Automation";
            #endregion 


            /// <summary>
            /// ISPSoft Project converter
            /// </summary>
            /// <param name="fullPath">full path of ISPSoft project file</param>
            public ISPSoftPrjConverter(string fullPath) : base(fullPath)
            {
            }

            /// <summary>
            /// Get Project Data From Device.xml
            /// </summary>
            /// <param name="ProdType"></param>
            /// <param name="ProdClass"></param>
            /// <param name="ProdCode"></param>
            /// <param name="ProdVersion"></param>
            /// <returns></returns>
            public Boolean GetDeviceParameterFromXML(string ProdType, out string ProdClass, out string ProdCode, out string ProdVersion)
            {
                string PClass = "";
                string PCode = "";
                string Pversion = "";
                bool breadIS = false;

                // The search is recursive, so a Device.xml in any subfolder of the data folder is
                // found.
                string[] SearchFiles = Directory.GetFiles(Microsoft.Win32.Registry.GetValue(REGISTRY_DEVICEDATA_PATH,KEY_DEVICEDATAPATH, null) as string ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceData"), "Device.xml", SearchOption.AllDirectories);
                // When no catalog is found, every output is empty and the result is false.
                if (SearchFiles.Length == 0)
                {
                    ProdClass = PClass;
                    ProdCode = PCode;
                    ProdVersion = Pversion;
                    return breadIS;
                }
                XmlDocument DeviceXml = new XmlDocument();
                // Only the first file found is loaded, and its position depends on the order
                // GetFiles returns.
                DeviceXml.Load(SearchFiles.ElementAt(0));
                XmlNodeList DeviceNodeList = DeviceXml.GetElementsByTagName("Device");
                XmlNode resultnode = null;

                // A Subseries match wins; its first child node supplies the attributes, so that
                // child must carry ProdClass, ProdCode and LatestVer.
                if (IsVaildProjectType(DeviceXml, ProdType, out resultnode))
                {
                    PClass = resultnode.Attributes["ProdClass"].Value;
                    PCode = resultnode.Attributes["ProdCode"].Value;
                    Pversion = resultnode.Attributes["LatestVer"].Value;
                    breadIS = true;
                }
                else
                {
                    string subseriesname = string.Empty;

                    for (int countp = 0; countp < DeviceNodeList.Count; countp++)
                    {
                        // This is a substring match in document order: type "X1" also matches a
                        // device typed "X10", and the first hit is kept.
                        if (DeviceNodeList[countp].Attributes["ProdType"].Value.Contains(ProdType))
                        {
                            PClass = DeviceNodeList[countp].Attributes["ProdClass"].Value;
                            PCode = DeviceNodeList[countp].Attributes["ProdCode"].Value;
                            Pversion = DeviceNodeList[countp].Attributes["LatestVer"].Value;
                            subseriesname = DeviceNodeList[countp].Attributes["ProdSeries"].Value;
                            breadIS = true;
                            break;
                        }
                    }

                    // When the first hit belongs to the DVP series, the search is repeated with
                    // "DVP-" prepended, so "X1" becomes "DVP-X1"; if that finds nothing, the
                    // values from the first hit stand.
                    if (subseriesname == "DVP")
                    {
                        ProdType = subseriesname + "-" + ProdType;
                        for (int countp = 0; countp < DeviceNodeList.Count; countp++)
                        {
                            if (DeviceNodeList[countp].Attributes["ProdType"].Value.Contains(ProdType))
                            {
                                PClass = DeviceNodeList[countp].Attributes["ProdClass"].Value;
                                PCode = DeviceNodeList[countp].Attributes["ProdCode"].Value;
                                Pversion = DeviceNodeList[countp].Attributes["LatestVer"].Value;
                                subseriesname = DeviceNodeList[countp].Attributes["ProdSeries"].Value;
                                breadIS = true;
                                break;
                            }
                        }
                    }
                }

                // The outputs are assigned on every path because out parameters must be set before
                // the method returns.
                ProdClass = PClass;
                ProdCode = PCode;
                ProdVersion = Pversion;
                return breadIS;

            }

            /// <summary>
            /// using Device.xml's subseries node
            /// to check ProdType is valid. if not return failed.
            /// </summary>
            /// <param name="doc"></param>
            /// <param name="ProdType"></param>
            /// <returns></returns>
            private Boolean IsVaildProjectType(XmlDocument doc, string ProdType, out XmlNode ProjectData)
            {
                bool breadIS = false;
                XmlNode resultnode = null;
                XmlNodeList subseriesnodelst = doc.GetElementsByTagName("Subseries");

                for (int countn = 0; countn < subseriesnodelst.Count; countn++)
                {
                    // This is a substring test on the Name attribute, and the first match in
                    // document order ends the scan.
                    if (subseriesnodelst[countn].Attributes["Name"].Value.Contains(ProdType))
                    {
                        resultnode = subseriesnodelst[countn].FirstChild;
                        breadIS = true;
                        break;
                    }
                }
                // The node is null, and the result false, when no Subseries matched.
                ProjectData = resultnode;
                return breadIS;

            }
        }
}
