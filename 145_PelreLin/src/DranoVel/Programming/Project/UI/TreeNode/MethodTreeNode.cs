/*
 * Represents one method of a program unit as a node in the project tree, showing its comment as
 * content, an icon for its code language and a name with an optional access and
 * external-implementation suffix. The constructor wires the node to the method: it reads the
 * system-default flag to set the edit permissions, picks the icon, and subscribes to the method's
 * PropertyChanged so later comment, name, access or external changes refresh the node. Renaming
 * through EditName validates the new name before it is written back to the method. Dragging and
 * dropping are both refused.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Programming.Utility.StringPattern;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
	/// <summary>
	/// Tree node bound to a single Method; ContentId takes the method's GlobalId.
	/// </summary>
	public class MethodTreeNode : ProgramBaseTreeNode
	{
        private Method method;
        /// <summary>
        /// Caller-supplied name check, consulted during rename only after the syntax, length and
        /// duplicate checks pass; false rejects the name.
        /// </summary>
        private Func<string, bool> isValideObjectName;
        private Func<bool> CanNotEdit;
        //security
        private PlcSecurityData securityData;
        /// <summary>
        /// When true, the display name built while Key is empty carries the getKey suffix.
        /// </summary>
        private bool isLibraryBase;
        public MethodTreeNode(Method method, PlcSecurityData securityData, ProgrammingLibrary libPrjLibrary, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, bool IsLibraryBase = false)
        {
            this.libProjectLibrary = libPrjLibrary;
            this.method = method;
            this.ContentId = ((POU)method).GlobalId;
            this.securityData = securityData;
            this.isValideObjectName = isValideObjectName;

            this.IsEnabled = true;

            // The lambda reads this.method when it runs, so it opens whatever method the node
            // holds at double-click time; with no OpenEditor subscriber nothing happens.
            base.DoubleClick = () =>
            {
                OpenEditor?.Invoke(this.method);
            };

            base.DisplayContent = new TextBlock { Text = ((POU)method).Comment };

            // Permissions come from IsSystemDefault as it stands now and are not re-evaluated when
            // the method later changes.
            EditableSetting();
            // Keeps the comment content and display name in step with edits made to the method
            // elsewhere.
            this.method.PropertyChanged += DataPropertyChanged;
            this.CanNotEdit = CanNotEdit;
            this.isValideObjectName = isValideObjectName;
            this.isLibraryBase = IsLibraryBase;

            UpdateGlyph();
        }

        public event Action<Method> OpenEditor;

        public ProgrammingLibrary libProjectLibrary { get; set; }

        public PlcSecurityData PlcSecurityData { get => securityData; }

        public Method Method
        {
            get
            {
                return this.method;
            }
            set
            {
                this.method = value;
            }
        }
        public override string EditName
        {
            get
            {
                return this.method.Name;
            }
            // The name comparison is case-insensitive, so a change that only alters casing skips
            // validation. For example, "Run" to "run" goes to the else branch and is applied
            // directly, while "Run" to "Stop" must pass every check.
            set
            {                
                // A really different name must be a valid multi-language identifier within the
                // length limit, unique among the owner's sub-objects, and accepted by
                // isValideObjectName. The first failure shows a warning and leaves the name
                // unchanged.
                if (!this.method.Name.EqualsIgnoreCase(value))
                {
                    if (value.IsValidMultiLangIdentifier() && value.IsLengthUnderLimit())
                    {                        
                        if (this.method.MethodOwner.CheckSubObjectNameDuplicated(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"), 
                                                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                            return;
                        }

                        if (!isValideObjectName(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), 
                                                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                            return;
                        }

                        this.method.Name = value;
                        // Notifies the tree so the shown text, which is built from EditName, is
                        // rebuilt.
                        this.RaisePropertyChanged("DisplayName");
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), 
                                                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                        
                }
                else
                {
                    // The exact comparison avoids a write and a notification when the value is the
                    // same string.
                    if (this.method.Name != value)
                    {
                        this.method.Name = value;
                        this.RaisePropertyChanged("DisplayName");
                    }
                }
            }
        }

        /// <summary>
        /// A Comment change needs new content rather than a new name, so it returns early. Name,
        /// ExternalImplement and AccessSpecifier all feed the displayed text through EditName and
        /// getKey, so each of them raises DisplayName.
        /// </summary>
        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                base.DisplayContent = new TextBlock { Text = ((POU)method).Comment };
                return;
            }

            if (e.PropertyName == "Name" || e.PropertyName == "ExternalImplement" || e.PropertyName == "AccessSpecifier")
            {
                this.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// System-default methods cannot be copied, cut, deleted or renamed; all other methods
        /// allow all four.
        /// </summary>
        private void EditableSetting()
        {
            if (this.method.IsSystemDefault)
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
        /// Chooses an icon for LD, ST or CFC; for any other language the glyph is set to null. It
        /// is public so a caller can refresh the icon after the code language changes.
        /// </summary>
        public void UpdateGlyph()
        {
            BitmapImage glyph = null;
            switch (this.method.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    glyph = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeLD.ico");
                    break;
                case ProgrammingLanguage.ST:
                    glyph = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeST.ico");
                    break;
                case ProgrammingLanguage.CFC:
                    glyph = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCFC.ico");
                    break;
            }
            this.Glyph = glyph;
        }
        /// <summary>
        /// Builds the suffix from the localized "PRG_Methods" text and the access specifier, adding
        /// EXT for external implementations. For example, a Public external method gives "
        /// (&lt;text&gt; , Public , EXT)". With a null method it returns an empty string.
        /// </summary>
        private string getKey()
        {
            if (this.method != null)
            {
                string key = " (" + UIFrameworkManager.LanguageManager.GetString("PRG_Methods") + " , " + this.method.AccessSpecifier.ToString();
                if (this.method.ExternalImplement)
                {
                    key = key + " , " + "EXT";
                }
                key += ")";
                return key;
            }
            return "";
        }
        
        /// <summary>
        /// 重设treenode内顯示的名稱
        /// </summary>
        protected override void ReloadDisplayName()
        {
            // With an empty Key the name is built here, suffixed only for library-base nodes;
            // otherwise the base class builds it.
            if (string.IsNullOrEmpty(this.Key) == true)
            {
                if (this.isLibraryBase == true)
                {
                    this.DisplayName = this.EditName + getKey();
                }
                else
                {
                    this.DisplayName = this.EditName;
                }
                return;                
            }            
            base.ReloadDisplayName();
        }

        /// <summary>
        /// 兩個node在同一個device下第一層下
        /// </summary>
        /// <param name="nodeA"></param>
        /// <param name="nodeB"></param>
        /// <returns></returns>
        private bool isTheSameDevice(TreeNodeItem nodeA, TreeNodeItem nodeB)
        {
            // Splits each NodePath on '.' and compares the first two segments. For example,
            // "A.B.C" and "A.B.D" match, while a path with fewer than two segments never matches.
            if (nodeA == null || nodeB == null)
            {
                return false;
            }

            string[] nodeAPath = nodeA.NodePath.Split('.');
            string[] nodeBPath = nodeB.NodePath.Split('.');
            if (nodeAPath.Length < 2 || nodeBPath.Length < 2)
            {
                return false;
            }
            if (nodeAPath[0] == nodeBPath[0] && nodeAPath[1] == nodeBPath[1])
            {
                return true;
            }

            return false;
        }

        public override bool CanDrag(DragInfo dragOverInfo)
        {
            // Together with CanDrop returning false, this node neither starts nor accepts a drag.
            return false;//拖拉動作不支援
        }

        public override bool CanDrop(DragInfo dragOverInfo)
        {
            return false;
        }

        private int getNewPouPosByDrop(DragItem item, DropTargetType dropPosition)
        {
            int newPos = 0;
            int itempos = this.ParentNode.Nodes.IndexOf(item.Node);
            if (dropPosition == DropTargetType.InsertRowsBefore || dropPosition == DropTargetType.InsertRowsIntoNode)
            {
                newPos = this.ParentNode.Nodes.IndexOf(this);
            }
            else
            {
                newPos = this.ParentNode.Nodes.IndexOf(this) + 1;
            }

            if (itempos != -1)
            {
                if (itempos < newPos)
                {
                    newPos = newPos - 1;
                }
            }
            // If this node is not found among the siblings, IndexOf returns -1, and clamping keeps
            // the result at 0 or above.
            return Math.Max(0, newPos);
        }

        /// <summary>
        /// Intentionally empty; because CanDrop always returns false, dropping onto this node has
        /// no effect.
        /// </summary>
        public override void Drop(DragInfo dropInfo)
        {
        }
    }
}
