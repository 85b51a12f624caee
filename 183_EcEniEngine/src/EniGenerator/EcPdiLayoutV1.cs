/*
 * Lays out the cyclic process image and the EtherCAT frames for a configured device. Generate
 * numbers the slaves, builds sync unit pairs for each group, then walks the pinned and the
 * automatic groups, giving each pair a physical bit offset in the input and output images, a
 * logical address and a frame. Two cursors drive the walk: PhyBitOffsets holds separate input and
 * output bit positions with a high-water mark, and LogBitOffset holds the logical address that
 * logical datagrams advance. Logical commands wait in a pending list and join a frame only when
 * the next frame starts or allocation ends, so frame size checks count them separately. Most
 * administrative commands are created before process data, but their image space is reserved after
 * all groups, and UpdateCmdOffsets writes those offsets back once the image size is fixed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
	internal class EcPdiLayoutV1 : EcDependencyProcessImage
	{

		/// <summary>
		/// Logical bit address cursor, advanced by every logical datagram's bits including
		/// alignment gaps; it is kept as ulong while Set and Append take 32-bit values.
		/// </summary>
		public class LogBitOffset
		{

			ulong logBitOffset;

			public void Reset ()
			{
				this.logBitOffset = 0;
			}

			public ulong Get ()
			{
				return this.logBitOffset;
			}

			public void Set (UInt32 value)
			{
				this.logBitOffset = value;
			}

			public void Append (UInt32 value)
			{
				this.logBitOffset += value;
			}

			/// <summary>
			/// Called through DgramAlign when a datagram opens: rounds the logical bit address up
			/// with mask 0x3FFF so each datagram begins on that boundary.
			/// </summary>
			public void LaddrDgramAlign ()
			{
				this.logBitOffset = EcPdiUtils.MaskAlignUp(this.logBitOffset, 0x3FFFul);
			}

			/// <summary>
			/// Called from FrameNew: the same rounding with the wider mask 0x7FFFFF, so the logical
			/// commands of each frame start on a coarser boundary than datagrams do.
			/// </summary>
			public void LaddrFrameAlign ()
			{
				this.logBitOffset = EcPdiUtils.MaskAlignUp(this.logBitOffset, 0x7FFFFFul);
			}
		}



		/// <summary>
		/// Pair of physical cursors, one for each image direction. They advance independently
		/// because an input-only sync unit takes input image space but no output space; bulk
		/// operations reach both through Offsets.
		/// </summary>
		public class PhyBitOffsets
		{

			public PhyBitOffsets ()
			{
				this.In = new PhyBitOffset();
				this.Out = new PhyBitOffset();
				// Holds the same two instances as In and Out, so a change made through either name
				// is seen through both.
				this.Offsets = new [] { this.In, this.Out };
			}


			public PhyBitOffset In { get; private set; }
			public PhyBitOffset Out { get; private set; }
			public PhyBitOffset[] Offsets { get; private set; }

			public void Set (UInt32 value)
			{
				foreach(var offset in this.Offsets)
					offset.Set(value);
			}

			public void Append (UInt32 value)
			{
				foreach(var offset in this.Offsets)
					offset.Append(value);
			}

			public void SetMax (UInt32 value)
			{
				foreach(var offset in this.Offsets)
					offset.SetMax(value);
			}

			public void ResetMax ()
			{
				foreach(var offset in this.Offsets)
					offset.ResetMax();
			}

			public void ByteAlignUp ()
			{
				foreach(var offset in this.Offsets)
					offset.ByteAlignUp();
			}

			public void ByteAlignUpMax ()
			{
				foreach(var offset in this.Offsets)
					offset.ByteAlignUpMax();
			}

			/// <summary>
			/// Copies only the current offset, not the high-water mark; it is used after each
			/// administrative allocation, which advances only In.
			/// </summary>
			public void SyncInToOut ()
			{
				this.Out.Set(this.In);
			}

			/// <summary>
			/// Gives the loop cursor of a pair its start offset. A combined input/output pair must
			/// sit at one offset in both images, so the larger cursor is used and both are moved
			/// there; e.g. In=40 and Out=24 both become 40, skipping output bits 24 to 39.
			/// </summary>
			public void ReadOffsets (EcPdoType dir, PhyBitOffset phyBitOffset)
			{
				if (dir == EcPdoType.EInput)
					phyBitOffset.Set(this.In);
				else if (dir == EcPdoType.EOutput)
					phyBitOffset.Set(this.Out);
				else {
					phyBitOffset.Set(PhyBitOffset.Max(this.In, this.Out));
					this.In.Set(phyBitOffset);
					this.Out.Set(phyBitOffset);
				}
			}

			/// <summary>
			/// Writes the loop cursor back only into the directions the pair used, so an
			/// output-only pair leaves the input cursor untouched.
			/// </summary>
			public void WriteOffsets (EcPdoType dir, PhyBitOffset phyBitOffset)
			{
				switch(dir)
				{
					case EcPdoType.EBoth:
						this.In.Set(phyBitOffset);
						this.Out.Set(phyBitOffset);
						break;
					case EcPdoType.EOutput:
						this.Out.Set(phyBitOffset);
						break;
					case EcPdoType.EInput:
						this.In.Set(phyBitOffset);
						break;
				}
			}

		}



		/// <summary>
		/// One physical bit cursor with a high-water mark; Set and Append never move the mark, only
		/// SetMax and ResetMax do.
		/// </summary>
		public class PhyBitOffset
		{

			UInt32 phyBitOffset, phyMaxBitOffset;

			public void Reset ()
			{
				this.phyBitOffset = 0;
				this.phyMaxBitOffset = 0;
			}

			public UInt32 Get ()
			{
				return this.phyBitOffset;
			}

			public void Set (UInt32 value)
			{
				this.phyBitOffset = value;
			}

			public void Append (UInt32 value)
			{
				this.phyBitOffset += value;
			}

			public void Set (PhyBitOffset value)
			{
				this.phyBitOffset = value.phyBitOffset;
			}

			public void SetMax (UInt32 value)
			{
				this.phyMaxBitOffset = value;
			}

			/// <summary>
			/// Raises the mark to the current offset when that is higher and never lowers it;
			/// pinned groups call it after each group so the highest end reached is kept even when
			/// the next group restarts lower.
			/// </summary>
			public void ResetMax ()
			{
				this.phyMaxBitOffset = Math.Max(this.phyBitOffset, this.phyMaxBitOffset);
			}

			public void ByteAlignUp ()
			{
				this.phyBitOffset = EcPdiUtils.ByteAlignUp(this.phyBitOffset);
			}

			/// <summary>
			/// Jumps the cursor to the byte-aligned mark, e.g. a mark of 45 bits gives an offset of
			/// 48.
			/// </summary>
			public void ByteAlignUpMax ()
			{
				this.phyBitOffset = EcPdiUtils.ByteAlignUp(this.phyMaxBitOffset);
			}

			/// <summary>
			/// Reserves one datagram payload and returns the bit offset where it starts. With
			/// headers it byte-aligns, skips 10 header bytes, then adds 2 WKC bytes after the
			/// payload: from offset 3 with 4 payload bytes it returns 88 and ends at 136. Without
			/// headers, from 3 it returns 3 unaligned and ends at ByteAlignUp(35) = 40.
			/// </summary>
			public UInt32 AllocateAndTerminateDgram (UInt32 payloadBytelen, bool withHeaders)
			{
				if (withHeaders) {
					this.phyBitOffset = EcPdiUtils.ByteAlignUp(this.phyBitOffset);
					// DGRAM header, 10 bytes
					this.phyBitOffset += 10 * 8;
				}

				UInt32 result = this.phyBitOffset;

				this.phyBitOffset = EcPdiUtils.ByteAlignUp(this.phyBitOffset + /* Payload SU */ payloadBytelen * 8);

				// WKC in the DGRAM tail
				if (withHeaders)
					this.phyBitOffset += 2 * 8;

				return result;
			}

			/// <summary>
			/// Compares the current offsets only; the marks are ignored.
			/// </summary>
			public static UInt32 Max (PhyBitOffset val1, PhyBitOffset val2)
			{
				return Math.Max(val1.phyBitOffset, val2.phyBitOffset);
			}
		}

		/// <summary>
		/// Returns the mask AllocateGroup applies to the start offset of a pair: 7 byte-aligns it,
		/// 0 keeps the exact bit. Bit packing happens only when every variable of the pair is a
		/// single bit, byte alignment is not forced for the device, and the group is not pinned
		/// while continuing the current datagram.
		/// </summary>
		internal static UInt32 GetAlignMask (EcConfigDevice configDevice, EcSyncUnitGroup group, EcPdoType dir, EcDependencySyncUnitPair suPair)
		{
			UInt32 sizeSu1 = suPair.Su1.SearchMaximumVariableSize();
			// Any maximum variable size other than 1, including 0 for a unit without variables, is
			// treated as byte-sized.
			if (sizeSu1 != 1)
				sizeSu1 = 8;
			// For single-direction pairs this stays 0, which never triggers alignment.
			UInt32 sizeSu2 = 0;
			if (dir == EcPdoType.EBoth) {
				sizeSu2 = suPair.Su2.SearchMaximumVariableSize();
				if (sizeSu2 != 1)
					sizeSu2 = 8;
			}

			// byte align if odd variables are used.
			if (sizeSu1 == 8 || sizeSu2 == 8)
				return 7;
			
			if (configDevice.Settings.ByteAlignProcessImage)
				return 7;

			// byte align if group is pinned and it is allowed to begin a new datagram mid way.
			if (group.GroupSettings.PinGroup && !group.GroupSettings.BeginNewDatagram)
				return 7;

			return 0;
		}

		/// <summary>
		/// Group numbering state that NormalizeGroupHeads carries across the slave loop in
		/// Generate.
		/// </summary>
		private UInt32 _grpMembersLeft = 0;
		private UInt32 _currentGrpNo = 0;

		private EcDependencyFrame _curFrame = null;
		private EcDependencyLogicalCommand _curLogicalCommand = null;
		/// <summary>
		/// Logical commands opened in the current frame but not yet turned into PDU commands;
		/// AddLogicalCmdsToFrame moves them into _curFrame and empties the list.
		/// </summary>
		private List<EcDependencyLogicalCommand> _curLogicalCommands = new List<EcDependencyLogicalCommand>();
		private EcDependencyCyclicTask _curCyclicTask = null;

		/// <summary>
		/// Physical address of the last slave whose WKC increment was counted in the current
		/// logical command.
		/// </summary>
		private UInt32 _prevSlave = 0;
		private PhyBitOffsets _phyBitOffsets = new PhyBitOffsets();
		private LogBitOffset _logBitOffset = new LogBitOffset();

		/// <summary>
		/// Bit offsets and lengths recorded during allocation of administrative data; they stay in
		/// bits until UpdateCmdOffsets turns them into byte offsets.
		/// </summary>
		private UInt32 _mboxStateBitlen = 0;
		private UInt32 _mboxStateBitOffs = 0;

		private UInt32 _dcSystemTimeBitOffs1 = 0;
		private UInt32 _dcSystemTimeBitOffs2 = 0;
		private UInt32 _dcSystemTimeDifferenceOffs = 0;
		private UInt32 _dcRecvTimeOffs = 0;

		private UInt32 _alStatusBitOffs = 0;

		private UInt32 _traceDataBitOffs;

		/// <summary>
		/// Byte size shared by the input and output images, set near the end of Generate.
		/// </summary>
		private UInt32 _imageByteSize;

		public const UInt32 DefaultGroupNo = 0;

		/// <summary>
		/// 8 when 64-bit system time is configured, else 4; command creation and offset allocation
		/// both use it, so the two agree.
		/// </summary>
		private UInt32 DcSystemTimeBytelen {
			get
			{
				return (UInt32)(Configuration.Settings.Dc.SystemTime64Bit ? 8 : 4);
			}
		}

		public EcPdiLayoutV1 (EcConfigDevice cfg) : base(cfg)
		{
		}

		/// <summary>
		/// The order of steps matters: slaves are numbered and registered before groups are built,
		/// groups are built before allocation, and allocation ends before the image size is known;
		/// the later passes (S2SInCycle, splitting, WKC, copy infos) work on the finished frames.
		/// </summary>
		public override bool Generate ()
		{
			this.Configuration.Dependency.Master.Update();
			this._grpMembersLeft = 0;
			this._currentGrpNo = 0;

			// reset layout variables
			this._phyBitOffsets.In.Reset();
			this._phyBitOffsets.Out.Reset();
			this._logBitOffset.Reset();
			this._curFrame = null;
			this._curLogicalCommand = null;
			this._curLogicalCommands.Clear();
			this._curCyclicTask = null;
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

			// gather mbox state info
			UInt32 expectedMailboxState = 0;

			// gather eni slaves (non invisible with autoincrement addr)
			int expectedAutoIncrementAddress = 0;
			// One mailbox state bit per slave that has a mailbox-state FMMU; this count sizes the
			// mailbox state datagram and the later state check.
			UInt32 mboxStateBitCnt = this.GetMboxStateBitCnt();
			foreach(var cfgSlave in this.Configuration.Slaves)
			{
				EcDependencySlave depSlave = cfgSlave.Dependency;
				System.Diagnostics.Debug.Assert(null != depSlave, "depSlave != null");

				// Must run in slave order: a slave with a non-zero member count opens a group that
				// the slaves after it join.
				this.NormalizeGroupHeads(depSlave);

				if (!depSlave.Configuration.Information.Invisible)
				{
					// Visible slaves get 0, -1, -2, ... in list order; invisible slaves are
					// skipped and use up no number.
					depSlave.AutoIncrementAddress = expectedAutoIncrementAddress--;
				}

				depSlave.UpdateNoPdi();

				if (depSlave.Configuration.Information.MailboxSupported)
				{
					if (depSlave.Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EMboxState)
					{
						// In mailbox-state mode slaves get consecutive status bit addresses 0, 1,
						// 2, ...; other mailbox slaves get none.
						depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = expectedMailboxState++;
					}
					else
					{
						depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = null;
					}
				}
				
				this.Configuration.Dependency.Slaves.Add(depSlave);
			}

			EcDependencyDc.SetReferenceClock(this.Configuration);

			this._mboxStateBitlen = mboxStateBitCnt;

			// Must run before groups are built, because AddGroupToProcessImage looks sync units up
			// by their index in the slave's SyncUnits list.
			this.AddMissingSyncUnits();

			EcDependencyMasterSyncUnit.CreateSyncUnitGroups(this.Configuration);

			// Pinned groups are placed at their configured offsets first; automatic groups follow
			// after the highest end the pinned groups reached.
			var syncUnitGroupsPinned = this.Configuration.Dependency.AllSyncUnitGroups.Cast<EcSyncUnitGroup>().Where(grp => grp.GroupSettings.PinGroup).ToList();
			var syncUnitGroupsNonPinned = this.Configuration.Dependency.AllSyncUnitGroups.Cast<EcSyncUnitGroup>().Where(grp => !grp.GroupSettings.PinGroup).ToList();

			this.CheckPinnedGroupsAndLrw(syncUnitGroupsPinned);
			foreach(var syncUnitGroup in this.Configuration.Dependency.AllSyncUnitGroups)
			{
				// Builds and sorts the pairs of each group and adds them to the configuration-wide
				// pair list that GenerateVariables and the overlap check read.
				this.AddGroupToProcessImage(syncUnitGroup);
			}


			// the AllocateXXX functions will check whether the groups exist.
			if (null == this.Configuration.Dependency.AllSyncUnitGroups)
				return false;

			#region determine process image layout

			// The first cyclic task and its first frame start at bit 0; both directions and their
			// marks are then set to the same point.
			this._phyBitOffsets.In.Set(0);
			this.CyclicTaskNew(this._phyBitOffsets.In, 0);
			this._phyBitOffsets.Set(this._phyBitOffsets.In.Get());
			this._phyBitOffsets.SetMax(this._phyBitOffsets.In.Get());

			// These commands only go into the current frame; their image space is reserved later
			// in MakeAdminCommandsAfter.
			this.MakeAdminCommandsBefore();

			this.AllocatePinnedGroups(syncUnitGroupsPinned);
			this.AllocateAutoGroups(syncUnitGroupsNonPinned);


			// Allocation may have opened further cyclic tasks; the commands created from here on
			// go into the last frame of the first task.
			var cyclicTask = this.Configuration.Dependency.CyclicTasks[0];
			this._curCyclicTask = cyclicTask;
			this._curFrame = cyclicTask.Frames.LastOrDefault();

			// Continues after whichever direction ends further, so administrative data lands
			// behind the process data of both images.
			this._phyBitOffsets.Set(PhyBitOffset.Max(this._phyBitOffsets.In, this._phyBitOffsets.Out));

			this.MakeAdminCommandsAfter();

			// Trace variable offsets start at the current output end; AllocateTraceData then
			// reserves their block from the input cursor, which the administrative allocations
			// have just synced to the same value.
			UInt32 traceDataByteLen = GenerateTraceVariables(this._phyBitOffsets.Out.Get());
			if (0 != traceDataByteLen)
			{
				this.MakeCmdTraceData(traceDataByteLen);
				this.AllocateTraceData(traceDataByteLen);
			}
			// The administrative allocations end byte aligned and copy In to Out, so both images
			// end on the same whole byte.
			System.Diagnostics.Debug.Assert(this._phyBitOffsets.In.Get() == this._phyBitOffsets.Out.Get());
			System.Diagnostics.Debug.Assert(0 == this._phyBitOffsets.In.Get() % 8);
			// This one byte count serves as both the input and the output image size.
			this._imageByteSize = this._phyBitOffsets.In.Get() / 8;
			this._imageByteSize = this.OnAlignProcessImage(this._imageByteSize);

			this._phyBitOffsets.SyncInToOut();

			// Turns the recorded bit offsets of administrative data into command offsets now that
			// the layout is final.
			UpdateCmdOffsets();
			this.CheckOverlappingOffsets();

			EcPdiS2SInCycle.UpdateS2SInCycle(this.Configuration);

			// Command splitting can only work after the S2SInCycle DGRAM was created.
			if (!this.Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EDisableCommandSplitting))
			{
				EcPdiCmdSplitting.SplitCommands(this.Configuration);
			}

			EcPdiMsu.CalculateSize(this.Configuration);
			EcDependencyEtherCatP.Calculate(this.Configuration);
			
			// Slave data that depend on PDI offsets are refreshed only after splitting and sizing
			// have settled the frames.
			foreach(var depSlave in this.Configuration.Dependency.Slaves)
			{
				depSlave.UpdateWithPdi();
			}

			// DC S2SInCycle
			EcPdiS2SInCycle.UpdateS2SInCycle2(this.Configuration, this._curCyclicTask);

			// adjust DGRAM WKCs
			EcPdiWkc.RecalcWkc(this.Configuration);

			// adjust slave copies
			EcPdiCopyInfo.PatchCopyLinks(this.Configuration);
			EcPdiCopyInfo.FilterDuplicateCopyInfos(this.Configuration);
			EcPdiCopyInfo.MergeCopyInfos(this.Configuration);

			// Patch S2SInCycle sources
			EcPdiS2SInCycle.PatchTraceVariables(this.Configuration);

			EcPdiMsu.PatchSyncUnitsOfPdos(this.Configuration);

			// check mailbox state
			this.Configuration.Dependency.Master.UpdateMailboxStates(mboxStateBitCnt);

			// check eoe ports enabled for the virtual switch
			UInt32 virtualSwitchPortCnt = GetVirtualSwitchPortCnt();
			this.Configuration.Dependency.Master.UpdateEoe(virtualSwitchPortCnt);

			#endregion

			return true;
		}

		/// <summary>
		/// Lists the variables of one direction: PDO variables of each pair half of that type, then
		/// trace variables for outputs, then the alias variables of slaves whose direction matches.
		/// A combined pair gives its output half only to the output list and its input half only to
		/// the input list.
		/// </summary>
		public override List<EcDependencyProcessImage.Variable> GenerateVariables (EcPdoType type)
		{
			List<EcDependencyProcessImage.Variable> variables = new List<Variable>();

			// from entire process image
			foreach(EcDependencySyncUnitPair suPair in this.Configuration.Dependency.SyncUnitPairs)
			{
				// get variables from first part of sync unit pair
				if ((null != suPair.Su1) && (suPair.Su1.Type == type))
				{
					foreach(var pdo in suPair.Su1.PdoList)
						EcDependencyProcessImage.GenerateVariablesOfPdo(pdo, variables);
				}

				// get variables from second part of sync unit pair
				if ((null != suPair.Su2) && (suPair.Su2.Type == type))
				{
					foreach(var pdo in suPair.Su2.PdoList)
						EcDependencyProcessImage.GenerateVariablesOfPdo(pdo, variables);
				}
			}

			// only translate trace variables for output
			if (type == EcPdoType.EOutput)
			{
				// then add trace variables
				foreach(EcDependencyTraceVariable traceVar in this.Configuration.Dependency.TraceVariables)
				{
					// Trace variables use the bit offset set in GenerateTraceVariables.
					Variable v = new EcDependencyProcessImage.Variable
					{
						Name = traceVar.Settings.Name,
						Datatype = traceVar.Settings.DataType,
						BitLen = traceVar.Settings.BitSize,
						BitOffs = traceVar.BitOffset
					};
					variables.Add(v);
				}
			}

			// from slave process data that aren't in any process data image (fsoe, for example)
			foreach(var depSlave in this.Configuration.Dependency.Slaves)
			{
				foreach(EcDependencyVariableAlias alias in depSlave.AliasList)
				{
					// For any type other than EOutput, aliases whose IsOutput is false go to the
					// list.
					bool isOut = (type == EcPdoType.EOutput);
					if ((isOut && alias.Information.IsOutput) || (!isOut && !alias.Information.IsOutput))
					{
						Variable v = new EcDependencyProcessImage.Variable
						{
							Name = alias.Name,
							Datatype = alias.Information.DataType,
							BitLen = alias.Information.BitSize,
							BitOffs = alias.Offset
						};
						variables.Add(v);
					}
				}
			}

			return variables;
		}

		/// <summary>
		/// Input and output images share one size.
		/// </summary>
		public override UInt32 GetImageInByteSize ()
		{
			return this._imageByteSize;
		}

		public override UInt32 GetImageOutByteSize ()
		{
			return this._imageByteSize;
		}

		/// <summary>
		/// The AL status read comes first unless the layout option moves it to the end, then the DC
		/// time, DC time difference and mailbox state commands follow.
		/// </summary>
		protected virtual void MakeAdminCommandsBefore()
		{
			if (!this.Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
				this.MakeCmdAlStatus();

			this.MakeCmdsDcTime();
			this.MakeCmdDcTimeDiff();
			
			this.MakeCmdMboxState();
		}

		/// <summary>
		/// Image space is reserved in the order AL status, DC time difference, DC time, mailbox
		/// state, each as a header-less block, whatever the command order in the frame.
		/// </summary>
		protected virtual void MakeAdminCommandsAfter()
		{
			if (this.Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
				this.MakeCmdAlStatus();

			this.AllocateAlStatus();
			this.AllocateDcTimeDiff();
			this.AllocateDcTime();
			this.AllocateMboxState();
		}

		/// <summary>
		/// Only with a DC-capable slave and sync window monitoring; the frame check reserves a
		/// 4-byte payload.
		/// </summary>
		protected void MakeCmdDcTimeDiff()
		{
			if (null == this.Configuration.Dependency.FirstDcEnabledSlave)
				return;

			if (this.Configuration.Settings.Dc.SyncWindowMonitoring)
			{
				if (this.IsFrameFull(4 * 8, true))
					this.FrameNew(this._phyBitOffsets.In);

				if ((null != this.Configuration.Dependency.FirstDcEnabledSlave)
					&& this.Configuration.Settings.Dc.SyncWindowMonitoring)
				{
					this._curFrame.CreateDcBrdCmd();
				}
			}
		}

		/// <summary>
		/// Opens a new frame first if 2 more payload bytes in a new datagram would pass the frame
		/// limit.
		/// </summary>
		protected void MakeCmdAlStatus ()
		{
			if (this.IsFrameFull(2 * 8, true))
				this.FrameNew(this._phyBitOffsets.In);
			
			// Invisible slaves are not counted, matching the auto-increment numbering in Generate.
			int cnt = this.Configuration.Dependency.Slaves.Count(slave => !slave.Configuration.Information.Invisible);
			this._curFrame.CreateReadAlStatusCmd(cnt);
		}

		protected void MakeCmdMboxState ()
		{
			if (0 == this._mboxStateBitlen)
				return;

			// Mailbox state bits round up to whole bytes, or to the word boundary when
			// word-aligned datagrams are set; e.g. 11 bits byte-aligned give 2 bytes.
			// AllocateMboxState and UpdateCmdOffsets use the same formula, so all three agree.
			UInt32 bytelen = (this.Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;
			if (this.IsFrameFull(bytelen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);
			
			this._curFrame.CreateMboxstateCmd(bytelen);
		}

		protected void MakeCmdsDcTime ()
		{
			if (null == this.Configuration.Dependency.FirstDcEnabledSlave)
				return;
	
			// Frame space estimate: the system time length, plus 4 for the NOP receive-time
			// command, plus a second system time length in bus-shift mode; e.g. 64-bit time with
			// NOP and bus shift gives 8 + 4 + 8 = 20 bytes.
			UInt32 cmdPayloadBytelen = this.DcSystemTimeBytelen;
			if (!this.Configuration.Settings.RemoveDcNopCommand) cmdPayloadBytelen += 4;
			if (this.Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift) cmdPayloadBytelen += this.DcSystemTimeBytelen;

			if (this.IsFrameFull(cmdPayloadBytelen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			if (!this.Configuration.Settings.RemoveDcNopCommand)
			{
				this._curFrame.CreateDcNopCmd();				
			}
			// The negative auto-increment address is cast to UInt16, so -2 becomes 0xFFFE.
			this._curFrame.CreateDcArmwCmd((UInt16)this.Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);
			if (this.Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift)
			{
				this._curFrame.CreateDcApwrCmd((UInt16)this.Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);
			}
			if (this.Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync)
			{
				this._curFrame.CreateDcApwrCmd((UInt16)this.Configuration.Dependency.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);
				// Without an external sync slave the flag command uses address 0.
				this._curFrame.CreateExternalFlag((UInt16)(null != this.Configuration.Dependency.ExternalSyncSlave ? this.Configuration.Dependency.ExternalSyncSlave.AutoIncrementAddress : 0));
			}

		}

		/// <summary>
		/// Puts the trace data command into the current frame, or into a new one if it would not
		/// fit.
		/// </summary>
		protected void MakeCmdTraceData (UInt32 traceDataByteLen)
		{
			if (this.IsFrameFull(traceDataByteLen * 8, true))
				this.FrameNew(this._phyBitOffsets.In);

			this._curFrame.CreateTraceDataCmd(traceDataByteLen);
		}

		/// <summary>
		/// Rounds a bit offset down to the byte that holds it, e.g. 83 bits gives byte 10.
		/// </summary>
		public virtual UInt32 GetByteOffset(UInt32 offset)
		{
			return EcPdiUtils.ByteAlignDown(offset) / 8;
		}

		/// <summary>
		/// Allocation side of MakeCmdMboxState; the offset is recorded for UpdateCmdOffsets.
		/// </summary>
		protected void AllocateMboxState ()
		{
			if (0 == this._mboxStateBitlen)
				return;
			
			UInt32 payloadLen = (this.Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;
			this._mboxStateBitOffs = this.AllocateAndTerminateDgram(this._phyBitOffsets, payloadLen);
			this._phyBitOffsets.SyncInToOut();
		}

		/// <summary>
		/// Reserves the 2 bytes that the AL status read returns.
		/// </summary>
		protected void AllocateAlStatus ()
		{
			this._alStatusBitOffs = this.AllocateAndTerminateDgram(this._phyBitOffsets, 2);
			this._phyBitOffsets.SyncInToOut();
		}

		/// <summary>
		/// The receive-time slot exists only when the NOP command is kept, as in MakeCmdsDcTime.
		/// </summary>
		protected void AllocateDcTime ()
		{
			if (this.Configuration.Dependency.FirstDcEnabledSlave == null)
				return;
			
			// recv time
			if (!this.Configuration.Settings.RemoveDcNopCommand)
				this._dcRecvTimeOffs = this.AllocateAndTerminateDgram(this._phyBitOffsets, 4);

			// system time
			this._dcSystemTimeBitOffs1 = this.AllocateAndTerminateDgram(this._phyBitOffsets, DcSystemTimeBytelen);
			// A second system time slot is reserved in bus-shift and external-sync modes, the two
			// modes in which MakeCmdsDcTime creates an APWR command.
			if ((this.Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift)
				|| (this.Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync))
			{
				this._dcSystemTimeBitOffs2 = this.AllocateAndTerminateDgram(this._phyBitOffsets, DcSystemTimeBytelen);	
			}

			this._phyBitOffsets.SyncInToOut();

		}

		/// <summary>
		/// Same conditions as MakeCmdDcTimeDiff, so the slot and its command exist together.
		/// </summary>
		protected void AllocateDcTimeDiff ()
		{
			if (this.Configuration.Dependency.FirstDcEnabledSlave == null || !this.Configuration.Settings.Dc.SyncWindowMonitoring)
				return;
			
			// dc sync diff
			this._dcSystemTimeDifferenceOffs = this.AllocateAndTerminateDgram(this._phyBitOffsets, 4);
			this._phyBitOffsets.SyncInToOut();
		}

		protected void AllocateTraceData (UInt32 traceDataByteLen)
		{
			this._traceDataBitOffs = this.AllocateAndTerminateDgram(this._phyBitOffsets, traceDataByteLen);
			this._phyBitOffsets.SyncInToOut();
		}

		/// <summary>
		/// Runs after the image size is fixed. Only administrative command IDs get new input
		/// offsets; every command, process data ones included, then gets an output offset equal to
		/// its input offset, since both images share the layout.
		/// </summary>
		void UpdateCmdOffsets ()
		{
			foreach(var cyclicTask in this.Configuration.Dependency.CyclicTasks)
			{
				foreach(var frame in cyclicTask.Frames)
				{
					foreach(var cmd in frame.Commands)
					{
						switch(cmd.CmdId)
						{
							case ECmdId.EDcRecvTime:
								cmd.InputOffs = GetByteOffset(this._dcRecvTimeOffs);
								break;

							case ECmdId.EDcSystemTime1:
								cmd.InputOffs = GetByteOffset(this._dcSystemTimeBitOffs1);
								cmd.DataLength = this.DcSystemTimeBytelen;
								break;

							case ECmdId.EDcSystemTime2:
								cmd.InputOffs = GetByteOffset(this._dcSystemTimeBitOffs2);
								cmd.DataLength = this.DcSystemTimeBytelen;
								break;

							case ECmdId.EDcSystemTimeDifference:
								cmd.InputOffs = GetByteOffset(this._dcSystemTimeDifferenceOffs);
								break;

							case ECmdId.EMboxState:
								cmd.InputOffs = GetByteOffset(this._mboxStateBitOffs);
								cmd.DataLength = (this.Configuration.Settings.WordAlignEthercatDatagrams ? EcPdiUtils.WordAlignUp(this._mboxStateBitlen) : EcPdiUtils.ByteAlignUp(this._mboxStateBitlen)) / 8;
								break;

							case ECmdId.EAlStatus:
								cmd.InputOffs = GetByteOffset(this._alStatusBitOffs);
								break;

							case ECmdId.ETraceData:
								cmd.InputOffs = GetByteOffset(this._traceDataBitOffs);
								break;

							default:
								break;

						}
						cmd.OutputOffs = cmd.InputOffs;
					}
				}
			}
		}

		/// <summary>
		/// Task settings are matched by position in TaskId order; an index past the configured
		/// tasks gives null settings. Each new task starts with a fresh frame.
		/// </summary>
		void CyclicTaskNew (PhyBitOffset phyBitOffset, UInt32 cyclicTaskIdx)
		{
			EcConfigDeviceCyclicTask cyclicTaskSettings = null;
			var sortedCyclicTasks = this.Configuration.Settings.CyclicTasks.OrderBy(t => t.TaskId).ToList();
			if (cyclicTaskIdx < sortedCyclicTasks.Count)
				cyclicTaskSettings = sortedCyclicTasks[(int)cyclicTaskIdx];

			this._curCyclicTask = new EcDependencyCyclicTask(this.Configuration, cyclicTaskSettings);
			this.Configuration.Dependency.CyclicTasks.Add(this._curCyclicTask);
			this.FrameNew(phyBitOffset);
		}

		/// <summary>
		/// Order: align the physical cursor, run the hook, align the logical address, move the
		/// pending logical commands into the frame that is ending, then open the new frame. On the
		/// first call the pending list is empty, so the null current frame is never used.
		/// </summary>
		void FrameNew (PhyBitOffset phyBitOffset)
		{
			phyBitOffset.ByteAlignUp();
			this.OnFrameNew(phyBitOffset);

			this._logBitOffset.LaddrFrameAlign();
			this.AddLogicalCmdsToFrame();

			this._curFrame = new EcDependencyFrame();
			this._curCyclicTask.Frames.Add(this._curFrame);
		}

		/// <summary>
		/// Each pending logical command becomes a PDU command at the byte offset where it starts,
		/// with copy information attached; the list is then cleared so no command is added twice.
		/// </summary>
		void AddLogicalCmdsToFrame()
		{
			foreach( var logCmd in this._curLogicalCommands)
			{
				var dgram = this._curFrame.CreateLogicalPduCmd(logCmd);
				dgram.InputOffs = GetByteOffset(logCmd.Offset);
				dgram.OutputOffs = dgram.InputOffs;
				EcPdiCopyInfo.PduCmdAttachCopyInfos(this.Configuration, logCmd, dgram);
			}
			this._curLogicalCommands.Clear();
		}

		/// <summary>
		/// The WKC increment passed to the constructor covers the first slave; storing that slave's
		/// address in _prevSlave stops AllocateGroup from counting it again.
		/// </summary>
		EcDependencyLogicalCommand NewLogicalDgram (EcDependencySyncUnitPair suPair, PhyBitOffset phyBitOffset, bool appendWkc)
		{
			this.DgramAlign(phyBitOffset);

			this.OnNewLogicalDgram(phyBitOffset, appendWkc);

			EcDependencyLogicalCommand logicalCmd = new EcDependencyLogicalCommand(suPair.CommandType, suPair.WkcIncrement);
			this._curLogicalCommands.Add(logicalCmd);

			this._prevSlave = suPair.SlaveConfig.Settings.PhysAddr;
			return logicalCmd;
		}

		/// <summary>
		/// Datagram start: the physical cursor moves to a byte boundary and the logical address to
		/// the datagram boundary.
		/// </summary>
		void DgramAlign (PhyBitOffset phyBitOffset)
		{
			phyBitOffset.ByteAlignUp();
			this._logBitOffset.LaddrDgramAlign();
		}

		/// <summary>
		/// A pair with a second half holds both directions and is EBoth; the asserts require each
		/// half to be input or output.
		/// </summary>
		static EcPdoType GetSuDir (EcDependencySyncUnitPair suPair)
		{
			System.Diagnostics.Debug.Assert(EcPdoType.EOutput == suPair.Su1.Type || EcPdoType.EInput == suPair.Su1.Type);
			if (null != suPair.Su2) {
				System.Diagnostics.Debug.Assert(EcPdoType.EOutput == suPair.Su2.Type || EcPdoType.EInput == suPair.Su2.Type);
				return EcPdoType.EBoth;
			} else if (suPair.Su1.Type == EcPdoType.EOutput) {
				return EcPdoType.EOutput;
			} else {
				return EcPdoType.EInput;
			}
		}

		/// <summary>
		/// Places the pairs of a group in order. For each pair it reads a start cursor for the
		/// pair's direction, decides whether a new cyclic task, frame or logical datagram is
		/// needed, records the offset and logical address, advances by the pair's bits, and writes
		/// the cursor back.
		/// </summary>
		void AllocateGroup (EcSyncUnitGroup group)
		{
			// The loop is executed one time for each Logical Command Datagram and if LRW is active for each datagram of the pair
			// that is used as LRW. If only LWR and LRD exists for a slave then two steps are needed.

			if (group.SyncUnitPairs.Count == 0)
				return;

			bool firstLoopIteration = false;
			bool frameJustCreated = false;

			bool newLogCmdRequired = false;

			// A group that begins a new cyclic task forces a new task at its first pair, and that
			// pair also opens a new frame and a new logical datagram.
			if (group.GroupSettings.BeginNewCyclicTask)
			{
				firstLoopIteration = true;
				frameJustCreated = true;
				newLogCmdRequired = true;
			}

			// Without an open logical command, the first logical pair has to open one.
			if (group.GroupSettings.BeginNewDatagram || (null == this._curLogicalCommand))
			{
				newLogCmdRequired = true;
			}
			
			UInt32 origPhysAddr = group.SyncUnitPairs[0].SlaveConfig.Settings.PhysAddr;

			foreach (EcDependencySyncUnitPair suPair in group.SyncUnitPairs)
			{
				// Create a new bit offset for phyBitOffsets which we are going to modify.
				// This is the offset for this loop iteration.
				PhyBitOffset loopPhyBitOffset = new PhyBitOffset();

				// Assign input and output offsets to this.
				EcPdoType suCombinedDir = GetSuDir(suPair);
				// The loop cursor is a separate object, so the shared cursors change only in
				// OnWriteOffsets at the end of the iteration.
				this.OnReadOffsets(suCombinedDir, this._phyBitOffsets, loopPhyBitOffset);

				// Gather the complete SU length.
				UInt32 accessBitLen = suPair.BitLen;

				// Check if this is on a new slave or not
				// Multiple SU's are possible per slave.
				if (origPhysAddr != suPair.SlaveConfig.Settings.PhysAddr)
				{
					// On a slave change _prevSlave becomes the slave just finished, so the WKC
					// check below sees a new slave unless a new datagram has already counted it.
					this._prevSlave = origPhysAddr;
					origPhysAddr = suPair.SlaveConfig.Settings.PhysAddr;
				}

				// check for new frame/dgram here.
				if ((null != this._curLogicalCommand) && suPair.CommandType != this._curLogicalCommand.CommandType)
				{
					// Different command types are in different datagrams
					newLogCmdRequired = true;
				}

				// force the separation of syncunits inside of a dagram
				if (suPair.Su1.Information.SeparateSu == true)
				{
					newLogCmdRequired = true;
				}

				if (firstLoopIteration)
				{
					// The task index comes from the pair's first sync unit; CyclicTaskNew also
					// opens a frame, and the frame check below still runs.
					this.CyclicTaskNew(loopPhyBitOffset, suPair.Su1.Information.DependencyCyclicTaskIdx);
				}

				// A new frame always forces a new logical datagram, because the pending ones are
				// flushed into the previous frame.
				if (IsFrameFull(accessBitLen, newLogCmdRequired))
				{
					this.FrameNew(loopPhyBitOffset);
					frameJustCreated = true;
					newLogCmdRequired = true;
				}

				bool useLogCmd = suPair.UseLogicalCommand;				
				if (useLogCmd)
				{
					// appendWkc is true only when continuing a frame that already holds a logical
					// command.
					if (newLogCmdRequired)
						this._curLogicalCommand = this.NewLogicalDgram(suPair, loopPhyBitOffset, !frameJustCreated && (null != this._curLogicalCommand));
					
					System.Diagnostics.Debug.Assert(null != this._curLogicalCommand);
					// Add the syncunits to the last added logical command.
					this._curLogicalCommand.SyncUnitPairs.Add(suPair);

					// WKC should also be increased on LRW commands if another slave than the previous is accessed.
					// Only do this for the first syncunit of a slave.
					if ((origPhysAddr != this._prevSlave) && !newLogCmdRequired)
					{
						// E.g. two slaves in one LRW command: the constructor counts the first
						// slave, the second adds its WkcIncrement here, and later sync units of
						// the second slave add nothing.
						this._curLogicalCommand.WorkingCounter += suPair.WkcIncrement;
						this._prevSlave = origPhysAddr;
					}
				}
				else
				{
					// byte align if opening a new FixedDatagram in the frame.
					this.DgramAlign(loopPhyBitOffset);
					// Fixed-address pairs get no logical address; only the physical cursor moves.
					this.OnFixedDatagram(loopPhyBitOffset);
				}

				// Assign temporary offset
				suPair.Offset = loopPhyBitOffset.Get();

				// How many bits are we going to have to skip to reach the alignment?
				UInt32 alignMask = GetAlignMask(this.Configuration, group, suCombinedDir, suPair);
				UInt32 targetAlignedOffset = EcPdiUtils.MaskAlignUp(loopPhyBitOffset.Get(), alignMask);
				// E.g. a cursor at 13 with mask 7 aligns to 16, skipping 3 bits; with mask 0
				// nothing is skipped.
				UInt32 skippedBitLen = targetAlignedOffset - loopPhyBitOffset.Get();

				if (useLogCmd)
				{
					this._curLogicalCommand.BitLen += skippedBitLen;
					this._logBitOffset.Append(skippedBitLen);

					// The skipped bits count toward the command length and the logical address
					// before the start is recorded, so physical and logical positions move in
					// step.
					suPair.LogicalAddress.StartAddress = this._logBitOffset.Get();
					this._curLogicalCommand.BitLen += accessBitLen;
					this._logBitOffset.Append(accessBitLen);
				}

				// Offset was set before the skip; adding it moves the offset to the aligned start,
				// e.g. 13 + 3 = 16, and after 24 access bits the cursor is at 40.
				loopPhyBitOffset.Append(skippedBitLen);
				suPair.Offset += skippedBitLen;

				loopPhyBitOffset.Append(accessBitLen);

				if (!useLogCmd)
				{
					EcDependencySyncUnit su = suPair.Su1;
					EcDependencyPdo pdo = su.PdoList.FirstOrDefault();
					// A fixed PDU command is created only when the first PDO names a sync manager
					// that exists in the slave's list; address, byte offset and byte length come
					// from that sync manager and the first sync unit.
					if (null != pdo && pdo.Information.Sm != null && pdo.Information.Sm < su.SlaveConfig.Information.SyncManagers.Count)
					{
						EcInfoSyncManager sm = su.SlaveConfig.Information.SyncManagers[(int)pdo.Information.Sm];
						this._curFrame.CreateFixedPduCmd(su.Type, su.SlaveConfig.Settings.PhysAddr, sm.StartAddress, GetByteOffset(su.Offset), EcPdiUtils.ByteAlignUp(su.BitLen) / 8, suPair);
					}
				}

				// Clearing the flags makes later pairs reuse the current frame and datagram unless
				// a condition above sets them again.
				this.OnWriteOffsets(suCombinedDir, this._phyBitOffsets, loopPhyBitOffset);

				firstLoopIteration = false;
				frameJustCreated = false;

				// the new su is not part of a new Lrd/LWr pair at first.
				newLogCmdRequired = false;

			}
		}

		/// <summary>
		/// The default layout reserves administrative data with no datagram header or WKC space;
		/// overrides can change this.
		/// </summary>
		protected virtual UInt32 AllocateAndTerminateDgram (PhyBitOffsets phyBitOffsets, UInt32 payloadBytelen)
		{
			return phyBitOffsets.In.AllocateAndTerminateDgram(payloadBytelen, /* no header and tail */ false);
		}

		/// <summary>
		/// Hook that runs before the pending logical commands of the ending frame are flushed; the
		/// base does nothing.
		/// </summary>
		protected virtual void OnFrameNew (PhyBitOffset phyBitOffset)
		{
		}

		protected virtual void OnNewLogicalDgram (PhyBitOffset phyBitOffset, bool appendWkc)
		{
		}

		protected virtual void OnFixedDatagram (PhyBitOffset phyBitOffset)
		{
		}

		protected virtual void OnAllocateAutoGroups (PhyBitOffsets phyBitOffsets)
		{
		}

		/// <summary>
		/// Default reading and writing of the cursors; overrides can change how the directions
		/// share offsets.
		/// </summary>
		protected virtual void OnReadOffsets (EcPdoType dir, PhyBitOffsets phyBitOffsets, PhyBitOffset phyBitOffset)
		{
			phyBitOffsets.ReadOffsets(dir, phyBitOffset);
		}

		protected virtual void OnWriteOffsets (EcPdoType dir, PhyBitOffsets phyBitOffsets, PhyBitOffset phyBitOffset)
		{
			phyBitOffsets.WriteOffsets(dir, phyBitOffset);
		}

		/// <summary>
		/// With frame alignment set, rounds up to a multiple of 1536 bytes, e.g. 100 becomes 1536.
		/// </summary>
		protected virtual UInt32 OnAlignProcessImage (UInt32 imageByteSize)
		{
			if (this.Configuration.Settings.ProcessImageFrameAlign)
			{
				imageByteSize = EcPdiUtils.AlignUp(imageByteSize, 1536);
			}
			return imageByteSize;
		}

		/// <summary>
		/// Counts slaves whose EoE settings enable the virtual switch port; the master's EoE update
		/// gets this count.
		/// </summary>
		UInt32 GetVirtualSwitchPortCnt()
		{
			UInt32 cnt = 0;
			foreach(var cfgSlave in this.Configuration.Slaves)
			{
				if (cfgSlave.Information.MailboxSupported && (null != cfgSlave.Information.Mailbox.Eoe)
					&& cfgSlave.Information.Mailbox.Eoe.VirtualSwitchPortEnabled)
				{
					cnt++;
				}
			}

			return cnt;
		}

		UInt32 GetMboxStateBitCnt()
		{
			UInt32 cnt = 0;
			foreach(var cfgSlave in this.Configuration.Slaves)
			{
				// A lookup result of -1 means the slave has no mailbox state FMMU.
				if (-1 != EcInfoFmmu.LookupFirstOf(cfgSlave.Information.Fmmus, EcFmmuType.EMboxstate))
				{
					cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// Pads the SyncUnits list of each slave with default units so every SU index named by an
		/// FMMU or a PDO exists.
		/// </summary>
		void AddMissingSyncUnits()
		{
			// Add SU's to the Slave list to fit with the max assigned SU.
			foreach(var cfgSlave in this.Configuration.Slaves)
			{
				// Max over nullable values ignores nulls and gives null when none is set, which
				// skips the slave.
				UInt32? maxSuInFmmu = cfgSlave.Information.Fmmus.Max(fmmu => fmmu.Su);

				if (null == maxSuInFmmu)
					continue;
		
				// E.g. 1 existing unit and a highest index of 2 adds units at indices 1 and 2.
				for(int i = cfgSlave.Information.SyncUnits.Count; i <= maxSuInFmmu;++i)
				{
					cfgSlave.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(cfgSlave.Information));
				}
			}

			// Add SU's to the Slave list to fit with the max available SU for all Pdo's.
			foreach (var cfgSlave in this.Configuration.Slaves)
			{
				List<EcInfoPdo> pdoList = new List<EcInfoPdo>();
				pdoList.AddRange(cfgSlave.Information.InputPdos);
				pdoList.AddRange(cfgSlave.Information.OutputPdos);

				UInt32? maxSuInPdo = pdoList.Max(pdo => pdo.Su);

				if (null == maxSuInPdo)
					continue;

				for (int i = cfgSlave.Information.SyncUnits.Count; i <= maxSuInPdo; ++i)
				{
					cfgSlave.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(cfgSlave.Information));
				}

			}
		}

		/// <summary>
		/// For pinned groups with separate input and output offsets, reports an error for each
		/// slave that would use LRW, meaning LRW is enabled and it has PDOs with sync managers in
		/// both directions.
		/// </summary>
		private void CheckPinnedGroupsAndLrw(List<EcSyncUnitGroup> pinnedSyncUnitGroups)
		{
			foreach (EcSyncUnitGroup grp in pinnedSyncUnitGroups)
			{
				// Do not run checks if group has no pdi offsets set.
				if (!grp.GroupSettings.UseSeperateInOutOffset)
					continue;

				foreach (EcConfigSlave slave in grp.Slaves)
				{
					var pdoList = slave.Dependency.ProcessData.PdoList;
					if (this.UseLrw(slave.Settings.UseLrw, pdoList.Count(pdo => pdo.Information.Type == EcPdoType.EOutput && pdo.Information.Sm != null), pdoList.Count(pdo => pdo.Information.Type == EcPdoType.EInput && pdo.Information.Sm != null)))
					{
						string groupName = string.Format("Group {0}", grp.GroupNo);
						if (grp.GroupSettings != null && !string.IsNullOrEmpty(grp.GroupSettings.Name))
							groupName = grp.GroupSettings.Name;

						this.Configuration.EniEngine.Notify(EcEniEngineCode.EErrLrwActivatedForSlaveOfGroup, slave.Settings.CustomName, groupName);
					}
				}
			}
		}
		/// <summary>
		/// Each pinned group sets the cursors to its configured byte offsets, times 8 for bits, is
		/// allocated, then raises the marks. Logical addresses run on from one group to the next,
		/// starting at 0x40000000.
		/// </summary>
		protected virtual void AllocatePinnedGroups (List<EcSyncUnitGroup> pinnedSyncUnitGroups)
		{
			this._logBitOffset.Set(0x40000000);

			ulong oldLogicalAddress = this._logBitOffset.Get();
			foreach (EcSyncUnitGroup syncUnitGroup in pinnedSyncUnitGroups)
			{
				// Place Datagrams in process image and get them back.
				// If seperate Pdi Input and Output Offsets are specified, then
				// they are applied for each direction individually
				if (syncUnitGroup.GroupSettings.UseSeperateInOutOffset)
				{
					// With separate offsets, only the directions the group pins are moved; the
					// other stays where the previous allocation left it.
					if (syncUnitGroup.GetPinnedOffset(EcPdoType.EInput) != null)
					{
						System.Diagnostics.Debug.Assert(syncUnitGroup.GroupSettings.PdiInOffset != null);
						this._phyBitOffsets.In.Set(syncUnitGroup.GroupSettings.PdiInOffset.Value * 8);
					}
					if (syncUnitGroup.GetPinnedOffset(EcPdoType.EOutput) != null)
					{
						System.Diagnostics.Debug.Assert(syncUnitGroup.GroupSettings.PdiOutOffset != null);
						this._phyBitOffsets.Out.Set(syncUnitGroup.GroupSettings.PdiOutOffset.Value * 8);
					}
				}
				else
				{
					// A single offset applies to both images.
					this._phyBitOffsets.In.Set(syncUnitGroup.GroupSettings.PdiOffset * 8);
					this._phyBitOffsets.SyncInToOut();
				}

				this.AllocateGroup(syncUnitGroup);
				this._phyBitOffsets.ResetMax();
			}

			// The cursors are byte aligned only when some group produced logical command bits.
			if (!(this._logBitOffset.Get() == oldLogicalAddress))
			{
				this._phyBitOffsets.ByteAlignUp();
			}
		}


		/// <summary>
		/// Automatic groups start after the highest point any earlier allocation reached, byte
		/// aligned, and are packed one after another.
		/// </summary>
		void AllocateAutoGroups(List<EcSyncUnitGroup> autoSyncUnitGroups)
		{
			// Folds the current offsets into the marks, then moves both cursors to the
			// byte-aligned mark.
			this._phyBitOffsets.ResetMax();

			this._phyBitOffsets.ByteAlignUpMax();

			// Logical start address for automatic groups; the two compatibility modes checked
			// below use 0x08000000 instead.
			this._logBitOffset.Set(0x80000000);
			if (EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat2
				|| EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
			{
				this._logBitOffset.Set(0x08000000);
			}

			// Place all datagrams in the process image and get them back
			// If a desired transfer direction is specified it will be used for placing the datagram
			// or a hybrid one when a datagram uses bits from each direction
			// The complete SyncUnit will be transfered in one datagram
			ulong oldLogicalAddress = this._logBitOffset.Get();
			foreach (EcSyncUnitGroup syncUnitGroup in autoSyncUnitGroups)
			{
				this.AllocateGroup(syncUnitGroup);
			}

			// As for pinned groups, alignment and the hook run only if logical bits were
			// allocated.
			if (!(this._logBitOffset.Get() == oldLogicalAddress))
			{
				this._phyBitOffsets.ByteAlignUp();
				this.OnAllocateAutoGroups(this._phyBitOffsets);
			}

			// add last dgrams and finish allocation
			this.AddLogicalCmdsToFrame();

			// The flush just above puts the last pending logical commands into the current frame,
			// since no later FrameNew does it; both cursors are left byte aligned for the
			// administrative allocations in Generate.
			this._phyBitOffsets.ByteAlignUp();
		}

		/// <summary>
		/// A PDO counts only if its sync manager exists and is an input or output one. The result
		/// says whether a matching FMMU exists, inverted when fmmuIsPresent is false, so each such
		/// PDO lands in exactly one of the two CreateSyncUnit calls for its sync unit.
		/// </summary>
		private static bool IsPdoIncluded (EcConfigSlave slaveCfg, EcInfoPdo p, bool fmmuIsPresent)
		{
			// Find corresponding Sync Manager.
			EcInfoSyncManager smFound = GetSmForPdo(slaveCfg, p);
			if (null == smFound)
				return false;
			
			// determine whether fmmu is present for desired sync manager
			EcFmmuType desiredFmmuType;
			desiredFmmuType = (smFound.Type == EcSyncManagerType.EInputs ? EcFmmuType.EInputs : EcFmmuType.EOutputs);
			// A match needs the same SU index, with null taken as 0, and the FMMU type of the sync
			// manager's direction.
			bool isFmmuPresent = slaveCfg.Information.Fmmus.Any(fmmu => ((fmmu.Su.GetValueOrDefault() == p.Su.GetValueOrDefault()) && (fmmu.Type == desiredFmmuType)));

			if (fmmuIsPresent)
				return isFmmuPresent;

			return (!isFmmuPresent);
		}

		/// <summary>
		/// Null for a missing or out-of-range index and for sync managers that are neither inputs
		/// nor outputs.
		/// </summary>
		static EcInfoSyncManager GetSmForPdo (EcConfigSlave slaveCfg, EcInfoPdo p)
		{
			if ((null == p.Sm) || (p.Sm >= slaveCfg.Information.SyncManagers.Count))
				return null;

			EcInfoSyncManager sm = slaveCfg.Information.SyncManagers[(int)p.Sm];
			if ((sm.Type != EcSyncManagerType.EInputs) && (sm.Type != EcSyncManagerType.EOutputs))
				return null;

			return sm;
		}

		/// <summary>
		/// Builds one sync unit from the PDOs of index suIdx that pass IsPdoIncluded, ordered by SU
		/// and sync manager; returns null when none qualify, which AddSuPair treats as absent.
		/// </summary>
		internal static EcDependencySyncUnit CreateSyncUnit (EcConfigSlave slaveCfg, IEnumerable<EcInfoPdo> pdoList, bool fmmuIsPresent, int suIdx)
		{
			var pdoQ = from Pdo in pdoList.Cast<EcInfoPdo>()
				where (IsPdoIncluded(slaveCfg, Pdo, fmmuIsPresent) && ((int)(Pdo.Su ?? 0) == suIdx))
				orderby Pdo.Su ?? 0, Pdo.Sm
			select new EcDependencyPdo(slaveCfg, Pdo);
			var pdoList2 = pdoQ.ToList();

			if (0 == pdoList2.Count)
				return null;

			EcDependencySyncUnit syncUnit = new EcDependencySyncUnit(slaveCfg, suIdx);
			syncUnit.PdoList = pdoList2;
			syncUnit.FmmuPresent = fmmuIsPresent;

			return syncUnit;
		}

		/// <summary>
		/// LRW needs the slave setting plus at least one output and one input PDO with a sync
		/// manager.
		/// </summary>
		private bool UseLrw (bool isLrw, int outputSyncUnitCnt, int inputSyncUnitCnt)
		{
			return isLrw && (outputSyncUnitCnt > 0) && (inputSyncUnitCnt > 0);
		}

		/// <summary>
		/// For each ESI sync unit of the group, PDOs with an FMMU form pairs that may be LRW and
		/// PDOs without one form pairs that never are. Zero-length pairs are dropped, command types
		/// may be unified, and pairs are sorted by command type and bus order.
		/// </summary>
		private void AddGroupToProcessImage (EcSyncUnitGroup group)
		{
			List<EcDependencySyncUnitPair> syncUnitPairList = new List<EcDependencySyncUnitPair>();
			bool lrwListEmpty = false;
			// gather all syncunits
			foreach (EcInfoSyncUnit infoSyncUnit in group.EsiSyncUnits)
			{
				// get config info out of esisu
				EcConfigSlave cfgSlave = infoSyncUnit.InformationSlave.Configuration;
				// The sync unit's position in the slave's list is the SU index that PDOs are
				// matched against.
				int suIdx = cfgSlave.Information.SyncUnits.IndexOf(infoSyncUnit);
				cfgSlave.Dependency.GroupInfo = group;

				// determine whether lrw is present
				bool lrwIsPresent = cfgSlave.Settings.UseLrw;
				// In single-logical-command-per-frame mode LRW is marked only for slaves without
				// LRD/LWR support; any slave with that support switches off the unification step
				// below.
				if (this.Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
				{
					// only mark if slave supports no lrd/lwr and is set to lrw
					lrwIsPresent = !cfgSlave.Information.UseLrdLwr && cfgSlave.Settings.UseLrw;

					// if lrd/lwr are supposed to be used, then don't use lrw for all slaves if any slave supports lrd/lwr
					if (cfgSlave.Information.UseLrdLwr)
						lrwListEmpty = true;
				}

				// create syncunits
				EcDependencySyncUnit syncUnitWithFmmuOut =  CreateSyncUnit(cfgSlave, cfgSlave.Settings.OutputPdos, true, suIdx);
				// LRW only when the setting allows it and both directions produced a sync unit.
				EcDependencySyncUnit syncUnitWithFmmuIn =  CreateSyncUnit(cfgSlave, cfgSlave.Settings.InputPdos, true, suIdx);
				AddSuPair(syncUnitPairList, syncUnitWithFmmuOut, syncUnitWithFmmuIn, lrwIsPresent && ((null != syncUnitWithFmmuOut) && (null != syncUnitWithFmmuIn)));

				syncUnitWithFmmuOut = CreateSyncUnit(cfgSlave, cfgSlave.Settings.OutputPdos, false, suIdx);
				syncUnitWithFmmuIn = CreateSyncUnit(cfgSlave, cfgSlave.Settings.InputPdos, false, suIdx);
				AddSuPair(syncUnitPairList, syncUnitWithFmmuOut, syncUnitWithFmmuIn, false);
			}

			// Removed in a second pass, since a list cannot change while it is being enumerated.
			var list = syncUnitPairList.Where(p => (p.BitLen == 0)).ToList();
			foreach (EcDependencySyncUnitPair suPairEmpty in list)
			{
				syncUnitPairList.Remove(suPairEmpty);
			}


			// We need to take leftover slaves to take in account when changing logical datagram types.
			if (!lrwListEmpty && this.Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
			{
				// Counts logical pairs: combined pairs in bilan, input-only in lrdc, output-only
				// in lwrc.
				int bilan = 0;
				int lrdc = 0;
				int lwrc = 0;
				
				foreach(EcDependencySyncUnitPair syncUnitPair in syncUnitPairList)
				{
					if (!syncUnitPair.UseLogicalCommand)
						continue;

					if (null != syncUnitPair.Su2)
						bilan++;
					else if (syncUnitPair.Su1.Type == EcPdoType.EInput)
						lrdc++;
					else if (syncUnitPair.Su1.Type == EcPdoType.EOutput)
						lwrc++;

				}

				foreach(EcDependencySyncUnitPair syncUnitPair in syncUnitPairList)
				{
					if (!syncUnitPair.UseLogicalCommand)
						continue;

					// One command type for all logical pairs: LRW if any combined pair exists or
					// both directions appear, else LRD or LWR; e.g. 2 input-only and 1 output-only
					// pair all become LRW.
					if ((lrdc > 0 && lwrc > 0) || (bilan > 0))
						syncUnitPair.CommandType = EcProcessDataCommandType.ELrw;
					else if (lrdc > 0)
						syncUnitPair.CommandType = EcProcessDataCommandType.ELrd;
					else if (lwrc > 0)		
						syncUnitPair.CommandType = EcProcessDataCommandType.ELwr;
				}
			}
			// Sorting by command type keeps same-type pairs together, so AllocateGroup opens fewer
			// datagrams on type changes; descending auto-increment address (0, -1, -2) keeps bus
			// order within a type.
			var sortedSyncUnitPairs = syncUnitPairList.Cast<EcDependencySyncUnitPair>().OrderBy(suPair => suPair.CommandType).ThenByDescending(suPair => suPair.SlaveConfig.Dependency.AutoIncrementAddress);
			group.SyncUnitPairs = sortedSyncUnitPairs.ToList();
			this.Configuration.Dependency.SyncUnitPairs.AddRange(group.SyncUnitPairs);
		}

		/// <summary>
		/// The output unit goes first when present. With LRW both halves share one pair; otherwise
		/// each non-null unit gets its own non-LRW pair, e.g. out and in without LRW give two
		/// pairs, output first.
		/// </summary>
		static internal void AddSuPair (List<EcDependencySyncUnitPair> syncUnitPairList, EcDependencySyncUnit outSu, EcDependencySyncUnit inSu, bool useLrw)
		{
			if (null == outSu && null == inSu)
				return;

			EcDependencySyncUnit syncUnit1 = outSu != null ? outSu : inSu;
			EcDependencySyncUnit syncUnit2 = ((object)syncUnit1 == (object)outSu) ? inSu : outSu;

			EcDependencySyncUnitPair suPair = new EcDependencySyncUnitPair(useLrw);
			suPair.Add(syncUnit1);
			syncUnitPairList.Add(suPair);

			if (null == syncUnit2)
				return;

			if (useLrw)
			{
				suPair.Add(syncUnit2);
			}
			else
			{
				suPair = new EcDependencySyncUnitPair(false);
				suPair.Add(syncUnit2);
				syncUnitPairList.Add(suPair);
			}
		}

		/// <summary>
		/// Pairs that touch one direction, combined pairs included, ordered by physical bit offset.
		/// </summary>
		IEnumerable<EcDependencySyncUnitPair> GetSuList (EcPdoType dir)
		{
			System.Diagnostics.Debug.Assert(dir == EcPdoType.EOutput || dir == EcPdoType.EInput);

			var q = from suPair in this.Configuration.Dependency.SyncUnitPairs.Cast<EcDependencySyncUnitPair>()
				let curDir = GetSuDir(suPair)
				where curDir == dir || curDir == EcPdoType.EBoth
				orderby suPair.Offset
				select suPair;

			return q;
		}

		/// <summary>
		/// Walks the pairs in offset order; a pair that starts before the previous one ends
		/// overlaps it. E.g. a previous pair at 16 with 24 bits ends at 40, so a pair at 32 is
		/// reported with both slaves' physical addresses, and the first overlap found is returned.
		/// </summary>
		EcDependencySyncUnitPair GetFirstOverlapping (EcPdoType dir)
		{
			var pairList = GetSuList(dir);

			UInt32 endOfLastVarInBits = 0;
			EcDependencySyncUnitPair suPrev = null;
			foreach (EcDependencySyncUnitPair suPair in pairList)
			{
				if (suPair.Offset < endOfLastVarInBits)
				{
					string suDesc = "?";
					if (null != suPair.Su2)
					{
						suDesc = "'Input/Output'";
					}
					if (dir == EcPdoType.EInput)
					{
						suDesc = "'Input'";
					}
					else if (dir == EcPdoType.EOutput)
					{
						suDesc = "'Output'";
					}

					System.Diagnostics.Debug.Assert(null != suPrev, "suPrev != null");
					this.Configuration.EniEngine.Notify(EcEniEngineCode.EErrOverlappingOffsets, suDesc, suPrev.SlaveConfig.Settings.PhysAddr, suPair.SlaveConfig.Settings.PhysAddr);
					return suPair;
				}
				endOfLastVarInBits = suPair.Offset + suPair.BitLen;
				suPrev = suPair;
			}

			return null;
		}

		/// <summary>
		/// Places trace variables after the given output bit offset and returns the bytes they
		/// need. Variables tied to S2SInCycle get no offset here and go to the end of the list.
		/// E.g. from 0, a 1-bit variable sits at bit 0 and a 16-bit one at bit 8 after a 7-bit gap,
		/// 24 bits in all, returned as 3 bytes.
		/// </summary>
		UInt32 GenerateTraceVariables (UInt32 bitOffset)
		{
			UInt32 byteSizeTotal = 0;
			this.Configuration.Dependency.TraceVariables.Clear();

			if (this.Configuration.Settings.TraceVariables.Count > 0)
			{
				List<EcDependencyTraceVariable> onCycleTraceVariables = new List<EcDependencyTraceVariable>();
				foreach(var traceVar in this.Configuration.Settings.TraceVariables)
				{
					EcDependencyTraceVariable depTraceVar = new EcDependencyTraceVariable(traceVar);
					// If this variable is connected to a master sync unit, it is variable not in the process image.
					if (EcDependencyMasterSyncUnit.IsTraceVariableConnectedToS2SInCycle(this.Configuration, traceVar))
					{
						onCycleTraceVariables.Add(depTraceVar);
						continue;
					}

					// Byte align if the size of the traceVar is at least one byte.
					if (traceVar.BitSize >= 8)
					{
						UInt32 alignedBitOffset = EcPdiUtils.ByteAlignUp(bitOffset);
						byteSizeTotal += alignedBitOffset - bitOffset;
						bitOffset = alignedBitOffset;
					}

					depTraceVar.BitOffset = bitOffset;
					bitOffset += depTraceVar.Settings.BitSize;
					// The total adds the variable sizes and the alignment gaps above.
					byteSizeTotal += depTraceVar.Settings.BitSize;

					this.Configuration.Dependency.TraceVariables.Add(depTraceVar);
				}

				// Add all connected S2SIC.
				if (onCycleTraceVariables.Count > 0)
					this.Configuration.Dependency.TraceVariables.AddRange(onCycleTraceVariables);

				// byteSizeTotal holds bits up to this rounding; the division below turns it into
				// bytes.
				byteSizeTotal = EcPdiUtils.ByteAlignUp(byteSizeTotal);
			}
			return byteSizeTotal / 8;
		}

		/// <summary>
		/// The output check runs only when no input overlap was found; each check reports through
		/// Notify.
		/// </summary>
		void CheckOverlappingOffsets()
		{
			if ((null != this.GetFirstOverlapping(EcPdoType.EInput)) || (null != this.GetFirstOverlapping(EcPdoType.EOutput)))
				return;
		}

		/// <summary>
		/// A slave with a non-zero member count starts a new group number that it and the following
		/// slaves up to that count share; later slaves get DefaultGroupNo. E.g. counts 2, 0, 0 give
		/// group numbers 1, 1, 0.
		/// </summary>
		void NormalizeGroupHeads (EcDependencySlave depSlave)
		{
			EcConfigSlave cfgSlave = depSlave.Configuration;
			EcConfigSlaveGroupSettings grpSet = cfgSlave.Settings.GroupSettings;
			UInt32 memberCnt = grpSet.GroupMemberCnt;

			if (0 != memberCnt)
			{
				// A new head while members are still left goes to this assertion call; if it
				// returns true the slave gets no group number.
				if (DraneZa.Logger.InternalError.DebugAssert(0 == this._grpMembersLeft, null))
					return;

				this._currentGrpNo++;
				this._grpMembersLeft = memberCnt;
			}				
			
			depSlave.GroupNo = (0 == this._grpMembersLeft) ? DefaultGroupNo : this._currentGrpNo;

			if (0 != this._grpMembersLeft)
				this._grpMembersLeft--;
		}

		/// <summary>
		/// Estimates the frame size after adding the payload. Placed commands count 10 header
		/// bytes, data and 2 WKC bytes; pending logical commands count 10 plus their byte length;
		/// the payload adds 12 plus 2 bytes when it opens a datagram, else just 2. E.g. an empty
		/// frame with a new 2-byte datagram needs 16 bytes, far below the 1498-byte limit.
		/// </summary>
		bool IsFrameFull(UInt32 payloadBitlen, bool newDgram)
		{
			UInt32 bitlen = 0;

			// calculate the size of the current frame
			foreach(var dgram in this._curFrame.Commands)
			{
				bitlen += (10 + dgram.DataLength + 2) * 8;
			}
			
			foreach(var logCmd in this._curLogicalCommands)
			{
				UInt32 bytelen = EcPdiUtils.ByteAlignUp(logCmd.BitLen) / 8;
				bitlen += (10 + bytelen) * 8;
			}

			payloadBitlen = EcPdiUtils.ByteAlignUp(payloadBitlen);

			bitlen = EcPdiUtils.ByteAlignUp(bitlen);
			bitlen += newDgram ? 12 * 8 + payloadBitlen + 2 * 8 : payloadBitlen + 2 * 8;

			const UInt32 maxFrameBitlen = 1498 * 8; // tests with larger datagrams failed - so we keep at 1500 bytes (ethernet header stuff has some size as well)

			return bitlen > maxFrameBitlen;
		}


	}
}
