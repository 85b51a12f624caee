/*
 * Saves and restores the data exchange table settings of every view model held in the network tree
 * node manager's DicDataExchangeInstances dictionary. Saving either writes each instance's XML
 * under one root element to a file in a given directory, or gathers their project structures into
 * a Project_DataExchange. Loading goes the other way. For each instance, GetMasterDeviceInfo
 * supplies the master device's id, port and fieldbus type, and the first stored NetworkDevice
 * record matching all three is handed back to that instance. GetDataExchangeTableTotalAmount only
 * lists the device records in the saved file and leaves every instance untouched.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// The class keeps no data of its own beyond the manager reference, so every result depends on
    /// what the manager's dictionary holds at the moment of the call.
    /// </summary>
    internal class DataExTableSaveLoadManager
    {
        private static readonly string DataExchangeTable = DataExchangeTableOpenXMLTag.FILENAME;
        /// <summary>
        /// The same file name is used by the save method and both directory-based readers, so all
        /// of them address one file per directory.
        /// </summary>
        private static readonly string fileName = DataExchangeTableOpenXMLTag.FILENAME + DataExchangeTableOpenXMLTag.FILENAME_EXTENSION;
        private NetworkTreeNodeManager networkTreeNodeManager;
        public DataExTableSaveLoadManager(NetworkTreeNodeManager paraManager)
        {
            networkTreeNodeManager = paraManager;
        }

        internal void SaveDataExchangeTable(string directory)
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Data Exchange Table save only in BribeLor"));
            XElement root = new XElement(DataExchangeTable);

            // Each instance appends its own elements to the shared root, so records appear in the
            // dictionary's enumeration order.
            foreach (DataExchangeTableViewModel instance in this.networkTreeNodeManager.DicDataExchangeInstances.Values)
            {
                instance.AppendXml(root);
            }

            doc.Add(root);
            // XDocument.Save overwrites any file already at this path; the format call passes the
            // combined path through unchanged.
            doc.Save(string.Format("{0}", Path.Combine(directory, fileName)));
        }

        internal Project_DataExchange GetDataExchangeTableStructure()
        {
            Project_DataExchange dataEx = new Project_DataExchange();

            foreach (DataExchangeTableViewModel instance in this.networkTreeNodeManager.DicDataExchangeInstances.Values)
            {
                // The as-cast turns any other result type into null, and those are skipped below,
                // so the returned list can be shorter than the dictionary.
                Project_exNetworkDevice item = instance.GetDataExchangeProjectStructure() as Project_exNetworkDevice;
                if (item != null)
                {
                    dataEx.NetworkDeviceList.Add(item);
                }
            }
            return dataEx;
        }

        /// <summary>
        /// Returns an empty list when the file is absent or loading raises one of the three caught
        /// exceptions; other exceptions, such as those for malformed XML, propagate to the caller.
        /// </summary>
        internal List<DataExNetworkDeviceInfo> GetDataExchangeTableTotalAmount(string directory)
        {
            List<DataExNetworkDeviceInfo> returnList = new List<DataExNetworkDeviceInfo>();
            string path = Path.Combine(directory, fileName);
            if (File.Exists(path))
            {
                XDocument doc = null;
                try
                {
                    doc = XDocument.Load(path);
                }
                catch (ArgumentNullException ane)
                {
                    Console.WriteLine(ane.Message);
                    return returnList;
                }
                catch (System.Security.SecurityException se)
                {
                    Console.WriteLine(se.Message);
                    return returnList;
                }
                catch (FileNotFoundException fnfe)
                {
                    Console.WriteLine(fnfe.Message);
                    return returnList;
                }

                if (doc != null)
                {
                    // Descendants searches at any depth, whereas the loaders look only at direct
                    // children of the root.
                    foreach (XElement subElement in doc.Root.Descendants(DataExchangeTableOpenXMLTag.NetworkDevice))
                    {
                        string deviceId = subElement?.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value;
                        string portID = subElement?.Attribute(DataExchangeTableOpenXMLTag.PortID)?.Value;
                        string deviceName = subElement?.Attribute(DataExchangeTableOpenXMLTag.DeviceName)?.Value;
                        string fieldbusType = subElement?.Attribute(DataExchangeTableOpenXMLTag.FieldbusType)?.Value;
                        // A missing attribute becomes an empty string, so a NetworkDevice element
                        // with no attributes still adds an entry with four empty fields.
                        DataExNetworkDeviceInfo targetNetworkDevice = new DataExNetworkDeviceInfo(deviceId ?? string.Empty, portID ?? string.Empty, deviceName ?? string.Empty, fieldbusType ?? string.Empty);
                        returnList.Add(targetNetworkDevice);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// A record matches an instance only when DeviceId, PortID and FieldbusType all equal the
        /// instance's master device values; deviceName is fetched but plays no part in the match.
        /// </summary>
        internal void LoadDataExchangeTable(XElement root)
        {
            foreach (var instance in this.networkTreeNodeManager.DicDataExchangeInstances)
            {
                string deviceId = string.Empty, portID = string.Empty, deviceName = string.Empty, fieldbusType = string.Empty;
                // Indexing by the key yields the same view model as instance.Value.
                DataExchangeTableViewModel item = this.networkTreeNodeManager.DicDataExchangeInstances[instance.Key];
                // When item is null the four values stay empty, and the null-conditional call on
                // LoadXml below skips loading anyway.
                item?.GetMasterDeviceInfo(ref deviceId, ref portID, ref deviceName, ref fieldbusType);
                IEnumerable<XElement> xe = null;
                // The query is deferred, so Count() and First() each enumerate root's children
                // again.
                xe = from subElement in root.Elements()
                     where (subElement.Name.ToString().Equals(DataExchangeTableOpenXMLTag.NetworkDevice)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.DeviceId).Value.Equals(deviceId)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.PortID).Value.Equals(portID)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.FieldbusType).Value.Equals(fieldbusType))
                     select subElement;
                // Only the first matching record is loaded; any later duplicates with the same
                // three attributes are ignored.
                if (xe != null && xe.Count() > 0)
                {
                    item?.LoadXml(xe.First());
                }
            }
        }

        /// <summary>
        /// Load Data Ex for SCM change rack
        /// </summary>
        /// <param name="root"></param>
        /// <param name="newDeviceID"></param>
        /// <returns>
        /// true : load exchange data succeed.
        /// false : can't find exchange data, so load data is fail.
        /// </returns>
        internal bool LoadDataExchangeTableForSCM_Case(XElement root, string newDeviceID)
        {
            // Becomes true once any instance finds a match and is never reset, so one successful
            // instance is enough for a true result.
            bool isLoadFinish = false;
            foreach (var instance in this.networkTreeNodeManager.DicDataExchangeInstances)
            {
                string oldDeviceID = string.Empty, portID = string.Empty, deviceName = string.Empty, fieldbusType = string.Empty;
                DataExchangeTableViewModel item = this.networkTreeNodeManager.DicDataExchangeInstances[instance.Key];
                item?.GetMasterDeviceInfo(ref oldDeviceID, ref portID, ref deviceName, ref fieldbusType);
                IEnumerable<XElement> xe = null;
                // This rewrites DeviceId on every NetworkDevice child in the caller's element
                // tree, so the change stays visible after the call; it runs again for each
                // instance in the outer loop.
                foreach (var subElement in root.Elements())
                {
                    if (subElement.Name.ToString().Equals(DataExchangeTableOpenXMLTag.NetworkDevice))
                    {
                        subElement.Attribute(DataExchangeTableOpenXMLTag.DeviceId).Value = newDeviceID;
                    }
                }
                xe = from subElement in root.Elements()
                     where (subElement.Name.ToString().Equals(DataExchangeTableOpenXMLTag.NetworkDevice)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.DeviceId).Value.Equals(oldDeviceID)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.PortID).Value.Equals(portID)) &&
                     (subElement.Attribute(DataExchangeTableOpenXMLTag.FieldbusType).Value.Equals(fieldbusType))
                     select subElement;
                if (xe != null && xe.Count() > 0)
                {
                    // This uses the rack-change loader rather than LoadXml, and receives only the
                    // first matching record.
                    item?.LoadXmlForSCM_ChangeRackCase(xe.First());
                    isLoadFinish = true;
                }
            }
            return isLoadFinish;
        }

        /// <summary>
        /// Any exception from loading is printed and reported to the project exception manager
        /// under the file name without being rethrown. The method then returns with every instance
        /// left as it was.
        /// </summary>
        internal void LoadDataExchangeTable(string directory)
        {
            string path = Path.Combine(directory, fileName);
            if (File.Exists(path))
            {
                XDocument doc = null;
                try
                {
                    doc = XDocument.Load(path);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    UIFrameworkManager.GetManager<IProjectExceptionManager>().AddException(fileName, ex, false);
                    return;
                }
                if (doc != null)
                {
                    // Only direct children of the root are searched, so NetworkDevice elements
                    // nested deeper are not matched here.
                    XElement root = doc.Root;
                    foreach (DataExchangeTableViewModel instance in this.networkTreeNodeManager.DicDataExchangeInstances.Values)
                    {
                        string deviceId = string.Empty, portID = string.Empty, deviceName = string.Empty, fieldbusType = string.Empty;
                        DataExchangeTableViewModel item = instance;
                        if (item != null)
                        {
                            item.GetMasterDeviceInfo(ref deviceId, ref portID, ref deviceName, ref fieldbusType);
                            IEnumerable<XElement> determineNetworkDevice = from subElement in root.Elements()
                                                                           where (subElement.Name.ToString().Equals(DataExchangeTableOpenXMLTag.NetworkDevice)) &&
                                                                           (subElement.Attribute(DataExchangeTableOpenXMLTag.DeviceId).Value.Equals(deviceId)) &&
                                                                           (subElement.Attribute(DataExchangeTableOpenXMLTag.PortID).Value.Equals(portID)) &&
                                                                           (subElement.Attribute(DataExchangeTableOpenXMLTag.FieldbusType).Value.Equals(fieldbusType))
                                                                           select subElement;
                            // Any() and First() each run the query; the first record in document
                            // order wins.
                            if (determineNetworkDevice.Any())
                            {
                                item.LoadXml(determineNetworkDevice.First());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This performs the same three-value match as the XML loaders, but against records already
        /// held in memory. FieldbusType is compared through its ToString() text with the string
        /// from GetMasterDeviceInfo, so both sides must spell it identically.
        /// </summary>
        internal void LoadDataExchangeTable(Project_DataExchange prjDataEx)
        {
            foreach (DataExchangeTableViewModel instance in this.networkTreeNodeManager.DicDataExchangeInstances.Values)
            {
                string deviceId = string.Empty, portID = string.Empty, deviceName = string.Empty, fieldbusType = string.Empty;
                DataExchangeTableViewModel item = instance;
                if (item != null)
                {
                    item.GetMasterDeviceInfo(ref deviceId, ref portID, ref deviceName, ref fieldbusType);
                    // Find returns the first matching record or null, so instances with no match
                    // keep their current settings.
                    Project_exNetworkDevice determineSNetwork = prjDataEx.NetworkDeviceList.Find(o =>
                    o.DeviceId == deviceId && o.PortID == portID && o.FieldbusType.ToString() == fieldbusType);
                    if (determineSNetwork != null)
                    {
                        item.Load(determineSNetwork);
                    }
                }
            }
        }
    }
}
