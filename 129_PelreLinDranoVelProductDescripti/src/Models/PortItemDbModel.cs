/*
 * Represents one communication item of a port inside a DeviceDbModel, linked to its port by
 * ParentPortId. Creating it adds it to PortItemList. Its values then come from a stored XML
 * element or from a parsed PortItemModel, and both SetValue overloads write the same 27
 * properties. Address, mapping and baud-list settings are kept as text, and the remaining numeric
 * settings are nullable ints converted from attribute text or copied as they are.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class PortItemDbModel : IDbDataModel
    {
        /// <summary>
        /// The id is computed from existing items before this one is added, and ParentPortId is set
        /// before registration. PortDbModel.PortItemList therefore finds the item as soon as it is
        /// in the list.
        /// </summary>
        public PortItemDbModel(DeviceDbModel deviceDb, int parentId)
        {
            DB = deviceDb;
            UniqueId = Utility.GetNextUniqueId(deviceDb.PortItemList.Cast<IDbDataModel>());
            ParentPortId = parentId;
            deviceDb.PortItemList.Add(this);
        }

        #region IDbDataModel Members

        public IDbModel DB
        {
            get;
            internal set;
        }

        /// <summary>
        /// Null when DB holds some other IDbModel type.
        /// </summary>
        public DeviceDbModel DeviceDb
        {
            get
            {
                return this.DB as DeviceDbModel;
            }
        }

        public int UniqueId
        {
            get;
        }

        /// <summary>
        /// Equals the UniqueId of the owning PortDbModel, which filters its item list on this
        /// value.
        /// </summary>
        public int ParentPortId
        {
            get;
            internal set;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Required in the XML form, together with ProtocolType; a missing attribute throws
        /// NullReferenceException.
        /// </summary>
        public string InterfaceType
        {
            get;
            internal set;
        }

        /// <summary>
        /// Held as text here, unlike DocumentItemModel.ProtocolType, which is a nullable int.
        /// </summary>
        public string ProtocolType
        {
            get;
            internal set;
        }

        /// <summary>
        /// These five string settings (DefIPNum, DefSubMask, DefGateway, SupportedBauds,
        /// RTUMapping) are stored unparsed and are null when the XML attribute is absent.
        /// </summary>
        public string DefIPNum
        {
            get;
            internal set;
        }

        public string DefSubMask
        {
            get;
            internal set;
        }

        public string DefGateway
        {
            get;
            internal set;
        }

        public string SupportedBauds
        {
            get;
            internal set;
        }

        public string RTUMapping
        {
            get;
            internal set;
        }

        /// <summary>
        /// This and the following nullable ints are produced by TypeHelper.ConvertToNullableInt
        /// from attribute text, which is null when the attribute is missing, or copied unchanged
        /// from a PortItemModel.
        /// </summary>
        public int? SlaveRespMaxMs
        {
            get;
            internal set;
        }

        public int? DefIPMode
        {
            get;
            internal set;
        }

        public int? DefPortNum
        {
            get;
            internal set;
        }

        public int? DefStationNum
        {
            get;
            internal set;
        }

        public int? TCPConQua1
        {
            get;
            internal set;
        }

        public int? TCPConQua2
        {
            get;
            internal set;
        }

        public int? CIPConQua1
        {
            get;
            internal set;
        }

        public int? CIPConQua2
        {
            get;
            internal set;
        }

        public int? CIPConQuan1
        {
            get;
            internal set;
        }

        public int? CIPConQuan2
        {
            get;
            internal set;
        }

        public int? RPIMin
        {
            get;
            internal set;
        }

        public int? PPS
        {
            get;
            internal set;
        }

        public int? RPISupport
        {
            get;
            internal set;
        }

        public int? TCPConQuaGroup
        {
            get;
            internal set;
        }

        public int? DefBaud
        {
            get;
            internal set;
        }

        public int? DefFormat
        {
            get;
            internal set;
        }

        public int? DEMaxItem
        {
            get;
            internal set;
        }

        public int? DataExchMaster
        {
            get;
            internal set;
        }

        public int? DefMode
        {
            get;
            internal set;
        }

        public int? LEDSupport
        {
            get;
            internal set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only InterfaceType and ProtocolType are read with .Value and so must be present. Every
        /// other attribute is read with ?. and passed on as null when absent.
        /// </summary>
        internal void SetValue(XElement elemPortItem)
        {
            this.InterfaceType = elemPortItem.Attribute("InterfaceType").Value;
            this.ProtocolType = elemPortItem.Attribute("ProtocolType").Value;
            this.DefIPNum = elemPortItem.Attribute("DefIPNum")?.Value;
            this.DefSubMask = elemPortItem.Attribute("DefSubMask")?.Value;
            this.DefGateway = elemPortItem.Attribute("DefGateway")?.Value;
            this.RTUMapping = elemPortItem.Attribute("RTUMapping")?.Value;
            this.SupportedBauds = elemPortItem.Attribute("SupportedBauds")?.Value;
            // Each numeric attribute goes through TypeHelper.ConvertToNullableInt, so the
            // converter decides the result for missing or malformed text.
            this.DefIPMode = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefIPMode")?.Value);
            this.DefPortNum = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefPortNum")?.Value);
            this.DefStationNum = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefStationNum")?.Value);
            this.TCPConQua1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQua1")?.Value);
            this.TCPConQua2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQua2")?.Value);
            this.CIPConQua1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQua1")?.Value);
            this.CIPConQua2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQua2")?.Value);
            this.CIPConQuan1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQuan1")?.Value);
            this.CIPConQuan2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQuan2")?.Value);
            this.SlaveRespMaxMs = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("SlaveRespMaxMs")?.Value);
            this.TCPConQuaGroup = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQuaGroup")?.Value);
            this.RPIMin = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("RPIMin")?.Value);
            this.PPS = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("PPS")?.Value);
            this.RPISupport = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("RPISupport")?.Value);
            this.DefFormat = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefFormat")?.Value);
            this.DefBaud = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefBaud")?.Value);
            this.DataExchMaster = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DataExchMaster")?.Value);
            this.DEMaxItem = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DEMaxItem")?.Value);
            this.DefMode = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefMode")?.Value);
            this.LEDSupport = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("LEDSupport")?.Value);
        }

        /// <summary>
        /// Copies all 27 settings from the DDF item one by one. A property added to this class
        /// needs a line here and in the XML reader, or it keeps its previous value on that path.
        /// </summary>
        internal void SetValue(PortItemModel ddfPortItem)
        {
            this.CIPConQua1 = ddfPortItem.CIPConQua1;
            this.CIPConQua2 = ddfPortItem.CIPConQua2;
            this.CIPConQuan1 = ddfPortItem.CIPConQuan1;
            this.CIPConQuan2 = ddfPortItem.CIPConQuan2;
            this.DataExchMaster = ddfPortItem.DataExchMaster;
            this.DefBaud = ddfPortItem.DefBaud;
            this.DefFormat = ddfPortItem.DefFormat;
            this.DefGateway = ddfPortItem.DefGateway;
            this.DefIPMode = ddfPortItem.DefIPMode;
            this.DefIPNum = ddfPortItem.DefIPNum;
            this.DefMode = ddfPortItem.DefMode;
            this.DefPortNum = ddfPortItem.DefPortNum;
            this.DefStationNum = ddfPortItem.DefStationNum;
            this.DefSubMask = ddfPortItem.DefSubMask;
            this.DEMaxItem = ddfPortItem.DEMaxItem;
            this.InterfaceType = ddfPortItem.InterfaceType;
            this.LEDSupport = ddfPortItem.LEDSupport;
            this.PPS = ddfPortItem.PPS;
            this.ProtocolType = ddfPortItem.ProtocolType;
            this.RPIMin = ddfPortItem.RPIMin;
            this.RPISupport = ddfPortItem.RPISupport;
            this.RTUMapping = ddfPortItem.RTUMapping;
            this.SlaveRespMaxMs = ddfPortItem.SlaveRespMaxMs;
            this.SupportedBauds = ddfPortItem.SupportedBauds;
            this.TCPConQua1 = ddfPortItem.TCPConQua1;
            this.TCPConQua2 = ddfPortItem.TCPConQua2;
            this.TCPConQuaGroup = ddfPortItem.TCPConQuaGroup;
        }

        #endregion
    }
}
