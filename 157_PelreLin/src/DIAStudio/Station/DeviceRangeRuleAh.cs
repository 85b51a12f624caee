/*
 * Enforces register-address (device range) rules for a station whose master is an AH node. It
 * gathers every X, Y, D and M range in use, checks new ranges for overflow and overlap, and
 * assigns or moves start values. GetStationAllDeviceRanges is the hub: it collects ranges from the
 * master's modules, their DDF parameters, EtherNet/IP slave nodes and the two EIP helper rules,
 * and a per-module callback lets callers prune that list, which is how a module's own ranges are
 * left out before it is rechecked. GetFirstAvailableValue finds the first gap that is large
 * enough, and GetBoundByDataType supplies the inclusive limits that every check uses. Construction
 * reads those limits from the master's main module and then packs all X, Y and D ranges from the
 * bottom of each area.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

using PelreLin.DranoVel.Station.DeviceRangeRule;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PelreLin.DIAStudio.Station
{
	/// <summary>
	/// Class handling device range rule checking related for AH series
	/// </summary>
	public class DeviceRangeRuleAh : DeviceRangeRuleBase
	{
		/// <summary>
		/// Source of the X, Y and D address limits read by GetBoundByDataType; taken from the
		/// master's main module hardware configuration in the constructor.
		/// </summary>
		private readonly IDeviceRangeRule _deviceRangeRule;
		/// <summary>
		/// Helper rules for EtherNet/IP AS and AH RTU nodes; their ranges are appended at the end
		/// of GetStationAllDeviceRanges, and ValidAllWithEipDeviceRange checks against them.
		/// </summary>
		private readonly DeviceRangeRuleEipAsRtu _deviceRangeRuleEipAsRtu;
		private readonly DeviceRangeRuleEipAhRtu _deviceRangeRuleEipAhRtu;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="station"></param>
		public DeviceRangeRuleAh(StationBase station) : base(station)
		{
			// AhMasterNodeInfo casts MasterNode with 'as', so this guard ensures that property is
			// non-null when the constructor's Rearrange call uses it.
			if (!(station.MasterNode is NodeInfo_AH))
			{
				throw new InvalidOperationException();
			}

			// Both EIP helpers are created before Rearrange runs at the end of the constructor.
			_deviceRangeRuleEipAsRtu = new DeviceRangeRuleEipAsRtu(station);
			_deviceRangeRuleEipAhRtu = new DeviceRangeRuleEipAhRtu(station);
			// Without an IDeviceRangeRule no bounds can be computed for X, Y or D, so construction
			// fails instead of producing a rule object that would throw later.
			var valid = station.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
			if (valid == null)
			{
				throw new InvalidOperationException();
			}

			_deviceRangeRule = valid;
			// Must stay last, because Rearrange reads bounds through _deviceRangeRule and walks
			// the master's modules.
			ArrangeAfterInitial();
		}

		private NodeInfo_AH AhMasterNodeInfo => _station.MasterNode as NodeInfo_AH;

		/// <summary>
		/// Get all device range information that has been assigned in the station.<br/>
		/// Call Update the device range information for all modules on the station before execution.
		/// </summary>
		/// <param name="postProcessing">
		/// The arguments are Id of module that has been used device range and detailed device range information list.<br/>
		/// You can execute some process in this delegate for this module, for example, the modification of detailed device range information.
		/// </param>
		/// <param name="includeNormalExchangeInfo"></param>
		/// <returns></returns>
		public override IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo)
		{
			// Module order follows GetAllModuleInfoList; masterId is recorded as the owner of
			// every range found on the master side.
			var allModuleBaseList = _station.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
			var masterId = _station.MasterNode.Id;
			var usedDeviceRangeList = allModuleBaseList.SelectMany(x =>
			{
				_station.MasterNode.GetModuleLocation(x, out var rackIndex, out var slotIndex);

				// DDF parameters that already carry mapping information count as occupied space
				// for this module.
				var usedDeviceRanges = x.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
				                    .Where(d => d.MappingInformation != null)
				                    .Select(d => d.MappingInformation)
				                    .Cast<IDeviceRangeInformation>().ToList();

				// Zero-size directions are skipped, so a module without input never blocks any
				// address.
				if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
				{
					var deviceRangeInformation = x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
					var detailedDeviceRangeInformation = DeviceRangeFactory.CreateDetailedDeviceRangeInformation(masterId, x, rackIndex, slotIndex, deviceRangeInformation);
					usedDeviceRanges.Add(detailedDeviceRangeInformation);
				}

				if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
				{
					var deviceRangeInformation = x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;
					var detailedDeviceRangeInformation = DeviceRangeFactory.CreateDetailedDeviceRangeInformation(masterId, x, rackIndex, slotIndex, deviceRangeInformation);
					usedDeviceRanges.Add(detailedDeviceRangeInformation);
				}

				// Adds ranges built from DDF address/size parameter pairs, such as a start address
				// followed by a data length.
				GetDdfParameterDeviceRanges(x, usedDeviceRanges);
				// The callback receives the same list this lambda returns, so entries it removes
				// are dropped from the final result; ResetDeviceRange and CheckResetStartValue use
				// this to exclude a module's own range before checking it.
				postProcessing?.Invoke(x.Id, usedDeviceRanges);

				return usedDeviceRanges;
			}).ToList();

			// Only EtherNet/IP networks are scanned, and the master itself is skipped so its
			// modules are not counted twice.
			var allNetworks = _station.Networks.Where(x => x.Protocol == ProtocolType.EtherNetIp);
			foreach (var item in allNetworks)
			{
				var eipSlaveList = item.Nodes.Where(x => x.Id != _station.MasterNodeId);
				foreach (var nodeInfo in eipSlaveList)
				{
					// For AS RTU slaves only the register input and output ranges are collected,
					// tagged with the slave node's Id; DDF parameter ranges of slave modules are
					// not gathered here.
					if (nodeInfo is NodeInfo_EIP_AsRtu)
					{
						var slaveNodeInfoBase = (nodeInfo as NodeInfo_EIP_AsRtu).NodeInfoShell as NodeInfoBase;
						var allModuleBaseBaseList = slaveNodeInfoBase.GetAllModuleInfoList().Select(x => x.Modulebase);
						var usedDeviceRangeInEipSlave = allModuleBaseBaseList.SelectMany(x =>
						{
							var returnList = new List<IDeviceRangeInformation>();

							slaveNodeInfoBase.GetModuleLocation(x, out var rackIndex, out var slotIndex);

							if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
							{
								returnList.Add(DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfo.Id, x, rackIndex, slotIndex, x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input));
							}

							if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
							{
								returnList.Add(DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfo.Id, x, rackIndex, slotIndex, x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output));
							}

							postProcessing?.Invoke(x.Id, returnList);
							return returnList;
						});
						// AddRange enumerates the lazy SelectMany at this point, so the location
						// lookups and callbacks for this slave run here.
						usedDeviceRangeList.AddRange(usedDeviceRangeInEipSlave);
					}

					// Same collection for AH RTU slaves; their NodeInfoShell is used directly
					// without the NodeInfoBase cast.
					if (nodeInfo is NodeInfo_EIP_AhRtu)
					{
						var slaveNodeInfoBase = (nodeInfo as NodeInfo_EIP_AhRtu).NodeInfoShell;
						var allModuleBaseBaseList = slaveNodeInfoBase.GetAllModuleInfoList().Select(x => x.Modulebase);
						var usedDeviceRangeInEipSlave = allModuleBaseBaseList.SelectMany(x =>
						{
							var returnList = new List<IDeviceRangeInformation>();

							slaveNodeInfoBase.GetModuleLocation(x, out var rackIndex, out var slotIndex);

							if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
							{
								returnList.Add(DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfo.Id, x, rackIndex, slotIndex, x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input));
							}

							if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
							{
								returnList.Add(DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfo.Id, x, rackIndex, slotIndex, x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output));
							}

							postProcessing?.Invoke(x.Id, returnList);
							return returnList;
						});
						usedDeviceRangeList.AddRange(usedDeviceRangeInEipSlave);
					}
				}
			}

			// Ranges reported by the two EIP helper rules are appended last.
			usedDeviceRangeList.AddRange(_deviceRangeRuleEipAhRtu.GetAllDeviceRanges());
			usedDeviceRangeList.AddRange(_deviceRangeRuleEipAsRtu.GetAllDeviceRanges());
			
			return usedDeviceRangeList;
		}

		/// <summary>
		/// Check if the specified segment of devices range can be used in the station
		/// </summary>
		/// <param name="dataType">Specified device type</param>
		/// <param name="startAddress">Specified start register address</param>
		/// <param name="length">The length of register</param>
		/// <param name="allDeviceRangeListPostProcessing"> The arguments are Id of module that has been used device range and detailed device range information list.<br/>
		/// You can execute some process in this delegate for this module, for example, the modification of detailed device range information.</param>
		/// <returns>
		/// if the length parameter is less than 1, then return True.<br/>
		/// if conflict or overflow occur, then return False.<br/>
		/// if result is False, then the ErrorInfo1 parameter in MyResult will be assigned first available value. 
		/// </returns>
		public override MyResult IsSpaceAvailable(DataType dataType, UInt32 startAddress, UInt32 length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
		{
			// A zero length cannot collide, so the full station scan is skipped.
			if (length < 1)
			{
				return MyResult.OK();
			}

			// The callback may remove entries per module, for example the ranges of the module
			// being edited, before the check runs.
			var existingDeviceRanges = GetStationAllDeviceRanges(allDeviceRangeListPostProcessing, false);
			var result = IsSpaceAvailable(dataType, startAddress, length, existingDeviceRanges);
			return result;
		}

		/// <summary>
		/// Not used
		/// </summary>
		public override void Update()
		{
		}

		/// <summary>
		/// Rearrange all the device range matches station's rules 
		/// </summary>
		/// <returns></returns>
		public override MyResult Rearrange()
		{
			// Start values depend only on module order: each of X, Y and D is packed separately
			// from its lower bound. M ranges and DDF parameter ranges are not moved.
			var orderedAllModuleBaseList = AhMasterNodeInfo.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
			RearrangeByDataType(DataType.X, orderedAllModuleBaseList);
			RearrangeByDataType(DataType.Y, orderedAllModuleBaseList);
			RearrangeByDataType(DataType.D, orderedAllModuleBaseList);
			// Reports success unconditionally; RearrangeByDataType does not check the upper bound.
			return MyResult.OK();
		}

		/// <summary>
		/// Not used
		/// </summary>
		public override void UpdateFunctionCard()
		{
		}

		/// <summary>
		/// Not used
		/// </summary>
		/// <param name="rackIndex"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public override UInt32 GetEndValueOfRackIndex(Int32 rackIndex, DataType type)
		{
			return 0;
		}

		/// <summary>
		/// Reset the start value of the module's device range.
		/// </summary>
		/// <param name="targetModuleId"></param>
		/// <param name="type"></param>
		/// <param name="value"></param>
		/// <param name="deviceRangeInOut"></param>
		/// <returns></returns>
		public override MyResult ResetStartValue(Guid targetModuleId, DataType type, UInt32 value, DeviceRangeInOut deviceRangeInOut)
		{
			// Validation uses the module's stored size and type for the chosen direction, so
			// nothing is written if the new start would overflow or collide.
			var checkResult = CheckResetStartValue(targetModuleId, type, value, deviceRangeInOut);
			if (!checkResult.Result)
			{
				return checkResult;
			}

			var targetModuleInfo = AhMasterNodeInfo.GetModuleInfo(targetModuleId);
			var targetModuleBase = targetModuleInfo.Modulebase;
			var targetDeviceRange = targetModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
			
			// Only the start value changes; size and data type stay as they are.
			switch (deviceRangeInOut)
			{
				case DeviceRangeInOut.Input:
					targetDeviceRange.Input.StartValue = value;
					break;

				case DeviceRangeInOut.Output:
					targetDeviceRange.Output.StartValue = value;
					break;

				default:
					// Any direction other than Input or Output is rejected with an exception.
					throw new InvalidOperationException();
			}

			return MyResult.OK();
		}

		/// <summary>
		/// Reset the device range of the module.
		/// </summary>
		/// <param name="moduleBase"></param>
		/// <returns></returns>
		public override MyResult ResetDeviceRange(ModuleBase moduleBase)
		{
			var inputDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
			var outputDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;

			// The DDF information supplies the range definitions this module should have; if it
			// cannot be read, the module's ranges are left untouched.
			var getDeviceRageResult = moduleBase.FieldBus.HardwareConfiguration.GetDdfInfoDeviceRange();
			if (!getDeviceRageResult.Result)
			{
				return MyResult.Failure(getDeviceRageResult.ErrorMessage);
			}

			var deviceRageOfDdf = getDeviceRageResult.ReturnValue;
			// Station ranges minus this module's current input and output, matched by start, size
			// and type as they stand before the DDF values are applied below.
			var allDeviceRangeExceptOwn = GetStationAllDeviceRanges((iterModuleId, usedDeviceRangeInModule) =>
			{
				if (iterModuleId != moduleBase.Id)
				{
					return;
				}

				// remove own device range
				var ownInput = usedDeviceRangeInModule.FirstOrDefault(x => x.StartValue == inputDeviceRange.StartValue && x.Size == inputDeviceRange.Size && x.DataType == inputDeviceRange.DataType);
				var ownOutput = usedDeviceRangeInModule.FirstOrDefault(x => x.StartValue == outputDeviceRange.StartValue && x.Size == outputDeviceRange.Size && x.DataType == outputDeviceRange.DataType);
				usedDeviceRangeInModule.Remove(ownInput);
				usedDeviceRangeInModule.Remove(ownOutput);
			}, false);

			#region input
			// When the DDF defines no input, the setter is only called if the module currently has
			// a non-zero input size; a module already at size zero is left alone.
			if (deviceRageOfDdf.InputDeviceRange == null)
			{
				if (inputDeviceRange.Size != 0)
				{
					inputDeviceRange.SetDeviceRangeInformation(deviceRageOfDdf.InputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);
				}
			}
			else
			{
				// Applying the DDF definition may change size and type, so the start value is
				// validated or replaced afterwards.
				inputDeviceRange.SetDeviceRangeInformation(deviceRageOfDdf.InputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);

				// A range whose type is NONE has its start cleared to 0 instead of being placed.
				if (inputDeviceRange.DataType == DataType.NONE && inputDeviceRange.StartValue != 0)
				{
					// I rather clear to 0 than arrange the available start value
					inputDeviceRange.StartValue = 0u;
				}
				else
				{
					var initializeInputStartValue = true;
					// A non-zero existing start is kept if CheckResetStartValue accepts it against
					// the rest of the station; a start of 0 always goes through the gap search, so
					// it may stay at the lower bound or move if that is taken.
					if (inputDeviceRange.StartValue != 0)
					{
						var checkValueResult = CheckResetStartValue(moduleBase.Id, inputDeviceRange.DataType, inputDeviceRange.StartValue, DeviceRangeInOut.Input);
						if (checkValueResult.Result)
						{
							initializeInputStartValue = false;
						}
					}

					if (initializeInputStartValue)
					{
						// For input the gap search is sized by FillSize; a failure here returns
						// before the output is touched.
						var resultOfFirstAvailableValue = GetFirstAvailableValue(inputDeviceRange.DataType, allDeviceRangeExceptOwn, inputDeviceRange.FillSize);
						if (!resultOfFirstAvailableValue.Result)
						{
							return MyResult.Failure(resultOfFirstAvailableValue.ErrorMessage);
						}

						inputDeviceRange.StartValue = resultOfFirstAvailableValue.ReturnValue;
					}
				}
			}

			// The placed input joins the occupied list so the output cannot land on it, and the
			// output object is taken out so it does not block its own placement.
			allDeviceRangeExceptOwn.Add(inputDeviceRange);
			allDeviceRangeExceptOwn.Remove(outputDeviceRange);
			#endregion

			#region output
			// Mirrors the input branch for the output direction.
			if (deviceRageOfDdf.OutputDeviceRange == null)
			{
				if (outputDeviceRange.Size != 0)
				{
					outputDeviceRange.SetDeviceRangeInformation(deviceRageOfDdf.OutputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);
				}
			}
			else
			{
				outputDeviceRange.SetDeviceRangeInformation(deviceRageOfDdf.OutputDeviceRange, moduleBase.FieldBus.HardwareConfiguration.Register.UseIecRepresentation);

				if (outputDeviceRange.DataType == DataType.NONE && outputDeviceRange.StartValue != 0)
				{
					// I rather clear to 0 than arrange the available start value
					outputDeviceRange.StartValue = 0u;
				}
				else
				{
					var initializeOutputStartValue = true;
					if (outputDeviceRange.StartValue != 0)
					{
						var checkValueResult = CheckResetStartValue(moduleBase.Id, outputDeviceRange.DataType, outputDeviceRange.StartValue, DeviceRangeInOut.Output);
						if (checkValueResult.Result)
						{
							initializeOutputStartValue = false;
						}
					}

					if (initializeOutputStartValue)
					{
						// For output the gap search is sized by WordCountFillSize.
						var resultOfFirstAvailableValue = GetFirstAvailableValue(outputDeviceRange.DataType, allDeviceRangeExceptOwn, outputDeviceRange.WordCountFillSize);
						if (!resultOfFirstAvailableValue.Result)
						{
							return MyResult.Failure(resultOfFirstAvailableValue.ErrorMessage);
						}

						outputDeviceRange.StartValue = resultOfFirstAvailableValue.ReturnValue;
					}
				}
			}
			#endregion

			return MyResult.OK();
		}

		/// <summary>
		/// Check if the module can be moved.
		/// </summary>
		/// <param name="srcRackId"></param>
		/// <param name="dstRackId"></param>
		/// <param name="moduleBase"></param>
		/// <returns></returns>
		public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
		{
			// Moving is always allowed for this station type; no range check happens at this
			// point.
			return MyResult.OK();
		}

		/// <summary>
		/// Check if the module can used to create.
		/// </summary>
		/// <param name="targetRackId"></param>
		/// <param name="createModuleBase"></param>
		/// <param name="isIgnoreEipRtuRegisterOverlapping"></param>
		/// <returns></returns>
		public override MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping)
		{
			// Creation is always allowed with an empty message; placement is done afterwards by
			// SetCreateModule.
			return MyResult<string>.OK(string.Empty);
		}

		/// <summary>
		/// Assign the device range of the module
		/// </summary>
		/// <param name="createModuleBase"></param>
		/// <returns></returns>
		public override MyResult SetCreateModule(ModuleBase createModuleBase)
		{
			var deviceRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
			var inputDataType = deviceRange.Input.DataType;
			var outputDataType = deviceRange.Output.DataType;

			// These Where queries are lazy and are re-evaluated on each Any or foreach; uint.Parse
			// throws FormatException if a value is not plain decimal text.
			var paramsHaveDMapping = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.MappingInformation != null);

			var ddfParamsOfModuleAddrLen = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afModuleAddrLen && uint.Parse(x.GetValue()) != 0u);
			var ddfParamsOfDataLength = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afDataLength && uint.Parse(x.GetValue()) != 0u);
			var ddfParamsOfNumberOfSlaveRegisters = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afNumberOfSlaveRegisters && uint.Parse(x.GetValue()) != 0u);
			var ddfParamsOfNumberOfLocalRegisters = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afNumberOfLocalRegisters && uint.Parse(x.GetValue()) != 0u);

			// Nothing on the module occupies space, so there is nothing to place.
			if (inputDataType == DataType.NONE && outputDataType == DataType.NONE
			    && !paramsHaveDMapping.Any()
			    && !ddfParamsOfModuleAddrLen.Any()
			    && !ddfParamsOfDataLength.Any()
			    && !ddfParamsOfNumberOfSlaveRegisters.Any()
			    && !ddfParamsOfNumberOfLocalRegisters.Any())
			{
				return MyResult.OK();
			}

			// Snapshot of occupied station ranges; each placement below is added to it so later
			// placements avoid it.
			var allDeviceRangeList = GetStationAllDeviceRanges(null, false);

			// set DeviceRange
			if (inputDataType != DataType.NONE)
			{
				var inputSize = deviceRange.Input.WordCountFillSize;
				// Example: if D0 to D9 are the only D ranges in use and the input needs 4 words,
				// the first gap search returns D10.
				var inputAssignDeviceRangeResult = GetFirstAvailableValue(inputDataType, allDeviceRangeList, inputSize);
				if (!inputAssignDeviceRangeResult.Result)
				{
					return MyResult.Failure(inputAssignDeviceRangeResult.ErrorMessage);
				}

				deviceRange.Input.StartValue = inputAssignDeviceRangeResult.ReturnValue;
				// Adding the input before the output search means, in the example above, a 2-word
				// D output gets D14 rather than D10.
				allDeviceRangeList.Add(deviceRange.Input);
			}

			if (outputDataType != DataType.NONE)
			{
				var outputSize = deviceRange.Output.WordCountFillSize;
				var outputAssignDeviceRangeResult = GetFirstAvailableValue(outputDataType, allDeviceRangeList, outputSize);
				if (!outputAssignDeviceRangeResult.Result)
				{
					return MyResult.Failure(outputAssignDeviceRangeResult.ErrorMessage);
				}

				deviceRange.Output.StartValue = outputAssignDeviceRangeResult.ReturnValue;
				allDeviceRangeList.Add(deviceRange.Output);
			}

			// set DDF parameter which need to assign D device range
			var resultAssignDMapping = ReassignDMappingAddress(paramsHaveDMapping, allDeviceRangeList);
			if (!resultAssignDMapping.Result)
			{
				return resultAssignDMapping;
			}

			//set DDF parameter which is the value of register address by the order specified
			var orderedPairOfAddressAndSize = new LinkedList<(IDdfParameterValue address, IDdfParameterValue size)>();
			var orderedPairOfRegisterNoAndSize = new LinkedList<(IDdfParameterValue address, IDdfParameterValue size)>();

			if (ddfParamsOfModuleAddrLen.Any())
			{
				var ddfParamsOfAddress = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afModuleAddr);
				foreach (var ddfParamSize in ddfParamsOfModuleAddrLen)
				{
					// afModuleAddr sits two positions before its afModuleAddrLen, the reverse of
					// the +2 offset used in GetDdfParameterDeviceRanges.
					var ddfParamAddress = ddfParamsOfAddress.FirstOrDefault(x => x.Param_N == ddfParamSize.Param_N - 2);
					if (ddfParamAddress != null)
					{
						orderedPairOfAddressAndSize.AddLast((ddfParamAddress, ddfParamSize));
					}
				}
			}

			if (ddfParamsOfDataLength.Any())
			{
				var ddfParamsOfAddress = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afStartAddress);
				foreach (var ddfParamSize in ddfParamsOfDataLength)
				{
					// afStartAddress sits one position before its afDataLength.
					var ddfParamAddress = ddfParamsOfAddress.FirstOrDefault(x => x.Param_N == ddfParamSize.Param_N - 1);
					if (ddfParamAddress != null)
					{
						orderedPairOfAddressAndSize.AddLast((ddfParamAddress, ddfParamSize));
					}
				}
			}

			// Slave and local register pairs are collected separately because they are placed in
			// the M area rather than D.
			if (ddfParamsOfNumberOfSlaveRegisters.Any())
			{
				var ddfParamsOfAddress = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afDestinationSlaveRegister);
				foreach (var ddfParamSize in ddfParamsOfNumberOfSlaveRegisters)
				{
					var ddfParamAddress = ddfParamsOfAddress.FirstOrDefault(x => x.Param_N == ddfParamSize.Param_N - 2);
					if (ddfParamAddress != null)
					{
						orderedPairOfRegisterNoAndSize.AddLast((ddfParamAddress, ddfParamSize));
					}
				}
			}

			if (ddfParamsOfNumberOfLocalRegisters.Any())
			{
				var ddfParamsOfAddress = createModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.FieldType == FieldType.afDestinationLocalRegister);
				foreach (var ddfParamSize in ddfParamsOfNumberOfLocalRegisters)
				{
					var ddfParamAddress = ddfParamsOfAddress.FirstOrDefault(x => x.Param_N == ddfParamSize.Param_N - 1);
					if (ddfParamAddress != null)
					{
						orderedPairOfRegisterNoAndSize.AddLast((ddfParamAddress, ddfParamSize));
					}
				}
			}

			// D address pairs are placed before M register pairs, each seeing everything placed so
			// far.
			ReassignValueInDdfParametersWhichIsRegisterAddress(DataType.D, orderedPairOfAddressAndSize, allDeviceRangeList);
			ReassignValueInDdfParametersWhichIsRegisterAddress(DataType.M, orderedPairOfRegisterNoAndSize, allDeviceRangeList);

			return MyResult.OK();
		}

		/// <summary>
		/// Determine the module can I/O assignment for module or function card.
		/// </summary>
		/// <param name="rackId"></param>
		/// <param name="moduleBase"></param>
		/// <param name="deviceRangeInOut"></param>
		/// <returns></returns>
		public override Boolean CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
		{
			// The master's own main module never gets an editable start value.
			var masterModuleBase = AhMasterNodeInfo.GetMainModuleBase();
			if (moduleBase.Id == masterModuleBase.Id)
			{
				return false;
			}

			DataType targetDataType;
			var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
			switch (deviceRangeInOut)
			{
				case DeviceRangeInOut.Input:
					targetDataType = deviceRange.Input.DataType;
					break;

				case DeviceRangeInOut.Output:
					targetDataType = deviceRange.Output.DataType;
					break;

				default:
					throw new InvalidOperationException();
			}

			// Only X, Y and D ranges can be edited; M, NONE and any other type return false.
			if (targetDataType.Equals(DataType.X) || targetDataType.Equals(DataType.Y) || targetDataType.Equals(DataType.D))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determine the module can I/O assignment for module or function card.
		/// </summary>
		/// <param name="deviceRangeInOut"></param>
		/// <returns></returns>
		public override Boolean CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
		{
			// Function cards never get an editable start value in this station type.
			return false;
		}

		/// <summary>
		/// Get the description of device range.
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		public override string GetDeviceRangeDescription(DataType dataType)
		{
			var (minValue, maxValue) = GetBoundByDataType(dataType);

			// Example: for M the bounds are 0 and 8192, giving "M0 - M8192".
			return $"{dataType.ToString()}{minValue} - {dataType.ToString()}{maxValue}";
		}

		#region Private Methods
		/// <summary>
		/// Arrange station's Device range after initial
		/// </summary>
		private void ArrangeAfterInitial()
		{
			// Rearrange overwrites every existing X, Y and D start value on the master's modules
			// with packed values.
			Rearrange();
		}

		/// <summary>
		/// Get the list of device range which is alone on the module BUT not defined in HardwareConfiguration
		/// </summary>
		/// <param name="moduleBase"></param>
		/// <param name="ret"></param>
		private void GetDdfParameterDeviceRanges(ModuleBase moduleBase, List<IDeviceRangeInformation> ret)
		{
			// Derives occupied ranges from DDF address parameters paired with their size
			// parameters; these ranges are not stored in the register device range.
			var ddfParameterValueList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;

			foreach (var param in ddfParameterValueList)
			{
				DataType dataType;
				IDdfParameterValue pairedParam;
				// Each address parameter's size sits at a fixed Param_N offset after it: +1 for
				// afStartAddress and afDestinationLocalRegister, +2 for afModuleAddr and
				// afDestinationSlaveRegister. An address without its size partner is skipped.
				if (param.FieldType == FieldType.afStartAddress) // start address of local node
				{
					pairedParam = ddfParameterValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 1);
					if (pairedParam == null)
					{
						continue;
					}

					dataType = DataType.D;
				}
				else if (param.FieldType == FieldType.afModuleAddr) // slave address of local node
				{
					pairedParam = ddfParameterValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 2);
					if (pairedParam == null)
					{
						continue;
					}

					dataType = DataType.D;
				}
				else if (param.FieldType == FieldType.afDestinationLocalRegister) // M register address of local node
				{
					pairedParam = ddfParameterValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 1);
					if (pairedParam == null)
					{
						continue;
					}

					dataType = DataType.M;
				}
				else if (param.FieldType == FieldType.afDestinationSlaveRegister) // register address of sub station
				{
					pairedParam = ddfParameterValueList.FirstOrDefault(q => q.Param_N == param.Param_N + 2);
					if (pairedParam == null)
					{
						continue;
					}

					dataType = DataType.M;
				}
				else
				{
					continue;
				}

				// A size that does not parse or is zero adds no occupied range.
				var convertSizeResult = uint.TryParse(pairedParam.GetValue(), out var size);
				if (!convertSizeResult || size < 1)
				{
					continue;
				}

				var paramN = param.Param_N;
				var paramFieldType = param.FieldType;
				// The size parameter's Param_N is passed in the fillSize position, and the parsed
				// count is passed as size.
				var fillSize = pairedParam.Param_N;
				// The start value is parsed as decimal text; unlike the size above, a non-numeric
				// value throws here.
				var startValue = uint.Parse(param.GetValue());

				var rangeInformation = new DdfParameterDeviceRange(DdfParameterDeviceRange.GetDescription(param), dataType, paramN, paramFieldType, startValue, fillSize, size);
				ret.Add(rangeInformation);
			}
		}

		/// <summary>
		/// Check whether the device range is in range or not.
		/// </summary>
		/// <param name="targetDataType"></param>
		/// <param name="startAddress"></param>
		/// <param name="length"></param> 
		/// <param name="existingDeviceRanges"></param>
		/// <returns></returns>
		private MyResult IsSpaceAvailable(DataType targetDataType, UInt32 startAddress, UInt32 length, IList<IDeviceRangeInformation> existingDeviceRanges)
		{
			if (length < 1)
			{
				return MyResult.OK();
			}

			// Inclusive end; for example start 10 and length 5 end at 14.
			var targetEndRegisterNo = startAddress + length - 1;
			// maxValue is already the last valid address, so an end equal to it still fits.
			var endValueOfDataType = GetBoundByDataType(targetDataType).maxValue;
			var isOverflow = targetEndRegisterNo > endValueOfDataType;

			var isOverlap = false;
			foreach (var existingRange in existingDeviceRanges)
			{
				if (existingRange.DataType != targetDataType)
				{
					continue;
				}

				// Ranges of zero width cannot collide and are skipped.
				if (existingRange.WordCountFillSize < 1)
				{
					continue;
				}

				var existingStartValue = existingRange.StartValue;
				var existingEndValue = existingRange.StartValue + existingRange.WordCountFillSize - 1;
				// Two ranges overlap when each starts no later than the other ends; for example 10
				// to 14 against 12 to 15 overlaps because 10 <= 15 and 14 >= 12.
				isOverlap = (startAddress <= existingEndValue) && !(targetEndRegisterNo < existingStartValue);
				if (isOverlap)
				{
					break;
				}
			}

			if (!isOverflow && !isOverlap)
			{
				return MyResult.OK();
			}

			// On overflow or overlap, the first gap of the same length is computed so the error
			// can suggest a start value.
			var firstAvailableValueResult = GetFirstAvailableValue(targetDataType, existingDeviceRanges, length);
			MyResult result;
			if (!firstAvailableValueResult.Result)
			{
				result = MyResult.Failure(firstAvailableValueResult.ErrorMessage);
			}
			else
			{
				if (isOverflow)
				{
					var(minValue, maxValue) = GetBoundByDataType(targetDataType);
					var firstAvailableValue = string.Format(Message.TypeAndRange, targetDataType, minValue, maxValue);
					result = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + firstAvailableValue);
				}
				else
				{
					result = MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableValueResult.ReturnValue));
				}

				// ErrorInfo1 carries the suggested start so callers can offer or apply it.
				result.ErrorInfo1 = firstAvailableValueResult.ReturnValue;
			}

			return result;
		}

		/// <summary>
		/// Check whether the device range can be assigned value or not.
		/// </summary>
		/// <param name="targetModuleId"></param>
		/// <param name="type"></param>
		/// <param name="newStartValue"></param>
		/// <param name="deviceRangeInOut"></param>
		/// <returns></returns>
		private MyResult CheckResetStartValue(Guid targetModuleId, DataType type, UInt32 newStartValue, DeviceRangeInOut deviceRangeInOut)
		{
			// The module is looked up on the master node only, so modules on EtherNet/IP slaves
			// are not handled here.
			var targetModuleInfo = AhMasterNodeInfo.GetModuleInfo(targetModuleId);
			var targetModuleBase = targetModuleInfo.Modulebase;
			if (targetModuleBase == null)
			{
				return MyResult.Failure("Cannot find the CompileDeviceRangeFailedmodule specified");
			}

			var targetDeviceRange = targetModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
			var endPlc = 0u;
			var size = 0u;
			DataType targetDataType;

			switch (deviceRangeInOut)
			{
				case DeviceRangeInOut.Input:
					// Inclusive end of the proposed range, computed from the module's stored word
					// count for that direction.
					endPlc = newStartValue + targetDeviceRange.Input.WordCountFillSize - 1;
					targetDataType = targetDeviceRange.Input.DataType;
					size = targetDeviceRange.Input.WordCountFillSize;
					break;

				case DeviceRangeInOut.Output:
					endPlc = newStartValue + targetDeviceRange.Output.WordCountFillSize - 1;
					targetDataType = targetDeviceRange.Output.DataType;
					size = targetDeviceRange.Output.WordCountFillSize;
					break;

				default:
					throw new InvalidOperationException();
			}

			var (minValue, maxValue) = GetBoundByDataType(targetDataType);
			var firstAvailableValue = minValue;
			// Overflow is reported before any station scan; here an end equal to maxValue is also
			// rejected.
			if (endPlc >= maxValue)
			{
				var firstAvailableValueInfo = string.Format(Message.TypeAndRange, targetDataType, minValue, maxValue);
				return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + firstAvailableValueInfo);
			}
			else
			{
				// Only the direction being changed is removed; the module's other direction still
				// counts as occupied.
				var allDeviceRangeExceptIgnore = GetStationAllDeviceRanges((iterModuleId, usedDeviceRangeInModule) =>
				{
					if (iterModuleId != targetModuleId)
					{
						return;
					}

					switch (deviceRangeInOut)
					{
						case DeviceRangeInOut.Input:
							{
								var ownDeviceRange = usedDeviceRangeInModule.FirstOrDefault(x => x.StartValue == targetDeviceRange.Input.StartValue && x.Size == targetDeviceRange.Input.Size && x.DataType == targetDeviceRange.Input.DataType);
								usedDeviceRangeInModule.Remove(ownDeviceRange);
							}

							break;

						case DeviceRangeInOut.Output:
							{
								var ownDeviceRange = usedDeviceRangeInModule.FirstOrDefault(x => x.StartValue == targetDeviceRange.Output.StartValue && x.Size == targetDeviceRange.Output.Size && x.DataType == targetDeviceRange.Output.DataType);
								usedDeviceRangeInModule.Remove(ownDeviceRange);
							}

							break;

						default:
							throw new InvalidOperationException("Unknown DeviceRangeInOut");
					}
				}, false);

				// The first free start is computed up front for the conflict message; if no gap
				// exists anywhere, this returns failure even before the proposed value is checked.
				var firstAvailableValueResult = GetFirstAvailableValue(targetDataType, allDeviceRangeExceptIgnore, size);
				if (!firstAvailableValueResult.Result)
				{
					return MyResult.Failure(firstAvailableValueResult.ErrorMessage);
				}

				firstAvailableValue = firstAvailableValueResult.ReturnValue;
				foreach (var iterRange in allDeviceRangeExceptIgnore.Where(x => x.DataType.Equals(targetDataType)).OrderBy(x => x.StartValue))
				{
					// Example: existing 20 to 29 and new 25 to 34 conflict because the new start
					// falls inside; new 15 to 34 conflicts because it covers the whole range.
					var iterEndValue = iterRange.StartValue + iterRange.WordCountFillSize - 1;
					// A conflict is reported when the new start or the new end falls inside
					// an existing range, or when the new range fully covers an existing one.
					if ((newStartValue >= iterRange.StartValue && newStartValue <= iterEndValue)
					    || (endPlc >= iterRange.StartValue && endPlc <= iterEndValue)
					    || (newStartValue <= iterRange.StartValue && endPlc >= iterEndValue))
					{
						return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, firstAvailableValue));
					}
				}
			}

			return MyResult.OK();
		}

		/// <summary>
		/// Rearrange device range by data type
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="orderedAllModuleBaseList"></param>
		private void RearrangeByDataType(DataType dataType, List<ModuleBase> orderedAllModuleBaseList)
		{
			// Lazy filter over the ordered list, so modules are visited in master module order.
			var usedModuleBaseList = orderedAllModuleBaseList
			                         .Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(dataType)
			                                     || x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(dataType));
			var (minValue, _) = GetBoundByDataType(dataType);
			// Cursor for the next free address, starting at the type's lower bound.
			var currentAssignRegisterNo = minValue;
			foreach (var moduleBase in usedModuleBaseList)
			{
				var targetRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
				if (targetRange.Input.DataType.Equals(dataType))
				{
					targetRange.Input.StartValue = currentAssignRegisterNo;
					// Example: with lower bound 0, a module with a 16-word X input gets X0 and a
					// following 8-word X input gets X16, leaving the cursor at 24.
					currentAssignRegisterNo += targetRange.Input.WordCountFillSize;
				}

				if (targetRange.Output.DataType.Equals(dataType))
				{
					targetRange.Output.StartValue = currentAssignRegisterNo;
					currentAssignRegisterNo += targetRange.Output.WordCountFillSize;
				}
			}
		}

		/// <summary>
		/// Get the data range of input and output by data type.
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		private (uint minValue, uint maxValue) GetBoundByDataType(DataType dataType)
		{
			// Bounds are inclusive on both ends; every overflow check in this class reads them
			// from here.
			var minValue = 0u;
			var maxValue = 0u;
			switch (dataType)
			{
				case DataType.X:
					minValue = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
					// The rule's END value is one past the last valid address, so 1 is subtracted
					// to make it inclusive.
					maxValue = _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
					break;

				case DataType.Y:
					minValue = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
					maxValue = _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
					break;

				case DataType.D:
					minValue = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
					maxValue = _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D - 1;
					break;

				case DataType.M:
					// M uses fixed bounds that do not depend on the hardware configuration.
					minValue = 0;
					maxValue = 8192;
					break;

				// NONE yields 0 to 0, so any search or check for it has room for at most one
				// address.
				case DataType.NONE:
					break;

				default:
					throw new InvalidOperationException(dataType.ToString());
			}

			return (minValue, maxValue);
		}

		/// <summary>
		/// Get the first available start value.
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="deviceRangeList"></param>
		/// <param name="fillsize"></param>
		/// <returns></returns>
		private MyResult<UInt32> GetFirstAvailableValue(DataType dataType, IEnumerable<IDeviceRangeInformation> deviceRangeList, UInt32 fillsize)
		{
			// Null entries and other data types are ignored; sorting by start lets one pass find
			// the lowest gap.
			var orderedDeviceRangeList = deviceRangeList.Where(x => x != null && x.DataType.Equals(dataType)).OrderBy(x => x.StartValue);
			var (minValue, maxValue) = GetBoundByDataType(dataType);
			var previousEndValue = minValue;
			foreach (var otherModuleDInformation in orderedDeviceRangeList)
			{
				var otherModuleStartValue = otherModuleDInformation.StartValue;
				// Example: bounds 0 to 99, ranges [0,10) and [15,25), fillsize 5: the cursor moves
				// to 10, then the gap 15 - 10 = 5 fits and the search stops with 10.
				if (previousEndValue < otherModuleStartValue)
				{
					var gapSize = otherModuleStartValue - previousEndValue;
					if (gapSize >= fillsize)
					{
						break;
					}
				}

				// The cursor jumps to the exclusive end of each range; with fillsize 6 in the
				// example above it ends at 25.
				previousEndValue = otherModuleDInformation.StartValue + otherModuleDInformation.WordCountFillSize;
			}

			// This is reached both when a gap was found and when the list ran out. If the cursor
			// passed maxValue, no space remains.
			var remainSize = previousEndValue > maxValue ? 0ul : (ulong)maxValue - previousEndValue + 1;
			// remainSize is the room from the cursor to the upper bound inclusive; in the example
			// 99 - 25 + 1 = 75, so 25 is returned.
			if (remainSize < fillsize)
			{
				var firstAvailableValue = string.Format(Message.TypeAndRange, dataType, minValue, maxValue);
				return MyResult<UInt32>.Failure(Message.DeviceRangeOverflow + Environment.NewLine + firstAvailableValue);
			}

			// The cursor itself is the suggested start value.
			return MyResult<UInt32>.OK(previousEndValue);
		}

		/// <summary>
		/// Reassign the value in DDF parameter to the available start value in 'existingDeviceRangeList' if it is conflicted or overflowed.<br/>
		/// Clear the mapping of this DDF parameter if its size is zero.
		/// </summary>
		/// <param name="paramsHaveDMapping"></param>
		/// <param name="existingDeviceRangeList"></param>
		/// <returns></returns>
		private MyResult ReassignDMappingAddress(IEnumerable<IDdfParameterValue> paramsHaveDMapping, IList<IDeviceRangeInformation> existingDeviceRangeList)
		{
			foreach (var param in paramsHaveDMapping)
			{
				// The old mapping is cleared first; a mapping of size zero is left cleared.
				var paramMapping = param.MappingInformation;
				param.MappingInformation = null;
				if (paramMapping.Size < 1)
				{
					continue;
				}

				ParameterDeviceMappingInformation validMapping;
				// The first candidate is one block past the old start; for example start 100 with
				// fill size 5 tries 105.
				var predictStartAddress = paramMapping.StartValue + paramMapping.FillSize;
				if (IsSpaceAvailable(paramMapping.DataType, predictStartAddress, paramMapping.FillSize, existingDeviceRangeList).Result)
				{
					validMapping = new ParameterDeviceMappingInformation(DdfParameterDeviceRange.GetDescription(param), param.Param_N, paramMapping.DataType, predictStartAddress, paramMapping.FillSize);
				}
				else
				{
					// example need 5 addresses, but the last addresses don't exist
					var firstAvailableValueResult = GetFirstAvailableValue(paramMapping.DataType, existingDeviceRangeList, paramMapping.FillSize);
					if (!firstAvailableValueResult.Result)
					{
						// A failure returns at once, leaving parameters handled earlier in the
						// loop already updated.
						return MyResult.Failure(firstAvailableValueResult.ErrorMessage);
					}

					validMapping = new ParameterDeviceMappingInformation(ParameterDeviceMappingInformation.GetDescription(param), param.Param_N, paramMapping.DataType, firstAvailableValueResult.ReturnValue, paramMapping.FillSize);
				}

				// The new mapping is stored on the parameter and added to the list so later
				// parameters avoid it.
				param.MappingInformation = validMapping;
				existingDeviceRangeList.Add(validMapping);
			}

			return MyResult.OK();
		}

		/// <summary>
		/// Reassign the value in DDF parameter to the available start value in 'existingDeviceRangeList' if it is conflicted or overflowed.<br/>
		/// Not allow 'parameterPairs' to be empty.
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="parameterPairs"></param>
		/// <param name="existingDeviceRangeList"></param>
		/// <returns></returns>
		private MyResult ReassignValueInDdfParametersWhichIsRegisterAddress(DataType dataType, IEnumerable<(IDdfParameterValue address, IDdfParameterValue size)> parameterPairs, IList<IDeviceRangeInformation> existingDeviceRangeList)
		{
			foreach (var parameterPair in parameterPairs)
			{
				var ddfParamAddress = parameterPair.address;
				var ddfParamRegisterSize = parameterPair.size;

				// Pairs whose address or size field type is not one of the known register kinds
				// are skipped.
				if (!(ddfParamAddress.FieldType == FieldType.afStartAddress || ddfParamAddress.FieldType == FieldType.afModuleAddr || ddfParamAddress.FieldType == FieldType.afDestinationLocalRegister || ddfParamAddress.FieldType == FieldType.afDestinationSlaveRegister)
				   || !(ddfParamRegisterSize.FieldType == FieldType.afDataLength || ddfParamRegisterSize.FieldType == FieldType.afModuleAddrLen || ddfParamRegisterSize.FieldType == FieldType.afNumberOfLocalRegisters || ddfParamRegisterSize.FieldType == FieldType.afNumberOfSlaveRegisters))
				{
					continue;
				}

				// Address and size are parsed as decimal text; non-numeric values throw.
				var currentStartAddress = uint.Parse(ddfParamAddress.GetValue());
				var registerSize = uint.Parse(ddfParamRegisterSize.GetValue());

				if (IsSpaceAvailable(dataType, currentStartAddress, registerSize, existingDeviceRangeList).Result)
				{
					// The accepted address is written back as uppercase hexadecimal text, for
					// example 100 becomes "64".
					ddfParamAddress.SetValue(currentStartAddress.ToString("X"));
					// For M and D the placed range is recorded so the next pair avoids it; any
					// other type ends the whole method at the first fit.
					if (dataType == DataType.M || dataType == DataType.D)
					{
						var mapping = new DdfParameterDeviceRange(DdfParameterDeviceRange.GetDescription(ddfParamAddress), dataType, ddfParamAddress.Param_N, ddfParamAddress.FieldType, currentStartAddress, ddfParamRegisterSize.Param_N, registerSize);
						existingDeviceRangeList.Add(mapping);
					}
					else
					{
						return MyResult.OK();
					}
				}
				else
				{
					// Second candidate: shift the range by its own size, for example address 200
					// with size 10 tries 210.
					var shiftStartAddress = currentStartAddress + registerSize;
					if (IsSpaceAvailable(dataType, shiftStartAddress, registerSize, existingDeviceRangeList).Result)
					{
						ddfParamAddress.SetValue(shiftStartAddress.ToString("X"));
						if (dataType == DataType.M || dataType == DataType.D)
						{
							var mapping = new DdfParameterDeviceRange(DdfParameterDeviceRange.GetDescription(ddfParamAddress), dataType, ddfParamAddress.Param_N, ddfParamAddress.FieldType, shiftStartAddress, ddfParamRegisterSize.Param_N, registerSize);
							existingDeviceRangeList.Add(mapping);
						}
						else
						{
							return MyResult.OK();
						}

						continue;
					}

					// Last resort is the first free gap, searched in the D area.
					var resultGetAvailableValue = GetFirstAvailableValue(DataType.D, existingDeviceRangeList, registerSize);
					if (!resultGetAvailableValue.Result)
					{
						// If no gap exists, the size parameter is reset to its default and the
						// address value is left as it was.
						ddfParamRegisterSize.SetDefaultValue();
						continue;
					}

					// The found address is written back as hexadecimal text, as in the other
					// branches.
					ddfParamAddress.SetValue(resultGetAvailableValue.ReturnValue.ToString("X"));
					if (dataType == DataType.M || dataType == DataType.D)
					{
						var mapping = new DdfParameterDeviceRange(ParameterDeviceMappingInformation.GetDescription(ddfParamAddress), dataType, ddfParamAddress.Param_N, ddfParamAddress.FieldType, resultGetAvailableValue.ReturnValue, ddfParamRegisterSize.Param_N, registerSize);
						existingDeviceRangeList.Add(mapping);
					}
					else
					{
						break;
					}
				}
			}

			return MyResult.OK();
		}

		/// <summary>
		/// Check the specified device range against the device ranges of the EtherNet/IP nodes.
		/// </summary>
		/// <param name="startValue"></param>
		/// <param name="length"></param>
		/// <param name="dataType"></param>
		/// <returns></returns>
		private MyResult ValidAllWithEipDeviceRange(uint startValue, uint length, DataType dataType)
		{
			// The AS RTU nodes are checked first and the first failure is returned; the AH RTU
			// nodes are only checked if that passes.
			var targetSection = new RangeUtility.Section(startValue, length);
			var ret = _deviceRangeRuleEipAsRtu.CheckDeviceRangeWithEipNodeList(targetSection, dataType);
			if (!ret.Result)
			{
				return ret;
			}

			ret = _deviceRangeRuleEipAhRtu.CheckDeviceRangeWithEipNodeList(targetSection, dataType);
			if (!ret.Result)
			{
				return ret;
			}

			return MyResult.OK();
		}
		#endregion
	}
}
