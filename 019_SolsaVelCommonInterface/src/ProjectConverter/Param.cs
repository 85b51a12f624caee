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
	}
}
