using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EcEniEngine
{
	class EcDependencyProcessImage
	{
		#region Constants

		public const uint EthernetHdrBytelen = 14;
		public const uint EthernetHdrBitlen = EthernetHdrBytelen * 8;

		public const uint EthernetVlanHdrBytelen = 4;
		public const uint EthernetVlanHdrBitlen = EthernetVlanHdrBytelen * 8;
		/// <summary>
		/// The frame buffer stride of 1536 bytes is used for frame alignment of offsets and for the
		/// image size.
		/// </summary>
		public const uint EthernetFramebufBytelen = 1536;
		public const uint EthernetFramebufBitlen = EthernetFramebufBytelen * 8;
		/// <summary>
		/// 14 + 12 = 26 bytes of Ethernet overhead; with the minimum 46-byte payload that gives 72
		/// bytes.
		/// </summary>
		public const uint EthernetFrameOverhead = EthernetHdrBytelen + 12 ;
		/// <remark>
		/// see http://de.wikipedia.org/wiki/Ethernet#Rahmenaufbau
		/// </remark>
		public const uint MinEthernetPacketSize = EthernetFrameOverhead + 46;

		public const uint EthernetMtuBytelen = 1500;
		/// <summary>
		/// Only for informational/documentation purposes, not used.
		/// </summary>
		public const uint EthernetMtuBitlen = EthernetMtuBytelen * 8;

		public const uint EcatHdrBytelen = 2;
		public const uint EcatHdrBitlen = EcatHdrBytelen * 8;
		public const uint EcatDgramHdrBytelen = 10;
		public const uint EcatDgramHdrBitlen = EcatDgramHdrBytelen * 8;
		public const uint EcatWkcBytelen = 2;
		public const uint EcatWkcBitlen = EcatWkcBytelen * 8;

		/// <summary>
		/// 1500 - 2 = 1498 bytes are left for datagrams after the EtherCAT header.
		/// </summary>
		public const uint EcatMtuBytelen = EthernetMtuBytelen - EcatHdrBytelen;
		public const uint EcatMtuBitlen = EcatMtuBytelen * 8;

		// Fixed logical addresses

		/// <summary>
		/// Logical offset for automatically assigned process data
		/// </summary>
		public const uint PdAutoLogicalByteaddr = 1u << 31;
		/// <summary>
		/// Logical offset for pinned process data
		/// </summary>
		public const uint PdPinnedLogicalByteaddr = 1 << 30;

		public const uint PdMboxstateLogicalByteaddr = 144 * 1024 * 1024;
		public const uint DcRecvtimeBytelen = 4;
		public const uint DcSystemtimeDiffBytelen = 4;
		public const uint AlstatusBytelen = 2;

		/// <summary>
		/// 1 &lt;&lt; 11 bytes = 2048 bytes, which matches the bit mask below: (1 &lt;&lt; 14) - 1
		/// covers 16384 bits, i.e. 2048 bytes.
		/// </summary>
		public const uint LaddrDgramAlignment = 1 << 11;
		public const uint LaddrDgramAlignmentBitmask = (1 << 14) - 1;
		/// <summary>
		/// 1 &lt;&lt; 20 bytes = 1 MiB, which matches (1 &lt;&lt; 23) - 1 bits, since 8 * 2^20 =
		/// 2^23.
		/// </summary>
		public const uint LaddrFrameAlignment = 1 << 20;
		public const uint LaddrFrameAlignmentBitmask = (1 << 23) - 1;

		public const uint EthernetFrameMinimumSize = 84;


		#endregion

		#region Properties and fields
		//
		// This variable tracks the actual length of an ethernet frame, i.e. the "size" of its frame buffer
		// (in bit).
		//
		private uint _frameBufBitlen;

		/// <summary>
		/// A <em>virtual</em> physical bit offset in the input process image, increased by the
		/// bit length of each SyncUnit added to the image.
		/// </summary>
		private uint _phyInBitOffset;

		/// <summary>
		/// Keeps track of the max <em>virtual</em> physical input offset.
		/// </summary>
		private uint _phyMaxInBitOffset;

		/// <summary>
		/// A <em>virtual</em> physical bit offset in the output process image, increased by the
		/// bit length of each SyncUnit added to the image.
		/// </summary>
		private uint _phyOutBitOffset;

		/// <summary>
		/// Keeps track of the max <em>virtual</em> physical output offset.
		/// </summary>
		private uint _phyMaxOutBitOffset;

		/// <summary>
		/// A logical bit offset in the process image accessed with logical commands, increased by each
		/// SU's bit length.
		/// </summary>
		private ulong _logBitoffs;

		/// <summary>
		/// Processor settings
		/// </summary>
		public EcConfigDevice Configuration { get; set; }
		/// <summary>
		/// Settings specifying what SUs should be included in the frame
		/// </summary>
		public List<EcDependencySyncUnitPair> SyncUnitPairs { get; set; }

		private readonly List<EcDependencyLogicalCommand> _curLogicalCommands = new List<EcDependencyLogicalCommand>();

		// Variables used while allocating
		private EcDependencyCyclicTask _curCyclicTask;
		private EcDependencyCyclicTask _firstCyclicTask;
		private EcDependencyFrame _curFrame;
		private EcDependencyLogicalCommand _curLogicalCommand;

		private bool _allocateWithHeaders;
		private uint _prevSlave;

		public uint MboxStateBitlen { get; set; }
		public uint MboxStateBitOffs { get; set; }

		public uint DcSystemTimeBytelen
		{
			// Systems with 64-bit DC system time use 8 bytes, all others 4. This size feeds the DC
			// command lengths and their allocations.
			get { return Configuration.Settings.Dc.SystemTime64Bit ? (uint) 8 : (uint) 4; }
		}

		public uint DcSystemTimeBitOffs1 { get; set; }
		public uint DcSystemTimeBitOffs2 { get; set; }
		public uint DcSystemTimeDifferenceOffs { get; set; }
		public uint DcRecvTimeOffs { get; set; }
		public uint AlStatusBitOffs { get; set; }

		public uint TraceDataBitOffs { get; set; }

		/// <summary>
		/// Contains all sync unit groups found
		/// </summary>
		public List<EcSyncUnitGroup> AllSyncUnitGroups;
		/// <summary>
		/// Contains pinned sync unit groups found
		/// </summary>
		public List<EcSyncUnitGroup> PinnedSyncUnitGroups;
		/// <summary>
		/// Contains automatically positioned sync unit groups found
		/// </summary>
		public List<EcSyncUnitGroup> AutoSyncUnitGroups;

		public uint ImageInByteSize { get; protected set; }
		public uint ImageOutByteSize { get; protected set; }
		public List<EcDependencyCyclicTask> CyclicTasks { get; set; }
		public List<EcDependencyMasterSyncUnit> MasterSyncUnits { get; set; }
		public List<EcConfigDeviceSyncUnitPair> MasterSyncUnitPairs { get; set; }

		public EcDependencyEtherCatP EtherCatP { get; set; }
		#endregion
		private EcDependencyProcessImage(EcConfigDevice cfg, IEnumerable<EcDependencySyncUnitPair> collection = null)
		{
			Configuration = cfg;
			CyclicTasks = new List<EcDependencyCyclicTask>();
			SyncUnitPairs = new List<EcDependencySyncUnitPair>();
			MasterSyncUnits = new List<EcDependencyMasterSyncUnit>();
			MasterSyncUnitPairs = new List<EcConfigDeviceSyncUnitPair>();
			EtherCatP = new EcDependencyEtherCatP();

			if (collection != null)
			{
				SyncUnitPairs.AddRange(collection);
			}
		}
		#region Static helpers

		/*****************************************************************************/
		/**
		 * This method aligns the passed value to the next higher value and matches
		 * <em>mask</em>.
		 *
		 * <code>mask</code> must have a form like <code>2^n-1</code>.
		 */
		public static uint MaskAlignUp(uint value, uint mask)
		{
			// This needs mask = 2^n - 1, otherwise the result is not a multiple. Example: (13 + 7)
			// & ~7 = 16. Values within mask of uint.MaxValue wrap around to a small result.
			return (value + mask) & (~mask);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the passed value to the next higher value and matches
		 * <em>mask</em>.
		 *
		 * <code>mask</code> must have a form like <code>2^n-1ull</code>.
		 */
		public static ulong MaskAlignUp(ulong value, ulong mask)
		{
			return (value + mask) & (~mask);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the passed value to the next higher alignment.
		 */
		public static uint AlignUp(uint value, uint alignment)
		{
			// An alignment of 0 returns the value unchanged. Example: AlignUp(1537, 1536) = 3072,
			// and AlignUp(1536, 1536) = 1536.
			if (alignment > 0)
			{
				uint div = value % alignment;

				if (div > 0)
					value += (alignment - div);
			}

			return value;
		}

		/*****************************************************************************/
		/**
		 * This method aligns the passed value to the next lower value and matches
		 * <em>mask</em>.
		 *
		 * <code>mask</code> must have a form like <code>2^n-1</code>.
		 */
		public static uint MaskAlignDown(uint value, uint mask)
		{
			// Clears the low bits. Example: 13 & ~7 = 8.
			return value & ~mask;
		}

		/*****************************************************************************/
		/**
		 * This method aligns the passed value to the next lower value and matches
		 * <em>mask</em>.
		 *
		 * <code>mask</code> must have a form like <code>2^n-1ull</code>.
		 */
		public static ulong MaskAlignDown(ulong value, ulong mask)
		{
			return value & ~mask;
		}

		/*****************************************************************************/
		/**
		 * This method aligns the given value to the next byte.
		 */
		public static uint ByteAlignUp(uint value)
		{
			return MaskAlignUp(value, 7);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the given value to the next word.
		 */
		public static uint WordAlignUp(uint value)
		{
			// This is 16-bit alignment of a bit count. Example: 17 bits become 32.
			return MaskAlignUp(value, 15);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the given value to the next byte.
		 */
		public static ulong ByteAlignUp(ulong value)
		{
			return MaskAlignUp(value, 7);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the given value to the previous byte.
		 */
		public static uint ByteAlignDown(uint value)
		{
			return MaskAlignDown(value, 7);
		}

		/*****************************************************************************/
		/**
		 * This method aligns the given value to the previous byte.
		 */
		public static ulong ByteAlignDown(ulong value)
		{
			return MaskAlignDown(value, 7);
		}
		#endregion

		/// <summary>
		/// process the allocation list
		/// </summary>
		/// <param name="mboxStateBitCnt"></param>
		/// <returns>false if there are no sync unit groups</returns>
		public bool Allocate(uint mboxStateBitCnt)
		{
			if (AllSyncUnitGroups == null)
			{
				return false;
			}

			MboxStateBitlen = mboxStateBitCnt;

			// start a new frame, clear data (image offset)
			uint idx = 0;
			CyclicTaskNew(ref idx, 0);

			_firstCyclicTask = _curCyclicTask;

			// remember for next cyclic task
			_phyInBitOffset = (uint)idx;
			_phyMaxInBitOffset = (uint)idx;

			_phyOutBitOffset = (uint)idx;
			_phyMaxOutBitOffset = (uint)idx;


			// The Make* calls create commands and count frame space, while the Allocate* calls
			// reserve image offsets. With headers the two run together; otherwise the commands
			// come first and their offsets are reserved after the process data.
			if (_allocateWithHeaders)
			{
				// DC, mbox state and AL state are in the header for fieldbus
				if (EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands)
				{
					MakeCmdsDcTime();
					AllocateDcTime();
					MakeCmdMboxState();
					AllocateMboxState();
				}
			}
			else
			{
				// but need them for the standard ethernet process image.

				// normaly the AL-State is added before the  DC time variables (but it will be overwritten later)
				if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(
						EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
				{
					MakeCmdAlStatus();
				}

				MakeCmdsDcTime();
				MakeCmdDcTimeDiff();

				MakeCmdMboxState();
			}

			// allocate all process data variables 

			_logBitoffs = PdPinnedLogicalByteaddr;
			// Any change of the logical offset during the pinned pass means logical datagrams were
			// made, so their closing WKC has to be counted in the frame buffer.
			var logAddrBeforePdSus = _logBitoffs;

			// pinned sus
			foreach (var grp in PinnedSyncUnitGroups)
			{
				if (grp.GroupSettings.UseSeperateInOutOffset)
				{
					if (grp.GetPinnedOffset(EcPdoType.EInput).HasValue)
					{
						// With separate in/out offsets, a pinned group moves only the direction
						// whose pinned offset is set. Otherwise both counters start at the same
						// PdiOffset, converted from bytes to bits.
						_phyInBitOffset = grp.GroupSettings.PdiInOffset.Value * 8;
					}

					if (grp.GetPinnedOffset(EcPdoType.EOutput).HasValue)
					{
						_phyOutBitOffset = grp.GroupSettings.PdiOutOffset.Value * 8;
					}
				}
				else
				{
					_phyInBitOffset = grp.GroupSettings.PdiOffset * 8;
					_phyOutBitOffset = _phyInBitOffset;
				}
				AllocateGroup(grp);
				// The maximum is kept so that auto groups start behind every pinned group, not
				// just the last one.
				_phyMaxInBitOffset = System.Math.Max(_phyInBitOffset, _phyMaxInBitOffset);
				_phyMaxOutBitOffset = System.Math.Max(_phyOutBitOffset, _phyMaxOutBitOffset);
			}

			// auto sus
			if (_logBitoffs != logAddrBeforePdSus)
			{
				// something has changed -> add datagram header bytes
				_frameBufBitlen = ByteAlignUp(_frameBufBitlen) + EcatWkcBitlen;
				_phyInBitOffset = ByteAlignUp(_phyInBitOffset);
				_phyOutBitOffset = ByteAlignUp(_phyOutBitOffset);
			}

			_phyMaxInBitOffset = System.Math.Max(_phyInBitOffset, _phyMaxInBitOffset);
			_phyMaxOutBitOffset = System.Math.Max(_phyOutBitOffset, _phyMaxOutBitOffset);

			// Round maximum offset to next byte
			_phyInBitOffset = ByteAlignUp(_phyMaxInBitOffset);
			_phyOutBitOffset = ByteAlignUp(_phyMaxOutBitOffset);

			_logBitoffs = PdAutoLogicalByteaddr;
			logAddrBeforePdSus = _logBitoffs;

			foreach (var grp in AutoSyncUnitGroups)
			{
				AllocateGroup(grp);
			}

			if (_logBitoffs != logAddrBeforePdSus)
			{
				// something has changed -> add datagram header bytes
				_frameBufBitlen = ByteAlignUp(_frameBufBitlen) + EcatWkcBitlen;
				_phyInBitOffset = ByteAlignUp(_phyInBitOffset);
				_phyOutBitOffset = ByteAlignUp(_phyOutBitOffset);

				// With headers, the trailing WKC of the last logical datagram occupies image space
				// as well.
				if (_allocateWithHeaders)
				{
					_phyInBitOffset += EcatWkcBitlen;
					_phyOutBitOffset += EcatWkcBitlen;
				}
			}
			// Logical commands that are still pending are emitted into the current frame before
			// any trailing special commands.
			AddLogicalCmdsToFrame();

			_phyInBitOffset = ByteAlignUp(_phyInBitOffset);
			_phyOutBitOffset = ByteAlignUp(_phyOutBitOffset);

			// Special commands go into the first cyclic task's last frame, whichever task the
			// process data ended in.
			_curCyclicTask = _firstCyclicTask;
			_curFrame = _firstCyclicTask.Frames.LastOrDefault();

			// In and out offsets are merged here, so special datagrams sit behind both process
			// data areas.
			var phyBitOffset = System.Math.Max(_phyInBitOffset, _phyOutBitOffset);

			_phyInBitOffset = phyBitOffset;
			_phyOutBitOffset = phyBitOffset;

			if (_allocateWithHeaders)
			{
				// added mbx/dc at the beginning before
				if (!EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands)
				{
					MakeCmdsDcTime();
					AllocateDcTime();
					MakeCmdMboxState();
					AllocateMboxState();
				}

				MakeCmdDcTimeDiff();
				AllocateDcTimeDiff();

				MakeCmdAlStatus();
				AllocateAlStatus();
			}
			else
			{
				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(
							EcConfigDeviceSettings.EProcessImageLayout.EBrdAlStatusLastCmd))
				{
					MakeCmdAlStatus();
				}

				AllocateAlStatus();
				AllocateDcTimeDiff();
				AllocateDcTime();
				AllocateMboxState();
			}

			uint traceDataByteLen = GenerateTraceVariables(_phyOutBitOffset);
			if (traceDataByteLen > 0)
			{
				MakeCmdTraceData(traceDataByteLen);
				AllocateTraceData(traceDataByteLen);
			}

			// Align process data image size to next byte
			ImageInByteSize = _phyInBitOffset / 8;

			// calculate ech frame align -> the cmd counter will be changed again later
			if (Configuration.Settings.ProcessImageFrameAlign || _allocateWithHeaders)
			{
				// Example: a 2000-byte image becomes 3072 bytes when frame alignment applies.
				ImageInByteSize = AlignUp(ImageInByteSize, EthernetFramebufBytelen);
			}

			// Inputs and outputs always get the same size and the same final offset.
			_phyOutBitOffset = _phyInBitOffset;
			ImageOutByteSize = ImageInByteSize;

			// This has to run after every Allocate* call, because it copies the allocated offsets
			// into the special commands and sums the frame lengths.
			UpdateCmdOffsets();

			CheckOverlappingOffsets();

			// Split up and rearrange commands across frames to optimize frame utilization
			if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(
					EcConfigDeviceSettings.EProcessImageLayout.EDisableCommandSplitting))
			{
				foreach (var ct in CyclicTasks)
				{
					if (ct.Frames.Count > 1)
					{
						// avaibleSpace adds up the free bytes of the frames before the last one.
						// Commands are moved only if the last frame's content, plus one header and
						// WKC per earlier frame, fits in that space.
						long avaibleSpace = 0;
						for (var i = 1; i <= ct.Frames.Count; i++)
						{
							long actualFrameSize = 0;
							foreach (var cmd in ct.Frames[i - 1].Commands)
							{
								// add datagram header size (10 byte) + wkc (2 byte) for each command
								actualFrameSize += EcatDgramHdrBytelen + EcatWkcBytelen;
								// add data size
								actualFrameSize += cmd.DataLength;
							}

							// frame is more than 1500 bytes long
							if (actualFrameSize > EcatMtuBytelen)
							{
								while (CorrectCommandSize(ct) == false) ;
								break;
							}

							// actual frame is last frame
							if (i == ct.Frames.Count)
							{
								actualFrameSize += (EcatDgramHdrBytelen + EcatWkcBytelen) * (ct.Frames.Count - 1);
								if (avaibleSpace >= actualFrameSize)
								{
									// enough space in the previous frames -> try to move commands
									while (CorrectCommandSize(ct) == false) ;
								}
								break;
							}
							avaibleSpace += EcatMtuBytelen - actualFrameSize;
						}
					}
				}
				// remove empty frames
				foreach (var ct in CyclicTasks)
				{
					// Only the first empty frame of each task is removed. The break is required,
					// because removing an item during foreach would throw on the next iteration.
					foreach (var frame in ct.Frames)
					{
						if (frame.Commands.Count == 0)
						{
							ct.Frames.Remove(frame);
							break;
						}
					}
				}
			}
			EcDependencyMasterSyncUnit.CalculateSize(this);
			EtherCatP.Calculate(this);
			return true;
		}

		/**
		 * Recalculate the working counter if necessary
		 */
		public void RecalcWkc()
		{
			// Only EPdLogical commands are recounted, and their previous Cnt is overwritten. Other
			// command types keep their working counter.
			foreach (var ct in CyclicTasks)
			{
				foreach (var frame in ct.Frames)
				{
					foreach (var cmd in frame.Commands)
					{
						if (cmd.CmdId== ECmdId.EPdLogical)
						{
							// calculate the fixstation size
							int wkc = 0;
							switch (cmd.Cmd)
							{
								case EcCommandType.ELrd:
									wkc += CalculateWkc(cmd, true);
									cmd.Cnt = wkc;
									break;
								case EcCommandType.ELwr:
									wkc += CalculateWkc(cmd, false);
									cmd.Cnt = wkc;
									break;
								case EcCommandType.ELrw:
									wkc += CalculateWkc(cmd, true);
									// For LRW the write matches count twice and the read matches
									// once. Example: one reading and one writing slave in range
									// give 1 + 2 = 3.
									wkc += CalculateWkc(cmd, false)*2;
									cmd.Cnt = wkc;
									break;
							}
						}
					}
				}
			}
		}

		/*****************************************************************************/
		/**
		 * This method checks how many times the passed command will read from or
		 * write to another device and therefore will increase the wkc one time
		 */
		private int CalculateWkc(EcDependencyCommand cmd, bool read)
		{
			var wkc = 0;
			foreach (var slave in Configuration.Slaves)
			{
				foreach (var initcmd in slave.Dependency.InitCommands)
				{
					if(initcmd.Cmd==EcCommandType.EFpwr)
					{
						// Only FPWR init commands whose ADO has the 0x600 bits set and a zero low
						// nibble are looked at; Data must then hold at least 13 bytes, because
						// Data[0..5], Data[11] and Data[12] are read.
						if ((initcmd.Ado & EthernetFramebufBytelen) == EthernetFramebufBytelen &&
						    (initcmd.Ado & 0xF) == 0x0)
						{
							// Data[0..3] are read as a little-endian 32-bit start address and
							// Data[4..5] as a 16-bit length. Example: bytes 00 10 00 00 20 00 give
							// start 0x1000 and length 0x20.
							var registerfixmask = initcmd.Data[0] +
							                      (initcmd.Data[1] << 8) + 
							                      (initcmd.Data[2] << 16) + 
							                      (initcmd.Data[3] << 24);
							var registerfixsize = (initcmd.Data[4] +
							                      (initcmd.Data[5] << 8));

							// Does the init command address the range of the command?
							if ((registerfixsize != 0) && cmd.Addr <= registerfixmask + registerfixsize &&
							    (cmd.Addr + cmd.DataLength) >= registerfixmask)
							{
								// Each slave adds at most one per direction, because the break
								// leaves that slave's init command loop after the first match.
								if (initcmd.Data[12] != 0)
								{
									// LRD increments wkc by 1 if the first Bit is set
									if (read && (initcmd.Data[11] & 0x1) == 0x1)
									{
										wkc++;
										break;
									}
									
									// LWR increments wkc by 1 if the second Bit is set
									if (!read && (initcmd.Data[11] & 0x2) == 0x2)
									{
										wkc++;
										break;
									}
								}
							}

						}

					}
				}
			}
			return wkc;
		}

		/// <summary>
		/// Split up commands if they do not fit in the ethernet frame.
		/// </summary>
		/// <param name="cyclicTask"></param>
		/// <returns></returns>
		bool CorrectCommandSize(EcDependencyCyclicTask cyclicTask)
		{
			// may we have to check for udp over ethernet here
			int maxFrameSize = (int) EcatMtuBytelen;
			if (Configuration.Settings.EtherTypeUdp)
			{
				// max frame size is now 28 bytes less -> 1470 bytes
				maxFrameSize -= 20 + 8;
			}
			uint frameNumber = 0;
			if (cyclicTask.Frames.Count <= 1)
			{
				// nothing to do here
				return true;
			}
			foreach (var frame in cyclicTask.Frames)
			{
				uint sizeOfFrame = 0;
				frameNumber++;
				foreach (var cmd in frame.Commands)
				{
					// add datagram header size (10 byte) + wkc (2 byte) for each command
					sizeOfFrame += EcatDgramHdrBytelen + EcatWkcBytelen;

					// add data size
					sizeOfFrame += cmd.DataLength;
				}

				//
				// Is there enough space for another DatagramHeader + WKC?
				if (sizeOfFrame + EcatDgramHdrBytelen + EcatWkcBytelen < maxFrameSize)
				{
					// there is space -> try to move commands
					long remainingFrameSize = (maxFrameSize) - (sizeOfFrame + EcatDgramHdrBytelen + EcatWkcBytelen);
					return MoveCmdFromNextFrame(cyclicTask, (int) (frameNumber - 1), (uint) remainingFrameSize);
				}
			}
			return true;
		}

		/// <summary>
		/// Tries to move commands from the next frame to the current frame.
		/// </summary>
		/// <param name="cyclicTask"></param>
		/// <param name="frameNumber"></param>
		/// <param name="remainingFrameSize"></param>
		/// <returns></returns>
		bool MoveCmdFromNextFrame(EcDependencyCyclicTask cyclicTask, int frameNumber, uint remainingFrameSize)
		{
			// Returning true means nothing changed, so the caller's loop ends.
			if (cyclicTask.Frames.Count <= frameNumber + 1)
			{
				// no second frame -> nothing to do
				return true;
			}
			if (cyclicTask.Frames[frameNumber + 1].Commands.Count == 0)
			{
				// next frame is empty -> omit
				return true;
			}
			// move command from next frame to actual frame, if there is enough space
			if (remainingFrameSize >= cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength)
			{
				// Frame size is OK -> put it in this frame, start from the top ...
				cyclicTask.Frames[frameNumber].Commands.Add(cyclicTask.Frames[frameNumber + 1].Commands[0]);
				cyclicTask.Frames[frameNumber + 1].Commands.Remove(cyclicTask.Frames[frameNumber + 1].Commands[0]);
				return false;
			}
			// command does not fit in frame, split up last command and fill the frame
			if (remainingFrameSize < cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength)
			{
				// split up commands and generate an own addresses for every piece
				if ((cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELrd) ||
					(cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELrw) ||
					(cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELwr))
				{
					// there is no way to split up a FPRD, BRD or APRD command
					var newcmd1 = new EcDependencyCommand
					{
						SuPairs = cyclicTask.Frames[frameNumber + 1].Commands[0].SuPairs,
						InputOffs = cyclicTask.Frames[frameNumber + 1].Commands[0].InputOffs,
						OutputOffs = cyclicTask.Frames[frameNumber + 1].Commands[0].OutputOffs,
						Cmd = cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd, State = cyclicTask.Frames[frameNumber + 1].Commands[0].State,
						Comment = cyclicTask.Frames[frameNumber + 1].Commands[0].Comment,
						Addr = cyclicTask.Frames[frameNumber + 1].Commands[0].Addr,
						DataLength = remainingFrameSize,
						CmdId = cyclicTask.Frames[frameNumber + 1].Commands[0].CmdId,
						Ado = cyclicTask.Frames[frameNumber + 1].Commands[0].Ado,
						Adp = cyclicTask.Frames[frameNumber + 1].Commands[0].Adp
					};
					cyclicTask.Frames[frameNumber].Commands.Add(newcmd1);
					// change remaining command
					cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength -= remainingFrameSize;
					cyclicTask.Frames[frameNumber + 1].Commands[0].Addr += remainingFrameSize;
					cyclicTask.Frames[frameNumber + 1].Commands[0].InputOffs += remainingFrameSize;
					cyclicTask.Frames[frameNumber + 1].Commands[0].OutputOffs += remainingFrameSize;
					// if remaining part of command is still to big, split it up
					if (cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength > (EcatMtuBytelen-EcatDgramHdrBytelen-EcatWkcBytelen))
					{
						SplitCommand(cyclicTask.Frames, frameNumber, cyclicTask);
					}
					// leave the procedure for optimization
					return false;
				}
			}
			// frame could not be moved
			return true;
		}

		private void SplitCommand(List<EcDependencyFrame> frame, int frameNumber, EcDependencyCyclicTask cyclicTask)
		{
			// Example: a 4000-byte command keeps 1486 bytes, and 2514 bytes go to a new frame
			// inserted right after it. That piece is still above 1486, so it is split again into
			// 1486 and 1028.
			var remainingCmdSize = frame[frameNumber + 1].Commands[0].DataLength - (EcatMtuBytelen - EcatDgramHdrBytelen - EcatWkcBytelen);
			frame[frameNumber + 1].Commands[0].DataLength = (EcatMtuBytelen - EcatDgramHdrBytelen - EcatWkcBytelen);
			var frameToAdd = new EcDependencyFrame(this);
			var remainingCmd = new EcDependencyCommand
			{
				SuPairs = frame[frameNumber + 1].Commands[0].SuPairs,
				Cmd = frame[frameNumber + 1].Commands[0].Cmd,
				State = frame[frameNumber + 1].Commands[0].State,
				Comment = frame[frameNumber + 1].Commands[0].Comment,
				Addr = frame[frameNumber + 1].Commands[0].Addr + frame[frameNumber + 1].Commands[0].DataLength,
				DataLength = remainingCmdSize,
				CmdId = frame[frameNumber + 1].Commands[0].CmdId,
				Ado = frame[frameNumber + 1].Commands[0].Ado,
				Adp = frame[frameNumber + 1].Commands[0].Adp,
				InputOffs = frame[frameNumber + 1].Commands[0].InputOffs + frame[frameNumber + 1].Commands[0].DataLength,
				OutputOffs = frame[frameNumber + 1].Commands[0].OutputOffs + frame[frameNumber + 1].Commands[0].DataLength
			};
			frameToAdd.Commands.Add(remainingCmd);
			// The new frame is inserted right after the frame that holds the shortened command.
			cyclicTask.Frames.Insert(cyclicTask.Frames.IndexOf(frame[frameNumber]) + 2, frameToAdd);
			// Each recursive call shortens remainingCmd to at most 1486 bytes, so this loop ends
			// after one pass.
			while (remainingCmd.DataLength > (EcatMtuBytelen - EcatDgramHdrBytelen - EcatWkcBytelen))
			{
				// recursion since commands may be splitted between more than 2 frames
				SplitCommand(frame, cyclicTask.Frames.IndexOf(frameToAdd) - 1, cyclicTask);
			}
		}


		// create the DC command to compute the time differences for the devices
		private void MakeCmdDcTimeDiff()
		{
			var dep = Configuration.Dependency;

			if (dep.FirstDcEnabledSlave == null || !Configuration.Settings.Dc.SyncWindowMonitoring)
				return;

			if (IsFrameFull(EthernetVlanHdrBitlen, true))
				FrameNew(ref _phyInBitOffset);

			dep.CreateDcBrdCmd(_curFrame);
			FrameIncDgram(DcSystemtimeDiffBytelen);
		}

		// read the AL state register 
		private void MakeCmdAlStatus()
		{
			var dep = Configuration.Dependency;

			if (IsFrameFull(2 * 8, true))
				FrameNew(ref _phyInBitOffset);

			dep.CreateReadAlStatusCmd(_curFrame);
			FrameIncDgram(AlstatusBytelen);
		}

		// create a command to read the mbox state - so that the application can see, when a mailbox
		// answer is available
		private void MakeCmdMboxState()
		{
			if (MboxStateBitlen <= 0)
				return;

			// Example: 17 mailbox-state bits give 32 bits, i.e. 4 bytes, when word-aligned, and 24
			// bits, i.e. 3 bytes, when byte-aligned. Any change here has to match
			// AllocateMboxState and UpdateCmdOffsets.
			var dataLen = (Configuration.Settings.WordAlignEthercatDatagrams ? 
				WordAlignUp(MboxStateBitlen) : ByteAlignUp(MboxStateBitlen))/8;

			var dep = Configuration.Dependency;

			if (IsFrameFull(dataLen * 8, true))
				FrameNew(ref _phyInBitOffset);

			dep.CreateMboxstateCmd(_curFrame);
			FrameIncDgram(dataLen);
		}

		// create commands  to read the DC time into the process image
		private void MakeCmdsDcTime()
		{
			var dep = Configuration.Dependency;

			if (dep.FirstDcEnabledSlave == null)
				return;

			bool busShift = (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift);
			bool externalSync = (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync);
			// Example: 64-bit time in bus shift mode with the NOP kept gives 4 + 8 + 8 = 20 bytes.
			var dataLen = Configuration.Settings.RemoveDcNopCommand ? 
				DcSystemTimeBytelen + (busShift ? DcSystemTimeBytelen : 0) :
				(4 + DcSystemTimeBytelen) + (busShift ? DcSystemTimeBytelen : 0);

			if (IsFrameFull(dataLen * 8, true))
				FrameNew(ref _phyInBitOffset);

			if (!Configuration.Settings.RemoveDcNopCommand)
			{
				dep.CreateDcNopCmd(_curFrame);
				FrameIncDgram(DcRecvtimeBytelen);
			}

			dep.CreateDcArmwCmd(_curFrame);
			FrameIncDgram(DcSystemTimeBytelen);

			if (busShift)
			{
				dep.CreateDcApwrCmd(_curFrame);
				FrameIncDgram(DcSystemTimeBytelen);
			}

			// External sync adds two more datagrams after ARMW, and they are not part of dataLen.
			if (externalSync)
			{
				dep.CreateDcApwrCmd(_curFrame);
				FrameIncDgram(DcSystemTimeBytelen);
				dep.CreateExternalFlag(_curFrame);
				FrameIncDgram(DcSystemTimeBytelen);

			}
		}

		// create a command for trace data
		private void MakeCmdTraceData(uint traceDataByteLen)
		{
			var dep = Configuration.Dependency;

			if (IsFrameFull(traceDataByteLen * 8, true))
				FrameNew(ref _phyInBitOffset);

			dep.CreateTraceDataCmd(_curFrame, traceDataByteLen);
			FrameIncDgram(traceDataByteLen);
		}

		/// <summary>
		/// synchronise the out offset with the in offset (typically used
		/// after creating a pinned SM)
		/// </summary>
		private void SyncInToOut()
		{
			_phyOutBitOffset = _phyInBitOffset;
		}

		/// <summary>
		/// Return the byte offset of given bit offset, for use e.g. with logical commands
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		public uint GetByteOffset(uint offset)
		{
			// Variables offsets are bit oriented since the EtherCAT variables may be smaller than a byte, due
			// to padding or due to 1 bit variables.
			// Since variables offsets in bits must be mapped on byte boundaries for user apps, all bit
			// variables to transfer must be expanded to at least 8 bits in the ENI.
			//
			// all commands for bit offsets must be byte aligned!

			return ByteAlignDown(offset) / 8 - (uint)(_allocateWithHeaders ? EcatDgramHdrBytelen : 0);
		}

		/*****************************************************************************/
		/**
		 * This method adds a LRD, LWR or LRW datagram to collect a complete group to the
		 * process image.
		 */
		/// <summary>
		/// Add a LRD, LWR, or LRW datagram to the process image
		/// </summary>
		/// <param name="bitOffset">here the datagram's bit offset will be written to</param>
		/// <param name="payloadBytelen">the payload size of the datagram, in byte</param>
		/// <returns>The datagram adress</returns>
		private uint AllocateAndTerminateDgram(ref uint bitOffset, uint payloadBytelen)
		{
			// Example with headers: bit offset 3 becomes 8, then 8 + 80 = 88 is returned. A 2-byte
			// payload moves the offset to 104, then the WKC adds 16, giving 120.
			if (_allocateWithHeaders)
			{
				// align on next 8 bit boundary and add datagram header
				bitOffset = ByteAlignUp(bitOffset);
				bitOffset += EcatDgramHdrBitlen;
			}

			var dgramAddr = bitOffset;
			// byte align datagram
			bitOffset = ByteAlignUp(bitOffset + (payloadBytelen * 8));
			if (_allocateWithHeaders)
			{
				bitOffset += EcatWkcBitlen;
			}

			return dgramAddr;
		}

		private void AllocateMboxState()
		{
			if (MboxStateBitlen <= 0)
				return;

			var dataLen = (Configuration.Settings.WordAlignEthercatDatagrams ? 
				WordAlignUp(MboxStateBitlen) : ByteAlignUp(MboxStateBitlen))/8;

			MboxStateBitOffs = AllocateAndTerminateDgram(ref _phyInBitOffset, dataLen);

			SyncInToOut();
		}

		private void AllocateAlStatus()
		{
			AlStatusBitOffs = AllocateAndTerminateDgram(ref _phyInBitOffset, AlstatusBytelen);

			SyncInToOut();
		}

		private void AllocateDcTime()
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null)
				return;

			bool busShift = (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift) 
			          || (Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync);

			// Bus shift and external sync both reserve a second system time slot.
			if(!Configuration.Settings.RemoveDcNopCommand)
			DcRecvTimeOffs = AllocateAndTerminateDgram(ref _phyInBitOffset, DcRecvtimeBytelen);

			DcSystemTimeBitOffs1 = AllocateAndTerminateDgram(ref _phyInBitOffset, DcSystemTimeBytelen);

			if (busShift)
			{
				DcSystemTimeBitOffs2 = AllocateAndTerminateDgram(ref _phyInBitOffset, DcSystemTimeBytelen);
			}

			SyncInToOut();
		}

		private void AllocateDcTimeDiff()
		{
			if (Configuration.Dependency.FirstDcEnabledSlave == null || !Configuration.Settings.Dc.SyncWindowMonitoring)
				return;

			DcSystemTimeDifferenceOffs = AllocateAndTerminateDgram(ref _phyInBitOffset, DcSystemtimeDiffBytelen);

			SyncInToOut();
		}

		private void AllocateTraceData(uint traceDataByteLen)
		{
			TraceDataBitOffs = AllocateAndTerminateDgram(ref _phyInBitOffset, traceDataByteLen);

			SyncInToOut();
		}

		/// <summary>
		/// Write the allocated offsets into the special commands and compute the length of each frame
		/// </summary>
		private void UpdateCmdOffsets()
		{
			foreach (var ct in CyclicTasks)
			{
				foreach (var frame in ct.Frames)
				{
					// the frame starts with the EtherCAT header
					uint frameLen = EcatHdrBytelen;

					foreach (var cmd in frame.Commands)
					{
						switch (cmd.CmdId)
						{
							case ECmdId.EDcRecvTime:
								cmd.InputOffs = GetByteOffset(DcRecvTimeOffs);
								break;
							case ECmdId.EDcSystemTime1:
								cmd.InputOffs = GetByteOffset(DcSystemTimeBitOffs1);
								cmd.DataLength = DcSystemTimeBytelen;
								break;
							case ECmdId.EDcSystemTime2:
								cmd.InputOffs = GetByteOffset(DcSystemTimeBitOffs2);
								cmd.DataLength = DcSystemTimeBytelen;
								break;
							case ECmdId.EDcSystemTimeDifference:
								cmd.InputOffs = GetByteOffset(DcSystemTimeDifferenceOffs);
								break;
							case ECmdId.EMboxState:
								cmd.InputOffs = GetByteOffset(MboxStateBitOffs);
								cmd.DataLength = (Configuration.Settings.WordAlignEthercatDatagrams ?
									WordAlignUp(MboxStateBitlen) : ByteAlignUp(MboxStateBitlen))/8;
								break;
							case ECmdId.EAlStatus:
								cmd.InputOffs = GetByteOffset(AlStatusBitOffs);
								break;
							case ECmdId.ETraceData:
								cmd.InputOffs = GetByteOffset(TraceDataBitOffs);
								break;
						}

						// Every command gets the same output and input offset.
						cmd.OutputOffs = cmd.InputOffs;
						// Frame length is the 2-byte header plus 10 + data + 2 bytes for each
						// datagram.
						frameLen += EcatDgramHdrBytelen + cmd.DataLength + EcatWkcBytelen;
					}

					frame.Length = frameLen;
				}
			}
		}

		/// <summary>
		/// Start a new cyclic task and its first frame
		/// </summary>
		/// <param name="phyBitOffset"></param>
		/// <param name="cyclicTaskIdx">index of the cyclic task settings</param>
		private void CyclicTaskNew(ref uint phyBitOffset, uint cyclicTaskIdx)
		{
			EcConfigDeviceCyclicTask taskSettings = null;
			if (cyclicTaskIdx < Configuration.Settings.CyclicTasks.Count)
			{
				taskSettings = Configuration.Settings.CyclicTasks[(int) cyclicTaskIdx];
			}

			_curCyclicTask = new EcDependencyCyclicTask(Configuration, taskSettings);
			CyclicTasks.Add(_curCyclicTask);

			FrameNew(ref phyBitOffset);
		}

		/// <summary>
		/// Start a new frame in the current cyclic task
		/// </summary>
		/// <param name="phyBitOffset"></param>
		private void FrameNew(ref uint phyBitOffset)
		{
			// A new frame resets the buffer counter and emits all pending logical commands into
			// the frame that is being closed.
			_frameBufBitlen = 0;
			phyBitOffset = ByteAlignUp(phyBitOffset);

			if (_allocateWithHeaders)
			{
				if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(
						EcConfigDeviceSettings.EProcessImageLayout.ENoFrameAlignment))
				{
					// Unless ENoFrameAlignment is set, each frame starts at a multiple of 1536 * 8
					// bits in the image.
					phyBitOffset = AlignUp(phyBitOffset, EthernetFramebufBitlen);
				}

				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(
						EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders))
				{
					// ethernet header + EtherCAT header
					phyBitOffset += EthernetHdrBitlen + EcatHdrBitlen;
				}

				if (Configuration.Settings.IsProcessImageLayoutFeatureSet(
						EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag))
				{
					phyBitOffset += EthernetVlanHdrBitlen;
				}
			}

			// The logical alignment and flushing the pending commands must happen before _curFrame
			// is replaced, otherwise the pending commands would land in the new frame.
			LaddrFrameAlign();
			AddLogicalCmdsToFrame();

			_curFrame = new EcDependencyFrame(this);
			_curCyclicTask.Frames.Add(_curFrame);
		}

		/// <summary>
		/// Add a datagram with the given payload to the frame buffer length
		/// </summary>
		/// <param name="payloadBytelen"></param>
		private void FrameIncDgram(uint payloadBytelen)
		{
			_frameBufBitlen += EcatDgramHdrBitlen + 8 * payloadBytelen + EcatWkcBitlen;
		}

		/// <summary>
		/// Create the commands for all pending logical datagrams in the current frame
		/// </summary>
		private void AddLogicalCmdsToFrame()
		{
			var dep = Configuration.Dependency;

			foreach (var logicalCmd in _curLogicalCommands)
			{
				dep.CreateLogicalPduCmd(_curFrame, logicalCmd);
			}

			_curLogicalCommands.Clear();
		}

		/// <summary>
		/// determine which write command(LWR/LRD) to use
		/// </summary>
		/// <param name="suPair"></param>
		/// <param name="phyBitOffset">a virtual physical offset for this SU (MAX of sus w/o logical commands, 0 for Sus w/ logical commands)</param>
		/// <param name="appendWkc"></param>
		/// <returns></returns>
		private EcDependencyLogicalCommand NewLogicalDgram(EcDependencySyncUnitPair suPair, ref uint phyBitOffset, 
			bool appendWkc)
		{
			DgramAlign(ref phyBitOffset);

			// The WKC of the previous logical datagram is only counted when this datagram
			// continues an existing frame.
			uint length = (uint)((appendWkc ? EcatWkcBytelen : 0) + EcatDgramHdrBytelen);
			_frameBufBitlen += (length*8);
			if (_allocateWithHeaders)
			{
				// Without headers only the frame buffer grows, and the physical offset stays
				// unchanged.
				phyBitOffset += length*8; // alignment overhead is added elsewhere for the hidden wkc
			}

			var nCmd = new EcDependencyLogicalCommand(suPair.CommandType, suPair.WkcIncrement);
			_curLogicalCommands.Add(nCmd);

			_prevSlave = suPair.SlaveConfig.Settings.PhysAddr;

			return nCmd;
		}

		/*****************************************************************************/
		/**
		 * This method aligns the datagram to byte laddress and begins a new
		 * datagram.
		 * Starts with a new command (e.g. new logical datagram)
		 */
		private void DgramAlign(ref uint phyBitOffset)
		{
			phyBitOffset = ByteAlignUp(phyBitOffset);
			_frameBufBitlen = ByteAlignUp(_frameBufBitlen);

			LaddrDgramAlign();
		}

		/*****************************************************************************/
		/**
		 * This method aligns to the next logical address accessible with a 11 bit long
		 * offset of an LRD or LWR command.
		 */
		private void LaddrDgramAlign()
		{
			// LRD or LWR datagram alignment
			_logBitoffs = MaskAlignUp(_logBitoffs, LaddrDgramAlignmentBitmask);
		}

		/*****************************************************************************/
		/**
		 * This method aligns to the next logical address accessible with a 21 bit long
		 * offset of an LRW command.
		 */
		private void LaddrFrameAlign()
		{
			// LRW datagram alignment
			_logBitoffs = MaskAlignUp(_logBitoffs, LaddrFrameAlignmentBitmask);
		}

		/*****************************************************************************/
		/**
		 * This method checks if the current datagram, SyncUnit or frame of the frame 
		 * buffer would overrun the EtherCAT MTU (*plus storage for the WKC*) if a 
		 * packet with the passed length (in bits) is added.
		 */
		private bool IsFrameFull(uint payloadBitlen, bool newDgram)
		{
			// The payload is rounded up to whole bytes, so a 1-bit SU is checked as 8 bits.
			payloadBitlen = ByteAlignUp(payloadBitlen);

			// The frame counts as full when the byte-aligned buffer, an optional new datagram
			// header with its WKC, the payload and one more WKC would exceed EcatMtuBitlen (1498 *
			// 8 = 11984 bits). Example: an empty buffer and a new 16-bit datagram give 0 + 80 + 16
			// + 16 + 16 = 128 bits.
			return ByteAlignUp(_frameBufBitlen) + (newDgram ? EcatDgramHdrBitlen + EcatWkcBitlen : 0) + payloadBitlen + EcatWkcBitlen > EcatMtuBitlen;
		}

		/*****************************************************************************/
		/**
		 * This method returns the direction for the SU and SU start offset. Duplex SyncUnits are
		 * in both directions.
		 */
		private void GetDirAndOffset(EcDependencySyncUnitPair suPair, out EcPdoType dir, out uint phyBitOffset)
		{
			if (suPair.Su2 != null)
			{
				dir = EcPdoType.EBoth;
				phyBitOffset = System.Math.Max(_phyInBitOffset, _phyOutBitOffset);
			}
			else if (suPair.Su1.Type == EcPdoType.EOutput)
			{
				dir = EcPdoType.EOutput;
				phyBitOffset = _phyOutBitOffset;
			}
			else
			{
				dir = EcPdoType.EInput;
				phyBitOffset = _phyInBitOffset;
			}
		}

		/*****************************************************************************/
		/**
		 * This method adds all SUs from <em>group</em> to the processimage.
		 */
		private void AllocateGroup(EcSyncUnitGroup group)
		{
			if (group.SyncUnitPairs.Count==0)
			{
				return;
			}

			var beginNewCyclicTask = false;
			var beginNewFrame = false;
			var beginNewDatagram = false;

			// A new cyclic task always forces a new frame and a new datagram as well.
			if (group.GroupSettings.BeginNewCyclicTask)
			{
				beginNewCyclicTask = true;
				beginNewFrame = true;
				beginNewDatagram = true;
			}

			if (group.GroupSettings.BeginNewDatagram || _curLogicalCommand == null)
			{
				beginNewDatagram = true;
			}

			var prevSlave = group.SyncUnitPairs[0].SlaveConfig.Settings.PhysAddr;

			foreach (var suPair in group.SyncUnitPairs)
			{
				EcPdoType dir;
				uint phyBitOffset;
				GetDirAndOffset(suPair, out dir, out phyBitOffset);
				// With headers, or for duplex SUs, in and out share one offset counter.
				if (_allocateWithHeaders || dir == EcPdoType.EBoth)
				{
					_phyInBitOffset = phyBitOffset;
					_phyOutBitOffset = phyBitOffset;
				}

				var suBitlen = suPair.BitLen;

				if (prevSlave != suPair.SlaveConfig.Settings.PhysAddr)
				{
					_prevSlave = prevSlave;
					prevSlave = suPair.SlaveConfig.Settings.PhysAddr;
				}

				// append commands to logical commands as far as possible (same command type and
				// datagram ordering is preserved)
				var beginNewLogicalCommand = (_curLogicalCommand != null &&
				                              suPair.CommandType != _curLogicalCommand.CommandType) ||
				                             suPair.Su1.Information.SeparateSu.GetValueOrDefault(false);

				if (beginNewLogicalCommand)
				{
					beginNewDatagram = true;
				}

				if (beginNewCyclicTask)
				{
					CyclicTaskNew(ref phyBitOffset, suPair.Su1.Information.DependencyCyclicTaskIdx);
					beginNewDatagram = true;
				}

				if (IsFrameFull(suBitlen, beginNewDatagram))
				{
					FrameNew(ref phyBitOffset);
					beginNewFrame = true;
					beginNewDatagram = true;
				}

				var useLogicalCommand = suPair.UseLogicalCommand;

				// Ready for putting the new SU into the process image. If this SU
				// is the first SU of a new datagram, check alignment and create 
				// a new datagram
				if (useLogicalCommand)
				{
					if (beginNewDatagram)
					{
						// The WKC is appended only when a logical command already exists and the
						// frame is not new.
						_curLogicalCommand = NewLogicalDgram(suPair, ref phyBitOffset, !beginNewFrame && _curLogicalCommand != null);
					}

					// Add the sync unit to the logical command
					_curLogicalCommand.SyncUnitPairs.Add(suPair);

					// The working counter grows once per change of slave within one datagram. The
					// first slave is counted when the command is created.
					if (prevSlave != _prevSlave && !beginNewDatagram)
					{
						// count up wkc because addressing another slave
						_curLogicalCommand.WorkingCounter += suPair.WkcIncrement;
						_prevSlave = prevSlave;
					}
				}
				else
				{
					//
					// create SUs that must be sent separately (e.g. 1k+ SyncManager)
					//

					// byte align datagram
					DgramAlign(ref phyBitOffset);

					// the Datagram Header must also be byte aligned (time of sending the frame)
					const uint bufLen = EcatDgramHdrBitlen + EcatWkcBitlen;
					_frameBufBitlen += bufLen;
					if (_allocateWithHeaders)
					{
						phyBitOffset += bufLen;
					}
				}

				suPair.Offset = phyBitOffset;
				var alignMask = GetAlignMask(group, dir, suPair);

				// Padding up to the alignment boundary. Example: offset 13 with mask 7 gives 3
				// bits of padding. With mask 0 there is none.
				var beforeBorder = MaskAlignUp(phyBitOffset, alignMask) - phyBitOffset;

				if (useLogicalCommand)
				{
					// keep logical address in datagram
					_curLogicalCommand.BitLen += beforeBorder;	// increase total logical command length
					_logBitoffs += beforeBorder;					// and logical offset

					suPair.LogicalAddress.StartAddress = _logBitoffs;
					_curLogicalCommand.BitLen += suBitlen;
					_logBitoffs += suBitlen;
				}

				// update offsets
				phyBitOffset += beforeBorder;
				_frameBufBitlen += beforeBorder;

				suPair.Offset += beforeBorder;

				// update offsets and buffer length counter
				_frameBufBitlen += suBitlen;
				phyBitOffset += suBitlen;

				// add new interleaved or logical frame command to invocation list
				if (!useLogicalCommand)
				{
					Configuration.Dependency.CreateFixedPduCmd(_curFrame, suPair);
				}

				// Only the counters of the SU's own direction move forward, except with headers or
				// for duplex SUs.
				if (_allocateWithHeaders)
				{
					// virtual phy offset is reset for each SU, in and outputs are handeled 
					// at the same time (which will overlap for first in and output SUs)
					_phyInBitOffset = phyBitOffset;
					_phyOutBitOffset = phyBitOffset;
				}
				else
				{
					switch (dir)
					{
						case EcPdoType.EBoth:
							// Drag the counter of the opposite direction along, if the SU's AT is In and Out
							_phyInBitOffset = phyBitOffset;
							_phyOutBitOffset = phyBitOffset;
							break;
						case EcPdoType.EOutput:
							_phyOutBitOffset = phyBitOffset;
							break;
						case EcPdoType.EInput:
							_phyInBitOffset = phyBitOffset;
							break;
					}
				}

				beginNewCyclicTask = false;
				beginNewFrame = false;
				beginNewDatagram = false;
			}
		}

		/*****************************************************************************/
		/**
		 * This method determines the alignment required for the passed dir of
		 * <em>group</em> and <em>suPair</em>. SyncUnits containing variables larger
		 * than one bit, pinned groups and byte aligned process images are padded to
		 * the next byte offset.
		 */
		private uint GetAlignMask(EcSyncUnitGroup group, EcPdoType dir, EcDependencySyncUnitPair suPair)
		{
			// Any maximum variable size other than 1 bit forces byte alignment of this SU.
			uint newPadding = suPair.Su1.SearchMaximumVariableSize();
			if (newPadding != 1)
			{
				newPadding = 8;
			}
			uint res = 0;

			if ((dir == EcPdoType.EBoth))
			{
				res = suPair.Su2.SearchMaximumVariableSize();
				if (res != 1)
				{
					res = 8;
				}
			}

			// A mask of 0 (bit packing) is returned only when all variables are 1 bit wide, byte
			// alignment is off, and the group is either unpinned or starts a new datagram. Every
			// other case gives 7.
			if ((newPadding != 8) && (res != 8) && (!Configuration.Settings.ByteAlignProcessImage))
			{
				// do we need to add padding for pinned SyncUnits?
				if ((!group.GroupSettings.PinGroup) || group.GroupSettings.BeginNewDatagram)
				{
					// no
					return 0;
				}
			}

			// Pad all SyncUnits to the	 next byte offset.
			// -> Beispiel, EL1008: 1 SU, 8 Eingangsvariablen -> die nächste SU soll
			//    ein Byte Offset aufsetzen.
			return 7;
		}

		/// <remarks>
		/// EFmmuPresent: filter out PDOs without fmmu, EFmmuMissing: the opposite
		/// </remarks>
		private enum FmmuFilter
		{
			EFmmuPresent = 0,
			EFmmuMissing = 1,
		}

		
		#region Slave/SyncUnit handling (static helpers)

		/// <summary>
		/// Determines whether the PDO can be included in a SU based on FMMU presence and type
		/// </summary>
		/// <param name="slaveCfg"></param>
		/// <param name="p">given PDO</param>
		/// <param name="fmmuFilter">filter for FMMU presence</param>
		/// <returns></returns>
		private static bool IsPdoIncluded(EcConfigSlave slaveCfg, EcInfoPdo p, FmmuFilter fmmuFilter)
		{
			// get the pdo's sm type
			var syncMan = GetSmForPdo(slaveCfg, p);
			if (syncMan == null)
			{
				return false;
			}

			// calc the fmmu type
			var fmmuType = syncMan.Type == EcSyncManagerType.EInputs ? EcFmmuType.EInput : EcFmmuType.EOutput;

			// is a fmmu present
			var isPresent = slaveCfg.Information.Fmmus.Any(fmmu => (fmmu.Su ?? 0) == (p.Su ?? 0) && fmmu.Type == fmmuType);

			switch (fmmuFilter)
			{
				case FmmuFilter.EFmmuPresent:
					return isPresent;
				case FmmuFilter.EFmmuMissing:
					return !isPresent;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the input or output SM of the PDO from SlaveConfiguration.Information
		/// </summary>
		/// <param name="slaveCfg"></param>
		/// <param name="p">PDO to get the SM</param>
		/// <returns></returns>
		private static EcInfoSyncManager GetSmForPdo(EcConfigSlave slaveCfg, EcInfoPdo p)
		{
			var syncMan = slaveCfg.Information.SyncManagers;

			// bounds check
			if (p.Sm == null || p.Sm >= syncMan.Count)
			{
				return null;
			}

			var res = slaveCfg.Information.SyncManagers[(int) p.Sm];

			// Only input or output sync managers qualify; mailbox or other types are rejected.
			if (res.Type != EcSyncManagerType.EInputs && res.Type != EcSyncManagerType.EOutputs)
				return null;
			return res;
		}

		/// <summary>
		/// create a SyncUnit from given PDOs
		/// </summary>
		/// <param name="slaveCfg"></param>
		/// <param name="pdoList"></param>
		/// <param name="fmmuFilter"></param>
		/// <param name="suIdx">sorting key</param>
		/// <returns></returns>
		/// <remarks>Input PDO list is enumerable since different classes use this method</remarks>
		private static EcDependencySyncUnit CreateSyncUnit(EcConfigSlave slaveCfg, IEnumerable<EcInfoPdo> pdoList, 
			FmmuFilter fmmuFilter, int suIdx)
		{
			var pdos = 
					(from pdo in pdoList.Cast<EcInfoPdo>()
					where IsPdoIncluded(slaveCfg, pdo, fmmuFilter) && (pdo.Su ?? 0) == suIdx
					orderby
						(pdo.Su ?? 0),
						pdo.Sm
					select new EcDependencyPdo(slaveCfg, pdo)
					).ToList();

			// skip if no PDOs found
			if (pdos.Count == 0)
			{
				return null;
			}

			return new EcDependencySyncUnit(slaveCfg, suIdx) { PdoList = pdos, FmmuPresent = fmmuFilter == FmmuFilter.EFmmuPresent };
		}
		#endregion

		/// <summary>
		/// Create the EcDependencyProcessImage representation
		/// </summary>
		/// <param name="devConfig">the device configuration from which to create the image</param>
		/// <returns></returns>
		public static EcDependencyProcessImage CreateImage(EcConfigDevice devConfig)
		{
			var image = new EcDependencyProcessImage(devConfig);
			image.Create();
			return image;
		}

		

		/// <summary>
		/// create the process image
		/// </summary>
		private void Create()
		{
			// run through all slaves
			//

			_allocateWithHeaders = Configuration.Settings.IsProcessImageLayoutFeatureSet(
				EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders 
				| EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag);

			foreach (EcConfigSlave slaveCfg in Configuration.Slaves)
			{
			    //
			    // CREATE SU DEFAULT ENTRIES
			    // =========================

			    // Create default entries in the sync unit list for all sync units
			    // referenced by an FMMU.
			    //
				var maxsu = slaveCfg.Information.Fmmus.Max(fmmu => fmmu.Su);
				if (maxsu != null)
				{
					var su = slaveCfg.Information.SyncUnits.Count;
					// SyncUnits is padded with default entries until every referenced SU index
					// exists. Example: a count of 1 and a maximum SU of 2 add two entries.
					while (su <= maxsu)
					{
						//
						// add default SU container
						//
						slaveCfg.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(slaveCfg.Information));
						su++;
					}
				}
			}

			//
			// CREATE SU DEFAULT ENTRIES, PART 2
			// =========================

			// PASS 2
			// Create a default entry for sync units which are referenced by PDOs. The
			// maximum SU index may be increased by PDO sus.
			//

			foreach (var slaveCfg in Configuration.Slaves)
			{
				// temporary List of PDO holders
				var pdos = new List<EcInfoPdo>();
				pdos.AddRange(slaveCfg.Information.InputPdos);
				pdos.AddRange(slaveCfg.Information.OutputPdos);

				// check each PDO for its SU
				var maxsu = pdos.Max(pdo => pdo.Su);
				if (maxsu != null)
				{
					var su = slaveCfg.Information.SyncUnits.Count;
					// if we have more PDOs than SUs, create additional SUs
					while (su <= maxsu)
					{
						//
						// Create default (empty) sync unit container.
						//
						slaveCfg.Information.SyncUnits.Add(EcInfoSyncUnit.CreateDefaultSu(slaveCfg.Information));
						su++;
					}
				}
			}

			// sort out all groups suitable for the process image
			EcDependencyMasterSyncUnit.CreateSyncUnitGroups(this);

			// get a list of all pinned groups
			PinnedSyncUnitGroups = (from grp in AllSyncUnitGroups where grp.GroupSettings.PinGroup select grp).ToList();

			// same for all autoposition groups
			AutoSyncUnitGroups = (from grp in AllSyncUnitGroups where !grp.GroupSettings.PinGroup select grp).ToList();

			//
			// Sanity check the PinSeperateInOut groups,
			// LRW must not be used by slaves of groups with separate in and out offsets
			foreach (var grp in PinnedSyncUnitGroups)
			{
				if (grp.GroupSettings.UseSeperateInOutOffset)
				{
					foreach (var slave in grp.Slaves)
					{
						var pdoList = slave.Dependency.ProcessData.PdoList;
						// LRW counts only when the slave has both output and input PDOs assigned
						// to an SM.
						if (UseLrw(slave.Settings.UseLrw, pdoList.Count(pdo => pdo.Information.Type == EcPdoType.EOutput && pdo.Information.Sm != null),
							pdoList.Count(pdo => pdo.Information.Type == EcPdoType.EInput && pdo.Information.Sm != null)))
						{
							var grpName = string.Format("Group {0}", grp.GroupNo);
							if (grp.GroupSettings != null && !string.IsNullOrEmpty(grp.GroupSettings.Name))
							{
								grpName = grp.GroupSettings.Name;
							}
							Configuration.EniEngine.Notify(EcEniEngineCode.EErrLrwActivatedForSlaveOfGroup,
								slave.Settings.CustomName, grpName);
						}
					}
				}
			}

			// add all groups to the process image
			foreach (var grp in AllSyncUnitGroups)
			{
				AddGroupToProcessImage(grp);
			}
		}

		/*****************************************************************************/
		/**
		 * This method checks if the slave supports LRW commands according to the passed
		 * slave configuration value and according to the in-/output count of the passed
		 * slave's fetched SMs.
		 */
		private bool UseLrw(bool isLrw, int outputSyncUnitCnt, int inputSyncUnitCnt)
		{
			return (isLrw && (outputSyncUnitCnt > 0) && (inputSyncUnitCnt > 0));
		}

		/*****************************************************************************/
		/**
		 * This method adds a group instance to the current process image configuration
		 * and constructs sync units out of all process data variables in the slaves.
		 * An avialable LRW uses merges the input and the output SyncManagers into one
		 * SU, otherwise LRD adn LWR are used to seperatly access not merged SyncUnits.
		 */
		private void AddGroupToProcessImage(EcSyncUnitGroup group)
		{
			var suPairList = new List<EcDependencySyncUnitPair>();
			var containsLrdLwrSlave = false;

			//
			// fill row, process sms from configuration
			//
			foreach (var espSu in group.EsiSyncUnits)
			{

				var slaveCfg = espSu.InformationSlave.Configuration;
				var suIdx = slaveCfg.Information.SyncUnits.IndexOf(espSu);

				slaveCfg.Dependency.GroupInfo = group;

				var useLrw = slaveCfg.Settings.UseLrw;

				if (Configuration.Settings.CyclicFrameLayout ==
						EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
				{
					// only use lrw if a device does not need light lrd and lwr commands
					useLrw = !slaveCfg.Information.UseLrdLwr && slaveCfg.Settings.UseLrw;
					if (slaveCfg.Information.UseLrdLwr)
						containsLrdLwrSlave = true;
				}

				//
				// create the SU entries for the process image
				//
				var su = CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, FmmuFilter.EFmmuPresent, suIdx);
				var si = CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, FmmuFilter.EFmmuPresent, suIdx);

				// Inputs and outputs become a single LRW pair only if both exist and LRW is
				// allowed. PDOs without an FMMU are never merged.
				AddSuPair(suPairList, su, si, useLrw && su != null && si != null);

				su = CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, FmmuFilter.EFmmuMissing, suIdx);
				si = CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, FmmuFilter.EFmmuMissing, suIdx);

				AddSuPair(suPairList, su, si, false);
			}


			// drop SU pairs with 0 bitlen
			foreach (var p in suPairList.Where(p => p.BitLen == 0).ToList())
			{
				suPairList.Remove(p);
			}

			//
			// If no slave requires separate LRD/LWR commands, use a single logical command type
			// for all SU pairs of the group.
			//
			if (!containsLrdLwrSlave && Configuration.Settings.CyclicFrameLayout == 
				EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
			{
				var cntLrd = 0;
				var cntLwr = 0;
				var cntLrw = 0;

				// count commands
				foreach (var p in suPairList)
				{
					if (p.UseLogicalCommand)
					{
						if (p.Su2 != null)
						{
							cntLrw++;
						}
						else if (p.Su1.Type == EcPdoType.EInput)
						{
							cntLrd++;
						}
						else if (p.Su1.Type == EcPdoType.EOutput)
						{
							cntLwr++;
						}
					}
				}

				// avoid LRW (better readability in the process image) if all logical cmds
				// are sealed in one command type
				foreach (var p in suPairList)
				{
					if (p.UseLogicalCommand)
					{
						// Mixed reads and writes, or any LRW, make the whole group LRW. A pure
						// read or pure write group keeps a single LRD or LWR.
						if ((cntLrd > 0 && cntLwr > 0) || (cntLrw > 0))
						{
							p.CommandType = EcProcessDataCommandType.ELrw;
						}
						else if (cntLrd > 0)
						{
							p.CommandType = EcProcessDataCommandType.ELrd;
						}
						else if (cntLwr > 0)
						{
							p.CommandType = EcProcessDataCommandType.ELwr;
						}
					}
				}
			}

			// sort sus
			// - LR
			// - Slave Addr
			var qry =
				from suPair in suPairList.Cast<EcDependencySyncUnitPair>()
				orderby suPair.CommandType ascending, suPair.SlaveConfig.Dependency.AutoIncrementAddress descending
				select suPair;

			group.SyncUnitPairs = qry.ToList();

			SyncUnitPairs.AddRange(group.SyncUnitPairs);
		}

		/*****************************************************************************/
		/**
		 * This method adds the passed SUs into the SU pair list. If <em>useLrw</em> is
		 * set, both SUs are combined into one pair, otherwise each SU gets its own pair.
		 */
		private static void AddSuPair(List<EcDependencySyncUnitPair> syncUnitPairList, EcDependencySyncUnit outSu, 
			EcDependencySyncUnit inSu, bool useLrw)
		{
			if (outSu==null && inSu==null)
			{
				return;
			}

			EcDependencySyncUnit sUnit1;
			EcDependencySyncUnit sUnit2;

#region Setting priorities between inputs and outputs
			// Determine input and output priorities (with duplex lrw priorities are always same)
			if (outSu != null)
			{
				sUnit1 = outSu;
				sUnit2 = inSu;
			}
			else
			{
				sUnit1 = inSu;
				sUnit2 = outSu;
			}
#endregion Setting priorities between inputs and outputs


			// add the primary SU which is never null
			var nsu = new EcDependencySyncUnitPair(useLrw);
			nsu.Add(sUnit1);
			syncUnitPairList.Add(nsu);

			// add the secondary SU if available
			if (sUnit2 != null)
			{
				if (useLrw)
				{
					nsu.Add(sUnit2);
				}
				else
				{
					nsu = new EcDependencySyncUnitPair(false);
					nsu.Add(sUnit2);
					syncUnitPairList.Add(nsu);
				}
			}
		}

		public EcDependencySyncUnit LookupSyncUnit(uint physAddr, int smIdx)
		{
			foreach (var suPair in SyncUnitPairs)
			{
				if (suPair.SlaveConfig.Settings.PhysAddr == physAddr)
				{
					var su1 = suPair.Su1;
					var su2 = suPair.Su2;

					// Su1 is checked before Su2. The first pair of the slave with a matching SM
					// wins.
					if (su1.HasSyncManager(smIdx))
					{
						return su1;
					}
					if (su2!= null && su2.HasSyncManager(smIdx))
					{
						return su2;
					}
				}
			}

			return null;
		}

		private EcPdoType GetSuDir(EcDependencySyncUnitPair suPair)
		{
			EcPdoType dir;
			uint phyBitOffset;
			GetDirAndOffset(suPair, out dir, out phyBitOffset);
			return dir;
		}

		private IEnumerable<EcDependencySyncUnitPair> GetSuList(EcPdoType dir)
		{
			// filter, only sus in the same direction or duplex sus
			var qry =
				from suPair in SyncUnitPairs.Cast<EcDependencySyncUnitPair>()
				select new { suPair, curDir = GetSuDir(suPair) } into a
				where a.curDir.Equals(dir) || a.curDir.Equals(EcPdoType.EBoth)
				orderby a.suPair.Offset
				select a.suPair;

			return qry;
		}

		private EcDependencySyncUnitPair GetFirstOverlapping(EcPdoType dir)
		{
			var suList = GetSuList(dir);

			uint end = 0;
			EcDependencySyncUnitPair laSu = null;

			foreach (var curSu in suList)
			{
				// Pairs are sorted by offset, so the first start below the previous end is an
				// overlap. laSu is always set at that point, because end is only greater than 0
				// after one pair has been seen.
				if (curSu.Offset < end)
				{
					string faultStr = "?";
					if (curSu.Su2 != null)
					{
						faultStr = "'Input/Output'";
					}

					if (dir == EcPdoType.EInput)
					{
						faultStr = "'Input'";
					}
					else if (dir == EcPdoType.EOutput)
					{
						faultStr = "'Output'";
					}

					Configuration.EniEngine.Notify(
						EcEniEngineCode.EErrOverlappingOffsets,
						faultStr, laSu.SlaveConfig.Settings.PhysAddr, curSu.SlaveConfig.Settings.PhysAddr
					);

					return curSu;
				}

				end = curSu.Offset + curSu.BitLen;
				laSu = curSu;
			}

			return null;
		}

		/// <summary>
		///  Add trace variables to the map - these are output variables
		/// </summary>
		/// <param name="bitOffset"></param>
		/// <returns></returns>
		private uint GenerateTraceVariables(uint bitOffset)
		{
			uint bitLen = 0;

			// The trace variable list is rebuilt from scratch on every allocation.
			Configuration.Dependency.TraceVariables.Clear();

			if (Configuration.Settings.TraceVariables.Count > 0)
			{
				foreach (var reg in
					Configuration.Settings.TraceVariables.Cast<EcConfigDeviceTraceVariable>())
				{
					var traceVariable = new EcDependencyTraceVariable(reg);

					// byte align non-bit variables
					// 
					if (reg.BitSize >= 8)
					{
						var alignedBitOffset = ByteAlignUp(bitOffset);
						bitLen += alignedBitOffset - bitOffset;
						bitOffset = alignedBitOffset;
					}

					traceVariable.BitOffset = bitOffset;
					bitOffset += traceVariable.Settings.BitSize;
					bitLen += traceVariable.Settings.BitSize;

					Configuration.Dependency.TraceVariables.Add(traceVariable);
				}

				bitLen = ByteAlignUp(bitLen);
			}

			return bitLen/8;
		}

		/*****************************************************************************/
		/**
		 * This method checks if some offsets overlap in the process image for all
		 * input and, if none are found there, for all output process data.
		 * If overlappings are found, the problem is reported.
		 */
		private void CheckOverlappingOffsets()
		{
			// Outputs are checked only when the inputs show no overlap, so at most one overlap is
			// reported.
			if (GetFirstOverlapping(EcPdoType.EInput) == null)
				GetFirstOverlapping(EcPdoType.EOutput);
		}

		#region ENI certification from the InCommand PDO stuff

		// Variable structure to use bitmasked overlapping objects
		public class Variable
		{
			public string Name { get; set; }
			public uint BitLen { get; set; }
			public string Comment { get; set; }
			public string Datatype { get; set; }
			public uint BitOffs { get; set; }
		}

		/// <summary>
		/// Generates the process data xml.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="pdo"></param>
		private void GeneratePdoXML(XmlWriter writer, EcDependencyPdo pdo)
		{
			var variables = new List<Variable>();
			Variable currentVariable = null;
			EcDependencyPdoEntry curPdoEntry = null;
			string bitOffsRoot = null;

			foreach (var pdoEntry in pdo.PdoEntries)
			{
				// Use hidden name if no name is given
				var hideName = string.IsNullOrEmpty(pdoEntry.Information.Name) ? "[-]" : pdoEntry.Information.Name;
				var varName = string.Format(
					"{0}.{1}.{2}",
					pdo.SlaveConfig.Settings.CustomName, pdo.Information.Name, hideName);

				// If exists use the user defined process variable name
				if (pdoEntry.Information.CustomProcessVariableName != null)
				{
					varName = pdoEntry.Information.CustomProcessVariableName;
				}

				// ReSharper disable RedundantLogicalConditionalExpressionOperand
				// ReSharper disable ConditionIsAlwaysTrueOrFalse
				if (currentVariable == null || bitOffsRoot == null ||
						string.IsNullOrEmpty(pdoEntry.Information.RootVarName) ||
						// Sub-entries should always have the same root variable name and same Name as the first subentry. This is not always true - some exceptions exist
						(bitOffsRoot != pdoEntry.Information.Name && bitOffsRoot != (pdoEntry.Information.RootVarName)))
				{
					// ignore padding entries
					if (pdoEntry.Information.Index == 0 ||
						(pdoEntry.Information.Name == null && pdoEntry.Information.Datatype == null))
					{
						currentVariable = null;
						curPdoEntry = null;
						bitOffsRoot = null;
					}
					else
					{
						currentVariable = new Variable()
						{
							Name = varName,
							Comment = pdoEntry.Information.Comment,
							Datatype = pdoEntry.Information.Datatype,
							BitLen = pdoEntry.Information.BitLen,
							BitOffs = pdoEntry.BitOffs
						};

						curPdoEntry = pdoEntry;
						bitOffsRoot = hideName;

						variables.Add(currentVariable);
					}
				}
				else if (pdoEntry.Information.RootVarName == curPdoEntry.Information.RootVarName)
				{
					// Handles sub-entries. The length of the root variable length is the sum of sum of lengths of the sub-entries
					// Note: we will currently ignore the comment
					currentVariable.BitLen += pdoEntry.Information.BitLen;
				}
			}
			// ReSharper restore ConditionIsAlwaysTrueOrFalse
			// ReSharper restore RedundantLogicalConditionalExpressionOperand

			// regenerate export pdo xml
			foreach (var v in variables)
			{
				writer.WriteStartElement("Variable");

				writer.WriteElementString("Name", v.Name);
				if (v.Comment != null)
					writer.WriteElementString("Comment", v.Comment);
				if (v.Datatype != null)
					writer.WriteElementString("DataType", v.Datatype);
				writer.WriteElementString("BitSize", v.BitLen.ToString());
				writer.WriteElementString("BitOffs", v.BitOffs.ToString());

				writer.WriteEndElement(); // Variable
			}
		}

		private void GenerateProcessImageXml(XmlWriter writer, EcPdoType type)
		{
			uint byteSize;

			if (type == EcPdoType.EInput)
			{
				writer.WriteStartElement("Inputs");
				byteSize = ImageInByteSize;
			}
			else
			{
				writer.WriteStartElement("Outputs");
				byteSize = ImageOutByteSize;
			}

			writer.WriteElementString("ByteSize", byteSize.ToString());

			foreach (var suPair in SyncUnitPairs)
			{
				var su = suPair.Su1;

				// Both SUs of a pair are checked, so an LRW pair writes its output PDOs under
				// Outputs and its input PDOs under Inputs.
				if (su != null && su.Type == type)
				{
					foreach (var pdo in su.PdoList)
					{
						GeneratePdoXML(writer, pdo);
					}
				}

				su = suPair.Su2;

				if (su != null && su.Type == type)
				{
					foreach (var pdo in su.PdoList)
					{
						GeneratePdoXML(writer, pdo);
					}
				}
			}

			// trace registers are output variables
			if (type == EcPdoType.EOutput)
			{
				EcDependencyTraceVariable.GenerateXml(writer, Configuration.Dependency.TraceVariables);
			}

			if (type == EcPdoType.EInput)
			{
				EcDependencyVariableAlias.GenerateXml(writer, Configuration, false);
			}
			else if (type == EcPdoType.EOutput)
			{
				EcDependencyVariableAlias.GenerateXml(writer, Configuration, true);
			}

			writer.WriteEndElement();
		}

		public void GenerateXml(XmlWriter writer)
		{
			writer.WriteStartElement("ProcessImage");
			GenerateProcessImageXml(writer, EcPdoType.EInput);
			GenerateProcessImageXml(writer, EcPdoType.EOutput);
			writer.WriteEndElement();
		}
		#endregion ENI certification from the InCommand PDO stuff  
	}
}
