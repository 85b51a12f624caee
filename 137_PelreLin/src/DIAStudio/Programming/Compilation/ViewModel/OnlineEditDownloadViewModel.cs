/*
 * View model for the online-edit download choice between object code alone and object code plus
 * source code. A static flag shared by all instances records the last choice, and a new instance
 * restores it only when the keep-option setting is on; otherwise object code starts selected.
 */
#region Using Directives

#endregion

using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.Programming.Compilation.ViewModel
{
    public class OnlineEditDownloadViewModel : ViewModelBase
    {
        public string ObjectCodeOption { get; } = UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE");

        public string SourceCodeOption { get; } = UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") +
                                                  " & " +
                                                  UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE");

        //與 Global 連動的作用
        private bool sourceCode;
        /// <summary>
        /// Static, so the choice outlives each dialog; both setters write it, and whichever setter
        /// runs last decides it.
        /// </summary>
        private static bool stIsSelSourceCode;

        private bool objectCode = true;


        public OnlineEditDownloadViewModel()
        {
            if (ProgrammingSettingOption.Instance().IsKeepOnlineEditorOption)
            {
                sourceCode = stIsSelSourceCode;
                objectCode = !stIsSelSourceCode;
            }
        }

        public bool ObjectCode
        {
            get { return objectCode; }
            set
            {
                // Neither setter changes the other property's field.
                objectCode = value;
                stIsSelSourceCode = !value;
                RaisePropertyChanged("ObjectCode");
            }
        }

        public bool SourceCode
        {
            get { return sourceCode; }
            set
            {
                sourceCode = value;
                stIsSelSourceCode = value;
                RaisePropertyChanged("SourceCode");
            }
        }
    }
}
