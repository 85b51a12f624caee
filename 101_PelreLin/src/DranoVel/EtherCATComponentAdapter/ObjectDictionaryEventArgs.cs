using PelreLin.DranoVel.CommonComponentAdapter;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.EtherCATComponentAdapter
{
	/// <summary>
	/// Request to read or write CoE parameters of one slave device.
	/// </summary>
	public class ObjectDictionaryArg
	{
		/// <summary>
		/// SlaveID
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Device參數存取的要求種類
		/// </summary>
		public ParameterAction CommuncationAction { get; set; }

		/// <summary>
		/// 存放DeviceID+CoE Setting Parameter Data Information
		/// </summary>
		public IEnumerable<ObjectDictionary> ObjectDictionaryItems { get; set; }
	}

	/// <summary>
	/// One object dictionary entry, addressed by Index and SubIndex, with its raw value in Data.
	/// </summary>
	public class ObjectDictionary
	{
		/// <summary>
		/// Parameter Name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Index
		/// </summary>
		public ulong Index { get; set; }

		/// <summary>
		/// SubIndex
		/// </summary>
		public uint SubIndex { get; set; }

		/// <summary>
		/// BitSize
		/// </summary>
		public int BitSize { get; set; }

		/// <summary>
		/// Data
		/// </summary>
		public byte[] Data { get; set; }
	}
}
