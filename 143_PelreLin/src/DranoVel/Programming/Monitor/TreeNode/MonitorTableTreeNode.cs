/*
 * Represents one monitor table as a tree node with its icon and comment text, and handles renaming
 * it. Double-clicking raises OpenEditor with the table. Renames go through EditName, which checks
 * new names against a duplicate-name callback supplied by the creator. The node listens to the
 * table's PropertyChanged to refresh its comment and name, and OnDispose detaches that handler and
 * the callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Programming.Monitor.TreeNode
{
    public class MonitorTableTreeNode : ProgramBaseTreeNode
    {
        /// <summary>
        /// Set once OnDispose has run, so later calls return early and skip base.OnDispose.
        /// </summary>
        private bool _isDisposed;

        public event Action<MonitorTable> OpenEditor;

        private MonitorTable monitorTable;

        public MonitorTable MonitorTable
        {
            get { return monitorTable; }
            set { monitorTable = value; }
        }

        /// <summary>
        /// Supplied by the creator; returns true when the given name is already taken.
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;

        public override string EditName
        {
            get
            {
                return monitorTable.Name;
            }

            // Null or empty input is ignored with no message. A name that differs from the current
            // one, ignoring case, must pass the duplicate check and then the identifier check, and
            // each failure shows an error and keeps the old name.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (!monitorTable.Name.EqualsIgnoreCase(value))
                    {
                        if (checkIsNameDuplicated(value))
                        {
                            MessageBoxService.Show(
                                UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                            return;
                        }

                        if (!value.IsValidMultiLangIdentifier())
                        {
                            MessageBoxService.Show(
                                UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                            return;
                        }
                        monitorTable.Name = value;
                        RaisePropertyChanged("DisplayName");
                    }
                    else
                    {
                        // A change of case only, for example "Table1" to "TABLE1", skips both
                        // checks and is applied directly.
                        if (monitorTable.Name != value)
                        {
                            monitorTable.Name = value;
                            RaisePropertyChanged("DisplayName");
                        }
                    }
                }
            }
        }

        public MonitorTableTreeNode(MonitorTable monitorTable, Func<string, bool> checkIsNameDuplicated)
        {
            this.monitorTable = monitorTable;
            // The tree content id is taken from the table's GlobalId.
            this.ContentId = monitorTable.GlobalId;
            // Edit permissions are worked out only here, so a later change to IsSystemDefault does
            // not update them.
            EditableSetting();
            Glyph = new
                System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Monitor/CMS_MonitorTable.ico", UriKind.RelativeOrAbsolute));
            IsEnabled = true;
            DoubleClick = () => { OpenEditor?.Invoke(this.monitorTable); };

            DisplayContent = new TextBlock() { Text = monitorTable.Comment };
            // This subscription keeps the table pointing at the node, which is why OnDispose
            // removes it.
            this.monitorTable.PropertyChanged += DataPropertyChanged;

            this.checkIsNameDuplicated = checkIsNameDuplicated;
        }

        protected override void OnDispose()
        {
            if (_isDisposed)
                return;

            checkIsNameDuplicated = null;
            OpenEditor = null;
            if (monitorTable != null)
            {
                monitorTable.PropertyChanged -= DataPropertyChanged;
            }

            _isDisposed = true;
            base.OnDispose();
        }

        private void EditableSetting()
        {
            // System default tables cannot be copied, cut, deleted or renamed; every other table
            // allows all four.
            if (monitorTable.IsSystemDefault)
            {
                EnableCopy = false;
                EnableCut = false;
                EnableDelete = false;
                IsEnableRename = false;
            }
            else
            {
                IsEnableRename = true;
                EnableCopy = true;
                EnableCut = true;
                EnableDelete = true;
            }
        }

        private void DataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A comment change replaces the TextBlock with a new one, and a name change re-raises
            // DisplayName so the tree refreshes its label.
            if (e.PropertyName == "Comment")
            {
                DisplayContent = new TextBlock() { Text = monitorTable.Comment };
            }
            else if (e.PropertyName == "Name")
            {
                RaisePropertyChanged("DisplayName");
            }
        }
    }
}
