/*
 * Checks every AS02LC module under an AS RTU node over that node's connection and collects
 * readable error messages, and orders EtherNet/IP scan list nodes by IP address.
 * ConfigureLcModules reads each LC module's code and firmware version through the business logic
 * paired with the RTU's connector setting. It writes a setting register when the firmware is
 * recent enough, and appends messages to the caller's list. It also raises the caller's not-ready
 * flag, and it only ever sets that flag to true, so the caller owns any reset.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP
{
	public partial class Network : NetworkBusType
	{
		/// <summary>
		/// asRtuId must be a key of atuConnectionList, otherwise the indexer throws
		/// KeyNotFoundException. A return from any branch ends the whole loop, so the modules after
		/// the current one are skipped too.
		/// </summary>
		private static void ConfigureLcModules(Guid asRtuId, NodeOperatorAsRtu nodeOperator, NodeInfo_EIP_AsRtu asRtu, Dictionary<Guid, (ConnectorSetting, AsSeriesBusinessLogic)> atuConnectionList, IList<string> lcErrorMessageList, bool isFirstTime, ref bool islcModuleNotReady_Lambda)
		{
			foreach (ModuleBase moduleBase in ((NodeOperator)nodeOperator).GetAllModuleBaseList())
			{
				// Only modules whose machine code matches the AS02LC keyword are probed, and the y
				// from GetModuleLocation is the slot passed to every read and write below.
				if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode == EnumExtension.GetPrimaryKeyword(ModuleMachineCode.AS02LC))
				{
					((NodeOperator)nodeOperator).GetModuleLocation(moduleBase, out int x, out int y);
					ConnectorSetting connectorSetting = atuConnectionList[asRtuId].Item1;
					AsSeriesBusinessLogic businessLogic = atuConnectionList[asRtuId].Item2;
					// Reads one word at address 1000. A value of 800 marks an LC module, and any
					// other value is reported as a device that was not found.
					if (businessLogic.IoModuleDataRead((short)connectorSetting.SlaveID, 0, y, 4, 1000, 1, out var moduleCodeData))
					{
						if (moduleCodeData[0] == 800)
						{
							if (businessLogic.IoModuleDataRead((short)connectorSetting.SlaveID, 0, y, 4, 1001, 2, out var versionData))
							{
								int majorVersion = int.Parse(versionData[0].ToString());
								string minorVersion = (int.Parse(versionData[1].ToString()) >> 8).ToString("X");
								// The minor version is the high byte of the second word, printed
								// in hex and then parsed as a decimal number. For example, major 1
								// with word 0x0400 gives 4, so 1 + 4 * 0.01 = 1.04 passes and 0 is
								// written to address 121. Lower versions get no write.
								if ((double)majorVersion + int.Parse(minorVersion) * 0.01 >= 1.04)
								{
									List<ushort> writeData = new List<ushort>(1);
									writeData.Add(0);
									if (!businessLogic.IoModuleDataWrite((short)connectorSetting.SlaveID, 0, y, 4, 121, 1, writeData))
									{
										lcErrorMessageList.Add(connectorSetting.Description + "(" + asRtu.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName + ") " + businessLogic.LastErrorMessage);
									}
								}
							}
							else
							{
								ModuleBase communicationModule = asRtu.CommunicationModuleBaseList.FirstOrDefault();
								string message = string.Format(Message.LCVersionNotFound, communicationModule.FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString(), communicationModule.FieldBus.EtherNetIp.UserDefineName, y);
								lcErrorMessageList.Add(message);
							}
						}
						else
						{
							ModuleBase communicationModule = asRtu.CommunicationModuleBaseList.FirstOrDefault();
							string message = string.Format(Message.LCNotFoundDevice, communicationModule.FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString(), communicationModule.FieldBus.EtherNetIp.UserDefineName, y);
							lcErrorMessageList.Add(message);
						}
					}
					else
					{
						(AsPacketParameter, string) errorDetail = businessLogic.GetLastErrorDetailMessageData();
						// A failed read with no detail message or no packet parameter is reported
						// as a missing device and ends the scan.
						if (string.IsNullOrEmpty(errorDetail.Item2) || errorDetail.Item1 == null)
						{
							ModuleBase communicationModule = asRtu.CommunicationModuleBaseList.FirstOrDefault();
							string message = string.Format(Message.LCNotFoundDevice, communicationModule.FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString(), communicationModule.FieldBus.EtherNetIp.UserDefineName, y);
							lcErrorMessageList.Add(message);
							return;
						}
						if (!string.IsNullOrEmpty(errorDetail.Item2))
						{
							// Codes 34107 and 34108 mark the LC as not ready. On the first pass
							// only the flag is set and the method returns. On later passes a
							// not-found message is added and the loop goes on. Other exception
							// codes add no message.
							if (errorDetail.Item1.ExceptCode == 34107)
							{
								islcModuleNotReady_Lambda = true;
								if (isFirstTime)
								{
									return;
								}
								ModuleBase communicationModule = asRtu.CommunicationModuleBaseList.FirstOrDefault();
								string message = string.Format(Message.LCNotFoundDevice, communicationModule.FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString(), communicationModule.FieldBus.EtherNetIp.UserDefineName, y);
								lcErrorMessageList.Add(message);
							}
							else if (errorDetail.Item1.ExceptCode == 34108)
							{
								islcModuleNotReady_Lambda = true;
								if (isFirstTime)
								{
									return;
								}
								ModuleBase communicationModule = asRtu.CommunicationModuleBaseList.FirstOrDefault();
								string message = string.Format(Message.LCNotFoundDevice, communicationModule.FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString(), communicationModule.FieldBus.EtherNetIp.UserDefineName, y);
								lcErrorMessageList.Add(message);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Orders nodes by the unsigned value that IpAddressStringToUint gives for DeviceIP, so the
		/// order follows the numbers and not the string text. Comparing explicitly avoids the
		/// wraparound that subtracting two uint values would cause.
		/// </summary>
		private class ByIpAddressComparer : IComparer<ScanListEIPNode>
		{
			public int Compare(ScanListEIPNode x, ScanListEIPNode y)
			{
				uint num = x.DeviceIP.IpAddressStringToUint();
				uint num2 = y.DeviceIP.IpAddressStringToUint();
				if (num > num2)
				{
					return 1;
				}
				if (num < num2)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
