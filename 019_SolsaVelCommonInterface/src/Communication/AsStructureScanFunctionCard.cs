using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.IO;

namespace SolsaVel.Common.Interface.Communication
{
	/// <summary>
	/// Scanning port expansion card structure
	/// </summary>
	public class AsStructureScanFunctionCard
	{
		/// <summary>
		/// Class initialization
		/// </summary>
		public AsStructureScanFunctionCard()
		{
			// Initialization data
			//	Number of extension card slots
			this.CardSlotAmount = 0;
			//	Expansion card information list
			this.AsStructureScanFunctionCardInfoList = new List<AsStructureScanFunctionCardInfo>();
		}

		/// <summary>
		/// Number of extension card slots
		/// </summary>
		public ushort CardSlotAmount { get; private set; }

		#region Class Variables
		/// <summary>
		/// Expansion card information list
		/// </summary>
		public IEnumerable<AsStructureScanFunctionCardInfo> AsStructureScanFunctionCardInfoList { get; private set; } 
		#endregion

		#region Public Method
		/// <summary>
		/// Unpack
		/// </summary>
		public bool Unpack(byte[] dataArray)
		{
			// Initialization variable
			var scanFunctionCardInfoList = new List<AsStructureScanFunctionCardInfo>();

			try
			{
				// Intercept Bytes 
				using (var ms = new MemoryStream(dataArray))
				using (var br = new BinaryReader(ms))
				{
					// Number of extension card slots
					this.CardSlotAmount = br.ReadUInt16().ReverseBytes();

					// Expansion card information list
					for (var i = 0; i < this.CardSlotAmount; i++)
					{
						// Intercept the extension card information structure
						var scanFunctionCardInfo = new AsStructureScanFunctionCardInfo(br.ReadBytes(4));

						// add to
						scanFunctionCardInfoList.Add(scanFunctionCardInfo);
					}
				}

				// Save the expansion card list
				this.AsStructureScanFunctionCardInfoList = scanFunctionCardInfoList;
			}
			catch (Exception ex)
			{
				Log.Write(Define.Enum.Level.Error, ex.ToString());

				return false;
			}

			return true;
		} 
		#endregion

		/// <summary>
		/// Expansion card information structure
		/// </summary>
		public class AsStructureScanFunctionCardInfo
		{
			/// <summary>
			/// Expansion card information structure
			/// </summary>
			public AsStructureScanFunctionCardInfo(byte[] dataArray)
			{
				// Intercept Bytes.
				using (var ms = new MemoryStream(dataArray))
				using (var br = new BinaryReader(ms))
				{
					// Product code = 0, no card
					this.ProductCode = br.ReadUInt16().ReverseBytes();
				
					// Firmware version
					this.FirmwareVersion = br.ReadUInt16().ReverseBytes();
				}
			}

			#region Class Variables
			/// <summary>
			/// Product code = 0, no card
			/// </summary>
			public ushort ProductCode { get; } 

			/// <summary>
			/// Firmware version
			/// </summary>
			public ushort FirmwareVersion { get; } 
			#endregion
		}
	}
}
