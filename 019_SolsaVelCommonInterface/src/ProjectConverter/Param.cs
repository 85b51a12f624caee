using SolsaVel.Define.Enum;

using System;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	public sealed class Param
	{
		public uint Param_N { set; get; }
		public string Value { set; get; }
		public string Type { set; get; }
		public uint Size { set; get; }
		public FieldType FieldType { set; get; }
		public string Address { set; get; }
		public string DataType { set; get; }

		/// <summary>
		/// The access type of a bus module parameter as the PTF numbers it.
		/// </summary>
		public MdsFieldType MdsFieldType { set; get; }

		/// <summary>
		/// True when MdsFieldType, not FieldType, is written as the field type of the line.
		/// </summary>
		public bool IsUseMdsFieldType { set; get; }

		public string Monitor { set; get; }

		/// <summary>
		/// The comments of the comment input box; null when the line holds none.
		/// </summary>
		public string[] Comments { set; get; }

		public string DefaultValue { set; get; }
	}
}
