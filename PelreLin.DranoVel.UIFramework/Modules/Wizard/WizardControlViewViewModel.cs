using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.Wizard
{
    /// <summary>
    /// View model of a wizard: its pages in order and the page shown (SelectedItem). Next goes to
    /// the shown page's GoToPage when it has one. Next and
    /// Back move to the neighbouring page unless the shown page cancels the move; Finish and
    /// Cancel only ask the shown page. The Finish and Close button texts are language keys.
    /// </summary>
    public class WizardControlViewViewModel : ViewModelBase
    {
        public WizardControlViewViewModel()
        {
            NextCommand = DelegateCommandFactory.Create(() => Move(1, (p, e) => p.OnNext(e)));
            BackCommand = DelegateCommandFactory.Create(() => Move(-1, (p, e) => p.OnBack(e)));
            FinishCommand = DelegateCommandFactory.Create(() => Move(0, (p, e) => p.OnFinish(e)));
            CancelCommand = DelegateCommandFactory.Create(() => Move(0, (p, e) => p.OnCancel(e)));
        }

        public ObservableCollection<WizardPageBase> Pages { get; } = new ObservableCollection<WizardPageBase>();

        public WizardPageBase SelectedItem
        {
            get { return GetProperty(() => SelectedItem); }
            set { SetProperty(() => SelectedItem, value); }
        }

        public string FinishButtonString
        {
            get { return GetProperty(() => FinishButtonString); }
            private set { SetProperty(() => FinishButtonString, value); }
        }

        public string CloseButtonString
        {
            get { return GetProperty(() => CloseButtonString); }
            private set { SetProperty(() => CloseButtonString, value); }
        }

        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand FinishCommand { get; }
        public ICommand CancelCommand { get; }

        public void SetFinishButtonString(string key)
        {
            FinishButtonString = UIFrameworkManager.LanguageManager?.GetString(key) ?? key;
        }

        public void SetCloseButtonString(string key)
        {
            CloseButtonString = UIFrameworkManager.LanguageManager?.GetString(key) ?? key;
        }

        private void Move(int step, System.Action<WizardPageBase, CancelEventArgs> ask)
        {
            WizardPageBase page = SelectedItem;
            if (page == null)
            {
                return;
            }
            var e = new CancelEventArgs();
            ask(page, e);
            int index = step == 1 && page.GoToPage != null ? Pages.IndexOf(page.GoToPage) : Pages.IndexOf(page) + step;
            if (!e.Cancel && step != 0 && index >= 0 && index < Pages.Count)
            {
                SelectedItem = Pages[index];
            }
        }
    }
}
