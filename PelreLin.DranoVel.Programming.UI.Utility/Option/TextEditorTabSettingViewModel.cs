using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// View model of the tab page: indentation size and whether tabs become spaces.
    /// </summary>
    internal class TextEditorTabSettingViewModel : ViewModelBase
    {
        public TextEditorTabSettingViewModel()
        {
            SetDefault();
        }

        public int IndentationSize
        {
            get { return GetProperty(() => IndentationSize); }
            set { SetProperty(() => IndentationSize, value); }
        }

        public bool IsConvertTabsToSpaces
        {
            get { return GetProperty(() => IsConvertTabsToSpaces); }
            set { SetProperty(() => IsConvertTabsToSpaces, value); }
        }

        public void SetDefault()
        {
            IndentationSize = TextPattern.IndentationSize_Default;
            IsConvertTabsToSpaces = TextPattern.IsConvertTabsToSpaces_Default;
        }

        public void UpdateView(ProgrammingSettingOption Instance)
        {
            IndentationSize = Instance.IndentationSize;
            IsConvertTabsToSpaces = Instance.IsConvertTabsToSpaces;
        }
    }
}
