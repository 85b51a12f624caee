/*
 * Builds the choices for the text editor's font page and tracks the chosen font and size. The
 * constructor turns every installed font family into a TextBlock drawn in that family, so the list
 * previews each font. It also preselects Arial at size 12 by writing the backing fields directly.
 * Choosing a block calls OnSelectedTextBlockChanged, which refreshes TextFontFamily from it.
 * SetDefault restores Arial and 12 through the properties, while UpdateView matches a saved
 * setting's family by its Source name.
 */
using System;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    internal class TextEditorFontSettingViewModel : DocumentPanelViewModel
    {
        ObservableCollection<TextBlock> fontFamilyList = new ObservableCollection<TextBlock>();
        /// <summary>
        /// These are the fixed sizes offered, and the default of 12 used by the constructor and
        /// SetDefault is one of them.
        /// </summary>
        ObservableCollection<double> fontSizeList = new ObservableCollection<double>() { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
        TextBlock selectedTextBlock;
        double textFontSize;

        #region Constructor

        public TextEditorFontSettingViewModel()
        {
            InstalledFontCollection installedFonts = new InstalledFontCollection();
            System.Drawing.FontFamily[] fontFamilies = installedFonts.Families;
            int count = fontFamilies.Length;
            for (int j = 0; j < count; j++)
            {
                // Each entry shows the family's name in that same family, with one shared height
                // from TextPattern so the rows stay uniform.
                TextBlock item = new TextBlock()
                {
                    FontFamily = new System.Windows.Media.FontFamily(fontFamilies[j].Name),
                    FontSize = TextPattern.TextHeight,
                    Text = fontFamilies[j].Name
                };
                this.fontFamilyList.Add(item);
            }
            FontFamilyList = fontFamilyList;
            FontSizeList = fontSizeList;
            // If no installed family has the source "Arial", the selection starts as null; both
            // fields are set directly here, so no change notification is raised.
            selectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial"));
            textFontSize = 12.00;
        }

        #endregion

        #region Property

        public ObservableCollection<TextBlock> FontFamilyList
        {
            get { return GetProperty(() => FontFamilyList); }
            set
            {
                this.SetProperty(() => this.FontFamilyList, value);
            }
        }
        public TextBlock SelectedTextBlock
        {
            get
            {
                return selectedTextBlock;
            }
            set
            {
                // SetProperty stores the value and then calls OnSelectedTextBlockChanged, which
                // keeps TextFontFamily in step with the selection.
                this.SetProperty(ref selectedTextBlock, value, () => this.SelectedTextBlock, OnSelectedTextBlockChanged);
            }
        }
        private void OnSelectedTextBlockChanged()
        {
            // A null selection, as when UpdateView finds no matching family, leaves TextFontFamily
            // untouched.
            if (selectedTextBlock == null)
                return;
            TextFontFamily = new System.Windows.Media.FontFamily(selectedTextBlock.Text);
        }
        public FontFamily TextFontFamily
        {
            get
            {
                return SelectedTextBlock.FontFamily;
            }
            set
            {
                this.SetProperty(() => this.TextFontFamily, this.SelectedTextBlock.FontFamily);
            }
        }
        public ObservableCollection<double> FontSizeList
        {
            get { return GetProperty(() => FontSizeList); }
            set
            {
                this.SetProperty(() => this.FontSizeList, value);
            }
        }
        public double TextFontSize
        {
            get
            {
                return textFontSize;
            }
            set
            {
                this.SetProperty(ref textFontSize, value, () => this.TextFontSize);
            }
        }

        #endregion

        #region Method

        public void SetDefault()
        {
            SelectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial"));
            TextFontSize = 12.00;
        }

        public void UpdateView(Programming.Utility.Option.ProgrammingSettingOption Instance)
        {
            // The match compares family Source strings; a saved family that is not installed gives
            // a null selection, which the change handler ignores.
            SelectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source == Instance.TextFontFamily.Source);
            TextFontSize = Instance.TextFontSize;
        }

        #endregion
    }
}
