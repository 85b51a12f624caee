/*
 * Backs a toolbar control that inserts vertical lines into a ladder canvas, in three variants:
 * plain connection, open branch and close branch. The chosen variant is remembered through the
 * tooltip text and icon, so the option command repeats whichever variant was last used, while the
 * three insert commands choose a variant outright. Each insert path does nothing while the canvas
 * view model reports vertical-line mode as active; otherwise it updates tooltip and icon and
 * forwards to the matching LadderCanvasVM method. The canvas view model and online mode are read
 * through caller-supplied delegates on every access rather than stored.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMVerticalLineFunction : UIViewModelBase
    {
        /// <summary>
        /// Supplied by the owner; the view and the mode are fetched anew each time they are needed.
        /// </summary>
        private Func<object> getLadderCanvasView;
        private Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus;

        public LadderEditorVMVerticalLineFunction(Func<object> getLadderCanvasView, Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        private ProgrammingDef.ONLINE_MODE OnlineMode
        {
            get
            {
                // Invokes the delegate on every read, so OnVerticalLineOption can evaluate it up
                // to three times in one check.
                return this.getOnlineStatus.Invoke();
            }
        }
        private LadderCanvasVM LadderCanvasVM
        {
            get
            {
                // Precondition: the delegate must return a LadderCanvasView whose DataContext is a
                // LadderCanvasVM, because every caller below dereferences the result without a
                // null check.
                return (getLadderCanvasView.Invoke() as LadderCanvasView).DataContext as LadderCanvasVM;
            }
        }

        /// <summary>
        /// Each command is created on first read and then reused, so bindings always receive the
        /// same instance.
        /// </summary>
        private ICommand _verticalLineOptionCommand;
        public ICommand VerticalLineOptionCommand
        {
            get
            {
                if (_verticalLineOptionCommand == null)
                {
                    _verticalLineOptionCommand = DelegateCommandFactory.Create(OnVerticalLineOption);
                }
                return _verticalLineOptionCommand;
            }
        }

        private ICommand _insertVerticalLineCommand;
        public ICommand InsertVerticalLineCommand
        {
            get
            {
                if (_insertVerticalLineCommand == null)
                {
                    _insertVerticalLineCommand = DelegateCommandFactory.Create(OnInsertVerticalLine);
                }
                return _insertVerticalLineCommand;
            }
        }

        private ICommand _insertVerticalLineOpenBranchCommand;
        public ICommand InsertVerticalLineOpenBranchCommand
        {
            get
            {
                if (_insertVerticalLineOpenBranchCommand == null)
                {
                    _insertVerticalLineOpenBranchCommand = DelegateCommandFactory.Create(OnInsertVerticalLineWithOpenBranch);
                }
                return _insertVerticalLineOpenBranchCommand;
            }
        }

        private ICommand _insertVerticalLineCloseBranchCommand;
        public ICommand InsertVerticalLineCloseBranchCommand
        {
            get
            {
                if (_insertVerticalLineCloseBranchCommand == null)
                {
                    _insertVerticalLineCloseBranchCommand = DelegateCommandFactory.Create(OnInsertVerticalLineWithCloseBranch);
                }
                return _insertVerticalLineCloseBranchCommand;
            }
        }

        /// <summary>
        /// Besides being shown, this text records the selected variant: OnVerticalLineOption
        /// compares it with the localized strings to decide what to insert. It starts as the plain
        /// connection text.
        /// </summary>
        private object tootipVerticalLine = UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineConnection");
        public object TootipVerticalLine
        {
            get { return tootipVerticalLine; }
            set
            {
                tootipVerticalLine = value;
                RaisePropertyChanged("TootipVerticalLine");
            }
        }

        /// <summary>
        /// Starts with the plain connection icon, matching the initial tooltip.
        /// </summary>
        private ImageSource iconVerticalLine = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertverticallineConnection.ico"));
        public ImageSource IconVerticalLine
        {
            get { return iconVerticalLine; }
            set
            {
                iconVerticalLine = value;
                RaisePropertyChanged("IconVerticalLine");
            }
        }

        #region Method

        public void OnVerticalLineOption()
        {
            // While vertical-line mode is already active, a further request is ignored, and
            // tooltip and icon stay unchanged.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
                return;

            // In any of the three simulation modes, the option command does nothing.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATION_WRITE || OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATION_MODE || OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATION_MODE_DIFF)
            {
                return;
            }

            // Example: after OnInsertVerticalLineWithOpenBranch, the tooltip holds the open-branch
            // string, so this test fails, the next one matches, and the open-branch insert runs
            // again.
            if (TootipVerticalLine.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineConnection"))
            {
                OnInsertVerticalLine();
                return;
            }
            if (TootipVerticalLine.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineOpenbranch"))
            {
                OnInsertVerticalLineWithOpenBranch();
                return;
            }
            if (TootipVerticalLine.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineClosebranch"))
            {
                OnInsertVerticalLineWithCloseBranch();
                return;
            }
            // Fallback when the tooltip matches none of the three strings, for example after it
            // was set to other text through the public setter.
            OnInsertVerticalLine();
        }

        public void OnInsertVerticalLine()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
                return;

            // Uses the property setter, which raises a change notification, whereas the icon on
            // the next line is written to the field directly and announced only after the canvas
            // call.
            TootipVerticalLine = UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineConnection");
            iconVerticalLine = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertverticallineConnection.ico"));
            // Tooltip and icon are updated before the canvas is told to start the insert.
            LadderCanvasVM.OnInsertVerticalLine();
            // Raises the tooltip notification a second time, and the icon notification for the
            // first time.
            this.RaisePropertyChanged("TootipVerticalLine");
            this.RaisePropertyChanged("IconVerticalLine");
        }

        public void OnInsertVerticalLineWithOpenBranch()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
                return;

            // Records the open-branch choice, so the option command repeats it later.
            TootipVerticalLine = UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineOpenbranch");
            iconVerticalLine = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertverticallineOpenbranch.ico"));
            LadderCanvasVM.OnInsertVerticalLineWithOpenBranch();
            this.RaisePropertyChanged("TootipVerticalLine");
            this.RaisePropertyChanged("IconVerticalLine");
        }

        public void OnInsertVerticalLineWithCloseBranch()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
                return;

            // Records the close-branch choice, so the option command repeats it later.
            TootipVerticalLine = UIFrameworkManager.LanguageManager.GetString("PRG_InsertverticallineClosebranch");
            iconVerticalLine = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertverticallineClosebranch.ico"));
            LadderCanvasVM.OnInsertVerticalLineWithCloseBranch();
            this.RaisePropertyChanged("TootipVerticalLine");
            this.RaisePropertyChanged("IconVerticalLine");
        }

        #endregion
    }
}
