using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Designer.Application.Package.Common;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    /// <summary>
    /// Axis pool of the WJ series. Its axes are EtherCAT or CANopen axes as the machine's network
    /// is (AxisPropertiesWJ.IsEtherCatMachine); the pool is saved in the project file and sent
    /// to the controller as the block that CommunicationDataWJ builds.
    /// </summary>
    public class AxisPoolManagerWJ : AxisPoolManager, IAxisFileManager, ICommunicationData, IAxisPoolManagerPropertiesCanEdit, IAxisPoolManagerSupportUniqueAxisID
    {
        public AxisPoolManagerWJ(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.WJMotion;
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterWJ(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderWJ(this);
        }

        public byte[] CreateCommunicationDataFromObject()
        {
            return new CommunicationDataWJ(this).Create(out uint checksum);
        }

        public uint GetAxisDataCheckSum
        {
            get { new CommunicationDataWJ(this).Create(out uint checksum); return checksum; }
        }

        public void RestoreCommunicationDataToObject(byte[] commData)
        {
            new CommunicationDataWJ(this).Restore(commData);
        }

        protected override IAxisConfiguration CreateConfiguration(IAxisProperties properties)
        {
            return new AxisConfigurationWJ(properties);
        }

        protected override IAxisProperties CreateProperties(string deviceName)
        {
            return new AxisPropertiesWJ(deviceName);
        }

        protected override IAxisDescriptionLoader CreateDescriptionFileLoader()
        {
            return new AxisDescriptionLoaderPlc();
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new AxisAppImpFuncObjectWJ();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ApiFuncObjectWJ(this);
        }

        public bool IsNewAxisIdUsed(int curID, int newID)
        {
            return newID != curID && GetAxes().OfType<AxisSettingWJ>().Any(x => x.AxisID == newID);
        }

        /// <summary>
        /// The numbers in the range of the AxisID parameter that no axis of the pool holds.
        /// </summary>
        public IEnumerable<int> GetUnUsedAxisIDList()
        {
            var axes = GetAxes().OfType<AxisSettingWJ>().ToList();
            var para = axes.Select(x => (x.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ)) as GroupItem_ParaBindingWJ)?.Para_AxisID).FirstOrDefault(x => x != null);
            if (para == null || !int.TryParse(para.Min, out int min) || !int.TryParse(para.Max, out int max))
                return Enumerable.Empty<int>();
            var used = new HashSet<int>(axes.Select(x => x.AxisID));
            return Enumerable.Range(min, max - min + 1).Where(x => !used.Contains(x)).ToList();
        }

        protected override IAxisSetting DoCreateAxis()
        {
            if (((AxisPropertiesWJ)Properties).IsEtherCatMachine)
                return new AxisSettingECATWJ(this);
            return new AxisSettingCANopenWJ(this);
        }

        /// <summary>
        /// The WJ events are registered with the base ones, when the host manager is a WJ one.
        /// </summary>
        protected override void RegisterImpFuncEvents()
        {
            base.RegisterImpFuncEvents();
            if (AppImpFuncObj is AxisAppImpFuncObjectWJ obj && AppImpFuncManager is IAxisAppImpFuncManagerWJ host)
            {
                obj.IsDeviceValidEvent += host.IsDeviceValid;
                obj.GetDeviceRangeEvent += host.GetDeviceRange;
                obj.LAddrToIQMDeviceEvent += host.LAddrToIQMDeviceEvent;
                obj.IQMDeviceToLAddrEvent += host.IQMDeviceToLAddr;
                obj.GetIncrementalEncoder1_ResolutionEvent += host.GetIncrementalEncoder1_Resolution;
                obj.GetIncrementalEncoder2_ResolutionEvent += host.GetIncrementalEncoder2_Resolution;
                obj.GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvent += host.GetIncrementalEncoder1_IntegrationFrequenceMagnification;
                obj.GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvent += host.GetIncrementalEncoder2_IntegrationFrequenceMagnification;
                obj.GetAbsoluteEncoderOneTurnSettingEvent += host.GetAbsoluteEncoderOneTurnSetting;
            }
        }

        protected override void UnregisterImpFuncEvents()
        {
            base.UnregisterImpFuncEvents();
            if (AppImpFuncObj is AxisAppImpFuncObjectWJ obj && AppImpFuncManager is IAxisAppImpFuncManagerWJ host)
            {
                obj.IsDeviceValidEvent -= host.IsDeviceValid;
                obj.GetDeviceRangeEvent -= host.GetDeviceRange;
                obj.LAddrToIQMDeviceEvent -= host.LAddrToIQMDeviceEvent;
                obj.IQMDeviceToLAddrEvent -= host.IQMDeviceToLAddr;
                obj.GetIncrementalEncoder1_ResolutionEvent -= host.GetIncrementalEncoder1_Resolution;
                obj.GetIncrementalEncoder2_ResolutionEvent -= host.GetIncrementalEncoder2_Resolution;
                obj.GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvent -= host.GetIncrementalEncoder1_IntegrationFrequenceMagnification;
                obj.GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvent -= host.GetIncrementalEncoder2_IntegrationFrequenceMagnification;
                obj.GetAbsoluteEncoderOneTurnSettingEvent -= host.GetAbsoluteEncoderOneTurnSetting;
            }
        }
    }

    /// <summary>
    /// Converts between the controller's L addresses and device names through the host; without a
    /// host conversion the address stays as it is.
    /// </summary>
    public class AddressConverter
    {
        public Func<string, string, string> LAddrToIQMDeviceEvt { get; set; }

        public Func<string, string> IQMDeviceToLAddrEvt { get; set; }

        public string LAddrToIQMDevice(string addrL, string devHead)
        {
            return LAddrToIQMDeviceEvt == null ? addrL : LAddrToIQMDeviceEvt(addrL, devHead);
        }

        public string IQMDeviceToLAddr(string devName)
        {
            return IQMDeviceToLAddrEvt == null ? devName : IQMDeviceToLAddrEvt(devName);
        }
    }
}
