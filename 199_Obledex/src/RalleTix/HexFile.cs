/*
 * Reads Intel HEX text in several ways. GetLength and GetData work on type-00 records, EncodeData
 * turns a record into a '#'-prefixed hex string, and EncryptFile and EncryptString run Rijndael
 * with the key field as both key and IV. ParsHex walks the lines of a RichTextBox, finds a record
 * whose first data word is 0x08AA, and from there reads a chain of blocks (count, 32-bit address,
 * data words) into verify. Its position is carried across lines in the shared fields ProcStr,
 * IntelDataCnt, ByteNum, BlkCnt and BlkAddr before it looks up one block by address.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RalleTix
{
	class HexFile
	{
		private Random Rand = new Random();
		private byte[] key = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
		private RijndaelManaged RMCrypto = new RijndaelManaged();
	    private ICryptoTransform Transform;
		private string ProcStr;
		private byte[] TmpStr = new byte[4]{0x00,0x00,0x00,0x00};
		private byte IntelDataCnt = 0;
		private byte ByteNum = 0;
		private byte RecoCnt = 0;
		private UInt16 DtCnt = 0;
		private UInt16 BlkCnt = 0;
		private UInt16 WdVal = 0;		
		private UInt32 BlkAddr = 0;	
		/// <summary>
		/// One parsed block: BCnt is its word count, BAddr its 32-bit address, and BDt its data
		/// words in order.
		/// </summary>
		private struct VerifyBlock
		{
			public UInt16 BCnt;
			public UInt32[] BDt;
			public UInt32 BAddr;
		};
		/// <summary>
		/// Holds up to 50 blocks, indexed by RecoCnt.
		/// </summary>
		private VerifyBlock[] verify = new VerifyBlock[50];
		
		#region  Get Data Length
		public int GetLength(string Filename)
		{
			int Len = 0;
			foreach (string line in System.IO.File.ReadAllLines(Filename))
			{
				if( line == "" )
					continue;
				// Columns 1-2 hold the byte count and 7-8 the record type; only type 00 counts, so
				// a ':10' data record adds 16.
				int ByteNum = Convert.ToInt32(line.Substring(1, 2), 16);
				int Type = Convert.ToInt32(line.Substring(7, 2), 16);			
				if (Type == 0)
				{
				 	Len += ByteNum;
				}
			}
			return Len;			
		}
		#endregion
		
		#region  Get Data And Reverse
		/// <summary>
		/// Decodes one record's data bytes into DataAry, which must hold at least the byte count.
		/// Returns the count, its negative when every byte is 0xFF and bReverse is off, and 0 for
		/// any non-data record.
		/// </summary>
		public int GetData(string strLine, byte[] DataAry, bool bReverse)
	    {
	        int ByteNum = Convert.ToInt32(strLine.Substring(1, 2), 16);
	        int Type = Convert.ToInt32(strLine.Substring(7, 2), 16);	
			byte Data = 0, tmp = 0;
			bool bIsAllFF = true;
	        if (Type == 0)		// Data record
	        {
				for (int i = 0; i < ByteNum; i++)
				{
		       		Data = Convert.ToByte(strLine.Substring(9 + i * 2, 2), 16);
					if (bReverse)
					{							
			        	// Bit reversal in three swaps (nibbles, bit pairs, single bits): 0x01
			        	// becomes 0x10, then 0x40, then 0x80.
			        	tmp = (byte)(((Data >> 4) | (Data & 0x0F) << 4) & 0xFF);
			        	tmp = (byte)((((tmp & 0xCC) >> 2) | ((tmp & 0x33) << 2)) & 0xFF);
			        	tmp = (byte)((((tmp & 0xAA) >> 1) | ((tmp & 0x55) << 1)) & 0xFF);					
		        		DataAry[i] = tmp;
					}
					else
						DataAry[i] = Data;
								
					if (DataAry[i] != 0xFF || bReverse)
						bIsAllFF = false;
				}
				return (bIsAllFF ? -ByteNum : ByteNum) ;
		    }
	        return 0;
		}
	    #endregion

		#region	EncodeHex
		public string EncodeData(string strLine)
	    {
	    	/************* Raw Data - 32 bit **************/
	        string data = "";
	        int Len = strLine.Length;
			
			// The line must start with ':' and its length must be 11 more than a multiple of 4.
			if (strLine.Substring(0, 1) != ":")
				return data;
			if( (Len - 11) % 4 != 0 )
				return data;

	        UInt16 tmp = 0;			
			// A 15-character line gives Len 3, so groups are taken at columns 1, 5 and 9.
			Len >>= 2;
			for (int i = 0; i < Len; i++)
			{
				UInt16 myrandom = 0;
		        tmp = Convert.ToUInt16(strLine.Substring(1+i*4, 4), 16);
		        // With myrandom at 0, each group becomes 0xA55A0000 plus its value, so '1000'
		        // gives 'A55A1000'.
		        data += string.Format("{0:X8}", ((myrandom ^ 0xA55A) << 16) + tmp ^ myrandom);
			}			
			return ("#" + data + "\n");
	    }
	    #endregion
		#region  Encrypt file and string
		public void EncryptFile(string inFileName, string outFileName)
		{
		 	// The whole input is read into memory; the output file is created or overwritten.
		 	FileStream InStream  = new FileStream(inFileName, FileMode.Open, FileAccess.Read);
		 	FileStream OutStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write);
		 	byte[] abData = new byte[InStream.Length];
				
		 	InStream.Read(abData, 0, (int)InStream.Length);			
	      	Transform = RMCrypto.CreateEncryptor(key, key);		
		 	CryptoStream CryptoStm = new CryptoStream(OutStream, Transform, CryptoStreamMode.Write);
		 	CryptoStm.Write(abData, 0, (int)InStream.Length);
		  	// Writes the final padded block, which must happen before the streams are closed.
		  	CryptoStm.FlushFinalBlock();
		 	RMCrypto.Clear();
		 	CryptoStm.Close();
		 	InStream.Close();
		 	OutStream.Close();	
		}
		
		public string EncryptString(string stringToEncrypt)
		{
			string sData = "";
		  	Transform = RMCrypto.CreateEncryptor(key, key);					
			// The whole string is encrypted in one final-block call; the cipher bytes are then
			// mapped back through ASCII.
			byte[] abInData  = Transform.TransformFinalBlock(ASCIIEncoding.ASCII.GetBytes(stringToEncrypt),0,stringToEncrypt.Length);
			sData = ASCIIEncoding.ASCII.GetString(abInData);
			return sData;
		}
		#endregion
		
		#region Special for Intel hex parsing
		/// <summary>
		/// Allocates 65536 words for each of the 50 blocks; ParsHex calls this on every run, so
		/// earlier results are dropped.
		/// </summary>
		private void initBDt()
		{
			for( int cnt = 0; cnt < 50; cnt++ )
				verify[cnt].BDt = new UInt32[65536];
		}
	
		/// <summary>
		/// Reads the 16-bit word at data byte IntelDataCnt of ProcStr, low byte first (data starts
		/// at column 9): '3412' gives 0x1234. It advances two bytes and returns 1 only when that
		/// lands exactly on ByteNum.
		/// </summary>
		private int RetrivWd()
		{
			Array.Clear( TmpStr, 0, TmpStr.Length );
			TmpStr[0] = (byte)ProcStr[9+ (IntelDataCnt<<1) + 2];
			TmpStr[1] = (byte)ProcStr[9+ (IntelDataCnt<<1) + 3];
			TmpStr[2] = (byte)ProcStr[9+ (IntelDataCnt<<1) + 0];
			TmpStr[3] = (byte)ProcStr[9+ (IntelDataCnt<<1) + 1];
			string str = "0x" + System.Text.Encoding.ASCII.GetString(TmpStr, 0, 4);
			WdVal = Convert.ToUInt16(str,16);
			return ((IntelDataCnt += 2) == ByteNum) ? 1 : 0;
		}
		
		/// <summary>
		/// Reads a block's word count into BlkCnt and the current entry; the return tells whether
		/// the record ended right after it.
		/// </summary>
		private int RecoBct()
		{
			int retval = RetrivWd();
			BlkCnt = WdVal;
			verify[RecoCnt].BCnt = BlkCnt;
			return retval;
		}

		/// <summary>
		/// With Addr_M 0 it reads the high word; if the record ends there, it keeps only that half
		/// and returns 1. A call with 1 on the next line keeps that half and reads just the low
		/// word.
		/// </summary>
		private int RecoAddr(ushort Addr_M)
		{
			if( Addr_M == 0 && 1 == RetrivWd() )
			{
				BlkAddr = WdVal;
				return 1;
			}

			if( Addr_M == 0 )
				BlkAddr = WdVal;
			RetrivWd();
			BlkAddr = ( BlkAddr << 16 ) | WdVal;
			verify[RecoCnt].BAddr = BlkAddr;
			return 0;			
		}
		
		private void RecoData()
		{
			RetrivWd();
			verify[RecoCnt].BDt[DtCnt++] = WdVal;
		}

		/// <summary>
		/// Pending state at a record end: CntEnd means the address is still unread, Err means only
		/// its high word was read, AddrEnd means the next record starts with a new header, and Unit
		/// means nothing is pending.
		/// </summary>
		const byte RetType_Unit = 0;
		const byte RetType_Err = 3;
		const byte RetType_CntEnd = 1;
		const byte RetType_AddrEnd = 2;

		/// <summary>
		/// Returns the first two data words (BDt[1] high) of the block whose address equals Addr,
		/// or UInt32.MaxValue when the table end is not reached or no block matches.
		/// </summary>
		public UInt32 ParsHex(RichTextBox RTex, UInt32 Addr)
		{
			byte InMode = 0, Type = 0, RetryType = RetType_Unit;
			UInt16 Addr_M = 0;
			RecoCnt = 0;
			
			initBDt();			
			foreach (string line in RTex.Lines)
			{			
				if (line.Length == 0 || line[0] != ':')
					continue;
				Array.Clear( TmpStr, 0, TmpStr.Length );
				// Only the low digit of the type field is read.
				TmpStr[0] = (byte)line[8];
				TmpStr[1] = 0;
				string str = "0x" + System.Text.Encoding.ASCII.GetString(TmpStr, 0, 1);
				Type = Convert.ToByte(str, 16);
				if( Type != 0 )
					continue;
					
				Array.Clear( TmpStr, 0, TmpStr.Length );
				TmpStr[0] = (byte)line[1];
				TmpStr[1] = (byte)line[2];
				str = "0x" + System.Text.Encoding.ASCII.GetString(TmpStr, 0, 2);
				ByteNum = Convert.ToByte(str, 16);
				
				Array.Clear( TmpStr, 0, TmpStr.Length );
				// Addr_M is the record's first data word (columns 9-12, low byte first), not its
				// address field.
				TmpStr[0] = (byte)line[11];
				TmpStr[1] = (byte)line[12];
				TmpStr[2] = (byte)line[9];
				TmpStr[3] = (byte)line[10];
				str = "0x" + System.Text.Encoding.ASCII.GetString(TmpStr, 0, 4);
				Addr_M = Convert.ToUInt16(str, 16);
				ProcStr = string.Copy(line);
				// A first data word of 0x08AA starts the table; its block chain begins at data
				// byte 22.
				if (InMode == 0 && Addr_M == 0x08AA)
				{
					IntelDataCnt = 22;
					RecoBct();
					RecoAddr(0);
					InMode = 1;
					do
					{
						// Each pass stores one data word; when the count runs out, the next header
						// is read, or the state is saved if the record ends inside it.
						BlkCnt--;
						RecoData();						
						if( BlkCnt == 0 )
						{
							RecoCnt++;
							DtCnt = 0;
							if( IntelDataCnt < ByteNum )
							{
								if( 1 == RecoBct() )
								{
									RetryType = RetType_CntEnd;
									break;
								}

								if( 1 == RecoAddr(0) )
								{
									RetryType = RetType_Err;
									break;
								}
							}
							else
							{
								RetryType = RetType_AddrEnd;
							}
						}
					} while (IntelDataCnt < ByteNum);
				}
				else if (InMode == 1)
				{
					// Later records resume at data byte 0, first completing any pending header.
					IntelDataCnt = 0;
					do
					{
						if( RetryType == RetType_CntEnd )
						{
							RecoAddr(0);
							RetryType = RetType_Unit;
						}
						else if( RetryType == RetType_AddrEnd )
						{
							RecoBct();
							RecoAddr(0);
							RetryType = RetType_Unit;
						}
						else if( RetryType == RetType_Err )
						{
							RecoAddr(1);
							RetryType = RetType_Unit;
						}
						BlkCnt--;
						RecoData();						
						if( BlkCnt == 0 )
						{
							RecoCnt++;
							DtCnt = 0;
							if( IntelDataCnt < ByteNum )
							{
								if( 1 == RecoBct() )
								{
									RetryType = RetType_CntEnd;
									break;
								}
									
								if( 1 == RecoAddr(0) )
								{
									RetryType = RetType_Err;
									break;
								}
								
								// A header with count 0 or address 0xFFFFFFFF ends the table and
								// triggers the lookup among the blocks read so far.
								if( (BlkCnt == 0) || (BlkAddr == 0xFFFFFFFF) )
								{
									for( int cnt = 0; cnt < RecoCnt; cnt++ )
									{
										if( verify[cnt].BAddr == Addr )
										{
											return (verify[cnt].BDt[1] << 16) | verify[cnt].BDt[0];
										}
									}
									return UInt32.MaxValue;
								}
							}
							else
							{
								RetryType = RetType_AddrEnd;
							}
						}							
					} while (IntelDataCnt < ByteNum);
				}
			}
			return UInt32.MaxValue;
		}
		#endregion
	}
}
