/*
 * Represents one port of a device inside a DeviceDbModel. It is linked to its device by
 * ParentDeviceId and owns port items through their ParentPortId. Creating it adds it to the
 * database's PortList, and its values then come either from a stored XML port element or from a
 * parsed PortModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class PortDbModel : IDbDataModel
    {
        /// <summary>
        /// UniqueId is computed from the ports already listed before this one is added, and the
        /// parent link is set before registration. The port is therefore complete when it appears
        /// in PortList.
        /// </summary>
        public PortDbModel(DeviceDbModel deviceDb, int parentId)
        {
            DB = deviceDb;
            UniqueId = Utility.GetNextUniqueId(deviceDb.PortList.Cast<IDbDataModel>());
            ParentDeviceId = parentId;
            deviceDb.PortList.Add(this);
        }

        #region IDbDataModel Members

        public IDbModel DB
        {
            get;
            internal set;
        }

        /// <summary>
        /// Null when DB is not a DeviceDbModel; PortItemList reads through it.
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
        /// Matches the UniqueId of the owning DeviceModel, which is how DeviceModel.PortList finds
        /// this port.
        /// </summary>
        public int ParentDeviceId
        {
            get;
            internal set;
        }

        #endregion

        #region Properties

        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// Filled only from a PortModel; the XML reader leaves both language variants unchanged.
        /// </summary>
        public string Name_CHS
        {
            get;
            internal set;
        }

        public string Name_CHT
        {
            get;
            internal set;
        }

        public int IsFwdEnb
        {
            get;
            internal set;
        }

        public int IsPortScanEnb
        {
            get;
            internal set;
        }

        public int? PortId
        {
            get;
            internal set;
        }

        public int? DefItemNum
        {
            get;
            internal set;
        }

        public int? IsQIPPortEnb
        {
            get;
            internal set;
        }

        public int? IsQIPProtEnb
        {
            get;
            internal set;
        }

        public int? ScanTableQuan
        {
            get;
            internal set;
        }

        /// <summary>
        /// Filters the shared port item list on ParentPortId at each read and returns a new list.
        /// </summary>
        public List<PortItemDbModel> PortItemList
        {
            get
            {
                return DeviceDb.PortItemList.Where(w => w.ParentPortId == UniqueId).ToList() ?? new List<PortItemDbModel>();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Name, IsFwdEnb and IsPortScanEnb are required and throw when missing. The others are
        /// passed on as null when their attribute is absent, and PortId is read from the attribute
        /// named "Id".
        /// </summary>
        internal void SetValue(XElement elemPortId)
        {
            this.Name = elemPortId.Attribute("Name").Value;
            this.IsFwdEnb = TypeHelper.ConvertToInt(elemPortId.Attribute("IsFwdEnb").Value);
            this.IsPortScanEnb = TypeHelper.ConvertToInt(elemPortId.Attribute("IsPortScanEnb").Value);
            this.PortId = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("Id")?.Value);
            this.DefItemNum = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("DefItemNum")?.Value);
            this.IsQIPPortEnb = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("IsQIPPortEnb")?.Value);
            this.IsQIPProtEnb = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("IsQIPProtEnb")?.Value);
            this.ScanTableQuan = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("ScanTableQuan")?.Value);
        }

        /// <summary>
        /// Copies all ten value properties from the DDF port, including the language variants that
        /// the XML reader does not set.
        /// </summary>
        internal void SetValue(PortModel ddfPort)
        {
            this.DefItemNum = ddfPort.DefItemNum;
            this.IsFwdEnb = ddfPort.IsFwdEnb;
            this.IsPortScanEnb = ddfPort.IsPortScanEnb;
            this.IsQIPPortEnb = ddfPort.IsQIPPortEnb;
            this.IsQIPProtEnb = ddfPort.IsQIPProtEnb;
            this.Name = ddfPort.Name;
            this.Name_CHS = ddfPort.Name_CHS;
            this.Name_CHT = ddfPort.Name_CHT;
            this.PortId = ddfPort.PortId;
            this.ScanTableQuan = ddfPort.ScanTableQuan;
        }

        #endregion
    }
}
