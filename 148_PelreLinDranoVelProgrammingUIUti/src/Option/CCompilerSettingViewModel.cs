/*
 * Holds the C compiler optimization choice for an options screen and keeps it in step with the
 * shared ProgrammingSettingOption instance and a private snapshot. SaveChanges and LoadXml push
 * the current value into both. CancelChanges copies the snapshot back into the shared instance and
 * the property, undoing edits made since the last save or load. AppendXml and LoadXml store the
 * value as an XML attribute. An Auto choice is never written: it is replaced by Specific first.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;

using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// 程式編譯設定 VM
    /// </summary>
    internal class CCompilerSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Snapshot of the last saved or loaded value, which CancelChanges restores from.
        /// </summary>
        private ProgrammingSettingOption LoadedSettings = new ProgrammingSettingOption();

        #region [ Ctor / Dtor ]

        public CCompilerSettingViewModel()
        {
            //default value
            OptimizationOption = CompilerOption_Optimization_C.Specific;
        }

        ~CCompilerSettingViewModel()
        { }

        #endregion
        #region [ Property ]
        public CompilerOption_Optimization_C OptimizationOption
        {
            get { return GetProperty(() => OptimizationOption); }
            set { SetProperty(() => OptimizationOption, value); }
        }
        #endregion
        #region [ Function ]
        /// <summary>
        /// 把改變設定下去
        /// </summary>
        public void SaveChanges()
        {
            // The shared instance is written first, so an Auto value is already turned into
            // Specific before the snapshot gets it, and both end up equal.
            SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
            SetProgrammingOptionItem(LoadedSettings);
        }

        /// <summary>
        /// 取消改變及回復設定
        /// </summary>
        public void CancelChanges()
        {
            LoadProgrammingOptionItem(LoadedSettings, ProgrammingSettingOption.Instance());
        }

        /// <summary>
        /// 將VM 屬性 寫成XML
        /// </summary>
        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("OptimizationOption", OptimizationOption));
        }

        public void LoadXml(XElement source)
        {
            List<string> choiceList = System.Enum.GetNames(typeof(CompilerOption_Optimization_C)).ToList();
            string choice = source.Attribute("OptimizationOption")?.Value;
            // A missing attribute falls back to the Specific name; the enum name list and this
            // string then go to GetCorrespondingEnumValue, whose result is cast to the enum.
            choice = choice == null ? CompilerOption_Optimization_C.Specific.ToString() : choice;
            OptimizationOption = (CompilerOption_Optimization_C)PelreLin.DranoVel.Programming.Utility.StringPattern.NumericPattern.GetCorrespondingEnumValue(choiceList, Convert.ToString(choice));


            // Loading also commits, so the loaded value becomes the new snapshot for
            // CancelChanges.
            SetProgrammingOptionItem(ProgrammingSettingOption.Instance());
            SetProgrammingOptionItem(LoadedSettings);

        }

        /// <summary>
        /// 回復預設
        /// </summary>
        public void SetDefault()
        {
            OptimizationOption = CompilerOption_Optimization_C.Specific;
            ProgrammingSettingOption.Instance().CCompilerOption_Optimization = OptimizationOption;

            RaisePropertyChanged("OptimizationOption");
        }


        /// <summary>
        /// get/set property by user;
        /// </summary>
        private void SetProgrammingOptionItem(ProgrammingSettingOption optionitem)
        {
            // For Auto, SetDefault switches the property to Specific and writes it to the shared
            // instance, so the line below stores Specific in optionitem too.
            if (OptimizationOption == CompilerOption_Optimization_C.Auto)
            {
                SetDefault();
            }

            optionitem.CCompilerOption_Optimization = OptimizationOption;
        }

        /// <summary>
        /// Load  property by user;
        /// </summary>
        private void LoadProgrammingOptionItem(ProgrammingSettingOption src, ProgrammingSettingOption dest)
        {
            // CancelChanges passes the shared instance as dest.
            dest.CCompilerOption_Optimization = src.CCompilerOption_Optimization;
            OptimizationOption = src.CCompilerOption_Optimization;
        }
        #endregion
    }
}
