/*
 * Represents one axis variable worksheet as a tree node. The node shows the worksheet's comment as
 * its display content and checks renames before writing them to the worksheet. The constructor
 * takes two name-checking callbacks from its creator and sets the copy, cut, delete and rename
 * flags from the worksheet's system-default and rename settings. It also subscribes to the
 * worksheet's PropertyChanged, so Name and Comment changes made on the data side refresh the node.
 * Renames go through EditName, which writes accepted names into the worksheet.
 */
namespace PelreLin.DranoVel.Motion.Project.UI.TreeNode
{
    using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
    using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using System;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.Programming.Utility.StringPattern;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

    public class AxesVarWorkSheetTreeNode : ProgramBaseTreeNode
    {
        public event Action<AxesVarWorkSheet> OpenEditor;

        private AxesVarWorkSheet varWorkSheetData;

        /// <summary>
        /// Returns true when the proposed name is already in use, which makes the EditName setter
        /// abort with a warning. AxesVarTreeNodeManager supplies
        /// motionProject.CheckIsObjectNameDuplicated here.
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;

        /// <summary>
        /// Returns false for a name the keyword rules reject. AxesVarTreeNodeManager supplies
        /// keyWordManager.IsValidObjectName here.
        /// </summary>
        private Func<string, bool> isValideObjectName;

        public AxesVarWorkSheetTreeNode(AxesVarWorkSheet varWorkSheetData, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated) : base()
        {
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            this.varWorkSheetData = varWorkSheetData;
            // AxesVarTreeNodeManager looks this node up by the worksheet's GlobalId when the
            // worksheet is removed and when a layer name is requested.
            this.ContentId = varWorkSheetData.GlobalId;
            // Must run after varWorkSheetData is assigned, because it reads the worksheet's
            // IsSystemDefault and IsEnableRename flags.
            EditableSetting();
            IsEnabled = true;
            this.DoubleClick = () => OpenEditor.Invoke(this.varWorkSheetData);
            this.DisplayContent = new TextBlock() { Text = varWorkSheetData.Comment };

            // Name and Comment changes made directly on the worksheet reach the node through
            // DataPropertyChanged.
            varWorkSheetData.PropertyChanged += this.DataPropertyChanged;
        }

        public AxesVarWorkSheet VarWorkSheetData { get => varWorkSheetData; set => varWorkSheetData = value; }


        public override string EditName
        {
            get => varWorkSheetData.Name;
            set
            {
                // The comparison ignores case, so a change such as "Axis1" to "AXIS1" skips every
                // check. It falls to the else-if branch, which stores the new casing and raises
                // EditName instead of DisplayName.
                if (!varWorkSheetData.Name.EqualsIgnoreCase(value))
                {
                    // Checks run in this order: identifier pattern and length, then duplicates,
                    // then keyword validity. Each failure shows a warning and leaves the worksheet
                    // name unchanged.
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        if (this.checkIsNameDuplicated.Invoke(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        else if (!this.isValideObjectName.Invoke(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        else
                        {
                            varWorkSheetData.Name = value;
                            // AxesVarTreeNodeManager listens for DisplayName on this node and then
                            // copies the node's DisplayName into the worksheet's Name.
                            RaisePropertyChanged("DisplayName");
                        }
                    }
                    else
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (varWorkSheetData.Name != value)
                {
                    varWorkSheetData.Name = value;
                    RaisePropertyChanged("EditName");
                }
            }
        }

        /// <summary>
        /// A Comment change replaces the display TextBlock with a new one. A Name change raises
        /// DisplayName so anything bound to the node's label refreshes.
        /// </summary>
        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                this.DisplayContent = new TextBlock() { Text = varWorkSheetData.Comment };
            }

            if (e.PropertyName == "Name")
            {
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// System-default worksheets can never be copied, cut or deleted, and they can be renamed
        /// only when the worksheet allows it. Every other worksheet gets all four permissions.
        /// </summary>
        private void EditableSetting()
        {
            if (varWorkSheetData.IsSystemDefault && varWorkSheetData.IsEnableRename)
            {
                EnableCopy = false;
                EnableCut = false;
                EnableDelete = false;
                IsEnableRename = true;
            }
            else if (varWorkSheetData.IsSystemDefault && !varWorkSheetData.IsEnableRename)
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
    }
}
