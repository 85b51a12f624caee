/*
 * Picks a tree item template: toolbox items with a tooltip get ToolTipTemplate, other toolbox
 * items get DefaultTemplate.
 */
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
	public class ToolTipTemplatSelector : DataTemplateSelector
	{
		public DataTemplate DefaultTemplate { get; set; }

		public DataTemplate ToolTipTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item != null && item is IToolBoxItem)
			{
				// 如果参数包含提示，显示带有参数信息提示的模板
				if ((item as IToolBoxItem).ToolTip != null)
				{
					return ToolTipTemplate;
				}
				else
				{
					return DefaultTemplate;
				}
			}
			// Null and non-toolbox items go to the base DataTemplateSelector, which returns null.
			return base.SelectTemplate(item, container);
		}
	}
}
