/*
 * Base view model for one status bar entry: display text, an optional hosted control, tooltip,
 * size, alignment, border, visibility and separator flags, stored through the base GetProperty and
 * SetProperty helpers. Text and background colors are fixed per type rather than settable, and the
 * constructor fills in defaults. StatusBarItemTemplateSelector reads Control and IsSeparator
 * before it looks at the concrete type.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 状态栏显示项
    /// </summary>
    public class StatusBarItem : UIViewModelBase
    {
        #region 属性

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            // Text is another name for DisplayName from the base class; reading or writing either
            // one reads or writes the same value.
            get { return DisplayName; }
            set { DisplayName = value; }
        }

        /// <summary>
        /// 控件
        /// </summary>
        public object Control
        {
            // Any non-null value makes the template selector use ControlTemplate, ahead of the
            // separator flag and the item's type.
            get { return GetProperty(() => Control); }
            set { SetProperty(() => Control, value); }
        }

        /// <summary>
        /// 项提示
        /// </summary>
        public object ToolTip
        {
            get { return GetProperty(() => ToolTip); }
            set { SetProperty(() => ToolTip, value); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get { return GetProperty(() => Width); }
            set { SetProperty(() => Width, value); }
        }

        /// <summary>
        /// 最小宽度
        /// </summary>
        public int MinWidth
        {
            get { return GetProperty(() => MinWidth); }
            set { SetProperty(() => MinWidth, value); }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(() => IsEnable); }
            set { SetProperty(() => IsEnable, value); }
        }

        /// <summary>
        /// 显示的对齐方式
        /// </summary>
        public BarAlignment Alignment
        {
            get { return GetProperty(() => Alignment); }
            set { SetProperty(() => Alignment, value); }
        }

        /// <summary>
        /// 是否显示边框
        /// </summary>
        public bool ShowBorder
        {
            get { return GetProperty(() => ShowBorder); }
            set { SetProperty(() => ShowBorder, value); }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsVisible
        {
            get { return GetProperty(() => IsVisible); }
            set { SetProperty(() => IsVisible, value); }
        }

        /// <summary>
        /// 是否显示分割符
        /// </summary>
        public bool IsSeparator
        {
            get { return GetProperty(() => IsSeparator); }
            set { SetProperty(() => IsSeparator, value); }
        }

        /// <summary>
        /// 文本颜色
        /// </summary>
        public virtual Brush Foreground
        {
            // Always black, and assignments are ignored; subclasses change the color only by
            // overriding, as LightStatusBar does with red.
            get { return Brushes.Black; }
            set
            {
                // text color can't set from out side
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public virtual Brush Background
        {
            // Always transparent; the setter ignores its value just like Foreground.
            get { return Brushes.Transparent; }
            set
            {
                // do nothing.
            }
        }

        #endregion 属性

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public StatusBarItem()
        {
            // Defaults: 50 wide, enabled, default alignment, no border, visible and not a
            // separator.
            this.Width = 50;
            this.IsEnable = true;
            this.Alignment = BarAlignment.Default;
            this.ShowBorder = false;
            this.IsVisible = true;
            this.IsSeparator = false;
        }
        #endregion 构造函数
    }
}
