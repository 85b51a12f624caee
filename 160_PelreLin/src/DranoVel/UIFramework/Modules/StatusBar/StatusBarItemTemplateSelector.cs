/*
 * Picks the WPF data template for a status bar item from a fixed priority list: a hosted control
 * first, then the separator flag, then the concrete item type, and finally the plain text template
 * for any other status bar item.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    public class StatusBarItemTemplateSelector:DataTemplateSelector
    {
        #region 属性

        /// <summary>
		/// 文本模板
		/// </summary>
		public DataTemplate TextTemplate { get; set; }

        /// <summary>
		/// 进度模板
		/// </summary>
		public DataTemplate ProgressTemplate { get; set; }

        /// <summary>
		/// 行列显示模板
		/// </summary>
		public DataTemplate PositionTemplate { get; set; }

        /// <summary>
        /// 控件模板
        /// </summary>
        public DataTemplate  ControlTemplate { get; set; }

        /// <summary>
        /// 按钮模板
        /// </summary>
        public DataTemplate  ButtonTemplate { get; set; }

        /// <summary>
        /// CheckBar模板
        /// </summary>
        public DataTemplate  CheckBarTemplate { get; set; }

        /// <summary>
        /// 分割符显示模板
        /// </summary>
        public DataTemplate SeparatorTemplate { get; set; }

        /// <summary>
        /// 空白显示模板
        /// </summary>
        public DataTemplate BlankTemplate { get; set; }

        /// <summary>
        /// 灯显示模板
        /// </summary>
        public DataTemplate LightTemplate { get; set; }


        #endregion 属性

        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Order matters: a non-null Control wins over everything, and IsSeparator wins over
            // the item's type, so a PositionStatusBar marked as separator is drawn as a separator.
            var field = item as StatusBarItem;
            if (field.Control != null)
            {
                return ControlTemplate;
            }

            if (field.IsSeparator)
            {
                return SeparatorTemplate;
            }

            // Subclasses are tested before the generic branch at the end, because each of them is
            // also a StatusBarItem and would otherwise receive TextTemplate.
            if (item is PositionStatusBar)
            {
                return PositionTemplate;
            }
            else if(item is ProgressStatusBar)
            {
                return ProgressTemplate;
            }
            else if (item is BlankStatusBar)
            {
                return BlankTemplate;
            }
            else if (item is LightStatusBar)
            {
                return LightTemplate;
            }
            else if (item is BarControlStatusBar)
            {
                var BarControl = item as BarControlStatusBar;
                // IsButton is checked before IsCheckBar; a BarControlStatusBar with neither flag
                // set leaves the chain and gets the result of base.SelectTemplate.
                if (BarControl.IsButton)
                {
                    return ButtonTemplate;
                }
                else if (BarControl.IsCheckBar)
                {

                    return CheckBarTemplate;
                }
            }
            else if (item is Modules.StatusBar.StatusBar||item is Modules.StatusBar.StatusBarItem)
            {
               // Reached by StatusBar and by any StatusBarItem not matched above, so plain text
               // items use TextTemplate.
               return TextTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
