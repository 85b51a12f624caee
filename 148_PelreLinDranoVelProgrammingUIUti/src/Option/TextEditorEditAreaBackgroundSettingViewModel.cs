/*
 * Holds the text editor's edit-area settings as bindable state: two on/off flags and a list of
 * color entries for the settings view. InitializeBackgroundColor picks the entries with keys 42,
 * 43, 44 and 46 from a supplied list and wraps each one in its own single-item collection.
 * UpdateColorList, SetDefault and UpdateView later swap each wrapped entry for the entry with the
 * same key from another list. InitializeBackgroundColor therefore has to run first: until then
 * ColorList is empty and the update methods change nothing.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// 文本编辑器编辑区设置视图模型
    /// </summary>
    internal class TextEditorEditAreaBackgroundSettingViewModel : ViewModelBase
    {
        private bool isShowActionLineBackgroundColor;
        private bool isShowSmartReminder;
        /// <summary>
        /// Each inner collection holds exactly one ColorWorkSheet, which the update methods read
        /// and replace as item[0].
        /// </summary>
        private ObservableCollection<ObservableCollection<ColorWorkSheet>> colorList = new ObservableCollection<ObservableCollection<ColorWorkSheet>>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextEditorEditAreaBackgroundSettingViewModel()
        {
            // The fields are assigned directly, so construction raises no change notifications.
            isShowActionLineBackgroundColor = true;
            isShowSmartReminder = true;
        }

        /// <summary>
        /// 颜色列表
        /// </summary>
        public ObservableCollection<ObservableCollection<ColorWorkSheet>> ColorList
        {
            get
            {
                return colorList;
            }
        }

        /// <summary>
        /// 判断是否显示当前行背景色
        /// </summary>
        public bool IsShowActionLineBackgroundColor
        {
            get
            {
                return isShowActionLineBackgroundColor;
            }
            set
            {
                SetProperty(ref isShowActionLineBackgroundColor, value, () => IsShowActionLineBackgroundColor);
            }
        }

        /// <summary>
        /// 判断是否启用智能提示
        /// </summary>
        public bool IsShowSmartReminder
        {
            get
            {
                return isShowSmartReminder;
            }
            set
            {
                SetProperty(ref isShowSmartReminder, value, () => IsShowSmartReminder);
            }
        }

        /// <summary>
        /// 获取颜色属性
        /// </summary>
        public void InitializeBackgroundColor(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            foreach (var item in defaultColorList)
            {
                // An item is kept only if it is the same object as the first entry with one of the
                // four keys. If two entries share key 42, the second fails the reference
                // comparison and is skipped.
                if (item != defaultColorList.FirstOrDefault(x => x.ColorKey == 42)
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 43)
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 44)
                    && item != defaultColorList.FirstOrDefault(x => x.ColorKey == 46))
                {
                    continue;
                }
                // Entries are appended and colorList is not cleared first, so a second call adds
                // another set beside the first.
                ObservableCollection<ColorWorkSheet> temp = new ObservableCollection<ColorWorkSheet>();
                temp.Add(item);
                colorList.Add(temp);
            }
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        public void SetDefault(ObservableCollection<ColorWorkSheet> defaultColorList)
        {
            // Colors come from the given list, and both flags return to true through their setters
            // so that bindings are notified.
            this.UpdateColorList(defaultColorList);
            this.IsShowActionLineBackgroundColor = true;
            this.IsShowSmartReminder = true;
        }

        /// <summary>
        /// 更新颜色列表
        /// </summary>
        public void UpdateColorList(ObservableCollection<ColorWorkSheet> updatedColorList)
        {
            // Replacing item[0] changes the inner collection in place, which raises that
            // collection's change notification. Inner items with other keys are left as they are.
            // If updatedColorList has no entry for a key, FirstOrDefault stores null, and a later
            // call would then throw when it reads item[0].ColorKey.
            foreach (var item in this.ColorList)
            {
                if (item[0].ColorKey == 42)
                {
                    item[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 42);
                }
                else if (item[0].ColorKey == 43)
                {
                    item[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 43);
                }
                else if (item[0].ColorKey == 44)
                {
                    item[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 44);
                }
                else if (item[0].ColorKey == 46)
                {
                    item[0] = updatedColorList.FirstOrDefault(x => x.ColorKey == 46);
                }
            }
        }

        /// <summary>
        /// 根据值 更新控件状态
        /// </summary>
        public void UpdateView(ProgrammingSettingOption Instance, ObservableCollection<ColorWorkSheet> ColorList)
        {
            // Colors come from the separately passed list and the flags come from Instance, which
            // must not be null.
            UpdateColorList(ColorList);
            IsShowActionLineBackgroundColor = Instance.IsShowActionLineBackgroundColor;
            IsShowSmartReminder = Instance.IsShowSmartReminder;
        }
    }
}
