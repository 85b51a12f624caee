/*
 * Edits a library's descriptive properties and its four-part version in a dialog. The constructor
 * copies the library's values into bindable properties and splits the version string into four
 * segments. Nothing is written back until ConfirmCommand runs OnConfirm, which copies every edited
 * value back, rebuilds the version string and raises OK. CancelCommand raises Cancel and leaves
 * the library untouched. PreviewCommand opens a modal window showing a help page found under
 * FilePath. Confirm is enabled only while Title and Company are non-empty.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;



namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public class LibraryProjectInfoViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region events
        public event EventHandler Cancel;
        public event EventHandler OK;
        public event EventHandler Preview;
        #endregion
        #region Fields

        private ICommand confirmCommand;
        private ICommand cancelCommand;
        private ICommand previewCommand;
        public Func<string, bool> IsValideObjectName;
        /// <summary>
        /// The library being edited. It is read in the constructor and written only in OnConfirm,
        /// so edits stay local until the user confirms.
        /// </summary>
        private Programming.LibraryDeveloper.Base.Library library;
        private string title;
        private string company;
        private string libnamespace;
        private string author;
        private string comment;
        /// <summary>
        /// The segments start at "0" and keep that value when the library's version does not split
        /// into exactly four parts.
        /// </summary>
        private string firstSegment = "0";
        private string secondSegment = "0";
        private string thirdSegment = "0";
        private string lastSegment = "0";
        private bool IsCheckVaild = false;
        private string placeHolder = null;
        private bool isValid = true;

        private string filePath = "";

        #endregion
        #region property
        public int TabSelectedIndex { get; set; }
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                isValid = value;
                RaisePropertyChanged(() => IsValid);
            }

        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so bindings are
        /// not told when the path changes.
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                // Every Title assignment also overwrites PlaceHolder, so the two stay equal until
                // PlaceHolder is set directly.
                PlaceHolder = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Company
        {
            get
            {
                return company;
            }

            set
            {
                company = value;
                RaisePropertyChanged(() => Company);
            }
        }

        public string FirstSegment
        {
            get
            {
                return firstSegment;
            }

            set
            {
                firstSegment = value;
                RaisePropertyChanged(() => FirstSegment);
            }
        }

        public string SecondSegment
        {
            get
            {
                return secondSegment;
            }

            set
            {
                secondSegment = value;
                RaisePropertyChanged(() => SecondSegment);
            }
        }

        public string ThirdSegment
        {
            get
            {
                return thirdSegment;
            }

            set
            {
                thirdSegment = value;
                RaisePropertyChanged(() => ThirdSegment);
            }
        }

        public string LastSegment
        {
            get
            {
                return lastSegment;
            }

            set
            {
                lastSegment = value;
                RaisePropertyChanged(() => LastSegment);
            }
        }

        public string LibNameSpace
        {
            get { return libnamespace; }
            set { libnamespace = value; RaisePropertyChanged(() => LibNameSpace); }
        }

        public string PlaceHolder
        {
            get
            {
                return placeHolder;
            }

            set
            {
                placeHolder = value;
                RaisePropertyChanged(() => PlaceHolder);
            }
        }
        public string Author
        {
            get
            {
                return author;
            }

            set
            {
                author = value;
                RaisePropertyChanged(() => Author);
            }
        }
        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }
        #endregion

        public LibraryProjectInfoViewModel(PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library library, Func<string, bool> isValideObjectName, bool isSupportNameSpace)
        {
            this.library = library;
            IsValideObjectName = isValideObjectName;
            // The next line sets Title, which replaces this value, so after construction
            // PlaceHolder equals library.Title, not library.PlaceHolder.
            PlaceHolder = library.PlaceHolder;
            Title = library.Title;
            Company = library.Company;
            LibNameSpace = library.NameSpace;
            Author = library.Author;
            // Comment is reached through a cast to LibraryBase, so a library that is not a
            // LibraryBase throws InvalidCastException here and again in OnConfirm.
            Comment = ((LibraryBase)library).Comment;
            SetVersion(library);
            IsCheckVaild = true;
            FilePath = library.FilePath;
            // The flag is the inverse of the argument: a library that supports namespaces gets
            // false, so the namespace field is not collapsed.
            IsCollapsedNameSpace = !isSupportNameSpace;
        }

        /// <summary>
        /// Copies all edited values back onto the library before raising OK, so OK handlers already
        /// see the updated library.
        /// </summary>
        protected void OnConfirm()
        {
           
                library.Title = Title;
                library.Company = Company;
                library.NameSpace = LibNameSpace;
                library.PlaceHolder = PlaceHolder;
                library.Author = Author;
                ((LibraryBase)library).Comment = Comment;
                // The version is rebuilt from the four segment strings, not kept as a single
                // field.
                library.Version = GetVersion();
                if (OK != null)
                {
                    OK(this, new EventArgs());
                }
           
        }

        private string getHelpPath()
        {
            // The path is built by plain concatenation, so FilePath "Lib" gives
            // "Lib\LibImages\help.html" and an empty FilePath gives "\LibImages\help.html".
            return this.filePath + "\\LibImages\\help.html";
        }
        /// <summary>
        /// 显示帮助页面
        /// </summary>
        protected void OnPreview()
        {
            // Despite its name, viewModel holds the WebControlView; datacontext is its view model
            // and carries the help page path in TheURL.
            var viewModel = new WebControlView();
            var datacontext = new WebControlViewModel();
            datacontext.TheURL = getHelpPath();
            viewModel.DataContext = datacontext;
            var view = new PopupWindowView()
            {
                Title =  UIFrameworkManager.LanguageManager.GetString("BOP_PRINT_PROJECT_INFORMATION"),
                CustomContent = viewModel,
                SizeToContent = SizeToContent.Manual,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon=false,
                WindowStyle=WindowStyle.ThreeDBorderWindow,
                Width=500,
                Height=500,
                ResizeMode=ResizeMode.CanResize
            };
            // ShowDialog blocks until the popup closes, and the popup is centred over the
            // application's main window.
            view.ShowDialog();
        }


        #region 版本号(Version)
        /// <summary>
        /// Splits the version on '.' and applies it only when there are exactly four parts. "1.2.3"
        /// is ignored and the segments keep their earlier values. "1.02..7" becomes "1", "2", "0",
        /// "7": an empty part maps to "0", and any other part goes through Int32.Parse, which drops
        /// leading zeros and throws on non-numeric text or values outside the int range.
        /// </summary>
        private void SetVersion(Programming.LibraryDeveloper.Base.Library library)
        {
            string[] ver = library.Version.Split('.');
            if (ver.Length == 4)
            {
                if (ver[0] == string.Empty)
                {
                    FirstSegment = "0";
                }
                else
                {
                    FirstSegment = Int32.Parse(ver[0]).ToString();
                }

                if (ver[1] == string.Empty)
                {
                    SecondSegment = "0";
                }
                else
                {
                    SecondSegment = Int32.Parse(ver[1]).ToString();
                }

                if (ver[2] == string.Empty)
                {
                    ThirdSegment = "0";
                }
                else
                {
                    ThirdSegment = Int32.Parse(ver[2]).ToString();
                }

                if (ver[3] == string.Empty)
                {
                    LastSegment = "0";
                }
                else
                {
                    LastSegment = Int32.Parse(ver[3]).ToString();
                }
            }
        }


        private string GetVersion()
        {
            return string.Format("{0}.{1}.{2}.{3}",
            FirstSegment == string.Empty ? "0" : FirstSegment,
            SecondSegment == string.Empty ? "0" : SecondSegment,
            ThirdSegment == string.Empty ? "0" : ThirdSegment,
            LastSegment == string.Empty ? "0" : LastSegment);
        }
        #endregion
        /// <summary>
        /// Only raises Cancel. The library was never modified, so the edits are simply dropped with
        /// this view model.
        /// </summary>
        protected void OnCancel()
        {
            if (Cancel != null)
                Cancel(this, new EventArgs());
        }

        /// <summary>
        /// Starts as true, but the constructor always overwrites it from its isSupportNameSpace
        /// argument.
        /// </summary>
        private bool isCollapsedNameSpace = true;
        public bool IsCollapsedNameSpace
        {
            get { return isCollapsedNameSpace; }
            set { isCollapsedNameSpace = value; RaisePropertyChanged(() => IsCollapsedNameSpace); }
        }

        #region Commands

        public ICommand PreviewCommand
        {
            get
            {
               
                // Each command is created on first access and cached, so every binding receives
                // the same instance.
                return previewCommand ?? (previewCommand = DelegateCommandFactory.Create(OnPreview,true));
            }
        }
        public ICommand ConfirmCommand
        {
            get
            {
               
                // CanConfirmExecute is passed as the predicate, so Confirm is enabled only while
                // Title and Company have text.
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm,CanConfirmExecute));
            }
        }

        public ICommand CancelCommand
        {
            get 
            {
               
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel,true));
            }
        }
        #endregion

        #region ICommandRerouter
        /// <summary>
        /// Returns null for every command, so this view model supplies no handler for rerouted
        /// commands.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }

        #endregion

        #region private methode
        /// <summary>
        /// Only Title and Company are checked. An empty namespace, author, comment or version
        /// segment still allows confirming, and empty segments become "0" in GetVersion.
        /// </summary>
        private bool CanConfirmExecute()
        {
            if (string.IsNullOrEmpty(Title)||string.IsNullOrEmpty(Company))
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
