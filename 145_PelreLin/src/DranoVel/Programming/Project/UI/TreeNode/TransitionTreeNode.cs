/*
 * Shows one SFC transition as a tree node, with its comment as the displayed content. A
 * double-click is forwarded through OpenEditor, and renames typed into the tree are validated
 * before they reach the Transition. Name and Comment changes made on the Transition itself are
 * mirrored back into the node. The constructor assigns the fields, wires the double-click, builds
 * the display, applies the copy/cut/delete/rename flags, and only then subscribes to the data's
 * PropertyChanged.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class TransitionTreeNode : ProgramBaseTreeNode
    {
        private Transition transitionData;
        private Func<string, bool> isValideObjectName;
        private PlcSecurityData securityData;

        public TransitionTreeNode(Transition transitionData, PlcSecurityData securityData, Func<string, bool> isValideObjectName)
        {
            this.isValideObjectName = isValideObjectName;
            this.transitionData = transitionData;
            this.securityData = securityData;

            this.ContentId = transitionData.GlobalId;
            this.IsEnabled = true;

            // The lambda reads the transitionData field when the click happens, so it opens
            // whatever transition the field holds at that moment.
            DoubleClick = () =>
            {
                this.OpenEditor?.Invoke(this.transitionData);

            };

            this.DisplayContent = new TextBlock() { Text = transitionData.Comment };
            EditableSetting();
            this.transitionData.PropertyChanged += this.DataPropertyChanged;
        }

        #region Event
        /// <summary>
        /// 場景： 雙擊開啟對應的Transition
        /// </summary>
        public event Action<Transition> OpenEditor;
        #endregion

        /// <summary>
        /// Exposes the security data passed to the constructor; it has no setter.
        /// </summary>
        public PlcSecurityData PlcSecurityData
        {
            get { return securityData; }
        }

        public Transition TransitionData
        {
            get { return transitionData; }
            set { transitionData = value; }
        }

        public override string EditName
        {
            get
            {
                return this.transitionData.Name;
            }
            set
            {
                // The comparison ignores case, so a change such as "Trans1" to "TRANS1" skips
                // validation and the duplicate check and goes to the else branch, which only
                // assigns when the exact strings differ.
                if (!this.transitionData.Name.EqualsIgnoreCase(value))
                {
                    // The new name must pass both the identifier pattern and the length limit,
                    // otherwise an invalid-name warning is shown and the name stays unchanged.
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        // The duplicate check against the owning object comes first and returns
                        // early with its own warning, so the injected validator is not reached for
                        // a duplicate name.
                        if (this.transitionData.Owner.CheckSubObjectNameDuplicated(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }

                        // The injected validator is the last check, and only a name passing all
                        // checks is written to the Transition.
                        if (this.isValideObjectName(value))
                        {
                            this.transitionData.Name = value;
                            // DisplayName is raised explicitly so the tree label refreshes after
                            // the rename.
                            this.RaisePropertyChanged("DisplayName");
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    if (this.transitionData.Name != value)
                    {
                        this.transitionData.Name = value;
                        this.RaisePropertyChanged("DisplayName");
                    }
                }
            }
        }

        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Comment change rebuilds the TextBlock with the new text, a Name change raises
            // DisplayName, and any other property is ignored.
            if (e.PropertyName == "Comment")
            {
                this.DisplayContent = new TextBlock() { Text = transitionData.Comment };
            }
            else if (e.PropertyName == "Name")
            {
                this.RaisePropertyChanged("DisplayName");
            }
        }

        private void EditableSetting()
        {
            // System-default transitions are locked against copy, cut, delete and rename, while
            // every other transition gets all four enabled.
            if (this.transitionData.IsSystemDefault)
            {
                this.EnableCopy = false;
                this.EnableCut = false;
                this.EnableDelete = false;
                this.IsEnableRename = false;
            }
            else
            {
                this.IsEnableRename = true;
                this.EnableCopy = true;
                this.EnableCut = true;
                this.EnableDelete = true;
            }
        }


        private void Node_DoubleClickEvent()
        {
            OpenEditor?.Invoke(this.transitionData);
        }
    }
}
