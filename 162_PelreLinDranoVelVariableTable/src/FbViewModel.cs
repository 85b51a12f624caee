/*
 * Builds a picker tree of function-block types for a WPF view and tracks the selected entry. The
 * constructor adds a root group listing the non-hidden POUs from fbPouList. When the variable
 * option manager allows it, the constructor also adds one group per enabled library namespace that
 * has function-block POUs. In both places the POU being edited is left out by name, so its name
 * never appears as a choice. SetSelectTypeByName preselects an entry by name, with an optional
 * case-insensitive "REF_TO " prefix, and CanConfirmExecute accepts only a selected child entry.
 */
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.VariableTable
{
    public class FbViewModel : PelreLin.DranoVel.UIFramework.Mvvm.ViewModelBase, IDisposable
    {
        #region 成员变量      
        /// <summary>
        /// Decides, through CanLibNsNodesGenInFbTab, whether library groups are built; it is
        /// dereferenced in the constructor, so it must not be null.
        /// </summary>
        private IVariableOptionManager variableOptionManager;
        /// <summary>
        /// POU whose name is excluded from every group; when it is null, nothing is excluded.
        /// </summary>
        private POU pou;
        private ObservableCollection<POU> fbPouList;
        private ObservableCollection<ToolBoxItem> _fbViewModelList;
        private ToolBoxItem userDefinedFb;
        private ProgrammingLibraryManager programmingLibraryManager; 
        
        public FbViewModel(IVariableOptionManager variableOptionManager, ObservableCollection<POU> fbPouList, POU pou, ProgrammingLibraryManager programmingLibraryManager)
        {
            this._fbViewModelList = new ObservableCollection<ToolBoxItem>();
            this.userDefinedFb = new ToolBoxItem()
            {
                DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_FB_TYPE")
            };
            this.variableOptionManager = variableOptionManager;
            this.pou = pou;
            this.fbPouList = fbPouList;
            this.programmingLibraryManager = programmingLibraryManager;
            // Runs after all fields are set, because tree building reads variableOptionManager,
            // pou, fbPouList and programmingLibraryManager.
            HandleGenToolboxItems();
        }
        #endregion


        #region - 公共属性 -
        public ObservableCollection<ToolBoxItem> FbViewModelList
        {
            get
            {
                return _fbViewModelList;
            }
        }

        public ObservableCollection<POU> GetFbPouList
        {
            get
            {
                return this.fbPouList;
            }
        }

        public ToolBoxItem SelectedfbType
        {
            get
            {
                return GetProperty(() => SelectedfbType);
            }
            set
            {
                SetProperty(() => SelectedfbType, value);
            }
        }
        #endregion
        #region - 公共方法 -
        public void SetSelectTypeByName(String typeName)
        {
            // Substring(7) removes the seven-character "REF_TO " prefix: "REF_TO Timer1" becomes
            // "Timer1", which is searched for only in the user-defined group. If no name matches
            // exactly, the selection becomes null.
            if (Regex.Match(typeName, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success) {
                if (typeName.Length >= 7)
                {
                    var pureTypeName = typeName.Substring(7);
                    SelectedfbType = userDefinedFb.Nodes.FirstOrDefault(item => item.DisplayName == pureTypeName) 
                        as ToolBoxItem;
                }
            }
            else
            {
                SelectedfbType = userDefinedFb.Nodes.FirstOrDefault(item => item.DisplayName == typeName)
                    as ToolBoxItem;
            }
        }

        /// <summary>
        /// Selects the child named libName inside the top-level group whose DisplayName equals the
        /// namespace, after stripping any prefix. An unknown namespace leaves the selection
        /// unchanged, while an unknown child sets it to null.
        /// </summary>
        public void SetSelectTypeByName(String libNamespace, String libName)
        {
            if (Regex.Match(libNamespace, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
            {
                if (libNamespace.Length >= 7)
                {
                    var pureLibNamesapce = libNamespace.Substring(7);
                    ToolBoxItem item = _fbViewModelList.FirstOrDefault(it => it.DisplayName == pureLibNamesapce);
                    if (item != null)
                    {
                        SelectedfbType = item.Nodes.FirstOrDefault(ii => ii.DisplayName == libName)
                            as ToolBoxItem;
                    }
                }
            }
            else
            {
                ToolBoxItem item = _fbViewModelList.FirstOrDefault(it => it.DisplayName == libNamespace);
                if (item != null)
                {
                    SelectedfbType = item.Nodes.FirstOrDefault(ii => ii.DisplayName == libName)
                        as ToolBoxItem;
                }
            }
        }

        public bool CanConfirmExecute()
        {
            // Returns true only when a node is selected, that node is not the user-defined root
            // group, and it has a ParentNode.
            if (SelectedfbType != null && SelectedfbType != userDefinedFb && SelectedfbType.ParentNode != null)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region - 私有方法 -
        private void HandleGenToolboxItems()
        {
            AddFbNodes();
            if (variableOptionManager.CanLibNsNodesGenInFbTab)
            {
                AddLibraryNodes();
            }
        }

        private void AddFbNodes()
        {
            // The root group is always the first entry, even when all of its POUs are hidden or
            // excluded.
            _fbViewModelList?.Add(userDefinedFb);

            foreach (POU item in fbPouList)
            {
                if (item.IsHidden)
                {
                    continue;
                }
                if (pou != null)
                {
                    // string.Equals is ordinal and case-sensitive: when editing "Motor" with
                    // fbPouList {"Motor", "Pump"}, only "Pump" is added, but a POU named "motor"
                    // would still be listed.
                    if (!item.Name.Equals(pou.Name))
                    {
                        userDefinedFb.AddChildItem(new ToolBoxItem() { DisplayName = item.Name });
                    }
                }
                else
                {
                    userDefinedFb.AddChildItem(new ToolBoxItem() { DisplayName = item.Name });
                }
            } 
        }

        private void AddLibraryNodes()
        {
            if (programmingLibraryManager != null && programmingLibraryManager.ProgrammingLibraryList.Count() > 0)
            {
                foreach (var library in programmingLibraryManager.ProgrammingLibraryList)
                {
                    // Only enabled libraries with at least one FB POU get a group; unlike the
                    // data-type picker, there is no Series or CanNotUninstall check. Hidden FBs
                    // count toward the total, so a library whose FBs are all hidden still gets an
                    // empty group.
                    if (!library.IsEnabled)
                        continue;
                    if (library.Project.PouManager.GetFbPouList().Count() <= 0)
                        continue;

                    HandleGenFbNodeByLibrary(library);
                }
            }
        }

        private void HandleGenFbNodeByLibrary(ProgrammingLibrary library)
        {
            var libraryNode = new ToolBoxItem()
            {
                DisplayName = library.NameSpace
            };
            // The group is added directly to the list, and its NameSpace display name is what the
            // two-argument SetSelectTypeByName looks up.
            _fbViewModelList?.Add(libraryNode);

            foreach (var fb in library.Project.PouManager.GetFbPouList())
            {
                if (fb.IsHidden)
                {
                    continue;
                }
                if (pou != null)
                {
                    // The exclusion ignores the namespace, so a library FB that shares the edited
                    // POU's name is dropped as well.
                    if (!fb.Name.Equals(pou.Name))
                    {
                        libraryNode.AddChildItem(new ToolBoxItem() { DisplayName = fb.Name });
                    }
                } else
                {
                    libraryNode.AddChildItem(new ToolBoxItem() { DisplayName = fb.Name });
                }
            }
        }
        #endregion


        #region - IDisposable Support -
        public void Dispose()
        {

            // Disposes the root group node created in the constructor.
            this.userDefinedFb.Dispose();
        }
        #endregion
    }
}
