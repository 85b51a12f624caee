/*
 * Connects an IFD-series node to the hardware through the IHwCommunication interface, supporting
 * download and upload but not scan. Each transfer reads the station number and connector from
 * ConnectorSetting, builds a fresh IfdSeries, and describes the device using the CPU code and
 * product name of the main module's hardware configuration. On failure, the IfdSeries error
 * message is returned. A successful upload changes nothing yet: it hands back a delegate, and
 * invoking it rebuilds the main module and writes the uploaded parameters and data exchange table
 * into it.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.IfdSeries;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.Operator
{
    public class NodeOperatorIFD : NodeOperator, IHwCommunication
    {
		private readonly NodeInfo_IFD _nodeInfo;

		public NodeOperatorIFD(NodeInfoShell nodeInfo, IMessageBoxService messageBoxService) : base(nodeInfo, messageBoxService)
		{
			// Holds null unless the shell is a NodeInfo_IFD, so IfdPacketHWCONFIGDownload depends
			// on that type.
			_nodeInfo = nodeInfo as NodeInfo_IFD;
        }
		internal NodeOperatorIFD(NodeInfo_IFD nodeInfo, IMessageBoxService messageBoxService) : base(nodeInfo, messageBoxService)
		{
			_nodeInfo = nodeInfo;
        }

        #region Helper
        public IfdStructureUpload GetIfdStructureUpload(ModuleBase moduleBase)
        {
			return new IfdStructureUpload(
				moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.DataExchangeList);
		}
		public IfdStructureIsDeviceMatch GetIfdStructureIsDeviceMatch(ModuleBase moduleBase)
		{
			return new IfdStructureIsDeviceMatch(
				moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
				moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
		}
        public Common.Communication.Protocol.AS.AsSeriesInfo IfdPacketHWCONFIGDownload()
        {
			return _nodeInfo.IfdPacketHWCONFIGDownload();
        }
		/// <summary>
		/// Returns a new instance on each call, so callers keep the one they used to read
		/// GetLastErrorMessage after a failed transfer.
		/// </summary>
		public IfdSeries GetIfdSeriesBusinessLogic()
		{
			return new IfdSeries(ConnectorSetting.GetConnector());
		}

		public bool CleanAllModuleForceOnOffRestriction()
        {
			return true;
        }
		public IHwCommunication GetHwCommunication(){ return this; }
        #endregion
        #region IHwCommunication
        MyResult IHwCommunication.Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
		{
			// The connector's slave ID is narrowed to short to match the station parameter of
			// IfdSeries.
			short station = (short)ConnectorSetting.SlaveID;
			var ifdSeries = GetIfdSeriesBusinessLogic();
			var mainModuleBase = GetMainModuleBase();

			var isDeviceMatch = GetIfdStructureIsDeviceMatch(mainModuleBase);
			var asSeriesInfo = downloadData as AsSeriesInfo;

			// The device match data lets the transfer check the connected device against the
			// configured CPU code and product name.
			var result = ifdSeries.Download(station, isDeviceMatch, asSeriesInfo, progressNotify, isTaskCanceled);
			if (!result)
			{
				return MyResult.Failure(ifdSeries.GetLastErrorMessage());
			}
			progressNotify(100);
			return MyResult.OK();
		}
		MyResult IHwCommunication.Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
		{
			throw new System.NotSupportedException();
		}
		MyResult IHwCommunication.Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
		{
			implementResult = null;

			short station = (short)ConnectorSetting.SlaveID;
			var ifdSeries = GetIfdSeriesBusinessLogic();
			var mainModuleBase = GetMainModuleBase();
			var ifdStructureUpload = GetIfdStructureUpload(mainModuleBase);
			bool result = ifdSeries.Upload(station, ifdStructureUpload, progressNotify, out var asSeriesUploadInfo, isTaskCanceled);
			if (!result)
			{
				return MyResult.Failure(ifdSeries.GetLastErrorMessage());
			}
			// Clears every module and rebuilds the node from the earlier main module only when the
			// caller invokes this delegate, so an upload that is never confirmed leaves the
			// project unchanged.
			implementResult = () =>
			{
				if (!result)
				{
					return true;
				}
				this.ClearAllModule(true);

				this.GetBuildingBlockByModuleBase(mainModuleBase);

				// Fetches the main module again, because the one captured before clearing is not
				// the rebuilt instance.
				var mainModule = this.GetMainModuleBase();
				UpdateModelParameterValue(mainModule, asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList);
				mainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(asSeriesUploadInfo.CpuSlotInfo.DataExchangeList);
				
				return true;
			};

			if (progressNotify!=null)
			{
				progressNotify(100);
			}

			return MyResult.OK();
		}
		/// <summary>
		/// Each parameter's words become uppercase hex, four digits each, written at its start
		/// address in hex; for example, DataList {0x1, 0xAB} at BeginAddr 4096 gives "000100AB" at
		/// "1000".
		/// </summary>
		void UpdateModelParameterValue(ModuleBase mainModuleBase, List<ParameterInfo> parameterInfoList)
		{
			foreach (var parameter in parameterInfoList)
			{
				string valueStr = string.Empty;
				foreach (ushort value in parameter.DataList)
				{ valueStr += value.ToString("X4"); }
				var deviceBase = (mainModuleBase.FieldBus.HardwareConfiguration as Ifd8540);
				deviceBase.SetCpuParameterByAddress(parameter.BeginAddr.ToString("X"), valueStr, null);
			}
		}
		#endregion
	}
}
