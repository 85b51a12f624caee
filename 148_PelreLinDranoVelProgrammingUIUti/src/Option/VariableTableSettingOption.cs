/*
 * Holds variable-table behaviour flags on a lazily created shared instance returned by Instance().
 * Only IsVariableTableAddressSwitch is stored through ViewModelBase's GetProperty/SetProperty; the
 * others are plain auto-properties.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public class VariableTableSettingOption : ViewModelBase, IDetachProject
    {
        private static volatile VariableTableSettingOption instance;
        private static object lockHelper = new object();

        /// <summary>
        /// Public, so instances apart from the shared one can still be created.
        /// </summary>
        public VariableTableSettingOption()
        {

        }

        public void DetachProject()
        {

        }
        #region properties
        public bool IsVariableTableAutoDeclare { get; set; }

        public bool IsVariableTableCommentPaste { get; set; }

        public bool IsVariableTableAddressSwitch
        {
            get { return GetProperty(() => IsVariableTableAddressSwitch); }
            set { SetProperty(() => IsVariableTableAddressSwitch, value); }
        }

        public bool IsVariableTableAutocomplete { get; set; }

        public bool IsVariableTableFilterSymbol { get; set; }

        public bool IsVariableTableAutoRefactoringRename { get; set; }

        public bool IsVariableTableAutoCompleteStringTypeQuotes { get; set; }
        #endregion

        /// <summary>
        /// Uses double-checked locking. The outer check skips the lock once the instance exists,
        /// the inner check keeps two threads that both saw null from each creating one, and
        /// volatile makes the published reference visible to other threads.
        /// </summary>
        public static VariableTableSettingOption Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new VariableTableSettingOption();
                    }
                }
            }

            return instance;
        }

    }
}
