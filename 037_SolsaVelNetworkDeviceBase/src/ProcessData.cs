/*
 * Maps the process-data entries of an IO-Link device description onto a word-based PLC image, and
 * moves values between that image and the entries. SetProcessDataList builds the entry list with
 * boolean entries first, each group sorted by bit offset. SetProcessDataAddress must run after it
 * and derives three address sets in order: the description's own byte start, a packed word layout,
 * and PLC words shifted by a caller-given base. SetValue then reads a raw buffer in that list
 * order, and GetDataArrayProcessDataIsBit packs the boolean entries back into bytes.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.IOLink;
using SolsaVel.Common.Logger;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TEConcept.IOLink.IODD.Models;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class ProcessData
    {
		/// <summary>
		/// Text values handed to boolean entries; a set bit becomes "True".
		/// </summary>
		private readonly string BOOLEAN_TRUE = "True";
		private readonly string BOOLEAN_FALSE = "False";
		/// <summary>
		/// A PLC word is 16 bits or 2 bytes. Sizes below are rounded up to whole words with (n +
		/// 15) / 16.
		/// </summary>
		private readonly int WORD_TO_BIT_COUNT = 16;
		private readonly int WORD_TO_BYTE_COUNT = 2;

		/// <summary> Process Data input out </summary>
		public ProcessData(DeviceRangeInOut deviceRangeInOut)
		{
			// The address holders are created here so the address setters can read their
			// StartValue before any caller assigns them.
			this.DeviceRangeInOut = deviceRangeInOut;
			this.AddressByteFromInitial = new PortAddress();
			this.AddressByteFromSort = new PortAddress();
			this.AddressWordFromPlc = new PortAddress();
			this.ProcessDataList = new List<ProcessDataItem>();
		}

        #region -- Property --
		/// <summary> Process Data input out </summary>
		public DeviceRangeInOut DeviceRangeInOut { get; }

		/// <summary> iodd起始地址(Byte) </summary>
        public PortAddress AddressByteFromInitial { get; set; }

        /// <summary> iodd起始地址(Byte) </summary>
        public PortAddress AddressByteFromSort { get; set; }

        /// <summary> Plc上的起始地址(Word) </summary>
        public PortAddress AddressWordFromPlc { get; set; }

        public List<ProcessDataItem> ProcessDataList { get; private set; }
        #endregion

        #region -- Public Method --
        /// <summary>
        /// Order matters: the PLC step adds the base to each item's SortAddress, so the sort step
        /// must run first. The list must already be filled by SetProcessDataList.
        /// </summary>
        public void SetProcessDataAddress(uint startValue)
		{
			this.SetProcessDataFromIodd();
			this.SetProcessDataFromSort();
			this.SetProcessDataFromPlc(startValue);
		}

		/// <summary>
		/// Consumes the buffer sequentially. Boolean entries come first: with 18 of them, (18 + 15)
		/// / 16 * 2 = 4 bytes are read and bit i sets entry i. Each other entry then takes whole
		/// words; a 32-bit entry reads (32 + 15) / 16 * 2 = 4 bytes.
		/// </summary>
		public void SetValue(byte[] data)
		{
			byte[] rawData = data.WordReverse();
			List<ProcessDataItem> boolItems = this.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).ToList();
			int boolCount = boolItems.Count;
			int boolByteCount = (boolCount + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT * WORD_TO_BYTE_COUNT;

			using (MemoryStream ms = new MemoryStream(rawData))
			{
				using (BinaryReader br = new BinaryReader(ms))
				{
					if (boolItems.Any())
					{
						// The buffer must hold at least the boolean bytes. A shorter read yields a
						// smaller BitArray, and indexing past it throws.
						BitArray bitArray = new BitArray(br.ReadBytes(boolByteCount).ByteArraySwap());
						for (int i = 0; i < boolCount; i++)
						{
							string bit = bitArray[i] ? BOOLEAN_TRUE : BOOLEAN_FALSE;
							boolItems[i].SetBooleanData(bit);
						}
					}

					List<ProcessDataItem> otherItem = this.ProcessDataList.Where(x => x.DataType != IoddDescription.DATA_TYPE_BOOLEAN).ToList();
					for (int i = 0; i < otherItem.Count; i++)
					{
						ProcessDataItem item = otherItem[i];
						int byteCount = (item.BitLength + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT * WORD_TO_BYTE_COUNT;
						item.SetRowData(br.ReadBytes(byteCount));
					}
				}
			}
		}

		public void SetEmptyValue()
		{
			foreach (ProcessDataItem item in this.ProcessDataList)
			{
				item.SetEmptyValue();
			}
		}

		/// <summary> 將解析IODD的Process Data 轉成自己想要的Class </summary>
		public void SetProcessDataList(DeviceRangeInOut deviceRangeInOut, ProcessDataModel_t processDataModel)
		{
			// Any previous entries are discarded.
			this.ProcessDataList.Clear();
            if (processDataModel.Childs().Any())
            {
				List<ProcessDataItem> processDataItems = new List<ProcessDataItem>();
				foreach (AbstractModelBase_t childItem in processDataModel.Childs())
				{
					processDataItems.Add(new ProcessDataItem(childItem, deviceRangeInOut));
				}

				IEnumerable<ProcessDataItem> boolItems = processDataItems.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
				if (boolItems.Any())
				{
					// Booleans go first, matching the order in which SetValue and
					// SetProcessDataFromSort consume them.
					this.ProcessDataList.AddRange(boolItems.OrderBy(x => x.BitOffset));
				}

				IEnumerable<ProcessDataItem> otherItems = processDataItems.Where(x => x.DataType != IoddDescription.DATA_TYPE_BOOLEAN);
				if (otherItems.Any())
				{
					this.ProcessDataList.AddRange(otherItems.OrderBy(x => x.BitOffset));
				}
				return;
			}

			// A model with no children is treated as one entry covering the whole process data.
			ProcessDataItem newItem = new ProcessDataItem(processDataModel, deviceRangeInOut);
			this.ProcessDataList.Add(newItem);
		}

		/// <summary>
		/// Returns null when there are no boolean entries. Entry i goes to byte i / 8, bit i % 8,
		/// with the lowest bit first. For example, 3 booleans need (3 + 7) / 8 = 1 byte, which is
		/// padded to 2 to fill a whole word.
		/// </summary>
		public byte[] GetDataArrayProcessDataIsBit()
		{
			IEnumerable<ProcessDataItem> bitValues = this.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
			if (!bitValues.Any())
			{
				return null;
			}

			List<bool> bitList = new List<bool>();
			foreach (ProcessDataItem bitValue in bitValues)
			{
				// A value counts as set when it contains "TRUE" in any case. Every boolean entry
				// needs a non-null Value.
				bitList.Add(bitValue.Value.ToUpperInvariant().Contains("TRUE"));
			}

			bool[] array = bitList.ToArray();
			byte[] bytes = new byte[(array.Length + 7) / 8];
			int bitIndex = 0;
			int byteIndex = 0;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i])
				{
					bytes[byteIndex] |= (byte)(1 << bitIndex);
				}

				bitIndex++;
				if (bitIndex == 8)
				{
					bitIndex = 0;
					byteIndex++;
				}
			}

			if (bytes.Length % 2 != 0)
			{
				int length = bytes.Length;
				byte[] newBytes = new byte[length + 1];
				bytes.CopyTo(newBytes, 0);
				newBytes[length] = 0;
				bytes = newBytes;
			}

			return bytes;
		}
		#endregion

		#region -- Private Method --
		/// <summary> 取得IODD資訊的BYTE起始值 </summary>
		private void SetProcessDataFromIodd()
		{
			// Every entry shares the same start and keeps its own description bit offset.
			ushort startValue = this.AddressByteFromInitial.StartValue;
			foreach (ProcessDataItem item in this.ProcessDataList)
			{
				item.InitialAddress.StartValue = startValue;
				item.InitialAddress.BitOffset = item.BitOffset;
			}
		}

		/// <summary> Sort起始值 </summary>
		private void SetProcessDataFromSort()
		{
			ushort startValue = this.AddressByteFromSort.StartValue;

			// One-bit entries are packed 16 per word. With start 0 and 18 such entries, the first
			// 16 sit in word 0 at offsets 0 to 15 and the last two in word 1 at offsets 0 and 1.
			IEnumerable<ProcessDataItem> bitLengthItems = this.ProcessDataList.Where(x => x.BitLength == 1);
			uint startValue2 = startValue;
			int bitCount = 0;
			foreach (ProcessDataItem item2 in bitLengthItems)
			{
				item2.SortAddress.BitOffset = (ushort)(bitCount % WORD_TO_BIT_COUNT);
				item2.SortAddress.StartValue = startValue2;
				bitCount++;
				if ((bitCount % WORD_TO_BIT_COUNT) == 0)
				{
					startValue2++;
				}
			}
			// Counts the words the packed bits use (2 in the example) and moves the start past
			// them.
			int totalBitCount = (bitLengthItems.Count() + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT;
			startValue += (ushort)totalBitCount;

			IEnumerable<ProcessDataItem> otherItems = this.ProcessDataList.Where(x => x.BitLength != 1);
			int count = 0;
			// Each wider entry starts on its own word at offset 0. A 32-bit entry after those bits
			// lands at word 2 and takes 2 words, so the next entry starts at 4.
			foreach (ProcessDataItem item2 in otherItems)
			{
				item2.SortAddress.StartValue = startValue;
				item2.SortAddress.BitOffset = 0;
				count = (item2.BitLength + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT;
				totalBitCount += count;
				startValue = (ushort)(item2.SortAddress.StartValue + count);
			}

			// Length holds the total word count, 4 in the example.
			this.AddressByteFromSort.Length = (ushort)totalBitCount;
		}

		/// <summary> 與PLC溝通用的起始位置 </summary>
		private void SetProcessDataFromPlc(uint startValue)
		{
            // With base 100, the example's bits map to words 100 and 101 and the 32-bit entry to
            // 102.
            foreach (ProcessDataItem item in this.ProcessDataList.Where(x => x.BitLength == 1))
			{
				item.PlcAddress.StartValue = startValue + item.SortAddress.StartValue;
				item.PlcAddress.BitOffset = item.SortAddress.BitOffset;
			}

			foreach (ProcessDataItem item2 in this.ProcessDataList.Where(x => x.BitLength != 1))
			{
				item2.PlcAddress.StartValue = startValue + item2.SortAddress.StartValue;
				item2.PlcAddress.BitOffset = 0;
			}

			ushort wordStart = 0;

			// The PLC block starts at the first entry's word. An empty list logs a warning and
			// leaves AddressWordFromPlc unchanged.
			if (this.ProcessDataList.Count == 1)
			{
				wordStart = (ushort)this.ProcessDataList.First().PlcAddress.StartValue;
			}
			else
			{
				ProcessDataItem firstItem = this.ProcessDataList.FirstOrDefault();
				if (firstItem == null)
				{
					Log.Write(Level.Warn, "Process data information is wrong.");
					return;
				}
				wordStart = (ushort)firstItem.PlcAddress.StartValue;
				ProcessDataItem lastItem = this.ProcessDataList.LastOrDefault();
				if (lastItem == null)
				{
					Log.Write(Level.Warn, "Process data information is wrong.");
					return;
				}
			}
			this.AddressWordFromPlc.StartValue = wordStart;
			// The PLC block length reuses the word total computed by the sort step.
			this.AddressWordFromPlc.Length = this.AddressByteFromSort.Length;
		}
        #endregion
    }
}
