/*
 * Builds the cyclic process-data layout for a configured master: it assigns each slave an
 * auto-increment address and group number, collects each group's sync units into input/output
 * pairs, and places those pairs at bit offsets in one process image while packing datagrams into
 * frames. Four small cursor classes carry the shared state: the bits used in the current frame,
 * the logical address, and separate input and output physical offsets. Generate runs the whole
 * pass in a fixed order: slaves, then groups, then pinned groups, then automatic groups, then
 * admin and trace commands. After that it patches command offsets and calls the follow-up passes
 * for splitting, working counters and copy info. Every mutable field is reset at the start of
 * Generate, so the instance can be reused for a new run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using System.Diagnostics;

namespace EcEniEngine.EniGenerator
{
	internal class EcPdiLayoutDefault : EcDependencyProcessImage
	{
		/// <summary>
		/// Counts the bits already used in the frame being filled, including datagram headers and
		/// working counters, so callers can decide when a new frame must be started; FrameNew
		/// resets it.
		/// </summary>
		private class FrameBitlen
		{
			private uint _frameBitlen;

			public void Reset()
			{
				this._frameBitlen = 0;
			}

			public uint Get()
			{
				return this._frameBitlen;
			}

			public void Set(uint value)
			{
				this._frameBitlen = value;
			}

			public void Append(uint value)
			{
				this._frameBitlen += value;
			}

			/// <summary>
			/// Closes the frame's last datagram by byte-aligning and adding 16 bits (2 bytes) for
			/// its tail, without starting a new frame.
			/// </summary>
			public void TerminateLastDgram()
			{
				this._frameBitlen = EcPdiUtils.ByteAlignUp(this._frameBitlen) + 16; // Padding
			}

			/// <summary>
			/// Example: a 4-byte payload adds 80 + 32 + 16 = 128 bits.
			/// </summary>
			public void FrameIncDgram(uint payloadBytelen)
			{
				this._frameBitlen += 10 * 8 + 8 * payloadBytelen + 16; // Dgram header (10 Byte) + Pl + Wkc (2 Byte)
			}

			public void ByteAlignUp()
			{
				this._frameBitlen = EcPdiUtils.ByteAlignUp(this._frameBitlen);
			}

			/// <summary>
			/// Checks whether adding a payload would push the frame past 11984 bits; it does not
			/// change the stored length.
			/// </summary>
			public bool IsFrameFull(uint payloadBitlen, bool newDgram)
			{
				// A new datagram is charged 12 bytes of overhead plus 2 bytes, while continuing a
				// datagram is charged only the 2 bytes. Example with 104 payload bits: from 11000
				// the total is 11000+96+104+16 = 11216, which is not full; from 11900 it is 12116,
				// which is full.
				payloadBitlen = EcPdiUtils.ByteAlignUp(payloadBitlen);

				uint size = EcPdiUtils.ByteAlignUp(this._frameBitlen);
				size += (newDgram) ? 12 * 8 + payloadBitlen + 16 : payloadBitlen + 16;

				return size > 11984;
			}
		}

		/// <summary>
		/// Running logical bit address of the current logical datagram; it is 64-bit wide so the 1u
		/// &lt;&lt; 31 start value plus allocated lengths cannot overflow.
		/// </summary>
		private class LogBitOffset
		{
			private ulong _logBitOffset;

			public void Reset()
			{
				this._logBitOffset = 0;
			}

			public ulong Get()
			{
				return this._logBitOffset;
			}

			public void Set(uint value)
			{
				this._logBitOffset = value;
			}

			public void Append(uint value)
			{
				this._logBitOffset += value;
			}

			/// <summary>
			/// Rounds the logical address up with mask 0x3fff before each new datagram;
			/// LaddrFrameAlign does the same with the wider mask 0x7fffff when a frame starts.
			/// </summary>
			public void LaddrDgramAlign()
			{
				this._logBitOffset = EcPdiUtils.MaskAlignUp(this._logBitOffset, 0x3fff);
			}

			public void LaddrFrameAlign()
			{
				this._logBitOffset = EcPdiUtils.MaskAlignUp(this._logBitOffset, 0x7fffff);
			}
		}

		/// <summary>
		/// A physical bit cursor into the process image plus the highest value recorded for it.
		/// With headers enabled, every allocation also reserves room for the datagram header and
		/// tail inside the image.
		/// </summary>
		private class PhyBitOffset
		{
			private uint _phyBitOffset;
			private uint _phyMaxBitOffset;
			private bool _allocateWithHeaders;

			public void Reset()
			{
				this._phyBitOffset = 0;
				this._phyMaxBitOffset = 0;
				this._allocateWithHeaders = false;
			}

			public uint Get()
			{
				return this._phyBitOffset;
			}

			public void Set(uint value)
			{
				this._phyBitOffset = value;
			}

			public void Append(uint value)
			{
				this._phyBitOffset += value;
			}

			public void SetAllocateWithHeaders(bool value)
			{
				this._allocateWithHeaders = value;
			}

			public void Set(PhyBitOffset value)
			{
				this._phyBitOffset = value._phyBitOffset;
			}

			public void SetMax(uint value)
			{
				this._phyMaxBitOffset = value;
			}

			/// <summary>
			/// Despite the name, this keeps the running maximum: the max becomes the larger of the
			/// cursor and the previous max. The pinned-group pass calls it after each group so the
			/// automatic groups can start past the furthest pinned end.
			/// </summary>
			public void ResetMax()
			{
				this._phyMaxBitOffset = Math.Max(this._phyBitOffset, this._phyMaxBitOffset);
			}

			public void ByteAlignUp()
			{
				this._phyBitOffset = EcPdiUtils.ByteAlignUp(this._phyBitOffset);
			}

			/// <summary>
			/// Moves the cursor to the byte-aligned recorded maximum; it is only meaningful after
			/// ResetMax or SetMax.
			/// </summary>
			public void ByteAlignUpMax()
			{
				this._phyBitOffset = EcPdiUtils.ByteAlignUp(this._phyMaxBitOffset);
			}

			/// <summary>
			/// Returns the bit offset where a payload starts and advances the cursor past it. With
			/// headers, offset 3 aligns to 8 and +80 gives a return of 88; a 2-byte payload moves
			/// it to 104, plus a 16-bit tail gives 120. Without headers, offset 5 returns 5 and the
			/// cursor becomes ByteAlignUp(21) = 24.
			/// </summary>
			public uint AllocateAndTerminateDgram(uint payloadBytelen)
			{
				if (this._allocateWithHeaders)
				{
					this._phyBitOffset = EcPdiUtils.ByteAlignUp(this._phyBitOffset);
					this._phyBitOffset += 10 * 8;
				}

				uint value = this._phyBitOffset;
				this._phyBitOffset = EcPdiUtils.ByteAlignUp(this._phyBitOffset + payloadBytelen * 8);

				if (this._allocateWithHeaders)
				{
					this._phyBitOffset += 16;
				}

				return value;
			}

			public static uint Max(PhyBitOffset val1, PhyBitOffset val2)
			{
				return Math.Max(val1._phyBitOffset, val2._phyBitOffset);
			}
		}

		/// <summary>
		/// Pairs an input cursor and an output cursor so that input-only and output-only sync units
		/// can grow independently. Offsets holds both, so the bulk methods apply to each.
		/// </summary>
		private class PhyBitOffsets
		{
			private bool _allocateWithHeaders;

			public PhyBitOffset In { get; private set; }
			public PhyBitOffset Out { get; private set; }

			public PhyBitOffset[] Offsets { get; private set; }

			public PhyBitOffsets()
			{
				this.In = new PhyBitOffset();
				this.Out = new PhyBitOffset();
				this.Offsets = new PhyBitOffset[] { this.In, this.Out };
			}

			public void Set(uint value)
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.Set(value);
			}

			public void Append(uint value)
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.Append(value);
			}

			public void SetAllocateWithHeaders(bool value)
			{
				this._allocateWithHeaders = value;

				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.SetAllocateWithHeaders(value);
			}

			public void SetMax(uint value)
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.SetMax(value);
			}

			public void ResetMax()
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.ResetMax();
			}

			public void ByteAlignUp()
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.ByteAlignUp();
			}

			public void ByteAlignUpMax()
			{
				foreach (PhyBitOffset offsets in this.Offsets)
					offsets.ByteAlignUpMax();
			}

			public void SyncInToOut()
			{
				this.Out.Set(this.In);
			}

			/// <summary>
			/// Copies the shared cursor that matches the pair's direction into a working cursor; a
			/// pair with both directions starts at the larger of the two.
			/// </summary>
			public void ReadOffsets(EcPdoType dir, PhyBitOffset phyBitOffset)
			{
				PhyBitOffset phyBitOffsetIn = this.In;
				PhyBitOffset phyBitOffsetOut = this.Out;

				if (dir == EcPdoType.EInput)
				{
					phyBitOffset.Set(phyBitOffsetIn);
				}
				else if (dir == EcPdoType.EOutput)
				{
					phyBitOffset.Set(phyBitOffsetOut);
				}
				else
				{
					phyBitOffset.Set(PhyBitOffset.Max(phyBitOffsetIn, phyBitOffsetOut));
				}

				// For both-direction pairs, or when headers are allocated, both shared cursors are
				// moved to the chosen start. That keeps input and output at one common position.
				if (this._allocateWithHeaders || dir == EcPdoType.EBoth) // EBoth: Always sync in and out offsets
				{
					phyBitOffsetIn.Set(phyBitOffset);
					phyBitOffsetOut.Set(phyBitOffset);
				}
			}

			/// <summary>
			/// Stores the working cursor back after allocation. With headers, or for both-direction
			/// pairs, both shared cursors move; otherwise only the cursor of the pair's own
			/// direction moves. An unexpected direction value leaves both cursors unchanged.
			/// </summary>
			public void WriteOffsets(EcPdoType dir, PhyBitOffset phyBitOffset)
			{
				PhyBitOffset phyBitOffsetIn = this.In;
				PhyBitOffset phyBitOffsetOut = this.Out;

				if (this._allocateWithHeaders)
				{
					phyBitOffsetIn.Set(phyBitOffset);
					phyBitOffsetOut.Set(phyBitOffset);
				}
				else
				{
					switch (dir)
					{
						case EcPdoType.EBoth:
							phyBitOffsetIn.Set(phyBitOffset);
							phyBitOffsetOut.Set(phyBitOffset);
							break;

						case EcPdoType.EOutput:
							phyBitOffsetOut.Set(phyBitOffset);
							break;

						case EcPdoType.EInput:
							phyBitOffsetIn.Set(phyBitOffset);
							break;
					}
				}
			}
		}

		public const uint DefaultGroupNo = 0;
		/// <summary>
		/// The three cursors are shared by every allocation and admin-command method; their order
		/// of use inside Generate sets the final layout.
		/// </summary>
		private readonly FrameBitlen _frameBitlen = new FrameBitlen();
		private readonly PhyBitOffsets _phyBitOffsets = new PhyBitOffsets();
		private readonly LogBitOffset _logBitOffset = new LogBitOffset();

		// ReSharper disable RedundantNameQualifier
		private uint DcSystemTimeBytelen
		{
			// DC system time payload is 8 bytes with 64-bit system time and 4 bytes otherwise;
			// both command sizing and offset patching use it.
			get { return (uint)(Configuration.Settings.Dc.SystemTime64Bit ? 8 : 4); }
		}

		// ReSharper restore RedundantNameQualifier

		private uint _grpMembersLeft;
		/// <summary>
		/// Counters used by NormalizeGroupHeads: the current group number and how many following
		/// slaves still belong to it.
		/// </summary>
		private uint _currentGrpNo;
		private EcDependencyFrame _curFrame;
		private EcDependencyLogicalCommand _curLogicalCommand;
		/// <summary>
		/// Logical datagrams created since the last frame change; they become real commands only
		/// when AddLogicalCmdsToFrame runs during FrameNew or at the end of automatic allocation.
		/// </summary>
		private readonly List<EcDependencyLogicalCommand> _curLogicalCommands = new List<EcDependencyLogicalCommand>();
		private EcDependencyCyclicTask _curCyclicTask;
		private bool _allocateWithHeaders;
		/// <summary>
		/// Physical address of the last slave counted into the current logical datagram;
		/// AllocateGroup uses it to add a working-counter increment once per new slave.
		/// </summary>
		private uint _prevSlave;

		private uint _mboxStateBitlen;
		/// <summary>
		/// Bit offsets of the admin datagram payloads in the image, recorded by the Allocate
		/// methods and turned into byte offsets by UpdateCmdOffsets.
		/// </summary>
		private uint _mboxStateBitOffs;
		private uint _dcSystemTimeBitOffs1;
		private uint _dcSystemTimeBitOffs2;
		private uint _dcSystemTimeDifferenceOffs;
		private uint _dcRecvTimeOffs;
		private uint _alStatusBitOffs;
		private uint _traceDataBitOffs;
		private uint _imageByteSize;

		public EcPdiLayoutDefault(EcConfigDevice cfg)
			: base(cfg)
		{
		}

		public override bool Generate()
		{
			// All layout fields are cleared below, so a second call starts from scratch instead of
			// continuing the previous layout.
			Configuration.Dependency.Master.Update();

			this._grpMembersLeft = 0;
			this._currentGrpNo = 0;
			this._frameBitlen.Reset();
			this._phyBitOffsets.In.Reset();
			this._phyBitOffsets.Out.Reset();
			this._logBitOffset.Reset();
			this._curFrame = null;
			this._curLogicalCommand = null;
			this._curLogicalCommands.Clear();
			this._curCyclicTask = null;
			this._allocateWithHeaders = false;
			this._prevSlave = 0;
			this._mboxStateBitlen = 0;
			this._mboxStateBitOffs = 0;
			this._imageByteSize = 0;

			this._dcSystemTimeBitOffs1 = 0;
			this._dcSystemTimeBitOffs2 = 0;
			this._dcSystemTimeDifferenceOffs = 0;
			this._dcRecvTimeOffs = 0;
			this._alStatusBitOffs = 0;
			this._traceDataBitOffs = 0;

			uint mailboxStateBitlen = 0;
			int autoIncAddress = 0;

			// Counted before the slave loop; it is the number of slaves whose FMMU list has a
			// mailbox-state entry and is used later as the mailbox-state datagram length in bits.
			uint mboxStateBitCnt = this.GetMboxStateBitCnt();

			// Visible slaves get auto-increment addresses 0, -1, -2 and so on in configuration
			// order, while invisible slaves keep theirs. Mailbox-supporting slaves in
			// mailbox-state mode get consecutive status bits 0, 1, 2 and so on; other
			// mailbox-supporting slaves get no status bit.
			foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
			{
				EcDependencySlave depSlave = cfgSlave.Dependency;
				Debug.Assert(depSlave != null, "depSlave != null");
				this.NormalizeGroupHeads(depSlave);

				if (!depSlave.Configuration.Information.Invisible)
				{
					depSlave.AutoIncrementAddress = autoIncAddress--;
				}

				depSlave.UpdateNoPdi();

				if (depSlave.Configuration.Information.MailboxSupported)
				{
					if (depSlave.Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EMboxState)
					{
						depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = mailboxStateBitlen++;
					}
					else
					{
						depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = null;
					}
				}

				Configuration.Dependency.Slaves.Add(depSlave);
			}

			EcDependencyDc.SetReferenceClock(Configuration);
			this._mboxStateBitlen = mboxStateBitCnt;
			// Allocating with headers is driven by the combined protocol-header and VLAN-tag
			// feature mask. It is pushed into both shared cursors so their allocation methods
			// reserve header space too.
			this._allocateWithHeaders = Configuration.Settings.IsProcessImageLayoutFeatureSet(
				(EcConfigDeviceSettings.EProcessImageLayout)((uint)EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders | (uint)EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag));
			this._phyBitOffsets.SetAllocateWithHeaders(this._allocateWithHeaders);

			// Missing sync units must be added before the groups are built, because group creation
			// and AddGroupToProcessImage index into each slave's SyncUnits list.
			this.AddMissingSyncUnits();
			EcDependencyMasterSyncUnit.CreateSyncUnitGroups(Configuration); // (Indirectly: Configuration.Dependency.AllSyncUnitGroups.Add())

			List<EcSyncUnitGroup> pinnedSyncUnitGroups = Configuration.Dependency.AllSyncUnitGroups.Cast<EcSyncUnitGroup>().Where(grp => grp.GroupSettings.PinGroup).ToList();
			List<EcSyncUnitGroup> autoSyncUnitGroups = Configuration.Dependency.AllSyncUnitGroups.Cast<EcSyncUnitGroup>().Where(grp => !grp.GroupSettings.PinGroup).ToList();

			// Pinned groups are checked for the LRW conflict here, before any allocation; the
			// problem is reported through Notify and allocation still continues.
			this.CheckPinnedGroupsAndLrw(pinnedSyncUnitGroups);

			foreach (EcSyncUnitGroup syncUnitGroup in Configuration.Dependency.AllSyncUnitGroups)
			{
				this.AddGroupToProcessImage(syncUnitGroup);
			}

			if (Configuration.Dependency.AllSyncUnitGroups != null)
			{
				// The first cyclic task and frame start at offset 0. Both cursors and their maxima
				// are then set to the aligned start that FrameNew produced, which may include
				// header space.
				this._phyBitOffsets.In.Set(0);
				this.CyclicTaskNew(this._phyBitOffsets.In, 0);
				this._phyBitOffsets.Set(this._phyBitOffsets.In.Get());
				this._phyBitOffsets.SetMax(this._phyBitOffsets.In.Get());
				// Admin commands placed in front go into the first frame before any process data.
				// Pinned groups are allocated before automatic groups so the automatic groups can
				// begin after the pinned ranges.
				this.MakeAdminCommandsBefore();
				this.AllocatePinnedGroups(pinnedSyncUnitGroups);
				this.AllocateAutoGroups(autoSyncUnitGroups);

				// CyclicTasks[0] always exists here because CyclicTaskNew above added it. The
				// admin commands made afterwards go into that task's last frame, even if later
				// groups created further tasks.
				EcDependencyCyclicTask firstCyclicTask = Configuration.Dependency.CyclicTasks[0];
				this._curCyclicTask = firstCyclicTask;
				this._curFrame = firstCyclicTask.Frames.LastOrDefault();

				// Both cursors continue from the larger end of input and output data, so the admin
				// payloads allocated next come after every process-data range.
				this._phyBitOffsets.Set(PhyBitOffset.Max(this._phyBitOffsets.In, this._phyBitOffsets.Out));
				this.MakeAdminCommandsAfter();

				// Trace variables are placed from the output cursor; a nonzero byte length adds a
				// read command and allocates its payload.
				uint traceDataByteLen = this.GenerateTraceVariables(this._phyBitOffsets.Out.Get());

				if (traceDataByteLen != 0)
				{
					this.MakeCmdTraceData(traceDataByteLen);
					this.AllocateTraceData(traceDataByteLen);
				}

				Debug.Assert(this._phyBitOffsets.In.Get() == this._phyBitOffsets.Out.Get());
				Debug.Assert(this._phyBitOffsets.In.Get() % 8 == 0);

				// The image size is the shared cursor in bytes. With frame alignment or headers it
				// is rounded up to a multiple of 1536; for example 1000 bytes becomes 1536.
				this._imageByteSize = this._phyBitOffsets.In.Get() / 8;
				if (Configuration.Settings.ProcessImageFrameAlign || this._allocateWithHeaders)
				{
					this._imageByteSize = EcPdiUtils.AlignUp(this._imageByteSize, 1536);
				}

				this._phyBitOffsets.SyncInToOut();

				// Offsets are patched before the overlap check and before splitting, because those
				// steps read the final offsets.
				this.UpdateCmdOffsets();
				this.CheckOverlappingOffsets();

				// Determine transfers from slave to slave and set accordingly field 'ReadFromPdi' in depSlave.ProcessData.SendLayout
				EcPdiS2SInCycle.UpdateS2SInCycle(Configuration);

				// ESplitCommands (Default: active - Exception: deactivated for IgH EtherCAT maste-, TwinCAT3- and before TwinCAT2.11-mode)
				if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EDisableCommandSplitting))
				{
					// Split LRW commands with mixed IN/OUT data (Necessary for Slave-to-Slave in cycle)
					EcPdiCmdSplitting.SplitCommands(Configuration);
				}

				// Size and per-slave updates run after splitting, since they depend on the final
				// command list.
				EcPdiMsu.CalculateSize(Configuration);
				EcDependencyEtherCatP.Calculate(Configuration);

				foreach (EcDependencySlave depSlave in Configuration.Dependency.Slaves)
				{
					depSlave.UpdateWithPdi();
				}

				// Read only frames padding area (Note: UpdateS2SInCycle2() must be called after EcDependencyEtherCatP.Calculate() because in case of mixed input n-commands, the command types are determined within this calculation)
				if (EcPdiS2SInCycle.UpdateS2SInCycle2(Configuration, this._curCyclicTask))
				{
					// When the follow-up slave-to-slave pass reports padding traffic and no frame
					// alignment or headers are used, the image grows by the lowest BitStart in any
					// send or receive layout. Example: a minimum BitStart of 800 bits adds 100
					// bytes; a minimum of 0 adds nothing.
					if (!Configuration.Settings.ProcessImageFrameAlign && !this._allocateWithHeaders)
					{
						List<uint> bitStart = new List<uint>();

						foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
						{
							if (cfgSlave.Dependency.ProcessData.SendLayout.Count > 0) bitStart.AddRange(cfgSlave.Dependency.ProcessData.SendLayout.Select(l => l.BitStart));
							if (cfgSlave.Dependency.ProcessData.RecvLayout.Count > 0) bitStart.AddRange(cfgSlave.Dependency.ProcessData.RecvLayout.Select(l => l.BitStart));
						}

						uint overlappingBitOffsetEnd = (bitStart.Count > 0) ? bitStart.Min(b => b) : 0;

						if (overlappingBitOffsetEnd != 0)
							this._imageByteSize += overlappingBitOffsetEnd / 8; // S2S sends padding area into cycle and reads it back again (Frame can't be frame stripped...)
					}
				}

				// Working counters and copy links are finalized last, after every command and
				// offset has reached its final value.
				EcPdiWkc.RecalcWkc(Configuration);

				EcPdiCopyInfo.PatchCopyLinks(Configuration);
				EcPdiCopyInfo.FilterDuplicateCopyInfos(Configuration);
				EcPdiCopyInfo.MergeCopyInfos(Configuration);

				EcPdiS2SInCycle.PatchTraceVariables(Configuration);
				EcPdiMsu.PatchSyncUnitsOfPdos(Configuration);

				// Mailbox states and EoE switch ports are updated on the master after the layout
				// is complete; Generate then reports success.
				Configuration.Dependency.Master.UpdateMailboxStates(mboxStateBitCnt);
				uint eoeVirtualSwitchPortCnt = this.GetVirtualSwitchPortCnt();
				Configuration.Dependency.Master.UpdateEoe(eoeVirtualSwitchPortCnt);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the variable list for one direction from each sync-unit pair whose first or
		/// second sync unit has that type. Output lists also receive the trace variables. Aliases
		/// are then added from every slave whose output flag matches the requested direction.
		/// </summary>
		public override List<EcDependencyProcessImage.Variable> GenerateVariables(EcPdoType type)
		{
			List<EcDependencyProcessImage.Variable> variables = new List<EcDependencyProcessImage.Variable>();

			foreach (EcDependencySyncUnitPair suPair in Configuration.Dependency.SyncUnitPairs)
			{
				if (suPair.Su1 != null && suPair.Su1.Type == type)
				{
					foreach (EcDependencyPdo pdo in suPair.Su1.PdoList)
						EcDependencyProcessImage.GenerateVariablesOfPdo(pdo, variables);
				}

				if (suPair.Su2 != null && suPair.Su2.Type == type)
				{
					foreach (EcDependencyPdo pdo in suPair.Su2.PdoList)
						EcDependencyProcessImage.GenerateVariablesOfPdo(pdo, variables);
				}
			}

			if (type == EcPdoType.EOutput)
			{
				foreach (EcDependencyTraceVariable traceVariable in Configuration.Dependency.TraceVariables)
				{
					EcDependencyProcessImage.Variable variable = new EcDependencyProcessImage.Variable
					{
						Name = traceVariable.Settings.Name,
						Datatype = traceVariable.Settings.DataType,
						BitLen = traceVariable.Settings.BitSize,
						BitOffs = traceVariable.BitOffset
					};
					variables.Add(variable);
				}
			}

			foreach (EcDependencySlave depSlave in Configuration.Dependency.Slaves)
			{
				foreach (EcDependencyVariableAlias alias in depSlave.AliasList)
				{
					bool isOutput = type == EcPdoType.EOutput;
					if (alias.Information.IsOutput == isOutput)
					{
						EcDependencyProcessImage.Variable variable = new EcDependencyProcessImage.Variable
						{
							Name = alias.Name,
							Datatype = alias.Information.DataType,
							BitLen = alias.Information.BitSize,
							BitOffs = alias.Offset
						};
						variables.Add(variable);
					}
				}
			}

			return variables;
		}

		/// <summary>
		/// Input and output images share one size, because allocation keeps both cursors in one
		/// address space.
		/// </summary>
		public override uint GetImageInByteSize()
		{
			return this._imageByteSize;
		}

		public override uint GetImageOutByteSize()
		{
			return this._imageByteSize;
		}

		/// <summary>
		/// Without headers, the admin commands are only queued in the first frame here; their
		/// payload offsets are allocated later in MakeAdminCommandsAfter, after the process data.
		/// With headers, DC time and mailbox state are created and allocated together here only
		/// when the defaults ask for DC commands first or one of the two tested compatibility modes
		/// is active.
		/// </summary>
		private void MakeAdminCommandsBefore()
		{
			if (this._allocateWithHeaders)
			{
				if (EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands || EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat2 ||
					EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
				{
					this.MakeCmdsDcTime();
					this.AllocateDcTime();
					this.MakeCmdMboxState();
					this.AllocateMboxState();
				}
			}
			else
			{
				// AL status goes first in the frame unless the feature asks for it as the last
				// command; in that case MakeAdminCommandsAfter creates it.
				if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
					this.MakeCmdAlStatus();
				this.MakeCmdsDcTime();
				this.MakeCmdDcTimeDiff();
				this.MakeCmdMboxState();
			}
		}

		/// <summary>
		/// Mirrors MakeAdminCommandsBefore. With headers it creates and allocates whatever was not
		/// placed in front, then DC time difference and AL status. Without headers it only
		/// allocates the payloads in the order AL status, DC time difference, DC time, mailbox
		/// state.
		/// </summary>
		private void MakeAdminCommandsAfter()
		{
			if (this._allocateWithHeaders)
			{
				if (!EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands && EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat2 &&
					EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
				{
					this.MakeCmdsDcTime();
					this.AllocateDcTime();
					this.MakeCmdMboxState();
					this.AllocateMboxState();
				}

				this.MakeCmdDcTimeDiff();
				this.AllocateDcTimeDiff();
				this.MakeCmdAlStatus();
				this.AllocateAlStatus();
			}
			else
			{
				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
					this.MakeCmdAlStatus();
				this.AllocateAlStatus();
				this.AllocateDcTimeDiff();
				this.AllocateDcTime();
				this.AllocateMboxState();
			}
		}

		/// <summary>
		/// Applies only when a DC-enabled slave exists and sync window monitoring is on; it adds a
		/// 4-byte datagram and opens a new frame first if that datagram does not fit.
		/// </summary>
		private void MakeCmdDcTimeDiff() // BRD
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null || !Configuration.Settings.Dc.SyncWindowMonitoring)
				return;

			if (this._frameBitlen.IsFrameFull(4 * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			if (Configuration.Dependency.FirstDcEnabledSlave != null && Configuration.Settings.Dc.SyncWindowMonitoring) // SWM: Sync Window Monitoring
				this._curFrame.CreateDcBrdCmd();

			this._frameBitlen.FrameIncDgram(4); // 4 Byte payload
		}

		private void MakeCmdAlStatus() // double wkc LRD
		{
			if (this._frameBitlen.IsFrameFull(2 * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			// The AL status command is given the number of visible slaves; invisible slaves are
			// excluded from the count.
			int count = Configuration.Dependency.Slaves.Count(slave => !slave.Configuration.Information.Invisible);
			this._curFrame.CreateReadAlStatusCmd(count);
			this._frameBitlen.FrameIncDgram(2); // 2 Byte payload
		}

		private void MakeCmdMboxState() // BRD
		{
			// No slave has a mailbox-state FMMU, so no command is created; AllocateMboxState and
			// UpdateCmdOffsets skip it the same way.
			if (this._mboxStateBitlen == 0)
				return;

			// Payload length comes from the status bit count rounded to word or byte size. For
			// example, 5 bits with byte alignment gives 1 byte.
			uint mboxStateBytelen = (Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;

			if (this._frameBitlen.IsFrameFull(mboxStateBytelen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			this._curFrame.CreateMboxstateCmd(mboxStateBytelen);
			this._frameBitlen.FrameIncDgram(mboxStateBytelen);
		}

		private void MakeCmdsDcTime() // APRD, APWR [+ FRMW]
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null)
				return;

			// The frame-full check reserves the whole DC payload in advance. Example: a 64-bit
			// time with the NOP command and bus-shift mode gives 8 + 4 + 8 = 20 bytes, which is
			// 160 bits.
			uint forcedPayloadBytelen = this.DcSystemTimeBytelen;
			if (!Configuration.Settings.RemoveDcNopCommand)
				forcedPayloadBytelen += 4;

			if (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift)
				forcedPayloadBytelen += this.DcSystemTimeBytelen; // and FRMW

			if (this._frameBitlen.IsFrameFull(forcedPayloadBytelen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			if (!Configuration.Settings.RemoveDcNopCommand)
			{
				this._curFrame.CreateDcNopCmd();
				this._frameBitlen.FrameIncDgram(4 /* RecvTime */);
			}

			// The read uses the first DC-enabled slave's auto-increment address, cast to ushort;
			// negative addresses wrap into the 16-bit range.
			this._curFrame.CreateDcArmwCmd((ushort)Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, this.DcSystemTimeBytelen);
			this._frameBitlen.FrameIncDgram(this.DcSystemTimeBytelen);

			if (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift)
			{
				this._curFrame.CreateDcApwrCmd((ushort)Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, this.DcSystemTimeBytelen);
				this._frameBitlen.FrameIncDgram(this.DcSystemTimeBytelen);
			}

			// In external-sync mode an extra write and an external flag datagram are added; the
			// flag targets the external sync slave, or address 0 when there is none.
			if (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync)
			{
				this._curFrame.CreateDcApwrCmd((ushort)Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, this.DcSystemTimeBytelen);
				this._frameBitlen.FrameIncDgram(this.DcSystemTimeBytelen);

				this._curFrame.CreateExternalFlag((ushort)(Configuration.Dependency.ExternalSyncSlave != null ? Configuration.Dependency.ExternalSyncSlave.AutoIncrementAddress : 0));
				this._frameBitlen.FrameIncDgram(this.DcSystemTimeBytelen);
			}
		}

		/// <summary>
		/// Adds one read datagram sized to the trace data, starting a new frame if it does not fit.
		/// </summary>
		private void MakeCmdTraceData(uint traceDataByteLen) // LRD
		{
			if (this._frameBitlen.IsFrameFull(traceDataByteLen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			this._curFrame.CreateTraceDataCmd(traceDataByteLen);
			this._frameBitlen.FrameIncDgram(traceDataByteLen);
		}

		//--------------------------------------------------------------------------

		public uint GetByteOffset(uint offset)
		{
			return EcPdiUtils.ByteAlignDown(offset) / 8 - (uint)(this._allocateWithHeaders ? 10 : 0);
		}

		private void AllocateMboxState()
		{
			if (this._mboxStateBitlen == 0)
				return;

			uint mboxStateBytelen = (Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;
			// Each admin allocation advances the input cursor and then copies it to output, so
			// input and output stay equal after the admin area.
			this._mboxStateBitOffs = this._phyBitOffsets.In.AllocateAndTerminateDgram(mboxStateBytelen);
			this._phyBitOffsets.SyncInToOut();
		}

		private void AllocateAlStatus()
		{
			this._alStatusBitOffs = this._phyBitOffsets.In.AllocateAndTerminateDgram(2); // One register (2 Byte)
			this._phyBitOffsets.SyncInToOut();
		}

		private void AllocateDcTime()
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null)
				return;

			// Note: To prevent dangerous mixed reads, the command positions remain expected to use of ESplitCommand and Dc shift in cycle options.
			if (!Configuration.Settings.RemoveDcNopCommand)
				this._dcRecvTimeOffs = this._phyBitOffsets.In.AllocateAndTerminateDgram(4);

			this._dcSystemTimeBitOffs1 = this._phyBitOffsets.In.AllocateAndTerminateDgram(this.DcSystemTimeBytelen);

			// A second system-time slot is needed for bus-shift and external-sync modes, since
			// both create an extra write command in MakeCmdsDcTime.
			if (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift ||
				Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync)
			{
				this._dcSystemTimeBitOffs2 = this._phyBitOffsets.In.AllocateAndTerminateDgram(this.DcSystemTimeBytelen);
			}

			this._phyBitOffsets.SyncInToOut();
		}

		private void AllocateDcTimeDiff()
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null || !Configuration.Settings.Dc.SyncWindowMonitoring)
				return;

			// The 4-byte time-difference slot is allocated whenever the device-level setting is
			// on.
			this._dcSystemTimeDifferenceOffs = this._phyBitOffsets.In.AllocateAndTerminateDgram(4); // SWM: Don't use dep.FirstDcEnabledSlave.Settings.Dc.SyncWindowMonitoring
			this._phyBitOffsets.SyncInToOut();
		}

		private void AllocateTraceData(uint traceDataByteLen)
		{
			this._traceDataBitOffs = this._phyBitOffsets.In.AllocateAndTerminateDgram(traceDataByteLen);
			this._phyBitOffsets.SyncInToOut();
		}

		/// <summary>
		/// Walks every command of every frame, writes the allocated admin offsets (and DC and
		/// mailbox lengths) into the matching command ids, and then copies the input offset to the
		/// output offset for each command it visits.
		/// </summary>
		private void UpdateCmdOffsets()
		{
			foreach (EcDependencyCyclicTask cyclicTask in Configuration.Dependency.CyclicTasks)
			{
				foreach (EcDependencyFrame frame in cyclicTask.Frames)
				{
					foreach (EcDependencyCommand cmd in frame.Commands)
					{
						switch (cmd.CmdId)
						{
							case ECmdId.EDcRecvTime:
								cmd.InputOffs = this.GetByteOffset(this._dcRecvTimeOffs);
								break;

							case ECmdId.EDcSystemTime1:
								cmd.InputOffs = this.GetByteOffset(this._dcSystemTimeBitOffs1);
								cmd.DataLength = this.DcSystemTimeBytelen;
								break;

							case ECmdId.EDcSystemTime2:
								cmd.InputOffs = this.GetByteOffset(this._dcSystemTimeBitOffs2);
								cmd.DataLength = this.DcSystemTimeBytelen;
								break;

							case ECmdId.EDcSystemTimeDifference:
								cmd.InputOffs = this.GetByteOffset(this._dcSystemTimeDifferenceOffs);
								break;

							case ECmdId.EMboxState:
								cmd.InputOffs = this.GetByteOffset(this._mboxStateBitOffs);
								cmd.DataLength = (Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;
								break;

							case ECmdId.EAlStatus:
								cmd.InputOffs = this.GetByteOffset(this._alStatusBitOffs);
								break;

							case ECmdId.ETraceData:
								cmd.InputOffs = this.GetByteOffset(this._traceDataBitOffs);
								break;
						}

						cmd.OutputOffs = cmd.InputOffs;
					}
				}
			}
		}

		/// <summary>
		/// Configured tasks are sorted by TaskId and picked by index; an index past the end yields
		/// a null task configuration. The new task then gets a fresh first frame.
		/// </summary>
		private void CyclicTaskNew(PhyBitOffset phyBitOffset, uint cyclicTaskIdx)
		{
			EcConfigDeviceCyclicTask cfgTask = null;
			List<EcConfigDeviceCyclicTask> cfgTasks = Configuration.Settings.CyclicTasks.OrderBy(t => t.TaskId).ToList(); // The order of CyclicTasks must be given by the TaskIds present in the configured CyclicTasks
			if (cyclicTaskIdx < cfgTasks.Count)
				cfgTask = cfgTasks[(int)cyclicTaskIdx];

#pragma warning disable 618
			this._curCyclicTask = new EcDependencyCyclicTask(Configuration, cfgTask);
#pragma warning restore 618
			Configuration.Dependency.CyclicTasks.Add(this._curCyclicTask);

			this.FrameNew(phyBitOffset);
		}

		/// <summary>
		/// Order matters here: the frame length is reset, the physical start is aligned, and with
		/// headers it is moved past the frame alignment and protocol or VLAN headers. Pending
		/// logical commands are flushed into the previous frame before the new frame replaces
		/// _curFrame. On the first call nothing is pending.
		/// </summary>
		private void FrameNew(PhyBitOffset phyBitOffset)
		{
			// Create logically frame
			this._frameBitlen.Reset();
			phyBitOffset.ByteAlignUp();

			if (this._allocateWithHeaders)
			{
				if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ENoFrameAlignment))
				{
					// No frame align (1500 bytes) for continues Fpga  ->
					// 1536 (2 * 0x300) = Max. 1 MSU per frame ->
					// 1568 (2 * 0x314) max. 1 drop instruction frame
					phyBitOffset.Set(EcPdiUtils.AlignUp(phyBitOffset.Get(), 1536 * 8));
				}

				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders))
				{
					phyBitOffset.Append(16 * 8);
				}

				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag))
				{
					phyBitOffset.Append(4 * 8);
				}
			}

			this._logBitOffset.LaddrFrameAlign();

			// Add logically commands to frame
			this.AddLogicalCmdsToFrame();

			// Create physically frame
			this._curFrame = new EcDependencyFrame();
			this._curCyclicTask.Frames.Add(this._curFrame);
		}

		/// <summary>
		/// Turns each pending logical datagram into a command in the current frame, sets its
		/// offsets from the logical command's Offset, attaches copy info, and then empties the
		/// pending list.
		/// </summary>
		private void AddLogicalCmdsToFrame()
		{
			foreach (EcDependencyLogicalCommand logicalCmd in this._curLogicalCommands)
			{
				EcDependencyCommand devCmd = this._curFrame.CreateLogicalPduCmd(logicalCmd);
				devCmd.InputOffs = this.GetByteOffset(logicalCmd.Offset);
				devCmd.OutputOffs = devCmd.InputOffs;

				EcPdiCopyInfo.PduCmdAttachCopyInfos(Configuration, logicalCmd, devCmd);
			}

			this._curLogicalCommands.Clear();
		}

		/// <summary>
		/// Opens a logical datagram after aligning all three cursors. It charges the frame 10
		/// header bytes, plus 2 more when appendWkc is set, and with headers it moves the physical
		/// cursor by the same amount.
		/// </summary>
		private EcDependencyLogicalCommand NewLogicalDgram(EcDependencySyncUnitPair suPair, PhyBitOffset phyBitOffset, bool appendWkc)
		{
			this.DgramAlign(phyBitOffset);

			uint newLen = 10 * 8;
			if (appendWkc)
				newLen += 2 * 8;
			this._frameBitlen.Append(newLen);

			if (this._allocateWithHeaders) phyBitOffset.Append(newLen);

			EcDependencyLogicalCommand logicalCmd = new EcDependencyLogicalCommand(suPair.CommandType, suPair.WkcIncrement);
			this._curLogicalCommands.Add(logicalCmd);
			this._prevSlave = suPair.SlaveConfig.Settings.PhysAddr;

			return logicalCmd;
		}

		private void DgramAlign(PhyBitOffset phyBitOffset)
		{
			phyBitOffset.ByteAlignUp();
			this._frameBitlen.ByteAlignUp();
			this._logBitOffset.LaddrDgramAlign();
		}

		/// <summary>
		/// A pair with a second sync unit counts as both directions; otherwise its direction is
		/// that of the first sync unit.
		/// </summary>
		private static EcPdoType GetSuDir(EcDependencySyncUnitPair suPair)
		{
			Debug.Assert(suPair.Su1.Type == EcPdoType.EOutput || suPair.Su1.Type == EcPdoType.EInput);

			if (suPair.Su2 != null)
			{
				Debug.Assert(suPair.Su2.Type == EcPdoType.EOutput || suPair.Su2.Type == EcPdoType.EInput);
				return EcPdoType.EBoth;
			}

			if (suPair.Su1.Type == EcPdoType.EOutput)
			{
				return EcPdoType.EOutput;
			}

			return EcPdoType.EInput;
		}

		/// <summary>
		/// Places every pair of a group. Each pair reads a working cursor from the shared cursors
		/// and may start a cyclic task, a frame or a datagram. It then gets its physical offset,
		/// alignment gap and logical address, and writes the cursor back. The flags set before the
		/// loop apply only to the first pair, because they are cleared at the end of each pass.
		/// </summary>
		private void AllocateGroup(EcSyncUnitGroup group)
		{
			if (group.SyncUnitPairs.Count == 0)
				return;

			// A new cyclic task (=> new frame => new dgram) or empty frame has been found.
			// Note: Group order corrensponds to present cyclic task order 
			bool beginNewCyclicTask = false;

			// New frame found
			bool newFrame = false;

			// New datagram found
			bool newDgram = false;

			if (group.GroupSettings.BeginNewCyclicTask)
			{
				beginNewCyclicTask = true;
				newFrame = true;
				newDgram = true;
			}

			// A datagram is also forced when no logical datagram exists yet, for example on the
			// first group.
			if (group.GroupSettings.BeginNewDatagram || this._curLogicalCommand == null)
			{
				newDgram = true;
			}

			uint currSlave = group.SyncUnitPairs[0].SlaveConfig.Settings.PhysAddr;

			foreach (EcDependencySyncUnitPair suPair in group.SyncUnitPairs)
			{
				// A fresh working cursor is used for each pair, so the input and output positions
				// stay separate until WriteOffsets stores the result.
				PhyBitOffset phyBitOffset = new PhyBitOffset();
				phyBitOffset.SetAllocateWithHeaders(this._allocateWithHeaders);

				EcPdoType suPairDir = GetSuDir(suPair);
				this._phyBitOffsets.ReadOffsets(suPairDir, phyBitOffset);
				uint bitLenWithGap = suPair.BitLen;

				// _prevSlave is moved to the last slave on a change of physical address. The
				// working-counter check below can then tell whether this pair adds a new slave to
				// the datagram.
				if (currSlave != suPair.SlaveConfig.Settings.PhysAddr)
				{
					this._prevSlave = currSlave;
					currSlave = suPair.SlaveConfig.Settings.PhysAddr;
				}

				// New datagram found
				if ((this._curLogicalCommand != null && suPair.CommandType != this._curLogicalCommand.CommandType) || suPair.Su1.Information.SeparateSu == true)
				{
					newDgram = true;
				}

				if (beginNewCyclicTask)
				{
					this.CyclicTaskNew(phyBitOffset, suPair.Su1.Information.DependencyCyclicTaskIdx);
				}

				// The fullness check uses the unaligned pair length; a full frame forces both a
				// new frame and a new datagram.
				if (this._frameBitlen.IsFrameFull(bitLenWithGap, newDgram))
				{
					this.FrameNew(phyBitOffset);
					newFrame = true;
					newDgram = true;
				}

				bool useLogicalCommand = suPair.UseLogicalCommand;
				if (useLogicalCommand)
				{
					// appendWkc is false in a new frame and for the very first logical datagram,
					// so no extra 2 bytes are charged then.
					if (newDgram) this._curLogicalCommand = this.NewLogicalDgram(suPair, phyBitOffset, !newFrame && this._curLogicalCommand != null);
					Debug.Assert(this._curLogicalCommand != null);
					this._curLogicalCommand.SyncUnitPairs.Add(suPair);

					// When a continuing datagram reaches another slave, the datagram's working
					// counter grows by that pair's increment.
					if (currSlave != this._prevSlave && !newDgram) // If one datagram is sending to multiple slaves
					{
						this._curLogicalCommand.WorkingCounter += suPair.WkcIncrement;
						this._prevSlave = currSlave;
					}
				}
				else
				{
					// A pair without a logical command gets its own fixed-address datagram: header
					// and working counter are always charged, and the cursor is aligned first.
					this.DgramAlign(phyBitOffset);

					uint dgramHeader = 10 * 8 + 2 * 8; // Header + Wkc
					this._frameBitlen.Append(dgramHeader);
					if (this._allocateWithHeaders) phyBitOffset.Append(dgramHeader);
				}

				suPair.Offset = phyBitOffset.Get();

				// The gap aligns the pair's start. Example: a cursor at 19 with mask 7 aligns to
				// 24, giving a gap of 5. The logical length grows by 5 plus the pair length, and
				// the logical start address is taken after the gap.
				uint groupAlignMask = GetAlignMask(Configuration, group, suPairDir, suPair);
				uint alignedOffsetInBits = EcPdiUtils.MaskAlignUp(phyBitOffset.Get(), groupAlignMask);
				uint bitGap = alignedOffsetInBits - phyBitOffset.Get();

				if (useLogicalCommand)
				{
					this._curLogicalCommand.BitLen += bitGap;
					this._logBitOffset.Append(bitGap);
					suPair.LogicalAddress.StartAddress = this._logBitOffset.Get();

					this._curLogicalCommand.BitLen += bitLenWithGap;
					this._logBitOffset.Append(bitLenWithGap);
				}

				phyBitOffset.Append(bitGap);
				this._frameBitlen.Append(bitGap);
				suPair.Offset += bitGap;

				this._frameBitlen.Append(bitLenWithGap);
				phyBitOffset.Append(bitLenWithGap);

				if (!useLogicalCommand)
				{
					EcDependencySyncUnit su = suPair.Su1;
					EcDependencyPdo pdo = su.PdoList.FirstOrDefault();
					// The fixed command is created only when the first PDO names a sync manager
					// that exists; its length is the sync unit's bit length rounded up to bytes.
					if (pdo != null && pdo.Information.Sm != null && pdo.Information.Sm < su.SlaveConfig.Information.SyncManagers.Count)
					{
						EcInfoSyncManager sm = su.SlaveConfig.Information.SyncManagers[(int)pdo.Information.Sm.Value];
						this._curFrame.CreateFixedPduCmd(su.Type, su.SlaveConfig.Settings.PhysAddr, sm.StartAddress, this.GetByteOffset(su.Offset), EcPdiUtils.ByteAlignUp(su.BitLen) / 8, suPair);
					}
				}

				this._phyBitOffsets.WriteOffsets(suPairDir, phyBitOffset);

				beginNewCyclicTask = false;
				newFrame = false;
				newDgram = false;
			}
		}

		/// <summary>
		/// Counts slaves with mailbox support whose EoE information has the virtual switch port
		/// enabled.
		/// </summary>
		private uint GetVirtualSwitchPortCnt()
		{
			uint virtualSwitchPortCnt = 0;

			foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
			{
				if (cfgSlave.Information.MailboxSupported &&
					cfgSlave.Information.Mailbox.Eoe != null &&
					cfgSlave.Information.Mailbox.Eoe.VirtualSwitchPortEnabled)
				{
					virtualSwitchPortCnt++;
				}
			}

			return virtualSwitchPortCnt;
		}

		/// <summary>
		/// Counts slaves whose FMMU list has an entry of type EMboxstate; the count is used as the
		/// mailbox-state length in bits.
		/// </summary>
		private uint GetMboxStateBitCnt()
		{
			uint mboxStateBitCnt = 0;

			foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
			{
				if (EcInfoFmmu.LookupFirstOf(cfgSlave.Information.Fmmus, EcFmmuType.EMboxstate) != -1)
				{
					mboxStateBitCnt++;
				}
			}

			return mboxStateBitCnt;
		}

		/// <summary>
		/// Extends each slave's SyncUnits list up to the highest Su index named by its FMMUs, and
		/// then by its PDOs. Example: with 1 entry and a highest index of 2, default units for
		/// indexes 1 and 2 are added. A null Max, from an empty list or only null Su values, adds
		/// nothing.
		/// </summary>
		private void AddMissingSyncUnits() // Possibility to overwrite/correct incomplete SyncUnit lists defined in ESI
		{
			// As SMs or SUs are optional the existence of the ESI SyncUnits list might
			// cause an inconsistency. So missing ESI SyncUnits are added if necessary.
			// (The ESI SyncUnit list may contain undefined list items. These are here added as default configured list items.)
			foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
			{
				// Add default SyncUnits (complete list of ESI SyncUnits)
				uint? syncUnitMaxSu = cfgSlave.Information.Fmmus.Max(fmmu => fmmu.Su);

				if (syncUnitMaxSu != null)
				{
					for (int i = cfgSlave.Information.SyncUnits.Count; i <= syncUnitMaxSu; i++)
					{
						cfgSlave.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(cfgSlave.Information));
					}
				}
			}

			foreach (EcConfigSlave cfgSlave in Configuration.Slaves)
			{
				// Add default SyncUnits
				List<EcInfoPdo> pdoList = new List<EcInfoPdo>();
				pdoList.AddRange(cfgSlave.Information.InputPdos);
				pdoList.AddRange(cfgSlave.Information.OutputPdos);
				uint? syncUnitMaxSu = pdoList.Max(pdo => pdo.Su);

				if (syncUnitMaxSu != null)
				{
					for (int i = cfgSlave.Information.SyncUnits.Count; i <= syncUnitMaxSu; i++)
					{
						cfgSlave.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(cfgSlave.Information));
					}
				}

			}
		}

		/// <summary>
		/// For pinned groups with separate input and output offsets, each slave that would use LRW,
		/// meaning LRW is enabled and it has both output and input PDOs with a sync manager, is
		/// reported by name. The group name falls back to "Group n".
		/// </summary>
		private void CheckPinnedGroupsAndLrw(List<EcSyncUnitGroup> pinnedSyncUnitGroups)
		{
			foreach (EcSyncUnitGroup group in pinnedSyncUnitGroups)
			{
				if (!group.GroupSettings.UseSeperateInOutOffset)
				{
					continue;
				}

				foreach (EcConfigSlave cfgSlave in group.Slaves)
				{
					List<EcDependencyPdo> pdoList = cfgSlave.Dependency.ProcessData.PdoList;

					if (this.UseLrw(cfgSlave.Settings.UseLrw, pdoList.Count(pdo => (pdo.Information.Type == EcPdoType.EOutput) && pdo.Information.Sm != null), pdoList.Count(pdo => (pdo.Information.Type == EcPdoType.EInput) && pdo.Information.Sm != null)))
					{
						string name = string.Format("Group {0}", group.GroupNo);
						if (group.GroupSettings != null && !string.IsNullOrEmpty(group.GroupSettings.Name)) name = group.GroupSettings.Name;

						Configuration.EniEngine.Notify(EcEniEngineCode.EErrLrwActivatedForSlaveOfGroup, cfgSlave.Settings.CustomName, name);
					}
				}
			}
		}
		
		private void AllocatePinnedGroups(List<EcSyncUnitGroup> pinnedSyncUnitGroups)
		{
			// Pinned groups get logical addresses from 1u << 30 upward; the start value is kept as
			// a limit to detect whether anything was allocated.
			this._logBitOffset.Set(1u << 30); // Reserve offset for start address of process image (LADDR: Adp | LADR 0-3 | LADR 4-7)
			ulong logBitOffsetLimit = this._logBitOffset.Get();

			// Pinned groups are expected only without header allocation; the assertion checks this
			// in debug builds only.
			Debug.Assert(!this._allocateWithHeaders || pinnedSyncUnitGroups.Count == 0);

			foreach (EcSyncUnitGroup pinnedSyncUnitGroup in pinnedSyncUnitGroups)
			{
				// The cursors jump to the configured byte offsets times 8. With separate offsets,
				// only the directions that have a pinned offset are moved; otherwise input is set
				// and copied to output.
				if (pinnedSyncUnitGroup.GroupSettings.UseSeperateInOutOffset)
				{
					if (pinnedSyncUnitGroup.GetPinnedOffset(EcPdoType.EInput) != null)
					{
						Debug.Assert(pinnedSyncUnitGroup.GroupSettings.PdiInOffset != null);
						this._phyBitOffsets.In.Set((uint)pinnedSyncUnitGroup.GroupSettings.PdiInOffset * 8);
					}

					if (pinnedSyncUnitGroup.GetPinnedOffset(EcPdoType.EOutput) != null)
					{
						Debug.Assert(pinnedSyncUnitGroup.GroupSettings.PdiOutOffset != null);
						this._phyBitOffsets.Out.Set((uint)pinnedSyncUnitGroup.GroupSettings.PdiOutOffset * 8);
					}
				}
				else
				{
					this._phyBitOffsets.In.Set(pinnedSyncUnitGroup.GroupSettings.PdiOffset * 8);
					this._phyBitOffsets.SyncInToOut();
				}

				this.AllocateGroup(pinnedSyncUnitGroup);
				// The maximum is recorded after each pinned group, so later groups and the
				// automatic pass start after the furthest pinned end.
				this._phyBitOffsets.ResetMax();
			}

			// If any logical bits were allocated, the last datagram is closed and both cursors are
			// byte-aligned before the automatic groups.
			if (this._logBitOffset.Get() != logBitOffsetLimit) // Force physical and logically frame align
			{
				this._frameBitlen.TerminateLastDgram(); // Make frame align but keep tail
				this._phyBitOffsets.ByteAlignUp();
			}
		}

		/// <summary>
		/// Each cursor first moves to its own byte-aligned maximum, so automatic groups start after
		/// the pinned data of the same direction. Logical addresses restart at 1u &lt;&lt; 31, or
		/// 1u &lt;&lt; 27 in the two tested compatibility modes.
		/// </summary>
		private void AllocateAutoGroups(List<EcSyncUnitGroup> autoSyncUnitGroups)
		{
			this._phyBitOffsets.ResetMax();
			this._phyBitOffsets.ByteAlignUpMax(); //  Align to max. after pinned input and/or output offsets are allocated

			this._logBitOffset.Set(1u << 31);
			if (EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat2 || EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
			{
				this._logBitOffset.Set(1u << 27);
			}

			ulong logBitOffsetLimit = this._logBitOffset.Get();

			foreach (EcSyncUnitGroup autoSyncUnitGroup in autoSyncUnitGroups)
			{
				this.AllocateGroup(autoSyncUnitGroup);
			}

			if (this._logBitOffset.Get() != logBitOffsetLimit) // Force physical and logically frame align
			{
				this._frameBitlen.TerminateLastDgram(); // Make frame align but keep tail
				this._phyBitOffsets.ByteAlignUp();

				// With headers, both cursors are equal here, and 2 bytes are added for the
				// datagram tail.
				if (this._allocateWithHeaders)
				{
					Debug.Assert(this._phyBitOffsets.In.Get() == this._phyBitOffsets.Out.Get());
					this._phyBitOffsets.Append(2 * 8); // 2 Byte tail
				}
			}

			// Pending logical datagrams are flushed into the current frame, since no further
			// FrameNew call may follow.
			this.AddLogicalCmdsToFrame();
			this._phyBitOffsets.ByteAlignUp();
		}

		/// <summary>
		/// Returns 7 (byte alignment) when either sync unit has a largest variable other than 1
		/// bit, when the device forces byte alignment, or when a pinned group continues a datagram;
		/// otherwise it returns 0 (bit packing). Example: a pair with only 1-bit variables in an
		/// automatic group gets 0.
		/// </summary>
		internal static uint GetAlignMask(EcConfigDevice configDevice, EcSyncUnitGroup group, EcPdoType dir, EcDependencySyncUnitPair suPair)
		{
			uint minAccessSizeSu1 = suPair.Su1.SearchMaximumVariableSize();
			if (minAccessSizeSu1 != 1) minAccessSizeSu1 = 8; // Maximum because of byte align

			uint minAccessSizeSu2 = 0;
			if (dir == EcPdoType.EBoth)
			{
				minAccessSizeSu2 = suPair.Su2.SearchMaximumVariableSize();
				if (minAccessSizeSu2 != 1) minAccessSizeSu2 = 8; // Maximum because of byte align
			}

			if (minAccessSizeSu1 == 8 || minAccessSizeSu2 == 8) return 7;
			if (configDevice.Settings.ByteAlignProcessImage) return 7;
			if (group.GroupSettings.PinGroup && !group.GroupSettings.BeginNewDatagram) return 7;
			return 0;
		}

		/// <summary>
		/// Takes PDOs whose sync manager carries process data. With fmmuIsPresent set, it keeps
		/// only PDOs whose Su has an FMMU of the matching direction; otherwise it keeps only those
		/// without one. A null Su counts as 0.
		/// </summary>
		private static bool IsPdoIncluded(EcConfigSlave slaveCfg, EcInfoPdo p, bool fmmuIsPresent)
		{
			EcInfoSyncManager sm = GetSmForPdo(slaveCfg, p);
			if (sm == null) return false;

			EcFmmuType fmmuType = sm.Type == EcSyncManagerType.EInputs ? EcFmmuType.EInputs : EcFmmuType.EOutputs;

			bool fmmuConfigExists = slaveCfg.Information.Fmmus.Any(fmmu => fmmu.Su.GetValueOrDefault() == p.Su.GetValueOrDefault() && fmmu.Type == fmmuType);

			return fmmuIsPresent ? fmmuConfigExists : !fmmuConfigExists;
		}

		/// <summary>
		/// Returns null for a missing or out-of-range sync manager index, or for a sync manager
		/// that is neither an input nor an output type.
		/// </summary>
		private static EcInfoSyncManager GetSmForPdo(EcConfigSlave slaveCfg, EcInfoPdo p)
		{
			List<EcInfoSyncManager> smList = slaveCfg.Information.SyncManagers;

			if (p.Sm == null || p.Sm >= smList.Count)
				return null;

			EcInfoSyncManager sm = smList[(int)p.Sm];

			return (sm.Type == EcSyncManagerType.EInputs || sm.Type == EcSyncManagerType.EOutputs) ? sm : null;
		}

		/// Returns a SyncUnit containing the PDO set (input or output) for one SyncUnit and one Slave. (If necessary, the SyncUnit will be created.)
		internal static EcDependencySyncUnit CreateSyncUnit(EcConfigSlave slaveCfg, IEnumerable<EcInfoPdo> pdoList, bool fmmuIsPresent, int suIdx)
		{
			List<EcDependencyPdo> pdoSmList = pdoList
				.Where(pdo => IsPdoIncluded(slaveCfg, pdo, fmmuIsPresent) && pdo.Su.GetValueOrDefault() == suIdx)
				.OrderBy(pdo => pdo.Su.GetValueOrDefault())
				.ThenBy(pdo => pdo.Sm)
				.Select(pdo => new EcDependencyPdo(slaveCfg, pdo))
				.ToList();

			if (pdoSmList.Count == 0)
				return null;

			EcDependencySyncUnit su = new EcDependencySyncUnit(slaveCfg, suIdx)
			{
				PdoList = pdoSmList,
				FmmuPresent = fmmuIsPresent
			};

			return su;
		}

		/// <summary>
		/// LRW is used only when it is enabled and the slave has both output and input PDOs.
		/// </summary>
		private bool UseLrw(bool isLrw, int outputSyncUnitCnt, int inputSyncUnitCnt)
		{
			return isLrw && outputSyncUnitCnt > 0 && inputSyncUnitCnt > 0; // OPT: EtherCAT frame size can be reduced if read can't created by write command. Additional effort: Try to split/reduce the logical command if possible instead of exchange a command type. 
		}

		// ReSharper disable once FunctionComplexityOverflow
		private void AddGroupToProcessImage(EcSyncUnitGroup group)
		{
			List<EcDependencySyncUnitPair> syncUnitPairList = new List<EcDependencySyncUnitPair>();
			bool hasPresentSeparateInputOutputSlave = false;

			// Create SyncUnitPairs for each process SyncUnit
			foreach (EcInfoSyncUnit informationSyncUnit in group.EsiSyncUnits)
			{
				EcConfigSlave slaveCfg = informationSyncUnit.InformationSlave.Configuration;
				int syncUnitIdx = slaveCfg.Information.SyncUnits.IndexOf(informationSyncUnit);
				slaveCfg.Dependency.GroupInfo = group;

				bool isLrw = slaveCfg.Settings.UseLrw;
				// In this mode a slave that needs separate read and write loses LRW and stops the
				// command-type unification below.
				if (Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame) // Logical read (LRD or FPRD) and LWR (FPWR or BWR) are placed in different frames
				{
					isLrw = !slaveCfg.Information.UseLrdLwr && slaveCfg.Settings.UseLrw;
					if (slaveCfg.Information.UseLrdLwr) hasPresentSeparateInputOutputSlave = true;
				}

				// Create SyncUnitPairs For present Inputs and Outputs
				EcDependencySyncUnit outputSu = CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, true, syncUnitIdx);
				EcDependencySyncUnit inputSu = CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, true, syncUnitIdx);

				// PDOs without an FMMU are never paired for LRW.
				AddSuPair(syncUnitPairList, outputSu, inputSu, isLrw && outputSu != null && inputSu != null);

				// Create SyncUnitPairs For missing Inputs and Outputs
				outputSu = CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, false, syncUnitIdx);
				inputSu = CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, false, syncUnitIdx);
				AddSuPair(syncUnitPairList, outputSu, inputSu, false);
			}

			List<EcDependencySyncUnitPair> removeSyncUnitPairList = syncUnitPairList.Where(p => p.BitLen == 0).ToList();
			foreach (EcDependencySyncUnitPair suPair in removeSyncUnitPairList)
			{
				syncUnitPairList.Remove(suPair);
			}

			if (!hasPresentSeparateInputOutputSlave && Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
			{
				// Set read (LRD or FPRD) and write (LWR FPWR or BWR) commands in case of LRW frame=command mode
				int inOutCnt = 0;
				int inCnt = 0;
				int outCnt = 0;

				foreach (EcDependencySyncUnitPair suPair in syncUnitPairList)
				{
					if (!suPair.UseLogicalCommand)
					{
						continue;
					}

					if (suPair.Su2 != null) // Input and Output, enabled or disabled
					{
						inOutCnt++;
					}
					else if (suPair.Su1.Type == EcPdoType.EInput)
					{
						inCnt++;
					}
					else if (suPair.Su1.Type == EcPdoType.EOutput)
					{
						outCnt++;
					}
				}

				foreach (EcDependencySyncUnitPair suPair in syncUnitPairList)
				{
					if (!suPair.UseLogicalCommand)
					{
						continue;
					}

					// Example: 2 input-only pairs and 0 output-only pairs make every logical pair
					// LRD; 1 input and 1 output pair, or any both-direction pair, make them all
					// LRW.
					if (((inCnt > 0 && outCnt > 0) || inOutCnt > 0))
					{
						suPair.CommandType = EcProcessDataCommandType.ELrw;
					}
					else if (inCnt > 0)
					{
						suPair.CommandType = EcProcessDataCommandType.ELrd;
					}
					else if (outCnt > 0)
					{
						suPair.CommandType = EcProcessDataCommandType.ELwr;
					}
				}
			}

			// Order SyncUnitPairs
			IOrderedEnumerable<EcDependencySyncUnitPair> syncUnitPairs = syncUnitPairList
				.Cast<EcDependencySyncUnitPair>()
				.OrderBy(suPair => suPair.CommandType)
				.ThenByDescending(suPair => suPair.SlaveConfig.Dependency.AutoIncrementAddress); // To be compatible with INtime...

			// Store ordered SyncUnitPairs in the group and in the slaves of the group
			group.SyncUnitPairs = syncUnitPairs.ToList();

			Configuration.Dependency.SyncUnitPairs.AddRange(group.SyncUnitPairs);
		}

		/// <summary>
		/// The output sync unit becomes the first unit when present. With useLrw, both units share
		/// one pair; otherwise the input gets its own pair. Example: output and input without LRW
		/// give two single pairs, output first.
		/// </summary>
		internal static void AddSuPair(List<EcDependencySyncUnitPair> syncUnitPairList, EcDependencySyncUnit outSu, EcDependencySyncUnit inSu, bool useLrw)
		{
			if (outSu == null && inSu == null)
				return;

			EcDependencySyncUnit su1 = outSu ?? inSu;
			EcDependencySyncUnit su2 = (su1 == outSu) ? inSu : outSu;

			EcDependencySyncUnitPair ioSuPair = new EcDependencySyncUnitPair(useLrw); // For now incomplete logical commands are allowed
			ioSuPair.Add(su1);
			syncUnitPairList.Add(ioSuPair);

			if (su2 == null)
				return;

			if (useLrw)
			{
				ioSuPair.Add(su2);
			}
			else
			{
				ioSuPair = new EcDependencySyncUnitPair(false); // For now incomplete logical commands are allowed
				ioSuPair.Add(su2);
				syncUnitPairList.Add(ioSuPair);
			}
		}

		/// <summary>
		/// Returns the pairs of the given direction plus both-direction pairs, ordered by physical
		/// offset.
		/// </summary>
		private IEnumerable<EcDependencySyncUnitPair> GetSuList(EcPdoType dir)
		{
			// Check if parameter 'dir' contains 'EBoth';
			Debug.Assert(dir == EcPdoType.EOutput || dir == EcPdoType.EInput);
			return Configuration.Dependency.SyncUnitPairs.Cast<EcDependencySyncUnitPair>()
				.Select(suPair => new { suPair, curDir = GetSuDir(suPair) })
				.Where(a => a.curDir == dir || a.curDir == EcPdoType.EBoth)
				.OrderBy(a => a.suPair.Offset)
				.Select(a => a.suPair);
		}

		/// <summary>
		/// Walks the pairs in offset order and tracks where the previous one ended. Example: a pair
		/// at 0 with length 16 ends at 16, and a next pair at 8 overlaps; that pair is reported
		/// through Notify with both slave addresses and returned.
		/// </summary>
		private EcDependencySyncUnitPair GetFirstOverlapping(EcPdoType dir)
		{
			IEnumerable<EcDependencySyncUnitPair> suList = this.GetSuList(dir);
			uint suIoEndOff = 0;
			EcDependencySyncUnitPair suIoEnd = null;

			foreach (EcDependencySyncUnitPair suPair in suList)
			{
				if (suPair.Offset < suIoEndOff)
				{
					string inOutName = "?";
					if (suPair.Su2 != null)
					{
						inOutName = "'Input/Output'";
					}

					if (dir == EcPdoType.EInput)
					{
						inOutName = "'Input'";
					}
					else if (dir == EcPdoType.EOutput)
					{
						inOutName = "'Output'";
					}

					// ReSharper disable once HeuristicUnreachableCode
					// ReSharper disable once ConditionIsAlwaysTrueOrFalse
					Debug.Assert(suIoEnd != null);
					Configuration.EniEngine.Notify(EcEniEngineCode.EErrOverlappingOffsets, inOutName, suIoEnd.SlaveConfig.Settings.PhysAddr, suPair.SlaveConfig.Settings.PhysAddr);

					return suPair;
				}

				suIoEndOff = suPair.Offset + suPair.BitLen;
				suIoEnd = suPair;
			}

			return null;
		}

		/// <summary>
		/// Places trace variables from the given bit offset. Variables of 8 bits or more are
		/// byte-aligned, and the gap counts toward the size; variables linked to slave-to-slave
		/// traffic get no offset here and are appended at the end. Example from 100: a 1-bit
		/// variable at 100, then a 16-bit one at 104 after a 3-bit gap, for 20 bits, aligned to 24,
		/// which is 3 bytes.
		/// </summary>
		private uint GenerateTraceVariables(uint bitOffset)
		{
			uint bitSize = 0;

			Configuration.Dependency.TraceVariables.Clear();

			if (Configuration.Settings.TraceVariables.Count > 0)
			{
				List<EcDependencyTraceVariable> traceVariables = new List<EcDependencyTraceVariable>();

				foreach (EcConfigDeviceTraceVariable cfgTraceVar in Configuration.Settings.TraceVariables)
				{
					EcDependencyTraceVariable traceVariable = new EcDependencyTraceVariable(cfgTraceVar);

					if (EcDependencyMasterSyncUnit.IsTraceVariableConnectedToS2SInCycle(Configuration, cfgTraceVar))
					{
						traceVariables.Add(traceVariable);
					}
					else
					{
						if (cfgTraceVar.BitSize >= 8)
						{
							uint alignedBitOffset = EcPdiUtils.ByteAlignUp(bitOffset);
							bitSize += alignedBitOffset - bitOffset;
							bitOffset = alignedBitOffset;
						}

						traceVariable.BitOffset = bitOffset;
						bitOffset += traceVariable.Settings.BitSize;
						bitSize += traceVariable.Settings.BitSize;

						Configuration.Dependency.TraceVariables.Add(traceVariable);
					}
				}

				if (traceVariables.Count > 0)
					Configuration.Dependency.TraceVariables.AddRange(traceVariables);

				bitSize = EcPdiUtils.ByteAlignUp(bitSize);
			}

			return bitSize / 8;
		}

		/// <summary>
		/// The input check runs first, and the output check runs only when no input overlap was
		/// found; each check reports through Notify.
		/// </summary>
		private void CheckOverlappingOffsets()
		{
			// Check input offsets
			if (this.GetFirstOverlapping(EcPdoType.EInput) == null && this.GetFirstOverlapping(EcPdoType.EOutput) == null)
			{
			}
		}

		/// <summary>
		/// A slave with a nonzero member count opens a new group number that covers it and the
		/// following slaves. Example: a count of 3 gives the next three slaves group 1, and a later
		/// slave with count 0 gets DefaultGroupNo.
		/// </summary>
		private void NormalizeGroupHeads(EcDependencySlave depSlave)
		{
			EcConfigSlave cfgSlv = depSlave.Configuration;
			EcConfigSlaveGroupSettings grp = cfgSlv.Settings.GroupSettings;
			uint groupMemberCnt = grp.GroupMemberCnt;

			if (groupMemberCnt != 0)
			{
				if (DraneZa.Logger.InternalError.DebugAssert(this._grpMembersLeft == 0, null))
					return;
				this._currentGrpNo++;
				this._grpMembersLeft = groupMemberCnt;
			}

			depSlave.GroupNo = this._grpMembersLeft == 0 ? EcPdiLayoutDefault.DefaultGroupNo : this._currentGrpNo;
			if (this._grpMembersLeft != 0)
				this._grpMembersLeft--;
		}
	}
}
