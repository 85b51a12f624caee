using System.Collections.Generic;
using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// Data structure to store the comm data from the controller.
    /// </summary>
    public class ASLCCommDataInfo : ILCCommDataInfo
    {
        #region Memory

        /// <summary>
        /// Serial number of the G/C module.
        /// </summary>
        private ushort serialNumber;

        /// <summary>
        /// Serial number address of the G/C module.
        /// </summary>
        private uint serialNumAddress;

        /// <summary>
        /// Address of the firmware version for this module, kept alongside the serial number
        /// address.
        /// </summary>
        private uint fwVerAddress;

        /// <summary>
        /// The controller in the EP list and the ignore list is matched or not.
        /// Default value is false.
        /// </summary>
        public bool IsControllerMatched { get; set; }

        /// <summary>
        /// Communication run successful or not. 
        /// Default value is false.
        /// </summary>
        public bool IsSucsessful { get; set; }

        /// <summary>
        /// An object to represent the index of the module in the interested module list.
        /// </summary>
        private object moduleID;

        /// <summary>
        /// Rack number.
        /// </summary>
        private int rackNo;

        /// <summary>
        /// Slot number.
        /// </summary>
        private int slotNo;

        /// <summary>
        /// Starting address of the received data.
        /// </summary>
        private int startAddress;

        /// <summary>
        /// Length of received data (WORD aligned).
        /// </summary>
        private int dataLength;

        /// <summary>
        /// Set after construction rather than in the constructor; until assigned it holds the
        /// default pair, 0 and 0.
        /// </summary>
        private KeyValuePair<ushort, int> blockerFlagInfo;

        /// <summary>
        /// Raw data sent to the G/C module.
        /// </summary>
        private byte[] downloadRowData;

        /// <summary>
        /// Raw data received from the G/C module.
        /// </summary>
        private byte[] resultRowData;

        /// <summary>
        /// Communication message.
        /// </summary>
        private string commMsg;

        #endregion Memory

        #region Properties

        /// <summary>
        /// Serial number of the G/C module.
        /// </summary>
        public ushort SerialNumber
        {
            get { return serialNumber; }
        }

        /// <summary>
        /// Serial number address of the G/C module.
        /// </summary>
        public uint SerialNumAddress
        {
            get { return serialNumAddress; }
        }

        /// <summary>
        /// Address of the firmware version, exactly as passed to the constructor.
        /// </summary>
        public uint FWVerAddress
        {
            get { return fwVerAddress; }
        }

        /// <summary>
        /// An object to represent the index of the module in the interested module list.
        /// </summary>
        public object ModuleID
        {
            get { return moduleID; }
        }

        /// <summary>
        /// Rack number.
        /// </summary>
        public int RackNo
        {
            get { return rackNo; }
        }

        /// <summary>
        /// Slot number.
        /// </summary>
        public int SlotNo
        {
            get { return slotNo; }
        }

        /// <summary>
        /// Starting address of the received data.
        /// </summary>
        public int StartAddress
        {
            get { return startAddress; }
        }

        /// <summary>
        /// Length of received data (WORD aligned).
        /// </summary>
        public int DataLength
        {
            get { return dataLength; }
        }

        /// <summary>
        /// Blocker flag (information of the blocker).
        /// </summary>
        public KeyValuePair<ushort, int> BlockerFlagInfo
        {
            // The key is a ushort and the value an int; nothing in this class validates either
            // one.
            get { return blockerFlagInfo; }
            set { blockerFlagInfo = value; }
        }

        /// <summary>
        /// Raw data sent to the G/C module.
        /// </summary>
        public byte[] DownloadRowData
        {
            get { return downloadRowData; }
            set { downloadRowData = value; }
        }

        /// <summary>
        /// Raw data received from the G/C module.
        /// </summary>
        public byte[] ResultRowData
        {
            // The array reference is stored as given, so later changes to the caller's array show
            // up here too.
            get { return resultRowData; }
            set { resultRowData = value; }
        }

        /// <summary>
        /// Communication message.
        /// </summary>
        public string CommMsg
        {
            get { return commMsg; }
            set { commMsg = value; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
		public ASLCCommDataInfo(ushort serialNumber, uint serialNumAddress, uint fwVerAddress, 
            object moduleID, int rackNo, int slotNo, int startAddress, int dataLength)
        {            
            // Every identifying value is fixed at construction and exposed without setters, so one
            // instance describes a single module at one rack and slot. Only the blocker flag, data
            // and message change later.
            this.serialNumber = serialNumber;
            this.serialNumAddress = serialNumAddress;
            this.fwVerAddress = fwVerAddress;
            // This is the second assignment of serialNumber from the same argument, so it leaves
            // the value unchanged.
            this.serialNumber = serialNumber;
            this.moduleID = moduleID;
            this.rackNo = rackNo;
            this.slotNo = slotNo;
            this.startAddress = startAddress;
            this.dataLength = dataLength;

            // Sent data, received data and the message all start as null until the exchange fills
            // them in. Readers must handle null, for example when the exchange never ran.
            downloadRowData = null;
            resultRowData = null;
            commMsg = null;
        }

        #endregion Constructor
    }
}
