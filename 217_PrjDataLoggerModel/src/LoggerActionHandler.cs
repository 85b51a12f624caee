/*
 * Routes each logger action to one of two caller-registered implementations, chosen by the
 * protocol version the firmware reports. Init sends one request through the communication manager,
 * closes the manager and keeps the parsed parameter table. Each action then reads
 * LatestProtocolVerOfFW at call time and invokes either its V1 or its V2 event. Each action needs
 * its SetHandler_ method called first, because invoking an event with no subscribers throws
 * NullReferenceException. Calling a SetHandler_ method again adds more subscribers instead of
 * replacing the earlier ones, so all of them run.
 */
using System;
using OscilloscopeBase.Communication;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataLogger;

namespace Prj_DataLogger.Model
{
	class LoggerActionHandler
	{
		/// <summary>
		/// None means no parameter table is available; in that state every action throws.
		/// </summary>
		private enum ProtocolVersion
		{
			None	= 0,
			V1		= 1,
			V2		= 2
		}



		/// <summary>
		/// Derived on each read from parameterTable, so a later Init changes which handlers run
		/// without registering anything again. For example, a table whose IsSupported() returns
		/// false selects V1, true selects V2, and a null table selects None.
		/// </summary>
		private ProtocolVersion LatestProtocolVerOfFW
		{
			get
			{
				if (parameterTable != null)
				{
					if (parameterTable.IsSupported() == false)
						return ProtocolVersion.V1;
					else
						return ProtocolVersion.V2;
				}
				else
					return ProtocolVersion.None;
				
			}
		}

		/// <summary>
		/// Starts as a newly constructed table rather than null, so before Init the version comes
		/// from that default table's IsSupported result.
		/// </summary>
		private DataLoggerProtocol.ParamTableDef parameterTable = new DataLoggerProtocol.ParamTableDef();

		
		//// Initialization
		/// <summary>
		///		This function should be called once at first when the GUI of the console is loaded.
		/// </summary>
		/// <param name="comMgr"></param>
		public void Init(ScopeComMgr comMgr)
		{
			// The only assignment after construction; if parsing yields null, every action
			// afterwards throws.
			parameterTable = GetFWParameterTable(comMgr);
		}

		/// <summary>
		/// Performs one request/response exchange: build the request, send it, read the reply, then
		/// close the manager before parsing. The manager passed in is closed when this returns.
		/// </summary>
		private DataLoggerProtocol.ParamTableDef GetFWParameterTable(ScopeComMgr comMgr)
		{
			// Access FW to check the version of the FW
			DataLoggerProtocol protocol = new DataLoggerProtocol();
			byte[] reqPacket = protocol.GenFunc42xxAct0008ReqPacket();

			comMgr.SendReq(reqPacket);
			byte[] respPacket = comMgr.GetResp();
			comMgr.Close();
						
			return protocol.ParseFunc42xxAct0008Resp(respPacket);
		}


		//// Download Action

		public delegate void DownloadDeviceAddr_V1_Handler(RegisterData[] devices);
		public delegate void DownloadDeviceAddr_V2_Handler(RegisterData[] devices);

		private event DownloadDeviceAddr_V1_Handler DownloadDeviceAddr_V1;
		private event DownloadDeviceAddr_V2_Handler DownloadDeviceAddr_V2;
		
		/// <summary>
		/// Both handlers are added with +=, so passing null for one leaves that event as it was.
		/// Repeating the call subscribes the same delegates a second time, and they then run twice.
		/// </summary>
		public void SetHandler_DownloadDeviceAddr(DownloadDeviceAddr_V1_Handler downloadDeviceAddr_V1, DownloadDeviceAddr_V2_Handler downloadDeviceAddr_V2)
		{
			DownloadDeviceAddr_V1 += downloadDeviceAddr_V1;
			DownloadDeviceAddr_V2 += downloadDeviceAddr_V2;
		}

		public void DownloadDeviceAddr(RegisterData[] devices)
		{
			// The version is evaluated again on every call rather than cached, so each action
			// follows whatever table Init last stored.
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					DownloadDeviceAddr_V1(devices);
					break;

				case ProtocolVersion.V2:
					DownloadDeviceAddr_V2(devices);
					break;

				// Reached only for None, that is, when the table is null.
				default:
					throw new Exception("wrong version ...");

			}
		}


		public delegate void DownloadSampleParam_V1_Handler(LoggerSamplingConfig samplingConfig);
		public delegate void DownloadSampleParam_V2_Handler(LoggerSamplingConfig samplingConfig);

		private event DownloadSampleParam_V1_Handler DownloadSampleParam_V1;
		private event DownloadSampleParam_V2_Handler DownloadSampleParam_V2;

		public void SetHandler_DownloadSampleParam(DownloadSampleParam_V1_Handler downloadSampleParam_V1, DownloadSampleParam_V2_Handler downloadSampleParam_V2)
		{
			DownloadSampleParam_V1 += downloadSampleParam_V1;
			DownloadSampleParam_V2 += downloadSampleParam_V2;
		}

		public void DownloadSampleParam(LoggerSamplingConfig samplingConfig)
		{
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					DownloadSampleParam_V1(samplingConfig);
					break;

				case ProtocolVersion.V2:
					DownloadSampleParam_V2(samplingConfig);
					break;

				default:
					throw new Exception("wrong version ...");

			}
		}


		//// Upload Action

		public delegate void UploadDeviceAddr_V1_Handler(ref RegisterData[] devices);
		public delegate void UploadDeviceAddr_V2_Handler(ref RegisterData[] devices);

		private event UploadDeviceAddr_V1_Handler UploadDeviceAddr_V1;
		private event UploadDeviceAddr_V2_Handler UploadDeviceAddr_V2;

		public void SetHandler_UploadDeviceAddr(UploadDeviceAddr_V1_Handler uploadDeviceAddr_V1, UploadDeviceAddr_V2_Handler uploadDeviceAddr_V2)
		{
			UploadDeviceAddr_V1 += uploadDeviceAddr_V1;
			UploadDeviceAddr_V2 += uploadDeviceAddr_V2;
		}

		/// <summary>
		/// Passes the array by reference, so a handler may replace it outright, for example with a
		/// new array of another length. The caller's variable then receives the replacement.
		/// </summary>
		public void UploadDeviceAddr(ref RegisterData[] devices)
		{
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					UploadDeviceAddr_V1(ref devices);
					break;

				case ProtocolVersion.V2:
					UploadDeviceAddr_V2(ref devices);
					break;

				default:
					throw new Exception("wrong version ...");

			}
		}







		public delegate LoggerSamplingConfig UploadSampleParam_V1_Handler();
		public delegate LoggerSamplingConfig UploadSampleParam_V2_Handler();

		private event UploadSampleParam_V1_Handler UploadSampleParam_V1;
		private event UploadSampleParam_V2_Handler UploadSampleParam_V2;
				
		public void SetHandler_UploadSampleParam(UploadSampleParam_V1_Handler uploadSampleParam_V1, UploadSampleParam_V2_Handler uploadSampleParam_V2)
		{
			UploadSampleParam_V1 += uploadSampleParam_V1;
			UploadSampleParam_V2 += uploadSampleParam_V2;
		}

		/// <summary>
		/// Returns the selected handler's configuration; if several handlers are subscribed, only
		/// the last one's return value comes back.
		/// </summary>
		public LoggerSamplingConfig UploadSampleParam()
		{
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					return UploadSampleParam_V1();

				case ProtocolVersion.V2:
					return UploadSampleParam_V2();
					
				default:
					throw new Exception("wrong version ...");

			}
			

		}

		public delegate void UploadRecordsOfDeviceValue_V1_Handler();
		public delegate void UploadRecordsOfDeviceValue_V2_Handler();

		private event UploadRecordsOfDeviceValue_V1_Handler UploadRecordsOfDeviceValue_V1;
		private event UploadRecordsOfDeviceValue_V2_Handler UploadRecordsOfDeviceValue_V2;

		public void SetHandler_UploadRecordsOfDeviceValue(UploadRecordsOfDeviceValue_V1_Handler uploadRecordsOfDeviceValue_V1, UploadRecordsOfDeviceValue_V2_Handler uploadRecordsOfDeviceValue_V2)
		{
			UploadRecordsOfDeviceValue_V1 += uploadRecordsOfDeviceValue_V1;
			UploadRecordsOfDeviceValue_V2 += uploadRecordsOfDeviceValue_V2;
		}

		/// <summary>
		/// This handler takes no arguments and returns nothing, so its V1 and V2 handlers must work
		/// on state they hold themselves.
		/// </summary>
		public void UploadRecordsOfDeviceValue()
		{			
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					UploadRecordsOfDeviceValue_V1();
					break;

				case ProtocolVersion.V2:
					UploadRecordsOfDeviceValue_V2();
					break;

				default:
					throw new Exception("wrong version ...");
			}
		}

		public delegate void UploadDeviceValueForAutoMode_V1_Handler();
		public delegate void UploadDeviceValueForAutoMode_V2_Handler();

		private event UploadDeviceValueForAutoMode_V1_Handler UploadDeviceValueForAutoMode_V1;
		private event UploadDeviceValueForAutoMode_V2_Handler UploadDeviceValueForAutoMode_V2;
		
		public void SetHandler_UploadDeviceValueForAutoMode(UploadDeviceValueForAutoMode_V1_Handler uploadDeviceValueForAutoMode_V1, UploadDeviceValueForAutoMode_V2_Handler uploadDeviceValueForAutoMode_V2)
		{
			UploadDeviceValueForAutoMode_V1 += uploadDeviceValueForAutoMode_V1;
			UploadDeviceValueForAutoMode_V2 += uploadDeviceValueForAutoMode_V2;
		}

		/// <summary>
		/// As with record upload, a missing subscriber for the selected version throws
		/// NullReferenceException.
		/// </summary>
		public void UploadDeviceValueForAutoMode()
		{
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					UploadDeviceValueForAutoMode_V1();
					break;

				case ProtocolVersion.V2:
					UploadDeviceValueForAutoMode_V2();
					break;

				default:
					throw new Exception("wrong version ...");
			}
		}






		public delegate void CalcDeviceIndex_V1_Handler();
		public delegate void CalcDeviceIndex_V2_Handler();

		private event CalcDeviceIndex_V1_Handler CalcDeviceIndex_V1;
		private event CalcDeviceIndex_V2_Handler CalcDeviceIndex_V2;


		public void SetHandler_CalcDeviceIndex(CalcDeviceIndex_V1_Handler calcDeviceIndex_V1, CalcDeviceIndex_V2_Handler calcDeviceIndex_V2)
		{
			CalcDeviceIndex_V1 += calcDeviceIndex_V1;
			CalcDeviceIndex_V2 += calcDeviceIndex_V2;
		}

		/// <summary>
		/// Throws NullReferenceException if the handler for the current version was never
		/// registered through SetHandler_CalcDeviceIndex.
		/// </summary>
		public void CalcDeviceIndex()
		{
			switch (LatestProtocolVerOfFW)
			{
				case ProtocolVersion.V1:
					CalcDeviceIndex_V1();
					break;

				case ProtocolVersion.V2:
					CalcDeviceIndex_V2();
					break;

				default:
					throw new Exception("wrong version ...");
			}
		}
	}
}
