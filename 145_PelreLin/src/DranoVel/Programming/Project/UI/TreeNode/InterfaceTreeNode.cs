/*
 * Presents an interface object as a renamable tree node whose EditName reads and writes the
 * wrapped interface's Name directly. A rename that changes more than letter case must pass the
 * identifier, length, duplicate and validity checks. Each failed check shows a localized warning
 * box and leaves the name as it was. A change of letter case only is written straight through, and
 * every accepted change raises a DisplayName notification.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Project.UI.Menu;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class InterfaceTreeNode : ProgramBaseTreeNode
    {
        /// <summary>
        /// The wrapped interface; EditName both reads and writes its Name, so this node keeps no
        /// separate copy of the name.
        /// </summary>
        private IecInterface iecInterface;

        public InterfaceTreeNode(IecInterface iecInterface)
        {
            this.iecInterface = iecInterface;
            IsEnabled = true;
        }

        /// <summary>
        /// Checks consulted by the EditName setter in this order: a name is refused when the first
        /// returns true, then when the second returns false.
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated = (x) => { return false; };
        private Func<string, bool> isValideObjectName = (x) => { return true; };

        public override string EditName
        {
            get
            {
                return this.iecInterface.Name;
            }
            set
            {
                // Only a case-insensitive difference triggers validation; renaming Motor to MOTOR
                // takes the else branch below and skips every check.
                if (!iecInterface.Name.EqualsIgnoreCase(value))
                {
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        if (checkIsNameDuplicated(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                            return;
                        }
                        else if (!isValideObjectName(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                            return;
                        }
                        this.iecInterface.Name = value;
                        // Notifies DisplayName, not EditName, after the stored name has changed.
                        RaisePropertyChanged("DisplayName");
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                    }
                }
                else
                {
                    // Exact comparison here means that setting the identical string again raises
                    // no notification.
                    if (this.iecInterface.Name != value)
                    {
                        this.iecInterface.Name = value;
                        RaisePropertyChanged("DisplayName");
                    }
                }
            }
        }
    }
}
