using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// Reads the CANopenNetwork element of the topology file: the Master and the Slaves with their
    /// identity, guarding, heartbeat, emergency, PDO and initial SDO settings. A missing required
    /// attribute fails the load.
    /// </summary>
    public class LoadXml_CANopenNetwork
    {
        private readonly Project_CANopenNetwork _projectCANopenNetwork;
        private readonly XElement _canopenElement;

        public LoadXml_CANopenNetwork(Project_CANopenNetwork projectCANopenNetwork, XElement canopenElement)
        {
            _projectCANopenNetwork = projectCANopenNetwork;
            _canopenElement = canopenElement;
        }

        public bool LoadCANopenNetwork()
        {
            try
            {
                XElement master = _canopenElement.Element("Master");
                if (master != null)
                {
                    XElement syncObject = master.Element("SyncObject");
                    XElement heartbeat = master.Element("Heartbeat");
                    _projectCANopenNetwork.CANopenMaster = new Project_CANopenMaster
                    {
                        ID = Convert.ToUInt32(master.Attribute("ID").Value, 10),
                        Baudrate = Convert.ToUInt32(master.Attribute("Baudrate").Value, 10),
                        DeviceID = master.Attribute("DeviceID")?.Value,
                        DeviceName = master.Attribute("DeviceName")?.Value,
                        IdentityObject = GetIdentityObject(master.Element("IdentityObject")),
                        SyncObject = new Project_SyncObject { Period = Convert.ToUInt32(syncObject.Attribute("Peroid").Value, 10), CobId = Convert.ToUInt32(syncObject.Attribute("CobId").Value, 10), CobIdOffset = Convert.ToBoolean(syncObject.Attribute("CobIdOffset").Value) },
                        Heartbeat = new Project_Heartbeat
                        {
                            Checked = Convert.ToBoolean(heartbeat.Attribute("Checked").Value),
                            ProducerTime = Convert.ToUInt16(heartbeat.Attribute("ProducerTime").Value, 10)
                        }
                    };
                }

                XElement slaves = _canopenElement.Element("Slaves");
                if (slaves != null)
                {
                    _projectCANopenNetwork.CANopenSlaveList = new List<Project_CANopenSlave>();
                    foreach (XElement slave in slaves.Elements("Slave"))
                    {
                        _projectCANopenNetwork.CANopenSlaveList.Add(GetSlave(slave));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadCANopenNetwork failed", ex);
                return false;
            }
        }

        private static Project_IdentityObject GetIdentityObject(XElement identity)
        {
            return new Project_IdentityObject
            {
                VendorID = Convert.ToUInt32(identity.Attribute("VendorID").Value, 10),
                DeviceType = Convert.ToUInt32(identity.Attribute("DeviceType").Value, 10),
                ProductCode = Convert.ToUInt32(identity.Attribute("ProductCode").Value, 10),
                Revision = Convert.ToUInt32(identity.Attribute("Revision").Value, 10)
            };
        }

        private static Project_CANopenSlave GetSlave(XElement slave)
        {
            XElement checkOptions = slave.Element("CheckProperties");
            XElement nodeGuarding = slave.Element("NodeGuarding");
            XElement heartbeat = slave.Element("Heartbeat");
            XElement emergency = slave.Element("Emergency");
            XElement dataExchange = slave.Element("DataExchange");

            var projectSlave = new Project_CANopenSlave
            {
                ID = Convert.ToUInt32(slave.Attribute("ID").Value, 10),
                DeviceID = slave.Attribute("DeviceID")?.Value,
                DeviceName = slave.Attribute("DeviceName")?.Value,
                IdentityObject = GetIdentityObject(slave.Element("IdentityObject")),
                CompatibilityOptions = new Project_CheckOptions
                {
                    ChkVendorID = Convert.ToBoolean(checkOptions.Attribute("VendorID").Value),
                    ChkDeviceType = Convert.ToBoolean(checkOptions.Attribute("DeviceType").Value),
                    ChkProdcutCode = Convert.ToBoolean(checkOptions.Attribute("ProductCode").Value),
                    ChkRevision = Convert.ToBoolean(checkOptions.Attribute("Revision").Value)
                },
                NodeGuarding = new Project_NodeGuarding
                {
                    Support = Convert.ToBoolean(nodeGuarding.Attribute("Support").Value),
                    Checked = Convert.ToBoolean(nodeGuarding.Attribute("Checked").Value),
                    CobId = Convert.ToUInt32(nodeGuarding.Attribute("CobId").Value, 10),
                    CobIdOffset = Convert.ToBoolean(nodeGuarding.Attribute("CobIdOffset").Value),
                    GuardTime = Convert.ToUInt16(nodeGuarding.Attribute("GuardTime").Value),
                    LifeTimeFactor = Convert.ToByte(nodeGuarding.Attribute("LifeTimeFactor").Value)
                },
                Heartbeat = new Project_Heartbeat
                {
                    Support = Convert.ToBoolean(heartbeat.Attribute("Suppport").Value),
                    Checked = Convert.ToBoolean(heartbeat.Attribute("Checked").Value),
                    ProducerTime = Convert.ToUInt16(heartbeat.Attribute("ProducerTime").Value),
                    MasterConsumTimeout = Convert.ToUInt16(heartbeat.Attribute("MasterConsumTimeout").Value),
                    MaxConsumerCount = Convert.ToUInt16(heartbeat.Attribute("MaxConsumerCount").Value)
                },
                Emergency = new Project_Emergency
                {
                    CobId = Convert.ToUInt32(emergency.Attribute("CobId").Value, 10),
                    CobIdOffset = Convert.ToBoolean(emergency.Attribute("CobIdOffset").Value)
                },
                DataExchange = new Project_CANDataExchange
                {
                    EnableDataExchangement = Convert.ToBoolean(dataExchange.Attribute("EnableDataExchangement").Value)
                }
            };

            foreach (XElement monitoredNode in heartbeat.Elements("MonitoredNode"))
            {
                projectSlave.Heartbeat.MonitoredNodeList.Add(new Project_MonitoredNode
                {
                    DeviceID = monitoredNode.Attribute("DeviceID")?.Value,
                    ID = Convert.ToByte(monitoredNode.Attribute("ID").Value),
                    Timeout = Convert.ToUInt16(monitoredNode.Attribute("Timeout").Value)
                });
            }

            // A start offset that is not a number keeps the default.
            if (int.TryParse(dataExchange.Attribute("TxPdoStartOffset").Value, out int txOffset))
            {
                projectSlave.DataExchange.TxPdoStartOffset = txOffset;
            }
            if (int.TryParse(dataExchange.Attribute("RxPdoStartOffset").Value, out int rxOffset))
            {
                projectSlave.DataExchange.RxPdoStartOffset = rxOffset;
            }
            foreach (XElement txPdo in dataExchange.Elements("TxPDO"))
            {
                projectSlave.DataExchange.TxPDOList.Add(GetPdo(txPdo));
            }
            foreach (XElement rxPdo in dataExchange.Elements("RxPDO"))
            {
                projectSlave.DataExchange.RxPDOList.Add(GetPdo(rxPdo));
            }

            foreach (XElement sdo in slave.Element("InitSDO").Elements("SDO"))
            {
                projectSlave.InitSDOList.Add(new Project_SDO
                {
                    Name = sdo.Attribute("Name").Value,
                    Index = Convert.ToUInt16(sdo.Attribute("Index").Value, 10),
                    SubIndex = Convert.ToByte(sdo.Attribute("SubIndex").Value),
                    Value = Convert.ToInt64(sdo.Attribute("Value").Value, 10),
                    Length = Convert.ToByte(sdo.Attribute("Length").Value),
                    DataType = sdo.Attribute("DataType").Value
                });
            }
            return projectSlave;
        }

        private static Project_PDO GetPdo(XElement pdo)
        {
            var projectPdo = new Project_PDO
            {
                CobId = Convert.ToUInt32(pdo.Attribute("CobId").Value, 10),
                CobIdOffset = Convert.ToBoolean(pdo.Attribute("CobIdOffset").Value),
                Name = pdo.Attribute("Name").Value,
                Index = Convert.ToUInt16(pdo.Attribute("Index").Value),
                TransmittedType = Convert.ToByte(pdo.Attribute("TransmittedType").Value),
                EventTime = Convert.ToUInt16(pdo.Attribute("EventTime").Value, 10),
                InhibitTime = Convert.ToUInt16(pdo.Attribute("InhibitTime").Value, 10),
                Enable = Convert.ToBoolean(pdo.Attribute("Enable").Value),
                Length = Convert.ToByte(pdo.Attribute("Length").Value)
            };
            foreach (XElement pdoMapping in pdo.Elements("PdoMapping"))
            {
                projectPdo.PdoMappingList.Add(new Project_PdoMapping
                {
                    Name = pdoMapping.Attribute("Name").Value,
                    Index = Convert.ToUInt16(pdoMapping.Attribute("Index").Value, 10),
                    SubIndex = Convert.ToByte(pdoMapping.Attribute("SubIndex").Value),
                    Length = Convert.ToByte(pdoMapping.Attribute("Length").Value),
                    TagName = pdoMapping.Attribute("TagName").Value
                });
            }
            return projectPdo;
        }
    }
}
