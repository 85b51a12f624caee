using System;
using System.Collections.Generic;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.DVP.Motion.Axis.Model.FileManager;

namespace PelreLin.Plc.DVP.Motion.Axis.Model
{
    /// <summary>
    /// Axis pool of the DVP (ES3) series: its axes are numbered in the tree, saved in the project
    /// file and downloaded as the block that CommunicationDataDVP builds.
    /// </summary>
    public class AxisPoolManagerDVP : AxisPoolManager, IAxisFileManager, ICommunicationData
    {
        public AxisPoolManagerDVP(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.DVP;
        }

        public new AxisPropertiesDVP Properties => (AxisPropertiesDVP)base.Properties;

        /// <summary>
        /// The number shown on the tree node of the axis at the given position: axes count from 1.
        /// </summary>
        public int GetTreeNodeShowID(int index)
        {
            return index + 1;
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterDVP(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderDVP(this);
        }

        public byte[] CreateCommunicationDataFromObject()
        {
            return new CommunicationDataDVP(this).Create(out uint checksum);
        }

        public uint GetAxisDataCheckSum
        {
            get { new CommunicationDataDVP(this).Create(out uint checksum); return checksum; }
        }

        public void RestoreCommunicationDataToObject(byte[] commData)
        {
            new CommunicationDataDVP(this).Restore(commData);
        }

        public override void AddNewAxis(IAxisSetting setting)
        {
            (setting as AxisSettingDVP).Id.Value = GetTreeNodeShowID(_Axes.Count);
            base.AddNewAxis(setting);
        }

        protected override IAxisConfiguration CreateConfiguration(IAxisProperties properties)
        {
            return new AxisConfigurationDVP(properties);
        }

        protected override IAxisProperties CreateProperties(string deviceName)
        {
            return new AxisPropertiesDVP(deviceName);
        }

        protected override IAxisDescriptionLoader CreateDescriptionFileLoader()
        {
            return new AxisDescriptionLoaderPlc { DeviceProductType = AxisDescriptionLoader.ProductType.ES3 };
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new AxisAppImpFuncObjectDVP();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ApiFuncObjectDVP(this);
        }

        protected override IAxisSetting DoCreateAxis()
        {
            return new AxisSettingDVP(this);
        }
    }

    public class AxisPropertiesDVP : AxisProperties
    {
        public AxisPropertiesDVP(string deviceName) : base(deviceName)
        {
        }

        /// <summary>
        /// The series has one kind of axis.
        /// </summary>
        public override IEnumerable<Tuple<int, string>> GetAxisTypes()
        {
            return new List<Tuple<int, string>> { Tuple.Create(0, "Axis") };
        }
    }

    /// <summary>
    /// Reads the axis limit of the device from its description XML
    /// (DeviceInformation/Properties@SupportMaxGroupNumber).
    /// </summary>
    public class AxisConfigurationDVP : AxisConfiguration
    {
        public AxisConfigurationDVP(IAxisProperties properties) : base(properties)
        {
        }

        public override void ParsingXmlStr(string xmlStr)
        {
            var document = new System.Xml.XmlDocument { XmlResolver = null };
            document.LoadXml(xmlStr);
            var properties = document.SelectSingleNode("/DeviceInformation/Properties") as System.Xml.XmlElement;
            if (properties != null && int.TryParse(properties.GetAttribute("SupportMaxGroupNumber"), out int count))
                ((AxisPropertiesDVP)Properties).SupportMaxGroupNumber = count;
        }
    }

    public class AxisAppImpFuncObjectDVP : AxisAppImpFuncObject
    {
    }

    public class ApiFuncObjectDVP : AxisAPIFuncObject
    {
        internal ApiFuncObjectDVP(AxisPoolManagerDVP manager) : base(manager)
        {
        }
    }
}
