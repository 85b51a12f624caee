/*
 * Builds a byte image of variable initial values: a 32-byte header followed by a non-retain table
 * and then a retain table. GenerateInitialValueCodeDataBuf drives the build. For each variable
 * list it sorts scalar and array variables into BOOL, 16-bit and 32-bit groups, turns them into
 * RegisterDataInfo entries keyed by address, and has the CommProcessManager encode them into coil
 * and register sections. The running offset startPt grows by each section's size, so it ends as
 * the total image length used to allocate CodeData. The header is filled in last, with sizes and
 * checksums written big-endian, because its checksums cover the finished tables.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
	public class InitialValueData
	{
		private InitialValueBuf codeDataBuf = new InitialValueBuf();

		private InitialValueFormat initialValueFormat = new InitialValueFormat();

		private IspVarTypeSizer ispVarTypeSizer;

		private List<Variable> varNonRetainList = new List<Variable>();

		private List<Variable> varRetainList = new List<Variable>();

		/// <summary>
		/// Next free byte offset in the image. It starts just past the 32-byte header and only ever
		/// grows, reaching 32 plus both table sizes once both Create*TableByte steps have run.
		/// </summary>
		private int startPt = 32;

		private VarAddressManager varAddressManager;

		private CommProcessManager communicationProcessMgr;

		/// <summary>
		/// Encoded coil and register sections for the list currently being processed. Each
		/// Calculate step resets them to null first, so a list with no entries of a kind leaves
		/// null rather than the previous list's bytes.
		/// </summary>
		private byte[] coilSymbolFormat;

		private byte[] registerSymbolFormat;

		/// <summary>
		/// Finished tables, each laid out as a 4-byte coil section length and a 4-byte register
		/// section length (both big-endian), then the coil section, then the register section.
		/// </summary>
		private byte[] nonRetainTableByte;

		private byte[] retainTableByte;

		private byte[] coilSymbolSize;

		private byte[] registerSymbolSize;

		/// <summary>
		/// Per-list working groups, cleared at the start of each CalculateTableByte. BOOL variables
		/// become coil entries; 2- and 4-byte variables become register entries.
		/// </summary>
		private List<Variable> variableBoolList = new List<Variable>();

		private List<Variable> variable16BitsList = new List<Variable>();

		private List<Variable> variable32BitsList = new List<Variable>();

		private List<RegisterDataInfo> coilSymbolRegInfoList = new List<RegisterDataInfo>();

		private List<RegisterDataInfo> registerSymbolRegInfoList = new List<RegisterDataInfo>();

		/// <summary>
		/// Null until GenerateInitialValueCodeDataBuf has run.
		/// </summary>
		public byte[] CodeData
		{
			get
			{
				return this.codeDataBuf.CodeData;
			}
		}

		public InitialValueData(IspVarTypeSizer ispVarTypeSizer, VarAddressManager varAddressManager, CommProcessManager communicationProcessMgr)
		{
			this.ispVarTypeSizer = ispVarTypeSizer;
			this.varAddressManager = varAddressManager;
			this.communicationProcessMgr = communicationProcessMgr;
		}

		/// <summary>
		/// Classifies an array by its element type. Arrays whose elements are not elementary, or
		/// are not BOOL and are neither 2 nor 4 bytes, join no group and are not written.
		/// </summary>
		private void AddArrayTypeToList(Variable variable)
		{
			BaseType dataType = (variable.DataType as ArrayType).BaseType;
			ElementaryType elementaryType = dataType as ElementaryType;
			if (elementaryType == null)
			{
				return;
			}
			if (elementaryType.DataType == ElementaryDataType.BOOL)
			{
				this.variableBoolList.Add(variable);
				return;
			}
			if (this.ispVarTypeSizer.GetTypeSizeInBytes(dataType) == 2)
			{
				this.variable16BitsList.Add(variable);
				return;
			}
			if (this.ispVarTypeSizer.GetTypeSizeInBytes(dataType) == 4)
			{
				this.variable32BitsList.Add(variable);
			}
		}

		/// <summary>
		/// Emits one coil entry, valued 0 or 1, per scalar BOOL and per array element. Array
		/// element i is paired with the i-th member address from the address manager, so the entry
		/// count follows the initial value list. An address sequence shorter than that list makes
		/// ElementAt throw.
		/// </summary>
		private void AddCoilSymbolRegInfoList()
		{
			foreach (Variable str in this.variableBoolList)
			{
				if (!(str.DataType is ArrayType))
				{
					RegisterDataInfo registerDataInfo = new RegisterDataInfo()
					{
						RegisterName = str.Address
					};
					registerDataInfo.setRegisterValueInt(Convert.ToInt16(this.ConvertBooleanToInt(str.InitialValue)));
					this.coilSymbolRegInfoList.Add(registerDataInfo);
				}
				else
				{
					ArrayValue initialValue = str.InitialValue as ArrayValue;
					IEnumerable<string> allArrayVarMemberAddress = this.varAddressManager.GetAllArrayVarMemberAddress(str);
					for (int i = 0; i < initialValue.ArrayValueList.Count; i++)
					{
						RegisterDataInfo registerDataInfo1 = new RegisterDataInfo()
						{
							RegisterName = allArrayVarMemberAddress.ElementAt<string>(i)
						};
						registerDataInfo1.setRegisterValueInt(Convert.ToInt16(this.ConvertBooleanToInt(initialValue.ArrayValueList[i])));
						this.coilSymbolRegInfoList.Add(registerDataInfo1);
					}
				}
			}
		}

		private void AddElementaryTypeToList(Variable variable)
		{
			ElementaryType dataType = variable.DataType as ElementaryType;
			if (dataType.DataType == ElementaryDataType.BOOL)
			{
				this.variableBoolList.Add(variable);
				return;
			}
			if (this.ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) == 2)
			{
				this.variable16BitsList.Add(variable);
				return;
			}
			// Anything else not BOOL of at most 4 bytes is treated as 32-bit; larger types are not
			// written. The array path checks for exactly 4.
			if (this.ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) <= 4)
			{
				this.variable32BitsList.Add(variable);
			}
		}

		/// <summary>
		/// Register entries hold all 16-bit values first, then all 32-bit values, each in list
		/// order; the register section encoder receives them in this order.
		/// </summary>
		private void AddRegisterSymbolRegInfoList()
		{
			foreach (Variable variable in this.variable16BitsList)
			{
				if (!(variable.DataType is ArrayType))
				{
					RegisterDataInfo registerDataInfo = new RegisterDataInfo()
					{
						RegisterName = variable.Address
					};
					// ToRegister16 throws on text that is not a number or is outside
					// -32768..65535; values above 32767 keep their 16-bit pattern.
					registerDataInfo.setRegisterValueInt(InitialValueData.ToRegister16(variable.InitialValue.ToString()));
					this.registerSymbolRegInfoList.Add(registerDataInfo);
				}
				else
				{
					ArrayValue arrayValue = variable.InitialValue as ArrayValue;
					IEnumerable<string> strs = this.varAddressManager.GetAllArrayVarMemberAddress(variable);
					for (int i = 0; i < arrayValue.ArrayValueList.Count; i++)
					{
						RegisterDataInfo registerDataInfo1 = new RegisterDataInfo()
						{
							RegisterName = strs.ElementAt<string>(i)
						};
						registerDataInfo1.setRegisterValueInt(InitialValueData.ToRegister16(arrayValue.ArrayValueList[i].ToString()));
						this.registerSymbolRegInfoList.Add(registerDataInfo1);
					}
				}
			}
			foreach (Variable variable32Bit in this.variable32BitsList)
			{
				if (!(variable32Bit.DataType is ArrayType))
				{
					RegisterDataInfo registerDataInfo2 = new RegisterDataInfo()
					{
						RegisterName = variable32Bit.Address
					};
					// REAL text is parsed with the invariant culture, so "1.5" reads the same on
					// every machine. Other 32-bit types go through Convert.ToInt32, which uses the
					// current culture and throws on text that is not a whole number in Int32
					// range.
					if ((variable32Bit.DataType as ElementaryType).DataType == ElementaryDataType.REAL)
					{
						registerDataInfo2.setRegisterValueReal(Convert.ToSingle(variable32Bit.InitialValue.ToString(), CultureInfo.InvariantCulture));
					}
					else
					{
						registerDataInfo2.setRegisterValueDInt(Convert.ToInt32(variable32Bit.InitialValue.ToString()));
					}
					this.registerSymbolRegInfoList.Add(registerDataInfo2);
				}
				else
				{
					ArrayValue initialValue = variable32Bit.InitialValue as ArrayValue;
					IEnumerable<string> allArrayVarMemberAddress = this.varAddressManager.GetAllArrayVarMemberAddress(variable32Bit);
					// The element type is looked up once per array and decides REAL versus integer
					// parsing for every element.
					ElementaryType elementaryType = ((ArrayType)variable32Bit.DataType).BaseType as ElementaryType;
					for (int j = 0; j < initialValue.ArrayValueList.Count; j++)
					{
						RegisterDataInfo registerDataInfo3 = new RegisterDataInfo()
						{
							RegisterName = allArrayVarMemberAddress.ElementAt<string>(j)
						};
						if (elementaryType.DataType == ElementaryDataType.REAL)
						{
							registerDataInfo3.setRegisterValueReal(Convert.ToSingle(initialValue.ArrayValueList[j].ToString(), CultureInfo.InvariantCulture));
						}
						else
						{
							registerDataInfo3.setRegisterValueDInt(Convert.ToInt32(initialValue.ArrayValueList[j].ToString()));
						}
						this.registerSymbolRegInfoList.Add(registerDataInfo3);
					}
				}
			}
		}

		/// <summary>
		/// The CRC-16 covers bytes 0 to 29, including the CRC-32 already written at 12..15, so it
		/// must be computed last. The result goes big-endian into bytes 30 and 31.
		/// </summary>
		private void AllocateCrc16Checksum()
		{
			byte[] numArray = new byte[30];
			Array.Copy(this.codeDataBuf.CodeData, 0, numArray, 0, 30);
			this.initialValueFormat.Crc16Checksum = InitialValueData.Gen_crc_16(numArray, (int)numArray.Length);
			byte[] bytes = BitConverter.GetBytes(this.initialValueFormat.Crc16Checksum);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 30, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 30, (int)bytes.Length);
		}

		/// <summary>
		/// The CRC-32 covers everything after the header, which is exactly both tables because
		/// CodeLen is 32 plus their sizes. It is stored big-endian at bytes 12..15.
		/// </summary>
		private void AllocateCrc32Checksum()
		{
			byte[] numArray = new byte[this.nonRetainTableByte.Length + this.retainTableByte.Length];
			Array.Copy(this.codeDataBuf.CodeData, 32, numArray, 0, this.nonRetainTableByte.Length + this.retainTableByte.Length);
			this.initialValueFormat.Crc32Checksum = InitialValueData.Gen_crc_32(numArray, (int)numArray.Length);
			byte[] bytes = BitConverter.GetBytes(this.initialValueFormat.Crc32Checksum);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 12, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 12, (int)bytes.Length);
		}

		/// <summary>
		/// Header layout: version 0..1, header size 2..3, non-retain size 4..7, retain size 8..11,
		/// CRC-32 12..15, reserve 16..29, CRC-16 30..31. The tables must already be in CodeData,
		/// and the CRC-16 must follow every field it covers.
		/// </summary>
		private void AllocateHeader()
		{
			this.AllocateVersion();
			this.AllocateHeaderSize();
			this.AllocateNonRetainTableSize();
			this.AllocateRetainTableSize();
			this.AllocateCrc32Checksum();
			this.AllocateReserve();
			this.AllocateCrc16Checksum();
		}

		private void AllocateHeaderSize()
		{
			ushort headerSize = Convert.ToUInt16(this.initialValueFormat.HeaderSize);
			byte[] bytes = BitConverter.GetBytes(headerSize);
			// On little-endian hosts the bytes are reversed, so both branches write the field
			// big-endian and produce the same layout.
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 2, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 2, (int)bytes.Length);
		}

		private void AllocateNonRetainTableSize()
		{
			this.initialValueFormat.NonRetainTableSize = (int)this.nonRetainTableByte.Length;
			byte[] bytes = BitConverter.GetBytes(this.initialValueFormat.NonRetainTableSize);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 4, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 4, (int)bytes.Length);
		}

		/// <summary>
		/// Reversing Reserve changes the format object's own array in place before its 14 bytes are
		/// copied to 16..29.
		/// </summary>
		private void AllocateReserve()
		{
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(this.initialValueFormat.Reserve);
				Array.Copy(this.initialValueFormat.Reserve, 0, this.codeDataBuf.CodeData, 16, (int)this.initialValueFormat.Reserve.Length);
				return;
			}
			Array.Copy(this.initialValueFormat.Reserve, 0, this.codeDataBuf.CodeData, 16, (int)this.initialValueFormat.Reserve.Length);
		}

		private void AllocateRetainTableSize()
		{
			this.initialValueFormat.RetainTableSize = (int)this.retainTableByte.Length;
			byte[] bytes = BitConverter.GetBytes(this.initialValueFormat.RetainTableSize);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 8, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 8, (int)bytes.Length);
		}

		/// <summary>
		/// Allocates the final buffer at the length startPt reached, then places the non-retain
		/// table at 32 and the retain table right after it. Example: non-retain sections of 10 coil
		/// and 20 register bytes and no retain entries give startPt 32+30=62, then 70, then 78.
		/// That yields tables of 38 and 8 bytes and a CodeLen of 78.
		/// </summary>
		private void AllocateTableByte()
		{
			this.codeDataBuf.CodeLen = this.startPt;
			this.codeDataBuf.CodeData = new byte[this.codeDataBuf.CodeLen];
			Array.Copy(this.nonRetainTableByte, 0, this.codeDataBuf.CodeData, 32, (int)this.nonRetainTableByte.Length);
			Array.Copy(this.retainTableByte, 0, this.codeDataBuf.CodeData, 32 + (int)this.nonRetainTableByte.Length, (int)this.retainTableByte.Length);
		}

		private void AllocateVersion()
		{
			ushort version = Convert.ToUInt16(this.initialValueFormat.Version);
			byte[] bytes = BitConverter.GetBytes(version);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
				Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 0, (int)bytes.Length);
				return;
			}
			Array.Copy(bytes, 0, this.codeDataBuf.CodeData, 0, (int)bytes.Length);
		}

		/// <summary>
		/// Leaves coilSymbolFormat null when there are no coil entries, so that section takes no
		/// space and its length field stays zero.
		/// </summary>
		private void CalculateCoilSymbolFormat(List<RegisterDataInfo> coilSymbolRegInfoList)
		{
			this.coilSymbolFormat = null;
			if (Enumerable.Count<RegisterDataInfo>(coilSymbolRegInfoList) > 0)
			{
				this.coilSymbolFormat = this.communicationProcessMgr.CalculateCoilSymbolFormat(coilSymbolRegInfoList);
				this.startPt = this.startPt + (int)this.coilSymbolFormat.Length;
			}
		}

		private void CalculateRegisterSymbolFormat(List<RegisterDataInfo> registerSymbolRegInfoList)
		{
			this.registerSymbolFormat = null;
			if (Enumerable.Count<RegisterDataInfo>(registerSymbolRegInfoList) > 0)
			{
				this.registerSymbolFormat = this.communicationProcessMgr.CalculateRegisterSymbolFormat(registerSymbolRegInfoList);
				this.startPt = this.startPt + (int)this.registerSymbolFormat.Length;
			}
		}

		/// <summary>
		/// Clearing the working lists first keeps the non-retain variables out of the retain pass.
		/// </summary>
		private void CalculateTableByte(List<Variable> varList)
		{
			this.coilSymbolRegInfoList.Clear();
			this.registerSymbolRegInfoList.Clear();
			this.variableBoolList.Clear();
			this.variable16BitsList.Clear();
			this.variable32BitsList.Clear();
			this.ClassifyCoilSymbolAndRegisterSymbol(varList);
			this.CalculateCoilSymbolFormat(this.coilSymbolRegInfoList);
			this.CalculateRegisterSymbolFormat(this.registerSymbolRegInfoList);
		}

		private void ClassifyCoilSymbolAndRegisterSymbol(List<Variable> varList)
		{
			foreach (Variable variable in varList)
			{
				// Skips derived and string types and variables whose initial value text is empty,
				// so they get no entry in either table.
				if ((variable.DataType is DerivedType || variable.DataType is StringType || string.IsNullOrEmpty(variable.InitialValue.ToString())))
				{
					continue;
				}
				if (variable.DataType is ElementaryType)
				{
					this.AddElementaryTypeToList(variable);
				}
				else if (variable.DataType is ArrayType)
				{
					this.AddArrayTypeToList(variable);
				}
			}
			this.AddCoilSymbolRegInfoList();
			this.AddRegisterSymbolRegInfoList();
		}

		/// <summary>
		/// Only the exact text "FALSE" gives 0; any other text, including "false" or "0", gives 1.
		/// </summary>
		private int ConvertBooleanToInt(BaseInitialValue arrayValue)
		{
			if (arrayValue.ToString().Equals("FALSE"))
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Accepts -32768..65535 and keeps the low 16 bits. For example, "40000" passes the range
		/// check and becomes -25536, while "70000" throws OverflowException.
		/// </summary>
		private static short ToRegister16(string text)
		{
			int value = Convert.ToInt32(text);
			if (value < short.MinValue || value > ushort.MaxValue)
			{
				throw new OverflowException();
			}
			return unchecked((short)value);
		}

		/// <summary>
		/// Adds the 8 bytes of the two length fields to startPt, then sizes the table as everything
		/// past the header so far. A missing section leaves its length field zero, since the new
		/// array is zero-filled.
		/// </summary>
		private void CreateNonRetainTableByte()
		{
			this.startPt = this.startPt + 8;
			this.nonRetainTableByte = new byte[this.startPt - 32];
			if (this.coilSymbolFormat != null)
			{
				this.coilSymbolSize = BitConverter.GetBytes((int)this.coilSymbolFormat.Length);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(this.coilSymbolSize);
					Array.Copy(this.coilSymbolSize, 0, this.nonRetainTableByte, 0, 4);
				}
				else
				{
					Array.Copy(this.coilSymbolSize, 0, this.nonRetainTableByte, 0, 4);
				}
			}
			if (this.registerSymbolFormat != null)
			{
				this.registerSymbolSize = BitConverter.GetBytes((int)this.registerSymbolFormat.Length);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(this.registerSymbolSize);
					Array.Copy(this.registerSymbolSize, 0, this.nonRetainTableByte, 4, 4);
				}
				else
				{
					Array.Copy(this.registerSymbolSize, 0, this.nonRetainTableByte, 4, 4);
				}
			}
			if (this.coilSymbolFormat != null)
			{
				Array.Copy(this.coilSymbolFormat, 0, this.nonRetainTableByte, 8, (int)this.coilSymbolFormat.Length);
				if (this.registerSymbolFormat != null)
				{
					Array.Copy(this.registerSymbolFormat, 0, this.nonRetainTableByte, 8 + (int)this.coilSymbolFormat.Length, (int)this.registerSymbolFormat.Length);
					return;
				}
			}
			else if (this.registerSymbolFormat != null)
			{
				Array.Copy(this.registerSymbolFormat, 0, this.nonRetainTableByte, 8, (int)this.registerSymbolFormat.Length);
			}
		}

		private void CreateRetainTableByte()
		{
			this.startPt = this.startPt + 8;
			// This table is everything past the header minus the non-retain table: its own 8
			// length bytes plus the retain sections.
			this.retainTableByte = new byte[this.startPt - 32 - (int)this.nonRetainTableByte.Length];
			if (this.coilSymbolFormat != null)
			{
				this.coilSymbolSize = BitConverter.GetBytes((int)this.coilSymbolFormat.Length);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(this.coilSymbolSize);
					Array.Copy(this.coilSymbolSize, 0, this.retainTableByte, 0, 4);
				}
				else
				{
					Array.Copy(this.coilSymbolSize, 0, this.retainTableByte, 0, 4);
				}
			}
			if (this.registerSymbolFormat != null)
			{
				this.registerSymbolSize = BitConverter.GetBytes((int)this.registerSymbolFormat.Length);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(this.registerSymbolSize);
					Array.Copy(this.registerSymbolSize, 0, this.retainTableByte, 4, 4);
				}
				else
				{
					Array.Copy(this.registerSymbolSize, 0, this.retainTableByte, 4, 4);
				}
			}
			if (this.coilSymbolFormat != null)
			{
				Array.Copy(this.coilSymbolFormat, 0, this.retainTableByte, 8, (int)this.coilSymbolFormat.Length);
				if (this.registerSymbolFormat != null)
				{
					Array.Copy(this.registerSymbolFormat, 0, this.retainTableByte, 8 + (int)this.coilSymbolFormat.Length, (int)this.registerSymbolFormat.Length);
					return;
				}
			}
			else if (this.registerSymbolFormat != null)
			{
				Array.Copy(this.registerSymbolFormat, 0, this.retainTableByte, 8, (int)this.registerSymbolFormat.Length);
			}
		}

		/// <summary>
		/// The CRC routines come from the native CrcLib.dll; if that library cannot be loaded, the
		/// first call throws DllNotFoundException.
		/// </summary>
		[DllImport("CrcLib.dll", CallingConvention=CallingConvention.Cdecl)]
		private static extern ushort Gen_crc_16(byte[] input_str, int num_bytes);

		[DllImport("CrcLib.dll", CallingConvention=CallingConvention.Cdecl)]
		private static extern uint Gen_crc_32(byte[] input_str, int num_bytes);

		/// <summary>
		/// The calls must stay in this order. Each Calculate step overwrites the section fields
		/// that the following Create step copies, and AllocateTableByte sizes the buffer from the
		/// startPt that all four steps have built up.
		/// </summary>
		public void GenerateInitialValueCodeDataBuf(List<Variable> varNonRetainList, List<Variable> varRetainList)
		{
			this.CalculateTableByte(varNonRetainList);
			this.CreateNonRetainTableByte();
			this.CalculateTableByte(varRetainList);
			this.CreateRetainTableByte();
			this.AllocateTableByte();
			this.AllocateHeader();
		}
	}
}
