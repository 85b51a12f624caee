using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Library.ViewModel
{
    /// <summary>
    /// The add new type view model.
    /// </summary>
    public class AddTypeViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Handles the name of the new item.
        /// </summary>
        private string newItemName = default(string);

        /// <summary>
        /// The version.
        /// </summary>
        private string version = default(string);

        /// <summary>
        /// Handles the new dialog author
        /// </summary>
        private string author = default(string);

        /// <summary>
        /// Handles the new dialog comment.
        /// </summary>
        private string comment = default(string);

        /// <summary>
        /// The error
        /// </summary>
        private string error = string.Empty;

        /// <summary>
        /// The user defined item list.
        /// </summary>
        private IEnumerable<ILibraryNodeItem> userDefinedItemList;

        /// <summary>
        /// The root node of the property.
        /// </summary>
        private ILibraryNodeItem fbNode;
        private ILibraryNodeItem versionNode;
        /// <summary>
        /// The confirm command.
        /// </summary>
        private ICommand confirmCommand = default(ICommand);

        /// <summary>
        /// The cancel command.
        /// </summary>
        private ICommand cancelCommand = default(ICommand);

        /// <summary>
        /// Initializes a new instance of the <see cref="AddTypeViewModel"/> class.
        /// </summary>
        /// <param name="fbNode">The fb node.</param>
        /// <param name="versionNode">The version node.</param>
        /// <param name="userDefinedItemList">The user defined item list.</param>
        public AddTypeViewModel(ILibraryNodeItem fbNode, ILibraryNodeItem versionNode ,IEnumerable<ILibraryNodeItem> userDefinedItemList)
        {
            // Fields start from the node's current values. Nothing is written back to fbNode or
            // versionNode before OnConfirm, so cancelling leaves both nodes unchanged.
            this.fbNode = fbNode;
            this.versionNode = versionNode;
            this.userDefinedItemList = userDefinedItemList;
            // Check treats a name or version equal to these starting values as unchanged and skips
            // its rules for it.
            this.newItemName = fbNode.EditName;
            this.version = fbNode.Version;
            this.Author = fbNode.Author;
            this.Comment = fbNode.Comment;
        }

        /// <summary>
        /// Occurs when the type library is confirmed.
        /// </summary>
        public event EventHandler Confirmed;

        /// <summary>
        /// Occurs when the user cancels the add type library item.
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// Gets or sets the new item name.
        /// </summary>
        /// <value>
        /// The new item name.
        /// </value>
        public string NewItemName
        {
            get
            {
                return this.newItemName;
            }

            set
            {
                this.newItemName = value;
                this.RaisePropertyChanged("NewItemName");
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
                this.RaisePropertyChanged("Version");
            }
        }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>
        /// The new dialog author.
        /// </value>
        public string Author
        {
            get
            {
                return this.author;
            }

            set
            {
                this.author = value;
                this.RaisePropertyChanged("Author");
            }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The new dialog comment.
        /// </value>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                this.comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Gets the confirm command.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                // Created once and cached. Its can-execute runs the full Check on every query.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, this.CanConfirmExecute));
            }
        }

        /// <summary>
        /// Determines whether this instance can confirm execute.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can confirm execute; otherwise, <c>false</c>.
        /// </returns>
        private bool CanConfirmExecute()
        {
            return this.IsValid;
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Cancel is always enabled, whatever the validation state.
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
            }
        }

        /// <summary>
        /// Called when the confirm command is executed.
        /// </summary>
        public void OnConfirm()
        {
            // Every edited value is written back to fbNode before Confirmed is raised, so handlers
            // see the updated node.
            this.fbNode.EditName = this.newItemName;
            this.fbNode.Version = this.version;
            // The version node shows the version as its label, so its DisplayName and Version both
            // follow the new version.
            this.versionNode.DisplayName = this.version;
            versionNode.Version = this.version;
            this.fbNode.Author = this.Author;
            this.fbNode.Comment = this.Comment;
            this.Confirmed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the cancel command is executed.
        /// </summary>
        public void OnCancel()
        {
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the view detects a key press.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                // Enter confirms only when validation passes, matching the disabled confirm
                // command.
                if (this.CanConfirmExecute())
                {
                    this.OnConfirm();
                }
            }
        }

        /// <summary>
        /// Checks the specified rules and returns a string representing the result.
        /// </summary>
        /// <returns>A string descibing the error if any, otherwise empty string.</returns>
        private string Check()
        {
            // Name rules apply only when the name differs from the node's current EditName. For
            // example, EditName "Motor" with "Motor" typed skips the empty and duplicate checks.
            if (this.newItemName != this.fbNode.EditName)
            {
                List<ILibraryNodeItem> duplicatedistList = new List<ILibraryNodeItem>();
                if (string.IsNullOrEmpty(this.newItemName))
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                }

                // When the type sits in a virtual folder, its library is the folder's parent.
                // Otherwise the type's direct parent is the library. The library is then found
                // among the user-defined items by DisplayName.
                if ((this.fbNode as PLCLibraryItem).ParentNode is Library.Menu.VirtualFolderTreeNode)
                {
                    var library = (((this.fbNode as PLCLibraryItem).ParentNode) as Library.Menu.VirtualFolderTreeNode).ParentNode;
                    duplicatedistList = this.userDefinedItemList.Where(item => item.DisplayName == library.DisplayName).ToList();
                }
                else
                {
                    duplicatedistList = this.userDefinedItemList.Where(item => item.DisplayName == (this.fbNode as PLCLibraryItem).ParentNode.DisplayName).ToList();
                }

                // Only the first matching library is consulted. POU items are checked against that
                // project's POUs and DUT items against its DUTs. Other item kinds get no duplicate
                // check.
                if (duplicatedistList.Count() != 0)
                {
                    if (this.fbNode is ProgrammingUserDefinedLibraryPouItem)
                    {
                        if ((duplicatedistList[0] as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.IsPouExist(this.newItemName))
                        {
                            return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                        }
                    }
                    else if (this.fbNode is ProgrammingUserDefinedLibraryDutItem)
                    {
                        if ((duplicatedistList[0] as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.IsDutExist(this.newItemName))
                        {
                            return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                        }
                    }
                }


            }

            // A changed version must not equal the Version of any child of the type node. For
            // example, with children "1.0" and "1.1", changing to "1.1" fails. The error text
            // reuses the duplicated-name message.
            if (this.version != fbNode.Version)
            {
                // A type node with no children accepts any new version.
                if (this.fbNode.Nodes.Count() != 0)
                {
                    if (this.fbNode.Nodes.Where(item => (item as PLCLibraryItem).Version == this.version).ToList().Count() != 0)
                    {
                        return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                    }
                }                
            }

            // Returns the success marker string; the indexer maps it to an empty error.
            return CheckResult.Successful.ToString();
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <returns>
        /// A string descibing the error if any, otherwise empty string.
        /// </returns>
        public string Error
        {
            get
            {
                // Holds the result of the last indexer call, not a fresh check.
                return this.error;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                // Valid means Check returned the success marker. Any localized message, including
                // one for the version rule, means invalid.
                return this.Check() == CheckResult.Successful.ToString();
            }
        }

        /// <summary>
        /// Gets the <see cref="System.String" /> with the specified column name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String" />.
        /// </value>
        /// <param name="columnName">Name of the column.</param>
        public string this[string columnName]
        {
            get
            {
                // Only NewItemName is validated. Any other column resets the error to empty, so
                // Error reflects whichever column was queried last.
                this.error = string.Empty;

                if (columnName == "NewItemName")
                {
                    this.error = this.Check();
                    if (this.error == CheckResult.Successful.ToString())
                    {
                        this.error = string.Empty;
                    }
                }

                // Raised on every lookup, so anything bound to IsValid re-reads it whenever WPF
                // validates a column.
                this.RaisePropertyChanged<bool>(() => this.IsValid);

                return this.error;
            }
        }
    }
}
