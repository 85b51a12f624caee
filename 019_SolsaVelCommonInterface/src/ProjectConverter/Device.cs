using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// 設備
	/// </summary>
	public sealed class Device
	{
		/// <summary>
		/// 設備編號
		/// </summary>
		public uint Number { get; set; }

		/// <summary>
		/// 機架號碼 
		/// </summary>
		public ushort RackNo { get; set; }

		/// <summary>
		/// 模組是否放在CPU左/右邊
		/// <para>DVP系列固定值: 模組放在左邊 </para>
		/// <para>AS系列: 模組放在左邊/右邊/該列底端</para>
		/// </summary>
		public ModulePosition PositionSide { set; get; }

		/// <summary>
		/// 機槽號碼
		/// </summary>
		public ushort SlotIndex { set; get; }
		
		/// <summary>
		/// 模組名稱
		/// </summary>
		public string ModuleName{ get; set; }

		/// <summary>
		/// 模組ID
		/// </summary>
		public int ModuleId { get; set; }

		/// <summary>
		/// 模組版本號
		/// </summary>
		public int ModuleVersion { get; set; }

		/// <summary>
		/// 同步計數器的編號 
		/// </summary>
		public uint SyncId { get; set; }

        /// <summary>
        /// 輸入位址類型
        /// </summary>
        public DataType InputDataType { set; get; }

		/// <summary>
		/// 輸入位址
		/// </summary>
		public uint InputAddress { set; get; }

		/// <summary>
		/// 輸入資料大小
		/// </summary>
		public uint InputLength { set; get; }

        /// <summary>
        /// 輸出位址類型
        /// </summary>
        public DataType OutputDataType { set; get; }

		/// <summary>
		/// 輸出位址
		/// </summary>
		public uint OutputAddress { set; get; }

		/// <summary>
		/// 輸出資料大小
		/// </summary>
		public uint OutputLength { set; get; }

		/// <summary>
		/// 模組標籤備註
		/// </summary>
		public string ModuleLabel { set; get; }

		/// <summary>
		/// 常用模組註記
		/// </summary>
		public string Common { set; get; }

		/// <summary>
		/// 模組註解
		/// </summary>
		public string Comment { set; get; }
	}
}
