/*
 * Wraps an AsSeriesBusinessLogic instance to read and write word blocks in a module's FromTo data
 * area, and to run the device check and the full parameter download. The module is addressed by
 * SlaveId together with Bid and Sid. When isKeepCommunication is false, each read or write first
 * builds a fresh business-logic instance over a new clone of the connector; when it is true, the
 * instance built in the constructor is reused until CloseCommunication. Error messages are read
 * from the current instance, which is the one the last call used.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.Communication
{
    internal abstract class ModuleCommunication : IConnectParameterData
    {
        /// <summary>
        /// Sizes passed to the business logic are in words: counts are multiplied by this factor of
        /// one.
        /// </summary>
        private static readonly int ONE_WORD_SIZE = 1;
        /// <summary>
        /// It is never used directly for traffic; InitBusinessLogic gives each business-logic
        /// instance its own clone of it.
        /// </summary>
        private readonly IConnector _connector;
        private AsSeriesBusinessLogic _businessLogic;
        private bool _isKeepCommunication;

        public ModuleCommunication(
          IConnector connector,
          short slaveId,
          int bid,
          int sid,
          bool isKeepCommunication = false)
        {
            this.Bid = bid;
            this.Sid = sid;
            this.SlaveId = slaveId;
            this._businessLogic = (AsSeriesBusinessLogic)null;
            // The flag has to be set before InitBusinessLogic, which copies it into the new
            // instance.
            this._isKeepCommunication = isKeepCommunication;
            this._connector = connector;
            this.InitBusinessLogic();
        }

        public string Ip { get; private set; }

        public int Bid { get; private set; }

        public int Sid { get; private set; }

        public ushort Port { get; private set; }

        public short SlaveId { get; private set; }

        public void CloseCommunication()
        {
            // Does nothing when no instance exists or when the connection is not kept open.
            if (this._businessLogic == null || !this._isKeepCommunication)
                return;
            this._businessLogic.CloseCommunication();
        }

        public MyResult GetModuleSeriesId(out List<ushort> dataList)
        {
            // Reads one word through GetModuleDataRead4221 at the address TransferAddr derives
            // from Bid and Sid, not through the FromTo area.
            if (!this._isKeepCommunication)
                this.InitBusinessLogic();
            return !this._businessLogic.GetModuleDataRead4221(this.SlaveId, this.TransferAddr(this.Bid, this.Sid), 1, out dataList) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult()
            {
                Result = true
            };
        }

        public MyResult CheckDeviceAndGetDataForLC(
          AsStructureGetDeviceDataAndCheck asStructureDeviceDataAndCheck,
          AsSeriesInfo asSeriesInfo,
          bool compareCpuFwAndDdfVersion,
          out bool isStopPLC)
        {
            // Unlike the read and write helpers, this method and DownloadAllParameter use the
            // existing instance without rebuilding it.
            return this._businessLogic.CheckDeviceAndGetDataForLC(this.SlaveId, asStructureDeviceDataAndCheck, asSeriesInfo, compareCpuFwAndDdfVersion, out isStopPLC) ? MyResult.OK() : MyResult.Failure(this._businessLogic.LastErrorMessage);
        }

        public MyResult DownloadAllParameter(
          AsStructureGetDeviceDataAndCheck asStructureDeviceDataAndCheck,
          AsSeriesInfo asSeriesInfo,
          ReferenceBool isCanceled,
          bool? isStopPlc)
        {
            // Passes no progress callback and hands isCanceled and isStopPlc through unchanged.
            return !this._businessLogic.Download(this.SlaveId, asStructureDeviceDataAndCheck, asSeriesInfo, (Action<int>)null, isCanceled, false, isStopPlc) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult() { Result = true };
        }

        protected MyResult SetModuleSettingCommand(int addr, List<ushort> dataList)
        {
            // Writes the whole list starting at addr, so the word count sent always equals
            // dataList.Count.
            return !this.WriteCRData(CommunicationDataArea.FromTo, addr, ModuleCommunication.ONE_WORD_SIZE * dataList.Count, dataList) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult()
            {
                Result = true
            };
        }

        protected MyResult GetModuleSettingCommand(int addr, int dataLength, out List<ushort> dataList)
        {
            return !this.ReadCRData(CommunicationDataArea.FromTo, addr, ModuleCommunication.ONE_WORD_SIZE * dataLength, out dataList) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult()
            {
                Result = true
            };
        }

        protected MyResult SetFromToCommand(int addr, List<ushort> dataList)
        {
            return !this.WriteCRData(CommunicationDataArea.FromTo, addr, ModuleCommunication.ONE_WORD_SIZE * dataList.Count, dataList) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult()
            {
                Result = true
            };
        }

        protected MyResult GetFromToCommand(int addr, int dataLength, out List<ushort> dataList)
        {
            return !this.ReadCRData(CommunicationDataArea.FromTo, addr, ModuleCommunication.ONE_WORD_SIZE * dataLength, out dataList) ? MyResult.Failure(this.GetLastErrorMessage()) : new MyResult()
            {
                Result = true
            };
        }

        private bool ReadCRData(
          CommunicationDataArea dataArea,
          int beginAddress,
          int wordSize,
          out List<ushort> dataList)
        {
            // Rebuilding before each transfer gives every call that does not keep the connection a
            // fresh connector clone.
            if (!this._isKeepCommunication)
                this.InitBusinessLogic();
            return this._businessLogic.IoModuleDataRead(this.SlaveId, this.Bid, this.Sid, (int)dataArea, beginAddress, wordSize, out dataList);
        }

        private bool WriteCRData(
          CommunicationDataArea dataArea,
          int beginAddress,
          int wordSize,
          List<ushort> dataList)
        {
            if (!this._isKeepCommunication)
                this.InitBusinessLogic();
            return this._businessLogic.IoModuleDataWrite(this.SlaveId, this.Bid, this.Sid, (int)dataArea, beginAddress, wordSize, dataList);
        }

        private void InitBusinessLogic()
        {
            // Uses the default BusinessLogicType, and the clone keeps each instance's connection
            // separate from the connector passed to the constructor.
            this._businessLogic = AsSeriesBusinessLogic.Create(default(AsSeriesBusinessLogic.BusinessLogicType), Auxiliary.ConnectorCloner.Clone(this._connector));
            this._businessLogic.IsKeepCommunication = this._isKeepCommunication;
        }

        private string GetLastErrorMessage() => this._businessLogic.LastErrorMessage;

        private int TransferAddr(int bid, int sid)
        {
            // Bid 1 maps to 512 + sid, so sid 3 gives 515. Each higher Bid takes 16 addresses
            // starting at 560, so Bid 2 with sid 0 gives 560 and Bid 3 with sid 5 gives 16 + 5 +
            // 560 = 581.
            return bid == 1 ? sid + 512 : (bid - 2) * 16 + sid + 560;
        }
    }
}
