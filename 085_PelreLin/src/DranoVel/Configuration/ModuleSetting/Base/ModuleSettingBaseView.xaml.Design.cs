namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
	using PelreLin.DranoVel.Configuration.CommonModel.Helpers;
	using System.Windows;
	using System.Windows.Media.Animation;
	using System.Windows.Ink;
	using System.Windows.Controls;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Diagram;
	using DevExpress.Xpf.Editors;

	#region ModuleSettingBaseView
	partial class ModuleSettingBaseView
	{
		#region 字段
		#endregion

		#region 构造函数
		#endregion

		#region 析构函数
		#endregion

		#region 事件
		#endregion

		#region 属性

		#endregion

		#region Public方法
		#endregion

		#region Protected方法
		#endregion

		#region Private方法
		#endregion

	}
	#endregion
}
