/*
 * Subclasses the DevExpress diagram control and overrides the factories for the context toolbar
 * and the context menu to return null, so the diagram builds neither of them.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Diagram;
	using System.Collections.Generic;

	public class DiagramControlEx : DiagramControl
	{
		/// <summary>
		/// 重写函数. 屏蔽上下文工具条显示
		/// </summary>
		/// <returns>文件上下文工具栏命令集合</returns>
		protected override IEnumerable<IBarManagerControllerAction> CreateContextToolBar()
		{
			return null;
		}

		/// <summary>
		/// 重写函数. 屏蔽上下文菜单条显示
		/// </summary>
		/// <returns>文件上下文菜单栏命令集合</returns>
		protected override IEnumerable<IBarManagerControllerAction> CreateContextMenu()
		{
			return null;
		}
	}
}
