/*
 * Abstract base for a protocol-specific process manager that keeps one shared DeviceInfomation
 * plus word and bit register unpackers for subclasses. Its constructor starts the communication
 * thread before turning 64-bit monitoring off. The three shown UploadSystemData overloads fill in
 * the SlaveID property and/or the shared SystemData object, then pass on to the overload that
 * takes both a slave ID and a target object.
 */
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public abstract class AHProtocol_ProcessMgr : PLCDeviceCommunicationProcessManagerBase
    {
        protected DeviceInfomation SystemData = new DeviceInfomation();
        // unpack
        protected WordRegisterMonitorUnpack WordRegUnpack = new();

        protected BitRegisterMonitorUnpack BitRegUnpack = new();

        public AHProtocol_ProcessMgr()
        { 
            InitialCommThread();
            IsMonitor64Bit = false;
        }

        public bool IsMonitor64Bit { get; set; }

        public override DeviceInfomation UploadSystemData()
        {
            return UploadSystemData((byte)SlaveID);
        }

        public override DeviceInfomation UploadSystemData(byte slaveId)
        {   
            // Uses the shared SystemData field as the target object, so results land in the
            // instance this manager already holds.
            return UploadSystemData(slaveId, SystemData);
        }

        public override DeviceInfomation UploadSystemData(DeviceInfomation deviceInformation)
        {
            return UploadSystemData((byte)SlaveID, deviceInformation);
        }

        
    }
}
