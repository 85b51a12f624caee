using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Designer.Application.Package.Common;

namespace PelreLin.Plc.AH.Motion.Axis.Model
{
    /// <summary>
    /// Axis pool of the AH motion series; its axes show the parameters of the description file.
    /// </summary>
    public class AxisPoolManagerAH : AxisPoolManager
    {
        public AxisPoolManagerAH(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.AHMotion;
        }

        protected override IAxisConfiguration CreateConfiguration(IAxisProperties properties)
        {
            return new AxisConfigurationAH(properties);
        }

        protected override IAxisProperties CreateProperties(string deviceName)
        {
            return new AxisPropertiesAH(deviceName);
        }

        protected override IAxisDescriptionLoader CreateDescriptionFileLoader()
        {
            return new AxisDescriptionLoaderPlc();
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new AxisAppImpFuncObjectAH();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ApiFuncObjectAH(this);
        }

        protected override IAxisSetting DoCreateAxis()
        {
            return new AxisSettingAH(this);
        }
    }

    public class AxisPropertiesAH : AxisProperties
    {
        public enum SingleAxisType
        {
            [Description("Not set")]
            Not_Set = 0,
            [Description("AH")]
            AH = 1,
            [Description("Internal encoder")]
            IntEncoder = 2,
            [Description("Communication encoder")]
            CommEncoder = 3,
        }

        public AxisPropertiesAH(string deviceName) : base(deviceName)
        {
        }

        public override IEnumerable<Tuple<int, string>> GetAxisTypes()
        {
            return EnumHelper<SingleAxisType>.GetValues().Select(x => Tuple.Create((int)x, EnumHelper<SingleAxisType>.GetDisplayValueWithCulture(x)));
        }
    }

    /// <summary>
    /// Reads the limits of the device from its description XML
    /// (DeviceInformation/Properties@SupportMaxGroupNumber, @SupportMaxServoNumber).
    /// </summary>
    public class AxisConfigurationAH : AxisConfiguration
    {
        public AxisConfigurationAH(IAxisProperties properties) : base(properties)
        {
        }

        public override void ParsingXmlStr(string xmlStr)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(xmlStr);
            var element = document.SelectSingleNode("/DeviceInformation/Properties") as XmlElement;
            var properties = (AxisPropertiesAH)Properties;
            if (element != null && int.TryParse(element.GetAttribute("SupportMaxGroupNumber"), out int groups))
                properties.SupportMaxGroupNumber = groups;
            if (element != null && int.TryParse(element.GetAttribute("SupportMaxServoNumber"), out int servos))
                properties.SupportMaxServoNumber = servos;
        }
    }

    public class AxisAppImpFuncObjectAH : AxisAppImpFuncObject
    {
    }

    public class ApiFuncObjectAH : AxisAPIFuncObject
    {
        internal ApiFuncObjectAH(AxisPoolManagerAH manager) : base(manager)
        {
        }
    }

    /// <summary>
    /// One axis of the AH series: its parameter page lists the description-file parameters.
    /// </summary>
    public class AxisSettingAH : AxisSettingExtension
    {
        public AxisSettingAH(AxisPoolManagerAH manager) : base(manager)
        {
        }

        protected override void DoBindingParameters()
        {
            var loader = (AxisDescriptionLoader)SuperManager.DescriptionLoader;
            GroupItemsMgr.AddGroupViewItem(new GroupItem_ParameterSetting
            {
                DdfInfo = loader.GetDdfInfo(),
                DdfParameterList = ParameterItemsMgr.GetParameterList(),
                ShowParameterNoList = loader.GetShowParameterNoList(),
            });
        }

        protected override void DoParameterInitiatialize()
        {
        }

        protected override void DoDispose()
        {
            BindingControl = null;
        }

        /// <summary>
        /// The parameters are checked against their description-file limits as they are entered;
        /// an axis adds no further errors.
        /// </summary>
        protected override void DoCompile()
        {
        }

        protected override void DoInitilalizeAfterPasteOrImport()
        {
            GuidCode = string.Empty;
        }
    }
}
