/*
 * Holds the colors and font styles for the text editor's special text kinds on one settings page.
 * InitializeFontColor picks from the shared color table the entries whose ColorKey is 38, 39, 40,
 * 41 or 45 and wraps each in its own one-item collection, so the page works on those same entry
 * objects. UpdateColorList later swaps the entry in each wrapper for the one with the same key in
 * another table. The five style properties start as Normal from the constructor. SetDefault resets
 * them and UpdateView loads them from a saved setting, both after refreshing the colors.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    internal class TextEditorSpecialTextSettingViewModel : UIFramework.Mvvm.ViewModelBase
    {
        TextEditorFontStyle basicFontStyle;
        TextEditorFontStyle apiFontStyle;
        TextEditorFontStyle commentFontStyle;
        TextEditorFontStyle operatorFontStyle;
        TextEditorFontStyle globalVarFontStyle;
        //一行颜色由多种颜色组成时需要用到如下结构
        private ObservableCollection<ObservableCollection<ColorWorkSheet>> colorList = new ObservableCollection<ObservableCollection<ColorWorkSheet>>();

        /// <summary>
        /// Style choices offered for every text kind, filled once by InitializeFontSytle.
        /// </summary>
        private ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>> fontStyleSupportList = new ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>>();
        #region Constructor

        public TextEditorSpecialTextSettingViewModel()
        {
            InitializeFontSytle();
        }

        #endregion

        #region Property

        public ObservableCollection<ObservableCollection<ColorWorkSheet>> ColorList
        {
            get
            {
                return colorList;
            }
        }

        public ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>> FontStyleSupportList
        {
            get
            {
                return fontStyleSupportList;
            }
        }
        public TextEditorFontStyle BasicFontStyle
        {
            get
            {
                return basicFontStyle;
            }
            set
            {
                this.SetProperty(ref basicFontStyle, value, () => this.BasicFontStyle);
            }
        }
        public TextEditorFontStyle ApiFontStyle
        {
            get
            {
                return apiFontStyle;
            }
            set
            {
                this.SetProperty(ref apiFontStyle, value, () => this.ApiFontStyle);
            }
        }
        public TextEditorFontStyle CommentFontStyle
        {
            get
            {
                return commentFontStyle;
            }
            set
            {
                this.SetProperty(ref commentFontStyle, value, () => this.CommentFontStyle);
            }
        }
        public TextEditorFontStyle OperatorFontStyle
        {
            get
            {
                return operatorFontStyle;
            }
            set
            {
                this.SetProperty(ref operatorFontStyle, value, () => this.OperatorFontStyle);
            }
        }
        public TextEditorFontStyle GlobalVarFontStyle
        {
            get
            {
                return globalVarFontStyle;
            }
            set
            {
                this.SetProperty(ref globalVarFontStyle, value, () => this.GlobalVarFontStyle);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// 初始化字体属性（必须先初始化过全局颜色表，再初始化字体属性）
        /// </summary>
        /// <param name="defaultColorList">全局颜色（使用引用形式，其他页也是相同颜色类的话，不要再重复创建颜色类）</param>
        public void InitializeFontColor(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            // An item is kept only if it is the first entry found for one of the keys 38, 39, 40,
            // 41 or 45. For example, a table with keys 37, 38 and 40 yields two wrappers, one for
            // 38 and one for 40, and 37 is skipped.
            foreach (ColorWorkSheet item in defaultColorList)
            {
                if(item != defaultColorList.FirstOrDefault(x=>x.ColorKey == 38)
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 39)//全局变量
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 40)//API
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 41)//注释
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 45))//关键字
                {
                    continue;
                }
                // The wrapper holds the same entry object as the shared table, not a copy.
                ObservableCollection<ColorWorkSheet> tempCollection = new ObservableCollection<ColorWorkSheet>();
                tempCollection.Add(item);
                colorList.Add(tempCollection);
            }
        }

        /// <summary>
        /// 初始化字体样式（支持的）
        /// </summary>
        private void InitializeFontSytle()
        {
            // Fills the four offered styles and sets all five backing fields to Normal directly,
            // raising no change notification; the constructor runs it once.
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Normal));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Bold));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Italic));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.BoldAndItalic));
            basicFontStyle = TextEditorFontStyle.Normal;
            apiFontStyle = TextEditorFontStyle.Normal;
            commentFontStyle = TextEditorFontStyle.Normal;
            operatorFontStyle = TextEditorFontStyle.Normal;
            globalVarFontStyle = TextEditorFontStyle.Normal;
        }
        public void SetDefault(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            // Colors are refreshed first, then each style goes through its property so bound views
            // receive change notification.
            UpdateColorList(defaultColorList);
            this.BasicFontStyle = TextEditorFontStyle.Normal;
            this.ApiFontStyle = TextEditorFontStyle.Normal;
            this.CommentFontStyle = TextEditorFontStyle.Normal;
            this.OperatorFontStyle = TextEditorFontStyle.Normal;
            this.GlobalVarFontStyle = TextEditorFontStyle.Normal;
        }
        public void UpdateColorList(ObservableCollection<ColorWorkSheet> updatedColorList)
        {
            // The key of each wrapper's index-0 entry decides which key to fetch from the updated
            // table, and the entry is replaced in place, which raises a replace notification on
            // that inner collection. For example, a wrapper whose entry has key 40 receives the
            // updated table's first key-40 entry. Keys outside the five are left unchanged.
            foreach (var tempCollection in ColorList)
            {
                //因为ColorList是复用的部分覆盖列表颜色，所以只需要修改第一个颜色就可以了
                if (tempCollection[0].ColorKey == 38)
                {
                    tempCollection[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 38);
                }
                else if (tempCollection[0].ColorKey == 39)//全局变量
                {
                    tempCollection[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 39);
                }
                else if (tempCollection[0].ColorKey == 40)//API
                {
                    tempCollection[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 40);
                }
                else if (tempCollection[0].ColorKey == 41)//注释
                {
                    tempCollection[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 41);
                }
                else if (tempCollection[0].ColorKey == 45)//关键字
                {
                    tempCollection[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 45);
                }
            }
        }
        public void UpdateView(Programming.Utility.Option.ProgrammingSettingOption Instance, ObservableCollection<ColorWorkSheet> ColorList)
        {
            // The ColorList parameter hides the ColorList property here, so the colors come from
            // the passed table; the styles are then copied from the saved setting.
            UpdateColorList(ColorList);
            this.BasicFontStyle = Instance.BasicFontStyle;
            this.ApiFontStyle = Instance.ApiFontStyle;
            this.CommentFontStyle = Instance.CommentFontStyle;
            this.OperatorFontStyle = Instance.OperatorFontStyle;
            this.GlobalVarFontStyle = Instance.GlobalVarFontStyle;
        }
        #endregion
    }
}
