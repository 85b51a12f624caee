using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// Hardware information block of a project file. The constructor creates all four lists as
	/// empty, so readers can add to them straight away.
	/// </summary>
	public sealed class HwHwInfo
	{
		public HwHwInfo()
		{
			this.ModuleBlockList = new List<ModuleBlock>();
			this.ModuleList = new List<Module>();
			this.SysCommentList = new List<string>();
			this.RackList = new List<Rack>();
		}

		/// <summary>
		/// Device type
		/// </summary>
		public DeviceType DeviceType { get; set; }

		#region Basic module information block: HWInfo
		/// <summary>
		/// Valid CPU slot information
		/// </summary>
		public HwSlotInfo CpuSlotInfo { get; set; }

        /// <summary>
        /// Rack slot information, including the NIO module
        /// </summary>
        public List<ModuleBlock> ModuleBlockList { get; set; }

		/// <summary>
		/// Hardware Check
		/// </summary>
		public string HW_Check { get; set; }

		/// <summary>
		/// File version
		/// </summary>
		public int FileVersion { get; set; }

		/// <summary>
		/// Control field for expansion devices
		/// </summary>
		public int ModuleInst { get; set; }

		/// <summary>
		/// Controller device information
		/// </summary>
		public List<Module> ModuleList { get; set; }

		/// <summary>
		/// Online check code  OnlineCode
		/// </summary>
		public string OnlineCode { get; set; }

		/// <summary>
		/// Synchronized ID code SynchId
		/// </summary>
		public int SynchId { get; set; }

		/// <summary>
		/// System remark quantity
		/// </summary>
		public int SysCommentCount { get; set; }

        /// <summary>
        /// System remark
        /// </summary>
        public List<string> SysCommentList { get; set; }

		/// <summary>
		/// NIO card quantity
		/// </summary>
		public int NIOCount { get; set; }

		/// <summary>
		/// Seat information 
		/// </summary>
		public List<Rack> RackList { get; set; }

		/// <summary>
		/// Control field for rack devices
		/// </summary>
		public int RackInst { get; set; }

	    /// <summary>
	    /// Seat ID
	    /// </summary>
	    public string RackId { get; set; }

	    /// <summary>
	    /// Rack information
	    /// </summary>
	    public string RackInfo { get; set; }

	    /// <summary>
	    /// Software version
	    /// </summary>
	    public int SoftwareVersion { get; set; }
		#endregion
	}
}
