/*
 * Shows a modal tag-import dialog and copies the variables confirmed there into a caller-supplied
 * collection. GetVarList builds a view model from this manager's project, keyword manager, search
 * logic and base types plus the caller's scope list. It wraps that view model in a view hosted by
 * a popup window, then blocks in ShowDialog. Confirm appends the chosen variables and closes the
 * popup, while cancel only closes it. The four properties are read when GetVarList runs, so they
 * should be assigned beforehand.
 */
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using DevExpress.Mvvm;

using PelreLin.DranoVel.UIFramework;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Address.View;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.IntelliSense.Module;

using ICSharpCode.AvalonEdit.CodeCompletion;

using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

using PelreLin.DranoVel.CornerProgramming.View;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;

namespace PelreLin.DranoVel.CornerProgramming.Function
{
    public class CornerImportSearchTagManager : ViewModelBase, IImportSearchTagManager
    {
        public CornerImportSearchTagManager()
        {

        }

        #region IImportSearchTagManager

        public string ProductType { get; set; }

        public string ProductSeries { get; set; }

        public void GetVarList(ObservableCollection<VarScope> varScopeList, ObservableCollection<Variable> varlist)
        {
            // Returns only after the popup closes; varlist then holds any confirmed additions, and
            // stays untouched if the user cancels.
            this.CreateImportSearchTagView(varScopeList, varlist);
        }

        #endregion

        private void CreateImportSearchTagView(ObservableCollection<VarScope> varScopeList, ObservableCollection<Variable> varlist)
        {
            // The view model and the view share the same instance, passed both to the constructor
            // and as DataContext.
            CornerImportSearchTagViewModel context = new CornerImportSearchTagViewModel()
            {
                ProgrammingProject = this.ProgrammingProject,
                KeyWordManager = this.KeyWordManager,
                VarScopeList = varScopeList,
                ProgrammingVariableSearchLogic = this.ProgrammingVariableSearchLogic,
                SearchBaseTypes = this.SearchBaseTypes
            };

            CornerImportSearchTagView view = new CornerImportSearchTagView(context)
            {
                DataContext = context
            };

            PopupWindowView popupView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("PRG_IMPORT_TAG"),
                CustomContent = view,
                ShowIcon = false,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = System.Windows.Window.GetWindow(Application.Current.MainWindow)
            };

            // Confirmed variables are appended after the existing contents of varlist, which are
            // neither cleared nor checked for duplicates.
            context.CornerImportSearchTagViewModelConfirm += (s) =>
            {
                foreach (var item in s.VarList)
                {
                    varlist.Add(item);
                }

                popupView.Close();
            };

            popupView.Closed += (e, o) =>
            {
                popupView.Close();
            };

            context.CornerImportSearchTagViewModelCancel += () =>
            {
                popupView.Close();
            };

            popupView.ShowDialog();
        }

        public ProgrammingProject ProgrammingProject { get; set; }

        public KeyWordManager KeyWordManager { get; set; }

        /// <summary>
        /// Stored through ViewModelBase's GetProperty/SetProperty, so assigning a new value raises
        /// property-change notification.
        /// </summary>
        public ISearchLogic<ICompletionData> ProgrammingVariableSearchLogic
        {
            get { return GetProperty(() => ProgrammingVariableSearchLogic); }
            set { SetProperty(() => ProgrammingVariableSearchLogic, value); }
        }

        public IEnumerable<BaseType> SearchBaseTypes
        {
            get { return GetProperty(() => SearchBaseTypes); }
            set { SetProperty(() => SearchBaseTypes, value); }
        }
    }
}
