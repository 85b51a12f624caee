/*
 * Holds one integer-named section of module parameters: its name, its Param entries, and its
 * MaxParamInst and Version values.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	public sealed class ModuleBlock
	{
		public ModuleBlock()
        {
			ParamList = new List<Param>();
		}
		public string BlockNumber { set; get; }
		public List<Param> ParamList { set; get; }
		public int MaxParmInst { set; get; }
		public int Version { set; get; }
		public string VersionString { set; get; }
	}
}
