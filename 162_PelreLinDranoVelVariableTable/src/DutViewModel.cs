/*
 * Builds a two-level picker tree of data types for a WPF view and tracks which entry is selected.
 * The constructor first creates a root group holding the project's non-hidden data types. It then
 * appends one group per programming library namespace that passes its filters, each holding that
 * library's non-hidden types. Callers preselect an entry by name through the SetSelectTypeByName
 * overloads, which accept an optional case-insensitive "REF_TO " prefix. CanConfirmExecute then
 * reports whether the selection is an individual type rather than a group, and Dispose releases
 * the root group node.
 */
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Tag;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.VariableTable
{
    public class DutViewModel : UIFramework.Mvvm.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Source of the root group's entries; it is read only once, in the constructor, so items
        /// added to it later do not appear in the tree.
        /// </summary>
        private ObservableCollection<DataType> dataTypeList;
        private ObservableCollection<ToolBoxItem> _dutViewModelList;
        private ToolBoxItem dataTypeUnit;
        private ProgrammingLibraryManager programmingLibraryManager;
        /// <summary>
        /// Fixed value passed to DeviceOption.IsSupportNameSpace together with each library's
        /// Series when libraries are filtered.
        /// </summary>
        private readonly String productType;
        public DutViewModel(ObservableCollection<DataType> dataTypeList, ProgrammingLibraryManager programmingLibraryManager)
        {
            this._dutViewModelList = new ObservableCollection<ToolBoxItem>();
            this.dataTypeUnit = new ToolBoxItem()
            {
                DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_UNIT_TYPE")
            };
            productType = "dont_care";
            this.dataTypeList = dataTypeList;
            this.programmingLibraryManager = programmingLibraryManager;

            // The fields must be assigned before this call, because tree building reads
            // dataTypeList and programmingLibraryManager; a null dataTypeList would throw in
            // AddDutNodes.
            HandleGenToolboxItems();
        }

        public ObservableCollection<ToolBoxItem> DutViewModelList
        {
            get
            {
                return _dutViewModelList;
            }
        }

        public ObservableCollection<DataType> GetDataTypeList
        {
            get
            {
                return this.dataTypeList;
            }
        }

        public ToolBoxItem SelectedDutType
        {
            get
            {
                return GetProperty(() => SelectedDutType);
            }
            set
            {
                SetProperty(() => SelectedDutType, value);
            }
        }

        public void SetSelectTypeByName(String typeName)
        {
            // "REF_TO " is seven characters long, so Substring(7) strips it: "REF_TO MyStruct"
            // becomes "MyStruct", which is then searched for in the root group only. Display names
            // are compared exactly, and when none matches the selection becomes null.
            if (Regex.Match(typeName, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
            {
                if (typeName.Length >= 7)
                {
                    var pureTypeName = typeName.Substring(7);
                    SelectedDutType = dataTypeUnit.Nodes.FirstOrDefault(item => item.DisplayName == pureTypeName)
                        as ToolBoxItem;
                }
            }
            else
            {
                SelectedDutType = dataTypeUnit.Nodes.FirstOrDefault(item => item.DisplayName == typeName)
                    as ToolBoxItem;
            }
        }

        /// <summary>
        /// Finds the top-level group whose DisplayName equals the namespace, after stripping any
        /// "REF_TO " prefix, and selects its child named libName. If no group matches, the current
        /// selection is left unchanged; if the group exists but has no such child, the selection
        /// becomes null.
        /// </summary>
        public void SetSelectTypeByName(String libNamespace, String libName)
        {
            if (Regex.Match(libNamespace, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
            {
                if (libNamespace.Length >= 7)
                {
                    var pureLibNamesapce = libNamespace.Substring(7);
                    ToolBoxItem item = _dutViewModelList.FirstOrDefault(it => it.DisplayName == pureLibNamesapce);
                    if (item != null)
                    {
                        SelectedDutType = item.Nodes.FirstOrDefault(ii => ii.DisplayName == libName)
                            as ToolBoxItem;
                    }
                }
            }
            else
            {
                ToolBoxItem item = _dutViewModelList.FirstOrDefault(it => it.DisplayName == libNamespace);
                if (item != null)
                {
                    SelectedDutType = item.Nodes.FirstOrDefault(ii => ii.DisplayName == libName)
                        as ToolBoxItem;
                }
            }
        }

        public bool CanConfirmExecute()
        {
            // Returns true only when a node is selected, that node is not the root data-type
            // group, and it has a ParentNode.
            if (SelectedDutType != null && SelectedDutType != dataTypeUnit && SelectedDutType.ParentNode != null)
            {
                return true;
            }
            return false;
        }

        private void HandleGenToolboxItems()
        {
            AddDutNodes();
            AddLibraryNodes();
        }

        private void AddDutNodes()
        {
            // The root group is added first, so it is always the first entry, even when every data
            // type is hidden and the group ends up empty.
            _dutViewModelList?.Add(dataTypeUnit);

            foreach (DataType dataType in dataTypeList)
            {
                if (dataType.IsHidden)
                {
                    continue;
                }
                dataTypeUnit.AddChildItem(new ToolBoxItem() { DisplayName = dataType.Name });
            }
        }

        private void AddLibraryNodes()
        {
            // A library is skipped when its Series is not supported for productType, when
            // CanNotUninstall is set, when it is disabled, or when it has no data types. The count
            // includes hidden types, so a library whose types are all hidden still gets an empty
            // group.
            if (programmingLibraryManager != null && programmingLibraryManager.ProgrammingLibraryList.Count() > 0)
            {
                foreach (var library in programmingLibraryManager.ProgrammingLibraryList)
                {
                    if (!DeviceOption.IsSupportNameSpace(productType, library.Series))
                        continue;
                    if (library.CanNotUninstall)
                        continue;
                    if (library.IsEnabled == false)
                        continue;
                    if (library.Project.DutManager.DataTypeList.Count() <= 0)
                        continue;

                    HandleGenDutNodeByLibrary(library);
                }
            }
        }
        private void HandleGenDutNodeByLibrary(ProgrammingLibrary library)
        {
            var libraryNode = new ToolBoxItem()
            {
                DisplayName = library.NameSpace
            };
            // Group nodes are added straight to the list rather than as children, and their
            // DisplayName is the library's NameSpace, which the two-argument SetSelectTypeByName
            // matches against.
            _dutViewModelList?.Add(libraryNode);

            foreach (var dut in library.Project.DutManager.DataTypeList)
            {
                if (dut.IsHidden)
                {
                    continue;
                }
                libraryNode.AddChildItem(new ToolBoxItem() { DisplayName = dut.Name });
            }
        }
        #region - IDisposable Support -
        public void Dispose()
        {
            // Disposes the root group node created in the constructor.
            this.dataTypeUnit.Dispose();
        }
        #endregion 
    }
}
