/*
 * Shows one SFC action as a node in the project tree and keeps that node in step with the
 * SfcAction it wraps. The constructor takes the node's text from the action's comment, sets the
 * edit flags once from IsSystemDefault, and picks an icon from ResetDisable and CodeLanguage. It
 * then listens to the action's PropertyChanged so later Comment, Name and ResetDisable changes
 * refresh the text, the name or the icon. Renaming goes through EditName, which checks the new
 * name before writing it. Double-clicking raises OpenEditor with the action, and the subscriber
 * opens an editor.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Microsoft.Win32;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Shell;
using PelreLin.DranoVel.Programming.Project.Extension;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class ActionTreeNode : ProgramBaseTreeNode
    {
        /// <summary>
        /// Raised on double-click with the action the node holds at that moment, read when the
        /// click happens rather than when the handler was made.
        /// </summary>
        public event Action<SfcAction> OpenEditor;
        private SfcAction actionData;
        private Func<string, bool> isValideObjectName;
        private PlcSecurityData securityData;

        public PlcSecurityData PlcSecurityData
        {
            get
            {
                return this.securityData;
            }
        }
        /// <summary>
        /// The ContentId is the action's GlobalId, which lets a parent node find this child again
        /// from an action. EditableSetting runs here only, so the copy, cut, delete and rename
        /// flags come from IsSystemDefault as it was at construction.
        /// </summary>
        public ActionTreeNode(SfcAction actionData, PlcSecurityData securityData, Func<string, bool> isValideObjectName) 
        {
            this.actionData = actionData;
            this.securityData = securityData;

            this.ContentId = actionData.GlobalId; 
            this.IsEnabled = true;
            this.DoubleClick = () => { 
                this.OpenEditor?.Invoke(this.actionData);
            };

            this.DisplayContent = new TextBlock() { Text = actionData.Comment };
            EditableSetting();
            // Without this handler, edits made to the action elsewhere would not reach the tree's
            // text, name or icon.
            this.actionData.PropertyChanged += DataPropertyChanged;
            this.isValideObjectName = isValideObjectName;

            this.UpdateGlyph();
        }
        public SfcAction ActionData
        {
            get
            {
                return this.actionData;
            }
            set
            {
                this.actionData = value;
            }
        }
        public override string EditName
        {
            get
            {
                return actionData.Name;
            }
            set
            {
                // Changes that differ from the current name in more than letter case go through
                // every check. Each failed check shows a warning and returns, leaving the name as
                // it was.
                if (!actionData.Name.EqualsIgnoreCase(value))
                {
                    // The identifier pattern and length limit are checked first, so a name that
                    // fails them gets the invalid-name message before any duplicate lookup.
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        // Looks for a clash among the owner's other sub-objects, then the injected
                        // keyword check runs, so a duplicate name is reported as a duplicate even
                        // if it is also a keyword.
                        if (actionData.Owner.CheckSubObjectNameDuplicated(value))
                        {
                            MessageBoxService.Show(
                            UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                            string.Empty,
                             System.Windows.MessageBoxButton.OK,
                             System.Windows.MessageBoxImage.Exclamation,
                             ButtonType.OK);
                            return;
                        }
                        if (!isValideObjectName(value))
                        {
                            MessageBoxService.Show(
                               UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                               UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                               string.Empty,
                                System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Exclamation,
                                ButtonType.OK);
                            return;
                        }
                        actionData.Name = value;
                        this.RaisePropertyChanged("DisplayName");
                    }
                    else
                    {
                        MessageBoxService.Show(
                         UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                         UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                         string.Empty,
                          System.Windows.MessageBoxButton.OK,
                          System.Windows.MessageBoxImage.Exclamation,
                          ButtonType.OK);
                        return;
                    }
                }
                else if (actionData.Name != value)
                {
                    actionData.Name = value;
                    this.RaisePropertyChanged("DisplayName");
                }

            }
        }

        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Comment changes build a new TextBlock instead of editing the old one. Name changes
            // only raise DisplayName, and ResetDisable changes pick the icon again.
            if (e.PropertyName == "Comment")
            {

                this.DisplayContent = new TextBlock() { Text = actionData.Comment };
            }
            else if (e.PropertyName == "Name")
            {
                this.RaisePropertyChanged("DisplayName");
            }
            else if (e.PropertyName == "ResetDisable")
            {
                this.UpdateGlyph();
            }

        }
        /// <summary>
        /// System-default actions cannot be copied, cut, deleted or renamed; every other action can
        /// do all four.
        /// </summary>
        private void EditableSetting()
        {
            if (actionData.IsSystemDefault)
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

        /// <summary>
        /// ResetDisable chooses the inactive icon set and otherwise the active one, and
        /// CodeLanguage chooses LD, ST or CFC within that set. For example, an ST action with
        /// ResetDisable true gets the inactive ST icon.
        /// </summary>
        public void UpdateGlyph() 
        {
            BitmapImage image = null;
            if (actionData.ResetDisable)
            {
                switch (actionData.CodeLanguage)
                {
                    case ProgrammingLanguage.LD:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_inactiveLD.ico");
                        break;

                    case ProgrammingLanguage.ST:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_inactiveST.ico");
                        break;

                    case ProgrammingLanguage.CFC:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_inactiveCFC.ico");
                        break;
                    // Languages other than LD, ST and CFC leave image null, so the node ends up
                    // with no glyph.
                    default:
                        break;
                }
            }
            else
            {
                switch (actionData.CodeLanguage)
                {
                    case ProgrammingLanguage.LD:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_activeLD.ico");
                        break;

                    case ProgrammingLanguage.ST:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_activeST.ico");
                        break;

                    case ProgrammingLanguage.CFC:
                        image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_activeCFC.ico");
                        break;
                    default:
                        break;
                }
            }
            this.Glyph = image;
        }
    }
}
