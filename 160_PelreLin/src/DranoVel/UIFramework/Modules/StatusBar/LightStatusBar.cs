/*
 * Status bar light item: it shows an image from ImagePath, always paints its text red, and exposes
 * IsShowDisplayName so the view can hide the text when DisplayName is empty.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 状态栏灯项
    /// </summary>
    public class LightStatusBar : StatusBarItem
    {
        /// <summary>
        /// 图片的路径
        /// </summary>
        public string ImagePath
        {
            get { return GetProperty(() => ImagePath); }
            set { SetProperty(() => ImagePath, value); }
        }
        /// <summary>
        /// 前景颜色,灯的时候颜色为红色
        /// </summary>
        public override Brush Foreground
        {
            // Fixed red whatever is assigned; the setter discards the value, overriding the black
            // default of StatusBarItem.
            get { return Brushes.Red; }
            set
            {
                // do nothing
            }
        }
        /// <summary>
        /// 用于判断是否显示文本
        /// </summary>
        public bool IsShowDisplayName
        {
            // Computed with no backing value, so a change is only reported through the forwarding
            // in LightStatusBar_PropertyChanged; null and empty DisplayName both give false.
            get { return (!String.IsNullOrEmpty(this.DisplayName)); }
        }

        public LightStatusBar()
            : base()
        {
            this.PropertyChanged += LightStatusBar_PropertyChanged;

        }

        private void LightStatusBar_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ////当状态栏灯切换的时候 状态栏文本显示/影藏的控制属性也要修改
            if (e.PropertyName == "DisplayName")
            {
                RaisePropertyChanged("IsShowDisplayName");
            }
        }

        ~LightStatusBar()
        {
            this.PropertyChanged -= LightStatusBar_PropertyChanged;
        }

    }
}
