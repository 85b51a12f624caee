using System;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults {
	/// <summary>
	/// 代表查找的一笔资料结果
	/// </summary>
	public class FindResultInfo : UIViewModelBase, IFindResultInfo {
		/// <summary>
		/// 目标的笔资料内容
		/// </summary>
		public String TargetContent {
			get; set;
		}

		/// <summary>
		/// 目标位置
		/// </summary>
		public String TargetPosition {
			get; set;
		}

		/// <summary>
		/// 提醒讯息
		/// </summary>
		public Object ToolTip {
			get; set;
		}

		/// <summary>
		/// 双击Action
		/// </summary>
		public Action OnDoubleClick {
			get; set;
		}

		/// <summary>
		/// Arguments come as position then content, the reverse of the property order above. A null
		/// doubleClick makes a double-click on this result do nothing.
		/// </summary>
		public FindResultInfo(string position, string content, Object toolTip, Action doubleClick) {
			TargetContent = content;
			TargetPosition = position;
			ToolTip = toolTip;
			OnDoubleClick = doubleClick;
		}
	}
}
