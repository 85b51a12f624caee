/*
 * Backs the Environment > General options page. It keeps editable page values for language,
 * maximum tab count, main view mode and the product-rating reminder, separate from the singleton
 * EnvironmentGeneralSettingOption that holds the applied values. LoadXml reads the values from XML
 * attributes and applies them at once, while AppendXml writes them back. SaveChanges copies the
 * page values into the option model and the layout manager, CancelChanges copies them back from
 * the model, and SetDefault resets only the page values. It also follows the language manager, so
 * a language change made elsewhere is reflected in the page's selection. The font properties are
 * bindable only; neither XML method reads or writes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using PelreLin.DIAStudio.BribeLor.RegInfo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using DevExpress.Mvvm;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DIAStudio.BribeLor.Modules.Option
{
    internal class EnvironmentGeneralSettingViewModel : ViewModelBase, IOptionEditorViewModel
    {
        private IShell shell;

        private FontFamily fontFamily;
        /// <summary>
        /// Default size 12 is one of the entries in the size list.
        /// </summary>
        private double fontsize = 12;
        private Color foregroundColor;
        private Color backgroundColor;
        private FontStyle fontStyle;
        private List<double> sizelist;

        #region Language
        // 暫存的語系設定。
        private CultureInfo currentLanguage = new CultureInfo(LanguageType.TraditionalChinese.GetDescription());
        private CultureInfo tempLanguage;

        // 環境參數選項中Environment->General的設定物件。
        private EnvironmentGeneralSettingOption optionModel;

        // UI的語系管理員。
        private ILanguageManager languageManager;

        // 軟體支援的語系清單。
        private List<LanguageOwner> supportCultures;
        private LanguageOwner currentLanguageOwner;
        /// <summary>
        /// Holds 2 through 20, 19 entries, so list index i stands for i + 2 tabs; SelectedIndex
        /// indexes this list.
        /// </summary>
        private List<int> maxTabWindowNumbers;
        #endregion Language
        /// <summary>
        /// Initializes a new instance of the EnvironmentGeneralSettingViewModel class.
        /// </summary>
        [ImportingConstructor]
        public EnvironmentGeneralSettingViewModel(IShell shell)
        {
            this.shell = shell;

            this.fontFamily = new FontFamily("Consolas");
            this.fontStyle = FontStyles.Normal;

            // Defined DocumentLayout.
            maxTabWindowNumbers = new List<int>();
            for (int i = 2; i <= 20; i++)
            {
                maxTabWindowNumbers.Add(i);
            }
            GenerateSizeList();
            this.optionModel = EnvironmentGeneralSettingOption.Instance();

            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;


            // 軟體支援的語系清單。
            this.languageManager = UIFrameworkManager.LanguageManager;
            this.supportCultures = new List<LanguageOwner>();
            // Each supported culture is wrapped in a LanguageOwner that is passed the language
            // manager and -1.
            foreach (var item in this.languageManager.SupportedCultures)
            {
                this.supportCultures.Add(new LanguageOwner(this.languageManager, item, -1));
            }

            // 目前選擇的語系。
            IEnumerable<LanguageOwner> owner = this.supportCultures.Where(item => item.CultureInfo.Equals(this.optionModel.CurrentLanguage));
            // If the applied language is not supported, a standalone owner is built from the
            // CurrentLanguage field's initial value; it is not added to supportCultures, so it
            // never appears in the list.
            if (owner.Any())
            {
                this.currentLanguageOwner = owner.First();
            }
            else
            {
                this.currentLanguageOwner = new LanguageOwner(this.languageManager, this.CurrentLanguage, -1);
            }

            IsProductRatingReminder = true;
        }


        // sync between language manager and option model.
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Names are compared so the handler does nothing when the page already matches the
            // manager; a culture outside the supported list updates CurrentLanguage but leaves the
            // owner unchanged.
            if (this.currentLanguageOwner.CultureInfo.Name != UIFrameworkManager.LanguageManager.CurrentCulture.Name)
            {
                this.CurrentLanguage = UIFrameworkManager.LanguageManager.CurrentCulture;
                var newCurrentLanguageOwner = this.supportCultures.Where(item => item.CultureInfo.Equals(UIFrameworkManager.LanguageManager.CurrentCulture));
                if (newCurrentLanguageOwner.Any())
                {
                    this.currentLanguageOwner = newCurrentLanguageOwner.First();
                    // The field is assigned directly, bypassing the setter, so the change
                    // notification is raised by hand.
                    base.RaisePropertiesChanged(nameof(CurrentLanguageOwner));
                }
            }
        }

        public AppTheme AppTheme
        {
            get { return base.GetProperty(() => AppTheme); }
            set { base.SetProperty(() => AppTheme, value); }
        }

        public MainViewStatus ViewStatus
        {
            get { return base.GetProperty(() => this.ViewStatus); }
            set { base.SetProperty(() => this.ViewStatus, value); }
        }

        /// <summary>
        /// Max TAB number options of document layout setting.
        /// </summary>
        public List<int> MaxTabWindowNumbers
        {
            get { return this.maxTabWindowNumbers; }
        }

        /// <summary>
        /// Current max TAB number of document layout setting.
        /// </summary>
        public int MaxTabWindowNumber
        {
            // Loaded from XML and written back, but SetEnviromentOption derives the applied tab
            // count from SelectedIndex, not from this value.
            get { return base.GetProperty(() => this.MaxTabWindowNumber); }
            set { base.SetProperty(() => this.MaxTabWindowNumber, value); }
        }

        /// <summary>
        /// 是否提醒產品額定指示。
        /// </summary>
        public bool IsProductRatingReminder
        {
            get { return base.GetProperty(() => this.IsProductRatingReminder); }
            set { base.SetProperty(() => this.IsProductRatingReminder, value); }
        }


        

        /// <summary>
        /// 目前選擇的MaxTabWindowNumber
        /// </summary>
        public int SelectedIndex
        {
            get { return base.GetProperty(() => this.SelectedIndex); }
            set { base.SetProperty(() => this.SelectedIndex, value); }
        }

        /// <summary>
        /// 語系資訊的清單。
        /// </summary>
        public IEnumerable<LanguageOwner> SupportedCultures
        {
            get { return supportCultures; }
        }

        /// <summary>
        /// 目前選擇的語系。
        /// </summary>
        public CultureInfo CurrentLanguage
        {
            get { return currentLanguage; }
            set { SetProperty(ref currentLanguage, value, () => CurrentLanguage); }
        }

        public LanguageOwner CurrentLanguageOwner
        {
            get { return currentLanguageOwner; }
            set
            {
                SetProperty(ref currentLanguageOwner, value, () => CurrentLanguageOwner);
                // Keeps CurrentLanguage in step with the selected owner; a null owner throws
                // NullReferenceException here.
                CurrentLanguage = currentLanguageOwner.CultureInfo;
            }
        }
        #region IOptionEditorViewModel 成員

        public string PageName
        {
            get { return "BOP_SET_GENERAL_SETTING"; }
        }

        public string PagePath
        {
            get { return "BOP_SET_ENVIRONMENT"; }
        }

        public void AppendXml(XElement source)
        {
            // The reminder is first reset to the applied option value, so an unsaved edit of it is
            // not persisted, while the other attributes take the current page values.
            this.IsProductRatingReminder = this.optionModel.IsProductRatingReminder;
            source.Add(new XAttribute("CurrentLanguage", CurrentLanguage.Name),
                       new XAttribute("SelectedIndex", SelectedIndex),
                       new XAttribute("MaxTabWindowNumber", MaxTabWindowNumber),
                       new XAttribute("ViewStatus", ViewStatus),
                       new XAttribute("IsProductRatingReminder", IsProductRatingReminder.ToString())
                );
        }

        public void LoadXml(XElement source)
        {
            //Language
            string cultureName = source.Attribute("CurrentLanguage")?.Value;
            // A missing attribute yields null, and the CultureInfo constructor then throws
            // ArgumentNullException.
            CurrentLanguage = new CultureInfo(cultureName);

            IEnumerable<LanguageOwner> owner = this.supportCultures.Where(item => item.CultureInfo.Equals(this.CurrentLanguage));
            if (owner.Any())
            {
                // The owner field is set directly, so no CurrentLanguageOwner notification is
                // raised.
                this.currentLanguageOwner = owner.First();
            }
            else
            {
                this.currentLanguageOwner = new LanguageOwner(this.languageManager, this.CurrentLanguage, -1);
            }

            //通用參數中對應的軟體參數
            MaxTabWindowNumber = Convert.ToInt32(source.Attribute("MaxTabWindowNumber")?.Value);
            SelectedIndex = Convert.ToInt32(source.Attribute("SelectedIndex")?.Value);
            // Any value other than "Shell", including a missing attribute, selects DXWindow.
            if (source.Attribute("ViewStatus")?.Value == "Shell")
            {
                ViewStatus = MainViewStatus.Shell;
            }
            else
            {
                ViewStatus = MainViewStatus.DXWindow;
            }

            bool isProductRatingReminder = false;
            string productRating = source.Attribute("IsProductRatingReminder")?.Value;
            // A missing or unparsable value keeps the reminder at its current setting.
            if (!string.IsNullOrEmpty(productRating) && bool.TryParse(productRating, out isProductRatingReminder))
            {
                this.IsProductRatingReminder = isProductRatingReminder;
            }

            // Loading applies the values to the option model immediately, not only to the page.
            SetEnviromentOption();
        }

        /// <summary>
        /// 設定軟體環境參數
        /// </summary>
        public void SetEnviromentOption()
        {

            this.optionModel.CurrentLanguage = CurrentLanguageOwner.CultureInfo;
            // SelectedIndex must be between 0 and 18, otherwise the list indexer throws; for
            // example, index 5 gives 7 tabs.
            this.optionModel.MaxTabWindowNumber = MaxTabWindowNumbers[SelectedIndex];
            this.optionModel.ViewStatus = ViewStatus;
            this.optionModel.IsProductRatingReminder = IsProductRatingReminder;
            // The layout manager receives the same maximum, so the limit on open documents takes
            // effect right away.
            UIFrameworkManager.LayoutManager.SetDocumentCanOpenMaxQuantity(this.optionModel.MaxTabWindowNumber);
        }

        public void SaveChanges()
        {
            SetEnviromentOption();
        }

        /// <summary>
        /// Puts the page back to the settings last applied.
        /// </summary>
        public void CancelChanges()
        {
            IEnumerable<LanguageOwner> owner = this.supportCultures.Where(item => item.CultureInfo.Equals(this.optionModel.CurrentLanguage));
            if (owner.Any())
            {
                // If the applied language is not in the supported list, the current selection is
                // left as it is.
                CurrentLanguageOwner = owner.First();
            }
            // IndexOf returns -1 for a value not in the list, and Math.Max turns that into index 0
            // (2 tabs); an applied 20 gives index 18.
            SelectedIndex = Math.Max(0, MaxTabWindowNumbers.IndexOf(this.optionModel.MaxTabWindowNumber));
            ViewStatus = this.optionModel.ViewStatus;
            IsProductRatingReminder = this.optionModel.IsProductRatingReminder;
        }

        /// <summary>
        /// Resets only the page values; the option model changes only when SaveChanges or LoadXml
        /// runs.
        /// </summary>
        public void SetDefault()
        {
            this.ViewStatus = MainViewStatus.DXWindow;

            // The last index, 18, selects the largest choice, 20 tabs.
            this.SelectedIndex = MaxTabWindowNumbers.Count - 1;

            //Language初始化
            int languageID = RegitryInfo.GetInstalledLanguageID();
            // The installed language ID is used as a culture identifier; if that culture is not
            // supported, the language selection is left unchanged.
            CultureInfo defaultlanguage = new CultureInfo(languageID);
            IEnumerable<LanguageOwner> owner = this.supportCultures.Where(item => item.CultureInfo.Equals(defaultlanguage));
            if (owner.Any())
            {
                CurrentLanguageOwner = owner.First();
            }

            IsProductRatingReminder = true;
        }


        private void GenerateSizeList()
        {
            // The font-size choices offered by SizeList, in ascending order from 8 to 72.
            sizelist = new List<double>();
            sizelist.Add(8);
            sizelist.Add(9);
            sizelist.Add(10);
            sizelist.Add(11);
            sizelist.Add(12);
            sizelist.Add(14);
            sizelist.Add(16);
            sizelist.Add(18);
            sizelist.Add(20);
            sizelist.Add(22);
            sizelist.Add(24);
            sizelist.Add(26);
            sizelist.Add(28);
            sizelist.Add(36);
            sizelist.Add(48);
            sizelist.Add(72);
        }

        /// <summary>
        /// Font Family參數
        /// </summary>
        public FontFamily FontFamily
        {
            get { return fontFamily; }
            set { SetProperty(ref fontFamily, value, ()=>FontFamily); }
        }

        /// <summary>
        /// ForegroundColor參數
        /// </summary>
        public Color ForegroundColor
        {
            get { return foregroundColor; }
            set { SetProperty(ref foregroundColor, value, () => ForegroundColor); }
        }
        /// <summary>
        /// BackgroundColor參數
        /// </summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { SetProperty(ref backgroundColor, value, () => BackgroundColor); }
        }

        /// <summary>
        /// Size參數的下拉尺寸
        /// </summary>
        public IEnumerable<double> SizeList
        {
            get { return sizelist; }
        }

        /// <summary>
        /// Font Size參數
        /// </summary>
        public double FontSize
        {
            get { return fontsize; }
            set { SetProperty(ref fontsize, value, () => FontSize); }
        }

        /// <summary>
        /// Font Style參數
        /// </summary>
        public FontStyle FontStyle
        {
            get { return fontStyle; }
            set { SetProperty(ref fontStyle, value, () => FontStyle); }
        }
        #endregion
    }
}
