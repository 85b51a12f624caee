/*
 * A device range tied to a network node, a module, and a rack and slot position. It carries three
 * separate size figures and can print its type with IEC names. Unlike the DDF ranges, FillSize and
 * WordCountFillSize are passed in apart from Size. The normal exchange input and output lists can
 * only be assigned within this assembly.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
	/// <summary>
	/// Provides detailed information about the fetched device range.
	/// </summary>
	public class DetailedDeviceRangeInformation : IDeviceRangeInformation
	{
		public Guid NodeId { get; }

		/// <summary>
		/// The module ID where the port is attached to. The module ID is only valid for slave devices.
		/// </summary>
		public Guid ModuleId { get; }

		public int RackIndex { get; }

		public int SlotIndex { get; }

		/// <summary>
		/// The only range property with a public setter. A description can be renamed after
		/// creation while the address range stays fixed.
		/// </summary>
		public string Description { get; set; }

		public DataType DataType { get; }

		public uint StartValue { get; }

		public uint Size { get; }

		public uint FillSize { get; }

		public uint WordCountFillSize { get; }

		public bool UseIecRepresentation { get; }

		/// <summary>
		/// The constructor leaves this null. Only code in this assembly can fill it, through the
		/// internal setter; the output list below works the same way.
		/// </summary>
		public IEnumerable<Common.Interface.DescriptionFile.IHWCONFIGNormalExchangeItem> NormalExchangeInputList { get; internal set; }

		public IEnumerable<Common.Interface.DescriptionFile.IHWCONFIGNormalExchangeItem> NormalExchangeOutputList { get; internal set; }

		/// <summary>
		/// The three sizes are stored exactly as given. Nothing checks that FillSize or
		/// WordCountFillSize stays within Size.
		/// </summary>
		public DetailedDeviceRangeInformation(Guid nodeId, Guid moduleId, int rackIndex, int slotIndex, string description, DataType dataType, uint startValue,
			uint size, uint fillSize, uint wordCountFillSize, bool useIecRepresentation)
		{
			this.NodeId = nodeId;
			this.ModuleId = moduleId;
			this.RackIndex = rackIndex;
			this.SlotIndex = slotIndex;
			this.Description = description;
			this.DataType = dataType;
			this.StartValue = startValue;
			this.Size = size;
			this.FillSize = fillSize;
			this.WordCountFillSize = wordCountFillSize;
			this.UseIecRepresentation = useIecRepresentation;
		}


		public override string ToString()
		{
			// Only WordCountFillSize decides the output. A range with a nonzero Size but a
			// WordCountFillSize of 0 still prints the N/A text.
			if (this.WordCountFillSize < 1)
			{
				return "N/A (Size too small)";
			}
			
			// The flag chosen at construction picks the IEC alias or the display name. The same
			// range can therefore print with different prefixes.
			var dataName = this.UseIecRepresentation 
				? this.DataType.GetIecAliasName() 
				: this.DataType.GetDisplayName();
			
			if (this.WordCountFillSize < 2)
			{
				return $"{dataName}{this.StartValue}";
			}

			// The end address uses WordCountFillSize, not Size or FillSize. For example, start 0,
			// Size 16 and WordCountFillSize 15 print addresses 0 through 14.
			return $"{dataName}{this.StartValue} - {dataName}{this.StartValue + this.WordCountFillSize - 1}";
		}
	}
}
