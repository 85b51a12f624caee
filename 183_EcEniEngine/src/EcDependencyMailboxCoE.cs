/*
 * Builds the ordered list of CoE init commands that set one slave's PDO assignment, PDO mapping
 * and modular slot lists, then writes them under a CoE element. Update must run before
 * GenerateXml: it clears CoEInitCommands and refills it in a fixed order, with sync manager
 * assignment clears first, then fixed configured commands, PDO mappings, PDO assignments, slot
 * lists, and last the non-fixed configured commands. Each generator appends to the list it is
 * given and picks single-entry downloads or one complete-access download from
 * Information.CompleteAccess. Every command added here gets the settings' MailboxAccessTimout as
 * its timeout.
 */
using System.Linq;
using System.Collections.Generic;

namespace EcEniEngine
{
	internal class EcDependencyMailboxCoE
	{
		/// <summary>
		/// The assignment object for sync manager n is this base plus n, so sync manager 2 gives
		/// 0x1C12.
		/// </summary>
		public const uint CoeOdPdoAssignmentBaseIdx = 0x1C10;

		public EcInfoMailboxCoE Information { get; set; }

		/// <summary>
		/// Rebuilt from scratch by each Update call; GenerateXml writes it in list order.
		/// </summary>
		public List<EcDependencyCoEInitCommand> CoEInitCommands { get; set; }

		public EcDependencyMailboxCoE(EcInfoMailboxCoE info)
		{
			Information = info;
			CoEInitCommands = new List<EcDependencyCoEInitCommand>();
		}

		public void Update()
		{
			var settings = Information.Configuration.Settings;
			EcInfoSlave slaveInfo = Information.Configuration.Information;

			// Clearing first lets Update run repeatedly without duplicating commands.
			CoEInitCommands.Clear();
			// The EL6751 and EL6751-0010 types get assignment and mapping commands even when
			// PdoAssign and PdoConfig are off.
			if ((Information.PdoAssign) || (slaveInfo.Type == "EL6751") || (slaveInfo.Type == "EL6751-0010"))
			{
				// generate coe init commands to clear any pdo assignment
				for (uint i = 0; i < slaveInfo.SyncManagers.Count; i++)
				{
					// The loop index is the sync manager number used in the assignment index, so
					// list position matters: position 3 gives 0x1C13.
					EcInfoSyncManager sm = slaveInfo.SyncManagers[(int)i];
					// A null Enable counts as enabled.
					if (((sm.Type == EcSyncManagerType.EInputs) && ((sm.Enable == true) || (sm.Enable == null))) ||
						((sm.Type == EcSyncManagerType.EOutputs) && ((sm.Enable == true) || (sm.Enable == null))))
					{
						// pdo assignment only can be configured for input and output sync manager
						GenerateCoEInitCmdPdoClearAssignment(CoEInitCommands, i);
					}
				}
			}

			if (settings.CoEInitCommands != null)
			{
				foreach (var cmd in settings.CoEInitCommands)
				{
					// Fixed configured commands are placed before any generated mapping; the
					// non-fixed ones are appended at the end of Update.
					if (cmd.Fixed)
					{ // in this case no update is needed. add fixed commands first
						EcDependencyCoEInitCommand initCmd = new EcDependencyCoEInitCommand(cmd);
						initCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
						// This can replace the configured command's Data with the slave's cycle
						// time encoding; see UpdateCycleTimeCia402.
						UpdateCycleTimeCia402(cmd);
						CoEInitCommands.Add(initCmd);
					}
				}
			}

			if ((Information.PdoConfig) || (slaveInfo.Type == "EL6751") || (slaveInfo.Type == "EL6751-0010"))
			{
				// Input PDOs are mapped before output PDOs.
				GenerateCoEInitCmdPdoConfiguration(CoEInitCommands, settings.InputPdos);
				GenerateCoEInitCmdPdoConfiguration(CoEInitCommands, settings.OutputPdos);
			}


			// remove not configured pdos. Pdos which are not related to a sync manager will be left out.
			var pdos =
				from pdo in settings.OutputPdos.Select(p => p)
				.Concat(settings.InputPdos.Select(p => p))
				where pdo.Sm != null
				group pdo by pdo.Sm ?? default(uint);

			// The grouping above drops PDOs without a sync manager and yields one group per sync
			// manager in first-seen order, output PDOs first because they are concatenated first.
			// PDO order inside a group is kept, and that order sets the assignment sub-indices.
			if ((Information.PdoAssign) || (slaveInfo.Type == "EL6751") || (slaveInfo.Type == "EL6751-0010"))
			{
				foreach (var sm in pdos)
				{
					GenerateCoEInitCmdPdoAssignment(CoEInitCommands, sm.ToList(), sm.Key);
				}
			}

			// The module ident list at 0xF030 is written when the MDP CoE init command feature is
			// on and the slot info asks for it. The address list at 0xF020 follows under the same
			// feature when DownloadModuleAddressList is true; a null value counts as false.
			if (settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds) &&
				slaveInfo.Slots.DownloadModuleIdentList)
			{
				if (Information.CompleteAccess)
				{
					GenerateCoEInitCmdDownloadSlotListCompleteAccess(
						CoEInitCommands,
						false,
						slaveInfo.Slots.DownloadModuleListTransition);
				}
				else
				{
					GenerateCoEInitCmdDownloadSlotListSingleAccess(
						CoEInitCommands,
						false,
						slaveInfo.Slots.DownloadModuleListTransition);
				}
			}

			if (settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds) &&
				(slaveInfo.Slots.DownloadModuleAddressList != null) &&
				(bool)slaveInfo.Slots.DownloadModuleAddressList)
			{
				if (Information.CompleteAccess)
				{
					GenerateCoEInitCmdDownloadSlotListCompleteAccess(
						CoEInitCommands,
						true,
						slaveInfo.Slots.DownloadModuleListTransition);
				}
				else
				{
					GenerateCoEInitCmdDownloadSlotListSingleAccess(
						CoEInitCommands,
						true,
						slaveInfo.Slots.DownloadModuleListTransition);
				}
			}

			// Non-fixed configured commands go last, after every generated command, in their
			// configured order.
			if (settings.CoEInitCommands != null)
			{
				foreach (var cmd in settings.CoEInitCommands)
				{
					if (!cmd.Fixed)
					{ // not yet updated. add configured commands
						EcDependencyCoEInitCommand initCmd = new EcDependencyCoEInitCommand(cmd);
						initCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
						UpdateCycleTimeCia402(cmd);
						CoEInitCommands.Add(initCmd);
					}
				}
			}
		}

		/// <summary>
		/// Strips trailing decimal zeros, starting from microseconds. For example 2000 us gives
		/// mant 2 and exp -3, meaning 2 x 10^-3 s; 250 us gives mant 25 and exp -5. A value of 0
		/// gives mant 0 and exp -6.
		/// </summary>
		private void GetMantissaAndExp(uint cycleTimeUs, out uint mant, out int exp)
        {
			// use the smallest possible exp
			mant = cycleTimeUs;
			// The mant != 0 test ends the loop for a cycle time of 0, because 0 % 10 == 0 would
			// otherwise leave mant unchanged forever.
			exp = -6;
			while ((mant != 0) && (mant % 10 == 0))
            {
				mant /= 10;
				exp += 1;
            }
        }
		/// <summary>
		/// Acts only when the slave's first profile is the CiA 402 one and the command's index
		/// passes IsCia402Index. It then replaces the command's Data: sub-index 1 gets the mantissa
		/// byte and sub-index 2 the exponent byte of the slave's cycle time. For example, a cycle
		/// time of 1000 gives mant 1 and exp -3, so sub-index 2 gets 0xFD. Other sub-indices are
		/// left alone.
		/// </summary>
		private void UpdateCycleTimeCia402(EcInfoCoEInitCommand initCmd)
		{
			EcInfoProfile profile = Information.Configuration.Information.FirstProfile;

			if ((profile == null) ||
				(profile.ProfileId != EcInfoProfileId.ECia402))
				return;
			if (!IsCia402Index(initCmd.Index))
				return;

			uint cycleTime  = Information.Configuration.ConfigurationDevice.GetCycleTimeOfSlave(Information.Configuration);
			uint mant;
			int exp;
			GetMantissaAndExp(cycleTime, out mant, out exp);
			if(initCmd.SubIndex==1)
            {
				initCmd.Data = new byte[]{(byte)mant};
            } 
			else if (initCmd.SubIndex == 2)
			{
				initCmd.Data = new byte[] { (byte)exp };
			}
		}
		
		/// <summary>
		/// Accepts eight indices spaced 0x800 apart, from 0x60C2 through 0x98C2.
		/// </summary>
		public static bool IsCia402Index(uint index){
			if (index == 0x60C2) 
				return true;
			if (index == 0x68C2)
				return true;
			if (index == 0x70C2)
				return true;
			if (index == 0x78C2)
				return true;
			if (index == 0x80C2)
				return true;
			if (index == 0x88C2)
				return true;
			if (index == 0x90C2)
				return true;
			if (index == 0x98C2)
				return true;
			return false;
		}



		/// <summary>
		/// Writes a slot list one entry at a time. First sub-index 0 is zeroed, then one 4-byte
		/// entry is written per slot instance at sub-indices 1, 2 and so on, and last sub-index 0
		/// gets the entry count. The module list at 0xF030 fills each entry with the ident of the
		/// module whose UsedSlotNumber equals the running slot number; the address list at 0xF020
		/// leaves its entries zero. Only the module list takes the given transition, unless that
		/// transition is Unknown; otherwise PS is used.
		/// </summary>
		private void GenerateCoEInitCmdDownloadSlotListSingleAccess(
			List<EcDependencyCoEInitCommand> coeInitCmds,
			bool addressList,
			EcTransitionType transition)
		{
			EcConfigSlaveSettings settings = Information.Configuration.Settings;

			// create slot list / slot entry count command
			EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
			{
				Fixed = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = addressList ? "clear slot address 0xF020 entries" : "clear slot cfg 0xF030 entries",
				Index = addressList ? (ushort)0xF020 : (ushort)0xF030,
				SubIndex = 0,
				Data = new byte[1]
			};
			if ((!addressList) && (transition != EcTransitionType.Unknown))
			{
				initCmd.Transition = new List<EcTransitionType> { transition };
			}
			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(initCmd);
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			coeInitCmds.Add(deInitCmd);

			uint entryCount = 0;
			// The limit is the highest used slot number, not the number of pairs: modules in slots
			// 1 and 4 give 4. With no pairs it is 0, the loop breaks at once and only the clear
			// command is added.
			if (settings.SlotModulePairs.Count > 0)
			{
				entryCount = settings.SlotModulePairs.Select(slot => slot.UsedSlotNumber).Max();
			}

			// add slot entries sequentially
			uint entryIdx = 0U;
			// slotNr counts entries across all instances of all slots, starting at 1, and is
			// matched against UsedSlotNumber.
			uint slotNr = 1;
			foreach (EcInfoSlot iSlot in Information.Configuration.Information.Slots)
			{
				// The limit is checked before each slot, so once a slot is started, all of its
				// MaxInstances entries are written.
				if (slotNr > entryCount)
				{
					break;
				}
				for (uint instNr = 0; instNr < iSlot.MaxInstances; instNr++)
				{
					initCmd = new EcInfoCoEInitCommand
					{
						Fixed = true,
						Transition = new List<EcTransitionType> { EcTransitionType.EPs },
						Comment = addressList ? "download slot address 0xF020 entry" : "download slot cfg 0xF030 entry",
						Index = addressList ? (ushort)0xF020 : (ushort)0xF030,
						SubIndex = entryIdx + 1,
						Data = new byte[4]
					};
					if ((!addressList) && (transition != EcTransitionType.Unknown))
					{
						initCmd.Transition = new List<EcTransitionType> { transition };
					}
					deInitCmd = new EcDependencyCoEInitCommand(initCmd);
					deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
					coeInitCmds.Add(deInitCmd);

					entryIdx++;

					if (!addressList)
					{
						var slotModulePair = settings.SlotModulePairs.FirstOrDefault(p => (p.UsedSlotNumber == slotNr));
						if (slotModulePair != null)
						{
							// set module identification value.
							uint moduleIdent = slotModulePair.Module.ModuleIdent;
							// The ident is stored little-endian, so 0x00012345 becomes 45 23 01
							// 00.
							initCmd.Data = new byte[]
							{
								(byte) moduleIdent,
								(byte) (moduleIdent >> 8),
								(byte) (moduleIdent >> 16),
								(byte) (moduleIdent >> 24),
							};
						}
					}

					slotNr++;
				}
			}

			// set the slot entry count
			if (entryIdx > 0)
			{
				// The count is a single byte holding entryIdx and is sent after all entries.
				initCmd = new EcInfoCoEInitCommand
				{
					Fixed = true,
					Transition = new List<EcTransitionType> { EcTransitionType.EPs },
					Comment = addressList ? "download slot address 0xF020 entry count" : "download slot cfg 0xF030 entry count",
					Index = addressList ? (ushort)0xF020 : (ushort)0xF030,
					SubIndex = 0,
					Data = new[] { (byte)entryIdx }
				};
				if ((!addressList) && (transition != EcTransitionType.Unknown))
				{
					initCmd.Transition = new List<EcTransitionType> { transition };
				}
				deInitCmd = new EcDependencyCoEInitCommand(initCmd);
				deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
				coeInitCmds.Add(deInitCmd);
			}
		}

		/// <summary>
		/// Builds the whole slot list as one complete-access download at sub-index 0. It holds a
		/// 16-bit little-endian entry count, followed by entryCount entries of 2 bytes each for the
		/// address list or 4 bytes each for the module list.
		/// </summary>
		private void GenerateCoEInitCmdDownloadSlotListCompleteAccess(
			List<EcDependencyCoEInitCommand> coeInitCmds,
			bool addressList,
			EcTransitionType transition)
		{
			EcConfigSlaveSettings settings = Information.Configuration.Settings;
			// create slot list / slot cfg with complete access

			uint entryCount = 0;
			if (settings.SlotModulePairs.Count > 0)
			{
				entryCount = settings.SlotModulePairs.Select(slot => slot.UsedSlotNumber).Max();
			}

			// Example: a highest used slot of 3 gives 3*4+2 = 14 bytes for the module list and
			// 3*2+2 = 8 bytes for the address list.
			uint size = addressList ? ((entryCount * 2) + 2) : ((entryCount * 4) + 2);

			EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
			{
				Fixed = true,
				CompleteAccess = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = addressList ? "download slot addresses" : "download slot cfg",
				Index = addressList ? (ushort)0xF020 : (ushort)0xF030,
				SubIndex = 0,
				Data = new byte[size]
			};
			if ((!addressList) && (transition != EcTransitionType.Unknown))
			{
				initCmd.Transition = new List<EcTransitionType> { transition };
			}
			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(initCmd);
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			coeInitCmds.Add(deInitCmd);

			initCmd.Data[0] = (byte)entryCount;
			initCmd.Data[1] = (byte)(entryCount >> 8);

			if (!addressList)
			{
				foreach (var pair in settings.SlotModulePairs)
				{
					uint moduleIdent = pair.Module.ModuleIdent;
					// Each module's ident lands at its slot's offset, so unused slots stay zero;
					// slot 3 fills bytes 10 to 13.
					uint slotNr = pair.UsedSlotNumber - 1;
					initCmd.Data[(slotNr * 4) + 2] = (byte)moduleIdent;
					initCmd.Data[(slotNr * 4) + 3] = (byte)(moduleIdent >> 8);
					initCmd.Data[(slotNr * 4) + 4] = (byte)(moduleIdent >> 16);
					initCmd.Data[(slotNr * 4) + 5] = (byte)(moduleIdent >> 24);
				}
			}
		}

		/// <summary>
		/// Appends one command that writes a single zero byte to sub-index 0 of the sync manager's
		/// assignment object, so sm 3 gives 0x1C13:00. When the slave patch flag in
		/// EcEniEngineDefaults is set, the three vendor and product code pairs below get no
		/// command.
		/// </summary>
		private void GenerateCoEInitCmdPdoClearAssignment(List<EcDependencyCoEInitCommand> pdoInitCmds, uint sm)
		{
			// BECKHOFF PATCH Ignore kl6783

			if (EcEniEngineDefaults.EnableBeckhoffSlavesPatch)
			{
				if ((Information.Configuration.Id.VendorId == 0x60C8)
					&& (Information.Configuration.Information.ProductCode == 0x70))
					return;

				if ((Information.Configuration.Id.VendorId == 0x60C8)
					&& (Information.Configuration.Information.ProductCode == 0x71))
					return;

				if ((Information.Configuration.Id.VendorId == 0x00000002)
					&& (Information.Configuration.Information.ProductCode == 0x1A273052))
					return;
			}


			uint pdoAssignmentIndex = CoeOdPdoAssignmentBaseIdx + sm;

			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(new EcInfoCoEInitCommand
			{
				Fixed = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = string.Format("clear sm pdos (0x{0:X4})", pdoAssignmentIndex),
				Index = (ushort)(pdoAssignmentIndex),
				SubIndex = 0,
				Data = new byte[1]
			});
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			pdoInitCmds.Add(deInitCmd);
		}


		/// <summary>
		/// Writes each PDO index as 2 little-endian bytes at sub-indices 1, 2 and so on of the
		/// assignment object, then the PDO count at sub-index 0. For PDOs 0x1A00 and 0x1A01 on sm 3
		/// this gives 0x1C13:01 = 00 1A, 0x1C13:02 = 01 1A and 0x1C13:00 = 02. An empty list adds
		/// nothing.
		/// </summary>
		private void GenerateCoEInitCmdPdoAssignmentSingleAccess(List<EcDependencyCoEInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
		{
			uint pdoAssignmentIndex = 0;
			uint subIndex = 0;
			EcDependencyCoEInitCommand deInitCmd;
			foreach (var pdo in pdoList)
			{
				pdoAssignmentIndex = CoeOdPdoAssignmentBaseIdx + sm;
				deInitCmd = new EcDependencyCoEInitCommand(new EcInfoCoEInitCommand 
				{
					Fixed = true,
					Transition = new List<EcTransitionType> { EcTransitionType.EPs },
					Comment = string.Format("download pdo 0x{0:X4}:{1:00} index", pdoAssignmentIndex, subIndex + 1),
					Index = (ushort)pdoAssignmentIndex,
					SubIndex = subIndex + 1,
					Data = new byte[]
					{
						(byte)pdo.Index,
						(byte)(pdo.Index>>8), 
					}
				});
				deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
				pdoInitCmds.Add(deInitCmd);
				subIndex++;
			}
			if(subIndex>0)
			{
				deInitCmd = new EcDependencyCoEInitCommand(new EcInfoCoEInitCommand
				{
					Fixed = true,
					Transition = new List<EcTransitionType> { EcTransitionType.EPs },
					Comment = string.Format("download pdo 0x{0:X4} count", pdoAssignmentIndex),
					Index = (ushort)pdoAssignmentIndex,
					SubIndex = 0,
					Data = new[]
					{
						(byte)subIndex
					}
				});
				deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
				pdoInitCmds.Add(deInitCmd);
			}

		}

		/// <summary>
		/// Packs the same content into one complete-access download: the count byte, a zero byte,
		/// then 2 bytes per PDO index. Two PDOs 0x1600 and 0x1601 give the 6 bytes 02 00 00 16 01
		/// 16.
		/// </summary>
		private void GenerateCoEInitCmdPdoAssignmentCompleteAccess(List<EcDependencyCoEInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
		{
			uint subIndex = (uint)pdoList.Count;
			if (subIndex==0)
			{// do not create downloads with complete access and an subIndex of zero - as not allowed for EtherCat slave conform standards.
				return;
			}

			uint size = (subIndex * 2) + 2;

			uint pdoAssignmentIndex = CoeOdPdoAssignmentBaseIdx + sm;

			EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
			{
				Fixed = true,
				CompleteAccess = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = string.Format("download pdo 0x{0:X4} index", pdoAssignmentIndex),
				Index = (ushort)pdoAssignmentIndex,
				SubIndex = 0,
				Data = new byte[size]
			};
			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(initCmd);
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			pdoInitCmds.Add(deInitCmd);

			initCmd.Data[0] = (byte)subIndex;
			initCmd.Data[1] = 0;

			uint pdoNr = 0;
			foreach (var pdo in pdoList)
			{
				initCmd.Data[(pdoNr * 2) + 2] = (byte)pdo.Index;
				initCmd.Data[(pdoNr * 2) + 3] = (byte)(pdo.Index >> 8);
				pdoNr++;
			}
		}

		/// <summary>
		/// Chooses the download style from Information.CompleteAccess; either path adds nothing for
		/// an empty list.
		/// </summary>
		private void GenerateCoEInitCmdPdoAssignment(List<EcDependencyCoEInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
		{
			if (Information.CompleteAccess)
			{
				GenerateCoEInitCmdPdoAssignmentCompleteAccess(pdoInitCmds, pdoList, sm);
			}
			else
			{
				GenerateCoEInitCmdPdoAssignmentSingleAccess(pdoInitCmds, pdoList, sm);
			}
		}

		/// <summary>
		/// Zeroes sub-index 0, then writes each mapping entry as 4 bytes at sub-indices 1, 2 and so
		/// on: bit length, entry sub-index (null becomes 0), entry index low byte, entry index high
		/// byte. It then writes the entry count to sub-index 0. An entry 0x6000:01 of 16 bits
		/// becomes 10 01 00 60.
		/// </summary>
		private void GenerateCoEInitCmdPdoConfigurationSingleAccess(List<EcDependencyCoEInitCommand> pdoInitCmds, EcInfoPdo pdo)
		{
			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(new EcInfoCoEInitCommand
			{
				Fixed = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = string.Format("clear pdo 0x{0:X4} entries", pdo.Index),
				Index = pdo.Index,
				SubIndex = 0,
				Data = new byte[1]
			});
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			pdoInitCmds.Add(deInitCmd);

			uint entryIdx = 0;
			foreach (var entry in pdo.PdoEntries)
			{
				EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
				{
					Fixed = true,
					Transition = new List<EcTransitionType> { EcTransitionType.EPs },
					Comment = string.Format("download pdo 0x{0:X4} entry", pdo.Index),
					Index = pdo.Index,
					SubIndex = entryIdx + 1,
					Data = new[]
					{
						(byte)entry.BitLen,
						(byte)(entry.Subindex??0),
						(byte)entry.Index,
						(byte)(entry.Index>>8),
					}
				};

				deInitCmd = new EcDependencyCoEInitCommand(initCmd);
				deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
				pdoInitCmds.Add(deInitCmd);
				entryIdx++;
			}

			// update the entry count
			if (entryIdx > 0)
			{
				// With no entries this count command is skipped, so sub-index 0 keeps the 0
				// written by the clearing step.
				EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
				{
					Fixed = true,
					Transition = new List<EcTransitionType> { EcTransitionType.EPs },
					Comment = string.Format("download pdo 0x{0:X4} entry count", pdo.Index),
					Index = pdo.Index,
					SubIndex = 0,
					Data = new[]
					{
						(byte)entryIdx
					}
				};
				deInitCmd = new EcDependencyCoEInitCommand(initCmd);
				deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
				pdoInitCmds.Add(deInitCmd);
			}
		}

		/// <summary>
		/// Sends the whole mapping as one complete-access download: the count byte, a zero byte,
		/// then 4 bytes per entry in the single-access layout. A PDO with no entries still yields a
		/// 2-byte download holding count 0.
		/// </summary>
		private void GenerateCoEInitCmdPdoConfigurationCompleteAccess(List<EcDependencyCoEInitCommand> pdoInitCmds, EcInfoPdo pdo)
		{
			uint size = (uint)((pdo.PdoEntries.Count * 4) + 2);

			EcInfoCoEInitCommand initCmd = new EcInfoCoEInitCommand
			{
				Fixed = true,
				CompleteAccess = true,
				Transition = new List<EcTransitionType> { EcTransitionType.EPs },
				Comment = string.Format("download pdo 0x{0:X4} entries", pdo.Index),
				Index = pdo.Index,
				SubIndex = 0,
				Data = new byte[size]
			};
			EcDependencyCoEInitCommand deInitCmd = new EcDependencyCoEInitCommand(initCmd);
			deInitCmd.Timeout = Information.Configuration.Settings.MailboxAccessTimout;
			pdoInitCmds.Add(deInitCmd);

			initCmd.Data[0] = (byte)pdo.PdoEntries.Count;
			initCmd.Data[1] = 0;

			uint entryIdx = 0;
			foreach (var entry in pdo.PdoEntries)
			{
				initCmd.Data[(entryIdx * 4) + 2] = (byte)entry.BitLen;
				initCmd.Data[(entryIdx * 4) + 3] = (byte)(entry.Subindex ?? 0);
				initCmd.Data[(entryIdx * 4) + 4] = (byte)entry.Index;
				initCmd.Data[(entryIdx * 4) + 5] = (byte)(entry.Index >> 8);
				entryIdx++;
			}
		}

		/// <summary>
		/// Only PDOs that are not fixed, or that IsMdpAlignPdo accepts, get mapping commands.
		/// </summary>
		private void GenerateCoEInitCmdPdoConfiguration(List<EcDependencyCoEInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList)
		{
			foreach (var pdo in pdoList)
			{
				if ((!pdo.Fixed) || EcDependencyMdp.IsMdpAlignPdo(pdo))
				{
					if (Information.CompleteAccess)
					{
						GenerateCoEInitCmdPdoConfigurationCompleteAccess(pdoInitCmds, pdo);
					}
					else
					{
						GenerateCoEInitCmdPdoConfigurationSingleAccess(pdoInitCmds, pdo);
					}
				}
			}
		}

		/// <summary>
		/// Writes nothing for an empty list; otherwise writes a CoE element around InitCmds, and
		/// each command writes its own InitCmd element in list order.
		/// </summary>
		public void GenerateXml(System.Xml.XmlWriter writer)
		{
			if ((CoEInitCommands == null) || (CoEInitCommands.Count == 0))
				return;

			writer.WriteStartElement("CoE");


			if (CoEInitCommands != null)
			{
				if (CoEInitCommands.Count > 0)
					writer.WriteStartElement("InitCmds");

				foreach (var initCmd in CoEInitCommands)
				{
					initCmd.GenerateXml(writer);
				}

				if (CoEInitCommands.Count > 0)
					writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
