/*
 * Shows a POU written in C as a node in the project tree. The node listens to the POU's
 * PropertyChanged to refresh its text and name, and raises OpenEditor on double-click. Renaming is
 * checked by two functions the creator passes in, one for duplicate names and one for valid names.
 * ExportFile writes the resource out as a C file.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Extension;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class CResouceTreeNode : ProgramBaseTreeNode
    {
        public event Action<POU> OpenEditor;
        private POU resource;
        private Func<string, bool> checkIsNameDuplicated;
        private Func<string, bool> isValideObjectName;

       


        /// <summary>
        /// Reports enabled all the time, no matter what is assigned to it.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Deleting is on from creation, and only derived classes can change it.
        /// </summary>
        public override bool EnableDelete { get; protected set; } = true;

        /// <summary>
        /// DisplayContent is not set here, so the node shows no comment text until the POU raises a
        /// Comment change.
        /// </summary>
        public CResouceTreeNode(POU resource, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated)
        {
            this.resource = resource;
            this.ContentId = resource.GlobalId; ;
            this.DoubleClick = OnDoubleClick;

            this.resource.PropertyChanged += DataPropertyChanged;
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;

            UpdateGlyph();
        }

        public POU Resource
        {
            get
            {
                return resource;
            }
        }
        public override string EditName
        {
            get
            {
                return resource.Name;
            }
            set
            {
                // A name that changes in more than letter case is checked for duplicates first and
                // then for validity. Either failure shows a warning and keeps the old name. Unlike
                // action nodes, no identifier pattern or length check runs here.
                if (!resource.Name.EqualsIgnoreCase(value))
                {
                    if (checkIsNameDuplicated(value))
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
                    resource.Name = value;
                    this.RaisePropertyChanged("DisplayName");
                }
                else if (resource.Name != value)
                {
                    // Case-only changes, such as "Main" to "MAIN", are written without any check.
                    resource.Name = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// A Comment change builds a new TextBlock, and a Name change only raises DisplayName for
        /// the tree.
        /// </summary>
        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                this.DisplayContent = new TextBlock() { Text = resource.Comment };
            }
            else if (e.PropertyName == "Name")
            {
                this.RaisePropertyChanged("DisplayName");
            }
        }

        private void OnDoubleClick()
        {
            this.OpenEditor?.Invoke(this.resource);
        }

        public void UpdateGlyph() 
        {
            BitmapImage image = null;
            switch (resource.CodeLanguage)
            {
                case Utility.Language.ProgrammingLanguage.C:
                    image = ImageHelper.GetBitmapImage("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_activeCCode.ico");
                    break;
                // Any language other than C leaves the glyph null.
                default:
                    break;
            }
            this.Glyph = image;
        }
        /// <summary>
        /// Hands the target path straight to the POU's C export, with no checks made here.
        /// </summary>
        public void ExportFile(string filePath) 
        {
            resource.ExportToCFile(filePath);
        }
    }
}
