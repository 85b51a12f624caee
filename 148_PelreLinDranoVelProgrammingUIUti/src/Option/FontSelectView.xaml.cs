/*
 * Supplies the data behind a font picker. FontSelectViewModel asks System.Drawing's
 * InstalledFontCollection for the font families installed on the machine and turns each one into a
 * WPF TextBlock that shows its own name in that font, next to a fixed list of point sizes. The
 * chosen family and size start from TextPattern defaults and raise change notifications through
 * SetProperty. FontSelectView builds one view model per control instance and uses it as
 * DataContext.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Text;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework;
using System.Linq.Expressions;
using PelreLin.DranoVel.UIFramework.Modules.Layout;


namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public class FontSelectViewModel : DocumentPanelViewModel
    {
        /// <summary>
        /// Counts the handlers attached to FontChangedEvent by reading its invocation list; a null
        /// event means nothing is subscribed, so the result is 0 rather than an exception.
        /// </summary>
        public int FontChangedEventCount
        {
            get
            {
                if (FontChangedEvent != null)
                {
                    return FontChangedEvent.GetInvocationList().Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        public event Func<ColorWorkSheet, bool> FontChangedEvent = null;

        #region 字型Source
        /// <summary>
        /// 字形資料來源
        /// </summary>
        private ObservableCollection<object> fontFamilyList = new ObservableCollection<object>();
        /// <summary>
        /// 字體列表
        /// </summary>
        public ObservableCollection<object> FontFamilyList
        {
            get { return GetProperty(() => FontFamilyList); }
            set { SetProperty(() => FontFamilyList, value); }
        }
        /// <summary>
        /// The selection is held as a family name string, not a FontFamily, and starts from
        /// TextPattern.ProportionalFont converted with ToString.
        /// </summary>
        private string selectedFontFamily = TextPattern.ProportionalFont.ToString();
        /// <summary>
        /// 字型設定
        /// </summary>
        public string SelectedFontFamily
        {
            get
            {
                return this.selectedFontFamily;
            }
            set
            {
                SetProperty(ref this.selectedFontFamily, value, () => SelectedFontFamily);
            }
        }
        #endregion 字型Source

        #region 字型大小資料Source
        /// <summary>
        /// 字體大小資料來源
        /// </summary>
        private ObservableCollection<float> fontSizeList = new ObservableCollection<float> {
                8,9,10,11,12,14,16,18,20,22,24,26,28,36,48,72
            };
        /// <summary>
        /// 字形大小列表
        /// </summary>
        public ObservableCollection<float> FontSizeList
        {
            get { return GetProperty(() => FontSizeList); }
            set { SetProperty(() => FontSizeList, value); }
        }
        /// <summary>
        /// The list offers float sizes, but this setting is a double and starts at
        /// TextPattern.StdTextHeight, which need not be one of the listed entries.
        /// </summary>
        private double selectedFontSize = TextPattern.StdTextHeight;
        /// <summary>
        /// 字型大小設定
        /// </summary>
        public double SelectedFontSize
        {
            get
            {
                return this.selectedFontSize;
            }
            set
            {
                SetProperty(ref this.selectedFontSize, value, () => SelectedFontSize);
            }
        }
        #endregion 字型大小資料Source
        public FontSelectViewModel() : base()
        {
            // Each installed family becomes a TextBlock rather than a plain name, so every list
            // entry previews its own typeface.
            InstalledFontCollection MyFonts = new InstalledFontCollection();
            foreach (var item in MyFonts.Families)
            {
                System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
                textBlock.FontFamily = new FontFamily(item.Name);
                // All preview entries share one display size, TextPattern.TextHeight, whatever
                // SelectedFontSize holds.
                textBlock.FontSize = TextPattern.TextHeight;
                textBlock.Text = item.Name;
                fontFamilyList.Add(textBlock);
            }
            // The collections are published through the property setters only after they are
            // filled, so anything bound to FontFamilyList or FontSizeList receives complete lists.
            FontFamilyList = fontFamilyList;
            FontSizeList = fontSizeList;
        }

    }
    /// <summary>
    /// FontSelectView.xaml 的互動邏輯
    /// </summary>
    public partial class FontSelectView : UserControl
    {
        public FontSelectView()
        {
            InitializeComponent();
            this.DataContext = new FontSelectViewModel(); ;
        }
    }
}
