/*
 * Holds the single color entry shown on the general text page, taken from the shared color table
 * by ColorKey 37. InitializeFontColor must run first to place that entry at index 0. SetDefault
 * and UpdateColorList then copy a new entry's fields into it rather than replacing it.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    internal class TextEditorGeneralTextSettingViewModel : UIFramework.Mvvm.ViewModelBase
    {
        private ObservableCollection<ColorWorkSheet> colorList = new ObservableCollection<ColorWorkSheet>();
        #region Constructor

        public TextEditorGeneralTextSettingViewModel()
        {
        }

        #endregion

        #region Property

        public ObservableCollection<ColorWorkSheet> ColorList
        {
            get { return colorList; }
        }

        #endregion

        #region Method

        public void InitializeFontColor(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            ColorWorkSheet colorSetting = defaultColorList.FirstOrDefault(x => x.ColorKey == 37);
            colorList.Add(colorSetting);
        }
        public void SetDefault(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            UpdateColorList(defaultColorList);
        }
        public void UpdateColorList(ObservableCollection<ColorWorkSheet> updatedColorList)
        {
            ColorWorkSheet newColor = updatedColorList.FirstOrDefault(x => x.ColorKey == 37);
            // Reading index 0 needs InitializeFontColor to have added an entry, and the null check
            // covers a table that had no key 37 at that time.
            ColorWorkSheet oldColor = ColorList[0];
            if (oldColor != null)
            {
                oldColor.Color = newColor.Color;
                oldColor.ColorItemName = newColor.ColorItemName;
                oldColor.ColorKey = newColor.ColorKey;
                oldColor.ColorName = newColor.ColorName;
            }
        }

        #endregion
    }
}
