/*
 * Runs a library tree tab: it shows help for the selected node, filters the tree by search text,
 * and lets POU and DUT entries be moved between user-defined libraries and their virtual folders
 * or dropped in from the project tree. A selection change reaches the PropertyChanged handler,
 * which renders an HTML help page for the node into its LibImages folder and then raises
 * DisplayContent, so the view can read either a localized index.html or that generated file. Drops
 * enter through DoDrag and DoDrop, which choose a path by payload format and target node. They
 * then update both the tree nodes and the owning project's POU or DUT manager, and ask for
 * confirmation in a modal dialog when the name already exists in the target. Double-clicks on
 * library items are passed on, with the current device info, to whichever library document is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Library.Menu;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.View;
using PelreLin.DranoVel.Programming.Library.ViewModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using static PelreLin.DranoVel.Programming.UI.Utility.Function.MarkdownUtil;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DIAStudio.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Core;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// The tree holds ILibraryNodeItem nodes; SelectedItem, Items, _nodes, ContextMenuViewModel and
    /// the default DoDrop, DetachProject and OnDispose steps come from the base tab type, and this
    /// class layers help generation, search and library-specific drag and drop on top of them.
    /// </summary>
    public class LibraryUseTreeStructViewModel : TabItemUseTreeStruct<ILibraryNodeItem>, ILibraryTabItemViewModel
    {
        /// <summary>
        /// Callback for library-item double-clicks. CurrentDocumentChanged replaces it with the
        /// active library document's handler or clears it, and OnDispose clears it, so it is null
        /// whenever no library document is current.
        /// </summary>
        public Action<object, LibraryItemEventArgs> OnLibraryItemDoubleClickEvent;
        /// <summary>
        /// Device context attached to every double-click event argument. It stays null until set
        /// through DeviceInfoObject, and becomes null again after DetachProject or dispose.
        /// </summary>
        private DeviceInfoObject deviceInfoObject = null;

        /// <summary>
        /// Subscribes to its own PropertyChanged so that every selection change regenerates the
        /// help page; OnDispose removes the same handler.
        /// </summary>
        public LibraryUseTreeStructViewModel(string key)
            : base(key)
        {
            base.PropertyChanged += LibraryUseTreeStructViewModel_PropertyChanged;
        }

        /// <summary>
        /// Clears the device context before the base detach, so double-clicks raised afterwards
        /// carry a null DeviceInfoObject in their event arguments.
        /// </summary>
        public void DetachProject()
        {
            deviceInfoObject = null;

            base.DetachProject();
        }

        /// <summary>
        /// Drops the external callback and the device reference and unsubscribes the selection
        /// handler before the base dispose, so a disposed tab neither forwards double-clicks nor
        /// writes help files on later selection changes.
        /// </summary>
        protected override void OnDispose()
        {
            OnLibraryItemDoubleClickEvent = null;
            deviceInfoObject = null;

            base.PropertyChanged -= LibraryUseTreeStructViewModel_PropertyChanged;

            base.OnDispose();
        }

        private void LibraryUseTreeStructViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The order matters: the help file is written before DisplayContent is raised, because
            // DisplayContent returns the path of that file and a reader reacting to the
            // notification expects it to be on disk.
            if (e.PropertyName == "SelectedItem")
            {
                GenerateMarkdownHelpBySelectedItem();
                base.RaisePropertyChanged("DisplayContent");
            }
        }

        public DeviceInfoObject DeviceInfoObject
        {
            get { return deviceInfoObject; }
            set { deviceInfoObject = value; }
        }

        /// <summary>
        /// Used only when building DUT help; when it is null, DUT nodes get an empty help page.
        /// </summary>
        public DutBuilder dutBuilder { get; set; }

        /// <summary>
        /// Returns a path, not page content: the localized index.html when getLangHelpPath finds
        /// one, otherwise the generated file in LibImages. With no selection or an unsupported node
        /// both lookups give an empty string, and so does this property. File.Exists on an empty
        /// string is false, which sends an empty localized result to the fallback. Reading this
        /// property can create the LibImages folder, because getHelpPath does.
        /// </summary>
        public object DisplayContent
        {
            get
            {
                string LangPath = getLangHelpPath();

                if (File.Exists(LangPath))
                    return LangPath;
                else
                    return getHelpPath();
            }
        }

        /// <summary>
        /// Exposes the base roots in _nodes as a read-only sequence; SearchTextChange walks the
        /// same collection.
        /// </summary>
        public IEnumerable<ILibraryNodeItem> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Gives an empty string unless a library project node is selected.
        /// </summary>
        private string GenerateLibItemHelp_Library()
        {
            if (SelectedItem == null || !(SelectedItem is ProgrammingSyvoNiaProjectItem))
                return "";

            ProgrammingSyvoNiaProjectItem progrmmingDelaLibProjectFile = SelectedItem as ProgrammingSyvoNiaProjectItem;
            // Copies the library's descriptive fields into the markdown header record; title and
            // version are also passed to the generator as separate arguments.
            MarkdownPrjInfo libraryInfo = new MarkdownPrjInfo()
            {
                strCompany = progrmmingDelaLibProjectFile.libraryInfomation.Company,
                strTitle = progrmmingDelaLibProjectFile.libraryInfomation.Title,
                strNameSpace = progrmmingDelaLibProjectFile.libraryInfomation.NameSpace,
                strplaceHolder = progrmmingDelaLibProjectFile.libraryInfomation.PlaceHolder,
                strPrjAuthor = progrmmingDelaLibProjectFile.libraryInfomation.Author,
                strComment = progrmmingDelaLibProjectFile.libraryInfomation.Comment,
            };

            return (MarkdownUtil.MarkdownGetLib(progrmmingDelaLibProjectFile.libraryInfomation.Title, progrmmingDelaLibProjectFile.libraryInfomation.Version, libraryInfo));
        }

        /// <summary>
        /// Folder help consists of the folder's comment only; any other selection gives an empty
        /// string.
        /// </summary>
        private string GenerateLibItemHelp_Folder()
        {
            if (SelectedItem == null || !(SelectedItem is FolderItem))
                return "";

            return (MarkdownUtil.MarkdownGetLibFolder((SelectedItem as FolderItem).Comment));
        }

        /// <summary>
        /// 藉由DutBuilder傳回來
        /// </summary>
        private string GenerateLibItemHelp_Dut(ProgrammingProject programmingPrj, DataType dataType)
        {
            // Without a builder nothing is rendered. When a project is given, the type is marked
            // invalid and rebuilt through the builder first, so the struct, union or enum body
            // read below reflects that project; with a null project the DataType is rendered as it
            // stands.
            if (dutBuilder == null)
                return "";

            if (programmingPrj != null)
            {
                dataType.IsValid = false;
                dutBuilder.BuildDut(programmingPrj, dataType);
            }

            // Only struct, union and enum base types produce a page. Each struct or union member
            // becomes a name, type and comment row, each enum value a name and value row; any
            // other base type falls through to the empty string at the end.
            if (dataType.BaseType is StructType)
            {
                ObservableCollection<markdownStruct> structList = new ObservableCollection<markdownStruct>();
                foreach (Variable var in (dataType.BaseType as StructType).StructBody)
                {
                    markdownStruct structVarItem = new markdownStruct()
                    {
                        strName = var.Name,
                        strDataType = var.DataType.ToString(),
                        strComment = var.Comment,
                    };

                    structList.Add(structVarItem);
                }

                return (MarkdownUtil.MarkdownGetStructType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, structList));
            }
            else if (dataType.BaseType is UnionType)
            {
                ObservableCollection<markdownUnion> unionList = new ObservableCollection<markdownUnion>();
                foreach (Variable var in (dataType.BaseType as UnionType).UnionBody)
                {
                    markdownUnion unionVarItem = new markdownUnion()
                    {
                        strName = var.Name,
                        strDataType = var.DataType.ToString(),
                        strComment = var.Comment,
                    };

                    unionList.Add(unionVarItem);
                }

                return (MarkdownUtil.MarkdownGetUnionType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, unionList));
            }
            else if (dataType.BaseType is EnumType)
            {
                ObservableCollection<markdownEnum> enumList = new ObservableCollection<markdownEnum>();

                foreach (EnumValue enumVal in (dataType.BaseType as EnumType).EnumBody)
                {
                    markdownEnum markdownEnumObj = new markdownEnum()
                    {
                        strName = enumVal.Name,
                        strItemVal = enumVal.ItemValue.ToString(),
                    };

                    enumList.Add(markdownEnumObj);
                }

                return (MarkdownUtil.MarkdownGetEnumType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, enumList));
            }

            return "";
        }

        private string GenerateLibItemHelp_GlobalVar(GlobalVarWorkSheet varWorkSheet)
        {
            // The worksheet is read through its VarWorkSheet form for both the rows and the sheet
            // name. Each variable becomes a row with name, class, type, address, initial value and
            // comment; an empty sheet still yields a page carrying the sheet name and comment with
            // no rows.
            ObservableCollection<Variable> variableWorkSheet = (varWorkSheet as VarWorkSheet).VariableWorkSheet;

            ObservableCollection<MarkdownVarItem> varList = new ObservableCollection<MarkdownVarItem>();

            if (variableWorkSheet.Count() > 0)
            {
                for (int i = 0; i < variableWorkSheet.Count; i++)
                {
                    MarkdownVarItem varItem = new MarkdownVarItem()
                    {
                        strName = variableWorkSheet[i].Name,
                        strClass = variableWorkSheet[i].ShowVarClassString,
                        strDataType = variableWorkSheet[i].DataType.ToString(),
                        strAddr = variableWorkSheet[i].Address,
                        strInit = variableWorkSheet[i].InitialValue.ToString(),
                        strComment = variableWorkSheet[i].Comment,
                    };


                    varList.Add(varItem);
                }
            }

            return (MarkdownUtil.MarkdownGetGlobalVarWorksheetItem((varWorkSheet as VarWorkSheet).Name, varWorkSheet.Comment, varList));
        }

        private bool IsFolderExistAndHasSubFolder(string folder)
        {
            if (!System.IO.Directory.Exists(folder))
                return false;

            if (Directory.GetDirectories(folder).Count() > 0)
                return true;
            else
                return false;
        }

        private string UseOtherExistLangHelp(string helpPath)
        {
            string folderPath = helpPath;
            string parentfolderPath = Directory.GetParent(folderPath).FullName;

            string folderName = Path.GetFileName(folderPath);

            //先找目錄underSelectItem語系是否有存在
            if (IsFolderExistAndHasSubFolder(folderPath))
                return folderPath;

            //若underSelectItem語系不存在，則找其他語系存不存在
            folderPath = parentfolderPath + @"\" + "en-US";
            if (IsFolderExistAndHasSubFolder(folderPath))
                return folderPath;

            folderPath = parentfolderPath + @"\" + "zh-TW";
            if (IsFolderExistAndHasSubFolder(folderPath))
                return folderPath;

            folderPath = parentfolderPath + @"\" + "zh-CN";
            if (IsFolderExistAndHasSubFolder(folderPath))
                return folderPath;

            return folderPath;
        }

        /// <summary>
        /// Resolves a folder beside the selected node's FilePath: with useMultiLangPath it is
        /// Help\&lt;culture name in lower case&gt;, otherwise LibImages. Example: FilePath
        /// D:\Lib\Axis\Axis.lib under culture en-US gives D:\Lib\Axis\Help\en-us, or
        /// D:\Lib\Axis\LibImages. No selection, or a node type not listed below, gives an empty
        /// string, which every caller treats as no help.
        /// </summary>
        private string getHelpFolder(bool useMultiLangPath = false)
        {
            string curLangName = UIFrameworkManager.LanguageManager.CurrentCulture.Name.ToLower();

            if (SelectedItem == null)
                return "";

            // The eight node types accepted here are the same eight that
            // GenerateMarkdownHelpBySelectedItem renders, so a node gets a page exactly when it
            // gets a folder.
            if (SelectedItem is ProgrammingSyvoNiaProjectItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaProjectItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaProjectItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is FolderItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as FolderItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as FolderItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is ProgrammingUserDefinedLibraryPouItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryPouItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryPouItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is ProgrammingSyvoNiaPouItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaPouItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaPouItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is ProgrammingSyvoNiaGlobalVarItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaGlobalVarItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaGlobalVarItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is ProgrammingUserDefinedLibraryGlobalVarItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryGlobalVarItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryGlobalVarItem).FilePath) + @"\" + @"LibImages");
            }
            if (SelectedItem is ProgrammingUserDefinedLibraryDutItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryDutItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingUserDefinedLibraryDutItem).FilePath) + @"\" + @"LibImages");

            }
            if (SelectedItem is ProgrammingSyvoNiaDutItem)
            {
                if (useMultiLangPath)
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaDutItem).FilePath) + @"\" + @"Help" + @"\" + curLangName);
                else
                    return (Path.GetDirectoryName((SelectedItem as ProgrammingSyvoNiaDutItem).FilePath) + @"\" + @"LibImages");
            }

            return "";
        }

        /// <summary>
        /// Looks for Help\&lt;culture&gt;\&lt;EditName&gt;\index.html. It tries the current culture
        /// first, then en-US, zh-TW and zh-CN, and returns the first page that exists, or an empty
        /// string. Example: under culture fr-FR with only the en-US page present, the result is
        /// ...\Help\en-US\&lt;EditName&gt;\index.html.
        /// </summary>
        private string getLangHelpPath()
        {
            // An empty folder means there is no selection or the node type is unsupported; the
            // return here also keeps Directory.GetParent from receiving an empty path.
            string folderPath = getHelpFolder(true);

            if (folderPath == "")
                return "";

            // Splitting into parent and name and joining them again gives the same folder; the
            // parent, which is the Help folder, is what the fallback cultures below reuse.
            string parentfolderPath = Directory.GetParent(folderPath).FullName;
            string folderName = Path.GetFileName(folderPath);
            folderPath = parentfolderPath + @"\" + folderName;

            string filePath = folderPath + @"\" + SelectedItem.EditName + @"\" + "index.html";

            if (Directory.Exists(folderPath) && File.Exists(filePath))
                return filePath;

            // The current culture is lower-cased while these fallbacks use mixed case; Windows
            // file paths compare without regard to case, so a lower-case en-us folder is still
            // found by this lookup.
            folderPath = parentfolderPath + @"\" + "en-US";
            filePath = folderPath + @"\" + SelectedItem.EditName + @"\" + "index.html";
            if (Directory.Exists(folderPath) && File.Exists(filePath))
                return filePath;

            folderPath = parentfolderPath + @"\" + "zh-TW";
            filePath = folderPath + @"\" + SelectedItem.EditName + @"\" + "index.html";
            if (Directory.Exists(folderPath) && File.Exists(filePath))
                return filePath;

            folderPath = parentfolderPath + @"\" + "zh-CN";
            filePath = folderPath + @"\" + SelectedItem.EditName + @"\" + "index.html";
            if (Directory.Exists(folderPath) && File.Exists(filePath))
                return filePath;

            return "";
        }

        /// <summary>
        /// Builds the path of the generated page, LibImages\&lt;ContentID&gt;.html, and creates
        /// LibImages when it is missing so that the later write does not fail on an absent folder.
        /// </summary>
        private string getHelpPath()
        {
            string folderPath = getHelpFolder(false);

            if (folderPath == "")
                return "";

            if (!System.IO.Directory.Exists(folderPath))
                PelreLin.DranoVel.IO.Directory.CreateDirectory(folderPath);

            // Each character that is invalid in a file name is replaced with an underscore so that
            // the ContentID text forms one file name; for example, a value rendered as a/b:c
            // becomes a_b_c.html.
            string ContentID = SelectedItem.ContentID.ToString();

            foreach (char c in Path.GetInvalidFileNameChars())
            {
                ContentID = ContentID.Replace(c.ToString(), "_");

            }

            return folderPath + @"\" + ContentID + ".html";

        }

        /// <summary>
        /// An empty path means the selection has no help folder, so nothing is deleted. Only .html
        /// files directly in the folder are removed; subfolders and other files stay.
        /// </summary>
        private void deleteAllHtmlFile(string strFolder)
        {
            if (strFolder == "")
                return;

            if (Directory.Exists(strFolder))
            {
                foreach (string strFileName in Directory.GetFiles(strFolder, "*.html"))
                {
                    File.Delete(strFileName);
                }
            }
        }

        /// <summary>
        /// Renders help for the current selection and stores it as the single generated page: the
        /// node type picks a generator, the LibImages folder is cleared of .html files, and the
        /// text is written to getHelpPath as UTF-8 without a byte-order mark. For the final else
        /// branch getHelpFolder also returns an empty string, so nothing is deleted or written.
        /// </summary>
        protected void GenerateMarkdownHelpBySelectedItem()
        {
            string htmlText = "";

            if (SelectedItem == null)
                return;

            if (SelectedItem is ProgrammingSyvoNiaProjectItem)
            {
                htmlText = GenerateLibItemHelp_Library();
            }
            else if (SelectedItem is FolderItem)
            {
                htmlText = GenerateLibItemHelp_Folder();
            }
            else if (SelectedItem is ProgrammingUserDefinedLibraryPouItem)
            {
                // POU help is produced entirely by MarkdownUtil from the node's POU; user-defined
                // and built-in POU nodes share the same generator.
                htmlText = MarkdownUtil.GenerateLibItemHelp_POU((SelectedItem as ProgrammingUserDefinedLibraryPouItem).Pou);
            }
            else if (SelectedItem is ProgrammingSyvoNiaPouItem)
            {
                htmlText = MarkdownUtil.GenerateLibItemHelp_POU((SelectedItem as ProgrammingSyvoNiaPouItem).Pou);
            }
            else if (SelectedItem is ProgrammingUserDefinedLibraryGlobalVarItem)
            {
                htmlText = GenerateLibItemHelp_GlobalVar((SelectedItem as ProgrammingUserDefinedLibraryGlobalVarItem).VarWorkSheet);
            }
            else if (SelectedItem is ProgrammingSyvoNiaGlobalVarItem)
            {
                htmlText = GenerateLibItemHelp_GlobalVar((SelectedItem as ProgrammingSyvoNiaGlobalVarItem).VarWorkSheet);
            }
            else if (SelectedItem is ProgrammingSyvoNiaDutItem)
            {
                // DUT nodes carry their own project reference, which GenerateLibItemHelp_Dut uses
                // to rebuild the type before rendering it.
                ProgrammingSyvoNiaDutItem lib = SelectedItem as ProgrammingSyvoNiaDutItem;
                htmlText = GenerateLibItemHelp_Dut(lib.programmingProject, lib.Dut);
            }
            else if (SelectedItem is ProgrammingUserDefinedLibraryDutItem)
            {
                ProgrammingUserDefinedLibraryDutItem lib = SelectedItem as ProgrammingUserDefinedLibraryDutItem;
                htmlText = GenerateLibItemHelp_Dut(lib.programmingProject, lib.Dut);

            }
            else
            {
                htmlText = "";
            }

            // Clearing first leaves only the current node's page in the folder; pages written for
            // earlier selections that share this folder are removed.
            deleteAllHtmlFile(getHelpFolder(false));

            // getHelpPath is evaluated twice for the same selection and yields the same path both
            // times; the first call also makes sure the folder exists before the write.
            if (getHelpPath() != "")
                System.IO.File.WriteAllText(getHelpPath(), htmlText, new System.Text.UTF8Encoding(false));
        }

        /// <summary>
        /// For each root node: resets AllChildrenHidden before the search, applies the text with a
        /// fresh stack, then recomputes the flag from the visibility the search left on the root
        /// and its direct children. Only DIATreeNodeItem roots carry the flag; other
        /// IDIATreeNodeItem roots are searched but not flagged.
        /// </summary>
        public void SearchTextChange(string searchText)
        {
            foreach (IDIATreeNodeItem node in _nodes)
            {
                if (node is DIATreeNodeItem)
                    (node as DIATreeNodeItem).AllChildrenHidden = false;

                node.ApplySearchText(searchText, new Stack<DIATreeNodeItem>());

                if (node is DIATreeNodeItem)
                {
                    DIATreeNodeItem treeNodeItem = node as DIATreeNodeItem;
                    treeNodeItem.AllChildrenHidden = IsAllChildrenHidden(treeNodeItem);
                }
            }
        }

        /// <summary>
        /// True only for a visible node whose direct DIATreeNodeItem children are all hidden; a
        /// visible node without children also gives true, and a hidden or null node gives false.
        /// Example: a visible root with children A and B both hidden gives true; if B is visible it
        /// gives false. Grandchildren are not inspected.
        /// </summary>
        public bool IsAllChildrenHidden(DIATreeNodeItem parent)
        {
            if (parent == null) return false;

            if (parent.IsVisibility)
            {
                if (!AnyChildrenVisible(parent)) { return true; }
            }

            return false;
        }

        private bool AnyChildrenVisible(DIATreeNodeItem parent)
        {
            // Children of other node types never count as visible, so a node whose children are
            // all of other types is reported as having none visible.
            if (parent.Nodes.Any())
            {
                return parent.Nodes.OfType<DIATreeNodeItem>().Any(x => x.IsVisibility);
            }
            return false;
        }

        /// <summary>
        /// The selected node decides first when it reroutes commands; the tab's context menu is
        /// asked only when the node is not a rerouter or returns no handler. When both give null
        /// the result is null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            handler = (SelectedItem as ICommandRerouter)?.GetCommandHandler(command);
            if (handler == null)
            {
                handler = ContextMenuViewModel?.GetCommandHandler(command);
            }

            return handler;
        }

        public override void DoDrag(System.Windows.DragEventArgs e)
        {
            // Starting from None means any case not matched below refuses the drop.
            e.Effects = DragDropEffects.None;

            // The target is the tree item that contains the element under the pointer; its Header
            // is the node being dropped on.
            TreeViewItem dataContext = (e.OriginalSource as UIElement).GetDependencyObjectParent<TreeViewItem>();
            if (dataContext != null && dataContext.Header is IDIATreeNodeItem)
            {
                IDIATreeNodeItem dataitem = (IDIATreeNodeItem)dataContext.Header;
                // Every payload format is checked in turn and later matches overwrite earlier
                // ones, so the final effect comes from the last format that sets one.
                foreach (string strFormat in e.Data.GetFormats())
                {
                    // A payload in the target node's own format is a tree node being moved: Move
                    // is allowed when the target accepts drops or is a root node, and the payload
                    // is not the target itself.
                    if (strFormat.Equals(dataitem.Data_Formate))
                    {
                        if (dataitem.AllowDrop)
                        {
                            var item = e.Data.GetData(strFormat);
                            if (item is IDIATreeNodeItem)
                            {
                                if (!item.Equals(dataitem))
                                    e.Effects = DragDropEffects.Move;
                            }
                        }
                        else if (dataitem.ParentNode == null)
                        {
                            var item = e.Data.GetData(strFormat);
                            if (item is IDIATreeNodeItem)
                            {
                                if (!item.Equals(dataitem))
                                    e.Effects = DragDropEffects.Move;
                            }
                        }

                    }
                    else if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
                    {
                        // Project-tree records are offered as Copy, under the same condition of a
                        // target that accepts drops or is a root node.
                        if (dataitem.AllowDrop)
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                        else if (dataitem.ParentNode == null)
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                    }
                }    
            }
            // Handled is set in every case, so the routed drag event does not continue to outer
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Library-tree payloads in the "LibraryItem" format take precedence over project-tree
        /// records; with neither present nothing happens.
        /// </summary>
        public override void DoDrop(System.Windows.DragEventArgs e)
        {
            Object dropLibraryData = e.Data.GetData("LibraryItem");
            Object dropProjectTreeData = e.Data.GetData(typeof(RecordDragDropData));

            TreeViewItem treeViewItem = (e.OriginalSource as UIElement).GetDependencyObjectParent<TreeViewItem>();
            if (dropLibraryData != null && dropLibraryData is ILibraryNodeItem)
            {
                DoDropLibraryData(dropLibraryData, treeViewItem, e);
            }
            else if (dropProjectTreeData != null)
            {
                DoDropProjectTreeData(dropProjectTreeData, treeViewItem);
                // After a project-tree drop the effect is reported as None.
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Works out where the dragged node came from before moving it: preFolder is its virtual
        /// folder, if any, and libDependencyObject is the library node that owns it, either the
        /// folder's parent or the node's own parent.
        /// </summary>
        private void DoDropLibraryData(Object dropLibraryData, TreeViewItem treeViewItem, System.Windows.DragEventArgs e)
        {
            ILibraryNodeItem currentNode = dropLibraryData as ILibraryNodeItem;
            VirtualFolderTreeNode preFolder = null;
            if (currentNode.ParentNode is VirtualFolderTreeNode)
            {
                preFolder = currentNode.ParentNode as VirtualFolderTreeNode;
            }
            // When the node is not inside a folder its parent is read through PLCLibraryItem, so
            // the dragged node must be of that type for this line to succeed.
            IDIATreeNodeItem libDependencyObject = preFolder == null ? (currentNode as PLCLibraryItem).ParentNode : preFolder.ParentNode;

            // Only drops onto a user-defined library node or onto a virtual folder do anything;
            // any other target is ignored.
            if (treeViewItem.Header is ProgrammingUserDefinedLibraryProjectItem)
            {
                DropOnLibrary(treeViewItem, currentNode, libDependencyObject, e, preFolder);
            }
            else if (treeViewItem.Header is VirtualFolderTreeNode)
            {
                DropOnFolder(treeViewItem, currentNode, libDependencyObject, e);
            }
            
            // Collapses the source folder once the move has left it empty. The duplicate-name path
            // waits in a modal dialog, so by the time this check runs the user has already
            // confirmed or cancelled.
            if ((preFolder != null) && (preFolder.Nodes.Count() == 0))
            {
                preFolder.IsExpanded = false;
            }
        }

        /// <summary>
        /// Only POU nodes are handled when the target is a library node; other node kinds leave the
        /// tree and the managers unchanged.
        /// </summary>
        private void DropOnLibrary(TreeViewItem treeViewItem, ILibraryNodeItem item, IDIATreeNodeItem itemParentNode,
            DragEventArgs e, VirtualFolderTreeNode itemPreFolder)
        {
            ProgrammingUserDefinedLibraryProjectItem targetNode = treeViewItem.Header as ProgrammingUserDefinedLibraryProjectItem;

            if (item is ProgrammingUserDefinedLibraryPouItem)
            {
                DoDropPouOnLibrary(targetNode, item, itemParentNode, e, itemPreFolder);
            }
        }

        private void DoDropDutOnLibrary(ProgrammingUserDefinedLibraryProjectItem targetNode, ILibraryNodeItem item,
            IDIATreeNodeItem itemParentNode, DragEventArgs e, VirtualFolderTreeNode itemPreFolder)
        {
            ProgrammingUserDefinedLibraryDutItem dutNode = item as ProgrammingUserDefinedLibraryDutItem;
            if (targetNode != itemParentNode)
            {
                if (targetNode.ProgrammingProject.DutManager.IsDutExist(dutNode.EditName))
                {
                    DoDropOnDutDuplicatedItem(targetNode, dutNode, itemParentNode, itemPreFolder);
                }
                else
                {
                    DoDropOnDutLibraryItem(targetNode, dutNode);
                    base.DoDrop(e);
                }
            }
            else
            {
                DoDropOnDutLibraryItem(targetNode, dutNode);
                base.DoDrop(e);
            }
        }

        /// <summary>
        /// Within the same library the POU is re-homed without a name check. From another library,
        /// a POU whose EditName already exists in the target opens the confirmation dialog, whose
        /// confirmed handler moves the node itself; otherwise the managers are updated here and the
        /// event goes on to base.DoDrop. Only the paths without a dialog call base.DoDrop.
        /// </summary>
        private void DoDropPouOnLibrary(ProgrammingUserDefinedLibraryProjectItem targetNode, ILibraryNodeItem item,
            IDIATreeNodeItem itemParentNode, DragEventArgs e, VirtualFolderTreeNode itemPreFolder)
        {
            ProgrammingUserDefinedLibraryPouItem pouNode = item as ProgrammingUserDefinedLibraryPouItem;
            if (targetNode != itemParentNode)
            {
                if (targetNode.ProgrammingProject.PouManager.IsPouExist(pouNode.EditName))
                {
                    DoDropOnPouDuplicatedItem(targetNode, pouNode, itemParentNode, itemPreFolder);
                }
                else
                {
                    DoDropOnPouLibraryItem(targetNode, pouNode);
                    base.DoDrop(e);
                }
            }
            else
            {
                DoDropOnPouLibraryItem(targetNode, pouNode);
                base.DoDrop(e);
            }
        }

        private void DoDropOnDutDuplicatedItem(ProgrammingUserDefinedLibraryProjectItem targetNode, ProgrammingUserDefinedLibraryDutItem dutNode, IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode itemPreFolder)
        {
            var messageNode = dutNode.Nodes.First() as ILibraryNodeItem;
            DoDropViewModel viewModel = new DoDropViewModel(targetNode, dutNode, messageNode, Items);
            viewModel.Confirmed += (s, ex) => { DoDropOnDutDuplicatedItemConfirmed(targetNode, dutNode, itemParentNode, itemPreFolder); };
            OnPopupPropertiesView(viewModel);
        }

        private void DoDropOnDutLibraryItem(ProgrammingUserDefinedLibraryProjectItem targetNode, ProgrammingUserDefinedLibraryDutItem dutNode)
        {
            if (dutNode.ParentNode is ProgrammingUserDefinedLibraryProjectItem)
            {
                (dutNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.RemoveDataType(dutNode.Dut);
            }
            else if (dutNode.ParentNode is VirtualFolderTreeNode)
            {
                ((dutNode.ParentNode as VirtualFolderTreeNode).ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.RemoveDataType(dutNode.Dut);
            }
            targetNode.ProgrammingProject.DutManager.AddDataType(dutNode.Dut);
        }

        /// <summary>
        /// The first child of the POU node is handed to the dialog; for nodes built in this class
        /// that is the version entry created with them. First throws if the node has no children.
        /// The move is bound to Confirmed and runs only if the user confirms; cancelling leaves
        /// both libraries unchanged.
        /// </summary>
        private void DoDropOnPouDuplicatedItem(ProgrammingUserDefinedLibraryProjectItem targetNode, ProgrammingUserDefinedLibraryPouItem pouNode, IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode itemPreFolder)
        {
            var messageNode = pouNode.Nodes.First() as ILibraryNodeItem;
            DoDropViewModel viewModel = new DoDropViewModel(targetNode, pouNode, messageNode, Items);
            viewModel.Confirmed += (s, ex) => { DoDropOnPouDuplicatedItemConfirmed(targetNode, pouNode, itemParentNode, itemPreFolder); };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Moves only the POU model: removes it from the PouManager of the library that owns the
        /// node, either directly or through its folder, and adds it to the target's. In a
        /// same-library drop this removes and re-adds it in one manager. The tree node is not
        /// touched here.
        /// </summary>
        private void DoDropOnPouLibraryItem(ProgrammingUserDefinedLibraryProjectItem targetNode, ProgrammingUserDefinedLibraryPouItem pouNode)
        {
            if (pouNode.ParentNode is ProgrammingUserDefinedLibraryProjectItem)
            {

                (pouNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.RemovePou(pouNode.Pou);
            }
            else if (pouNode.ParentNode is VirtualFolderTreeNode)
            {
                ((pouNode.ParentNode as VirtualFolderTreeNode).ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.RemovePou(pouNode.Pou);
            }
            targetNode.ProgrammingProject.PouManager.AddPou(pouNode.Pou);
        }

        private void DoDropOnDutDuplicatedItemConfirmed(ProgrammingUserDefinedLibraryProjectItem library, ProgrammingUserDefinedLibraryDutItem dutNode, IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode itemPreFolder)
        {
            DataType dut = dutNode.Dut;

            ProgrammingUserDefinedLibraryProjectItem dutParentNode;
            if (itemPreFolder != null)
            {
                dutParentNode = itemParentNode as ProgrammingUserDefinedLibraryProjectItem;
                (dutNode.ParentNode as VirtualFolderTreeNode).RemoveChildItem(dutNode);
            }
            else
            {
                dutParentNode = dutNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
                dutParentNode.RemoveChildItem(dutNode);
            }
            dutParentNode.ProgrammingProject.DutManager.RemoveDataType(dut);

            dutNode.ParentNode = library;
            library.AddChildItem(dutNode);

            library.ProgrammingProject.DutManager.AddDataType(dut);
        }

        /// <summary>
        /// Removes the node from its folder or from the library root, removes the POU from the
        /// source manager, then reparents the node under the target library root and adds the POU
        /// there. Removal comes before insertion, so the node is never listed under both parents.
        /// </summary>
        private void DoDropOnPouDuplicatedItemConfirmed(ProgrammingUserDefinedLibraryProjectItem library, ProgrammingUserDefinedLibraryPouItem pouNode, IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode itemPreFolder)
        {
            POU pou = pouNode.Pou;
            ProgrammingUserDefinedLibraryProjectItem pouParentNode;
            if (itemPreFolder != null)
            {
                // In the folder case the node's ParentNode is the folder, so the owning library
                // comes from itemParentNode as resolved by DoDropLibraryData.
                pouParentNode = itemParentNode as ProgrammingUserDefinedLibraryProjectItem;
                (pouNode.ParentNode as VirtualFolderTreeNode).RemoveChildItem(pouNode);
            }
            else
            {
                pouParentNode = pouNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
                pouParentNode.RemoveChildItem(pouNode);
            }
            pouParentNode.ProgrammingProject.PouManager.RemovePou(pou);

            // ParentNode is updated before the node is added, so the new parent already sees the
            // correct owner when it receives the child.
            pouNode.ParentNode = library;
            library.AddChildItem(pouNode);

            library.ProgrammingProject.PouManager.AddPou(pou);
        }

        /// <summary>
        /// The folder's parent must be a user-defined library, and that library's managers are the
        /// ones updated. Both DUT and POU nodes are accepted on a folder.
        /// </summary>
        private void DropOnFolder(TreeViewItem treeViewItem, ILibraryNodeItem item, IDIATreeNodeItem itemParentNode, 
            DragEventArgs e)
        {
            VirtualFolderTreeNode targetNode = treeViewItem.Header as VirtualFolderTreeNode;
            ProgrammingUserDefinedLibraryProjectItem library = targetNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;

            if (item is ProgrammingUserDefinedLibraryDutItem)
            {
                DoDropDutOnFolder(library, item, itemParentNode, targetNode, e);
            }
            else if (item is ProgrammingUserDefinedLibraryPouItem)
            {
                DoDropPouOnFolder(library, item, itemParentNode, targetNode, e);
            }
        }

        /// <summary>
        /// Same decision as for POUs: a move within the same library happens at once, a name clash
        /// with a DUT from another library opens the dialog, and otherwise the DataType is moved
        /// and base.DoDrop receives the event.
        /// </summary>
        private void DoDropDutOnFolder(ProgrammingUserDefinedLibraryProjectItem library, ILibraryNodeItem item,
            IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode targetNode, DragEventArgs e)
        {
            ProgrammingUserDefinedLibraryDutItem dutNode = item as ProgrammingUserDefinedLibraryDutItem;
            if (library != itemParentNode)
            {
                if (library.ProgrammingProject.DutManager.IsDutExist(dutNode.EditName))
                {
                    DoDropOnFolderDutDuplicatedItem(library, targetNode, dutNode);
                }
                else
                {
                    DoDropOnFolderDutItem(targetNode, dutNode);
                    base.DoDrop(e);
                }
            }
            else
            {
                DoDropOnFolderDutItem(targetNode, dutNode);
                base.DoDrop(e);
            }
        }

        /// <summary>
        /// Same rules as the DUT case, with the name check made against the library's PouManager.
        /// </summary>
        private void DoDropPouOnFolder(ProgrammingUserDefinedLibraryProjectItem library, ILibraryNodeItem item,
            IDIATreeNodeItem itemParentNode, VirtualFolderTreeNode targetNode, DragEventArgs e)
        {
            ProgrammingUserDefinedLibraryPouItem pouNode = item as ProgrammingUserDefinedLibraryPouItem;
            if (library != itemParentNode)
            {
                if (library.ProgrammingProject.PouManager.IsPouExist(pouNode.EditName))
                {
                    DoDropOnFolderPouDuplicatedItem(library, targetNode, pouNode);
                }
                else
                {
                    DoDropOnFolderPouItem(targetNode, pouNode);
                    base.DoDrop(e);
                }
            }
            else
            {
                DoDropOnFolderPouItem(targetNode, pouNode);
                base.DoDrop(e);
            }
        }

        /// <summary>
        /// Opens the confirmation dialog for a DUT whose name already exists in the folder's
        /// library; the move happens only on Confirmed, and the first child node is shown in the
        /// dialog.
        /// </summary>
        private void DoDropOnFolderDutDuplicatedItem(ProgrammingUserDefinedLibraryProjectItem library, VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryDutItem dutNode)
        {
            var messageNode = dutNode.Nodes.First() as ILibraryNodeItem;
            DoDropViewModel viewModel = new DoDropViewModel(library, dutNode, messageNode, Items);
            viewModel.Confirmed += (s, ex) => { DoDropOnFolderDutDuplicatedItemConfirmed(library, targetNode, dutNode); };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Moves the DataType from the DutManager of the library that owns the node, directly or
        /// through a folder, to the manager of the folder's library; the tree node itself is not
        /// moved here.
        /// </summary>
        private void DoDropOnFolderDutItem(VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryDutItem dutNode)
        {
            if (dutNode.ParentNode is ProgrammingUserDefinedLibraryProjectItem)
            {
                (dutNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.RemoveDataType(dutNode.Dut);
            }
            else if (dutNode.ParentNode is VirtualFolderTreeNode)
            {
                ((dutNode.ParentNode as VirtualFolderTreeNode).ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.RemoveDataType(dutNode.Dut);
            }
            (targetNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.DutManager.AddDataType(dutNode.Dut);
        }

        private void DoDropOnFolderPouDuplicatedItem(ProgrammingUserDefinedLibraryProjectItem library, VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryPouItem pouNode)
        {
            var messageNode = pouNode.Nodes.First() as ILibraryNodeItem;
            DoDropViewModel viewModel = new DoDropViewModel(library, pouNode, messageNode, Items);
            viewModel.Confirmed += (s, ex) => { DoDropOnFolderPouDuplicatedItemConfirmed(library, targetNode, pouNode); };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Moves the POU from the PouManager of the library that owns the node to the manager of
        /// the folder's library; the tree node is left as it is.
        /// </summary>
        private void DoDropOnFolderPouItem(VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryPouItem pouNode)
        {
            if (pouNode.ParentNode is ProgrammingUserDefinedLibraryProjectItem)
            {

                (pouNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.RemovePou(pouNode.Pou);
            }
            else if (pouNode.ParentNode is VirtualFolderTreeNode)
            {
                ((pouNode.ParentNode as VirtualFolderTreeNode).ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.RemovePou(pouNode.Pou);
            }
            (targetNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem).ProgrammingProject.PouManager.AddPou(pouNode.Pou);
        }

        /// <summary>
        /// Resolves the source library from the node's current parent, removes the DataType from it
        /// and detaches the node, then adds the node under the target folder and the DataType to
        /// the target library. ParentNode is set to the library rather than the folder, matching
        /// how the project-tree folder drops build their nodes.
        /// </summary>
        private void DoDropOnFolderDutDuplicatedItemConfirmed(ProgrammingUserDefinedLibraryProjectItem library, VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryDutItem dutNode)
        {
            DataType dut = dutNode.Dut;

            ProgrammingUserDefinedLibraryProjectItem dutParentNode;
            if (dutNode.ParentNode is VirtualFolderTreeNode)
            {
                VirtualFolderTreeNode dutPreParentNode = dutNode.ParentNode as VirtualFolderTreeNode;
                dutParentNode = dutPreParentNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
                dutPreParentNode.RemoveChildItem(dutNode);
            }
            else
            {
                dutParentNode = dutNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;

            }
            dutParentNode.ProgrammingProject.DutManager.RemoveDataType(dut);

            dutParentNode.RemoveChildItem(dutNode);
            dutNode.ParentNode = library;
            targetNode.AddChildItem(dutNode);

            library.ProgrammingProject.DutManager.AddDataType(dut);
        }

        /// <summary>
        /// Same steps as the DUT variant: source library resolved from the node's current parent,
        /// POU removed there, node placed under the target folder, POU added to the target library.
        /// </summary>
        private void DoDropOnFolderPouDuplicatedItemConfirmed(ProgrammingUserDefinedLibraryProjectItem library, VirtualFolderTreeNode targetNode, ProgrammingUserDefinedLibraryPouItem pouNode)
        {
            POU pou = pouNode.Pou;
            ProgrammingUserDefinedLibraryProjectItem pouParentNode;

            if (pouNode.ParentNode is VirtualFolderTreeNode)
            {
                VirtualFolderTreeNode pouPreParentNode = pouNode.ParentNode as VirtualFolderTreeNode;
                pouParentNode = pouPreParentNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
                pouPreParentNode.RemoveChildItem(pouNode);
            }
            else
            {
                pouParentNode = pouNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
            }
            pouParentNode.ProgrammingProject.PouManager.RemovePou(pou);

            pouParentNode.RemoveChildItem(pouNode);
            pouNode.ParentNode = library;
            targetNode.AddChildItem(pouNode);

            library.ProgrammingProject.PouManager.AddPou(pou);
        }

        /// <summary>
        /// Only the first record is used. DUT sources are checked before POU sources, so a record
        /// offering both is treated as a DUT, and any other record is ignored. First throws on an
        /// empty record list.
        /// </summary>
        private void DoDropProjectTreeData(Object dropProjectTreeData, TreeViewItem treeViewItem)
        {
            Object data = (dropProjectTreeData as RecordDragDropData).Records.Cast<Object>().First();

            if (data is IGetDut)
            {
                DoDropDut(data, treeViewItem);
            }
            else if (data is IGetPou)
            {
                DoDropPou(data, treeViewItem);
            }
        }

        private void DoDropGlobalVarWorkSheet(Object data, TreeViewItem treeViewItem)
        {
            GlobalVarWorkSheet globalVarSheet = (data as IGetGlobalVarWorkSheet).GetGlobalVarWorkSheet;
            XElement globalVarSheetData = new XElement("GlobalVarWorkSheetData");
            globalVarSheet.AppendXml(globalVarSheetData);
            XElement globalVarsElement = globalVarSheetData.Element(PLCopenXMLTag.GlobalVars);

            if (treeViewItem.Header is ProgrammingUserDefinedLibraryProjectItem)
            {
                ProjectTreeDoDropGlobalVarOnLibrary(treeViewItem, globalVarsElement);
            }
            else if (treeViewItem.Header is VirtualFolderTreeNode)
            {
                ProjectTreeDoDropGlobalVarOnFolder(treeViewItem, globalVarsElement);
            }
        }

        private void ProjectTreeDoDropGlobalVarOnFolder(TreeViewItem treeViewItem, XElement globalVarsElement)
        {

        }

        private void ProjectTreeDoDropGlobalVarOnLibrary(TreeViewItem treeViewItem, XElement globalVarsElement)
        {

        }

        /// <summary>
        /// The DUT is written to XML under a temporary wrapper and its DataType element is read
        /// back by the target library's reader, so what the library adds is the object that reader
        /// builds from the XML. Element returns null when the wrapper has no such child.
        /// </summary>
        private void DoDropDut(Object data, TreeViewItem treeViewItem)
        {
            DataType dut = (data as IGetDut).GetDut;
            XElement dutData = new XElement("DutData");
            dut.AppendXml(dutData);
            XElement dutElement = dutData.Element(PLCopenXMLTag.DataType);

            if (treeViewItem.Header is ProgrammingUserDefinedLibraryProjectItem)
            {
                ProjectTreeDoDropDutOnLibrary(treeViewItem, dutElement);
            }
            else if (treeViewItem.Header is VirtualFolderTreeNode)
            {
                ProjectTreeDoDropDutOnFolder(treeViewItem, dutElement);
            }
        }

        /// <summary>
        /// Same XML round trip as for DUTs, using the POU element and the library's POU reader.
        /// </summary>
        private void DoDropPou(Object data, TreeViewItem treeViewItem)
        {
            POU pou = (data as IGetPou).GetPou;
            XElement pouData = new XElement("PouData");
            pou.AppendXml(pouData);
            XElement pouElement = pouData.Element(PLCopenXMLTag.POU);

            if (treeViewItem.Header is ProgrammingUserDefinedLibraryProjectItem)
            {
                ProjectTreeDoDropPouOnLibrary(treeViewItem, pouElement);
            }
            else if (treeViewItem.Header is VirtualFolderTreeNode)
            {
                ProjectTreeDoDropPouOnFolder(treeViewItem, pouElement);
            }
        }

        /// <summary>
        /// A name clash with a DUT already in the target library asks for confirmation; otherwise
        /// the new node is added at once.
        /// </summary>
        private void ProjectTreeDoDropDutOnLibrary(TreeViewItem treeViewItem, XElement dutElement)
        {
            ProgrammingUserDefinedLibraryProjectItem targetNode = treeViewItem.Header as ProgrammingUserDefinedLibraryProjectItem;
            DataType dataType = targetNode.ProgrammingProjectFileReader.DataTypeReader.ReadDataType(dutElement);

            if (targetNode.ProgrammingProject.DutManager.IsDutExist(dataType.Name))
            {
                ProjectTreeDoDropOnDutDuplicatedItem(dataType, targetNode);
            }
            else
            {
                ProjectTreeDoDropOnDutLibraryItem(dataType, targetNode);
            }
        }

        private void ProjectTreeDoDropPouOnLibrary(TreeViewItem treeViewItem, XElement pouElement)
        {
            ProgrammingUserDefinedLibraryProjectItem targetNode = treeViewItem.Header as ProgrammingUserDefinedLibraryProjectItem;
            POU pou = targetNode.ProgrammingProjectFileReader.PouReader.ReadPouElement(pouElement);

            // Only FUNCTION POUs are taken onto a library node; any other POU type is read and
            // then left without effect.
            if (pou.PouType == PelreLin.DranoVel.Programming.Project.Type.PouType.FUNCTION)
            {
                if (targetNode.ProgrammingProject.PouManager.IsPouExist(pou.Name))
                {
                    ProjectTreeDoDropOnPouDuplicatedItem(pou, targetNode);
                }
                else
                {
                    ProjectTreeDoDropOnPouLibraryItem(pou, targetNode);
                }
            }
        }

        /// <summary>
        /// Builds the library node in full first, at version 1.0.0 with one version child and both
        /// context menus, but attaches it and registers the DataType only inside Confirmed; on
        /// cancel the built node is discarded.
        /// </summary>
        private void ProjectTreeDoDropOnDutDuplicatedItem(DataType newDut, ProgrammingUserDefinedLibraryProjectItem targetNode)
        {
            // The new node shares the library's FilePath and Series, so its Help and LibImages
            // folders resolve beside the library file.
            var child = new ProgrammingUserDefinedLibraryDutItem(newDut)
            {
                DisplayContent = newDut.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                programmingProject = targetNode.ProgrammingProject,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            // The version child is added as the node's first child, which is the node that later
            // duplicate moves pass to the dialog through Nodes.First().
            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            // The version menu is created before the version child is attached and the item menu
            // after, and both are bound to the same library, item and version child.
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            DoDropViewModel viewModel = new DoDropViewModel(targetNode, child, versionChild, Items);
            viewModel.Confirmed += (s, ex) =>
            {
                targetNode.AddChildItem(child);
                targetNode.ProgrammingProject.DutManager.AddDataType(newDut);
            };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Builds the same node as the duplicate case but attaches it at once; the node enters the
        /// tree before the DataType is added to the manager.
        /// </summary>
        private void ProjectTreeDoDropOnDutLibraryItem(DataType newDut, ProgrammingUserDefinedLibraryProjectItem targetNode)
        {
            var child = new ProgrammingUserDefinedLibraryDutItem(newDut)
            {
                DisplayContent = newDut.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                programmingProject = targetNode.ProgrammingProject,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);


            targetNode.AddChildItem(child);
            targetNode.ProgrammingProject.DutManager.AddDataType(newDut);
        }

        /// <summary>
        /// Same steps as the DUT duplicate case; on confirm the node is attached to the library and
        /// the POU added to its PouManager.
        /// </summary>
        private void ProjectTreeDoDropOnPouDuplicatedItem(POU newPou, ProgrammingUserDefinedLibraryProjectItem targetNode)
        {
            var child = new ProgrammingUserDefinedLibraryPouItem(newPou)
            {
                DisplayContent = newPou.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);


            DoDropViewModel viewModel = new DoDropViewModel(targetNode, child, versionChild, Items);
            viewModel.Confirmed += (s, ex) =>
            {
                targetNode.AddChildItem(child);
                targetNode.ProgrammingProject.PouManager.AddPou(newPou);
            };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Same node as the duplicate POU case, attached to the library root and registered with
        /// the PouManager immediately.
        /// </summary>
        private void ProjectTreeDoDropOnPouLibraryItem(POU newPou, ProgrammingUserDefinedLibraryProjectItem targetNode)
        {
            var child = new ProgrammingUserDefinedLibraryPouItem(newPou)
            {
                DisplayContent = newPou.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };
            
            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            targetNode.AddChildItem(child);
            targetNode.ProgrammingProject.PouManager.AddPou(newPou);
        }

        /// <summary>
        /// The folder's owning library supplies both the reader and the manager used for the name
        /// check; the node itself goes under the folder.
        /// </summary>
        private void ProjectTreeDoDropDutOnFolder(TreeViewItem treeViewItem, XElement dutElement)
        {
            VirtualFolderTreeNode targetNode = treeViewItem.Header as VirtualFolderTreeNode;
            ProgrammingUserDefinedLibraryProjectItem library = targetNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
            DataType dataType = library.ProgrammingProjectFileReader.DataTypeReader.ReadDataType(dutElement);

            if (library.ProgrammingProject.DutManager.IsDutExist(dataType.Name))
            {
                ProjectTreeDoDropOnFolderDutDuplicatedItem(dataType, library, targetNode);
            }
            else
            {
                ProjectTreeDoDropOnFolderDutItem(dataType, library, targetNode);
            }
        }

        /// <summary>
        /// Unlike the drop on a library node, any POU type read here is accepted.
        /// </summary>
        private void ProjectTreeDoDropPouOnFolder(TreeViewItem treeViewItem, XElement pouElement)
        {
            VirtualFolderTreeNode targetNode = treeViewItem.Header as VirtualFolderTreeNode;
            ProgrammingUserDefinedLibraryProjectItem library = targetNode.ParentNode as ProgrammingUserDefinedLibraryProjectItem;
            POU pou = library.ProgrammingProjectFileReader.PouReader.ReadPouElement(pouElement);

            if (library.ProgrammingProject.PouManager.IsPouExist(pou.Name))
            {
                ProjectTreeDoDropOnFolderPouDuplicatedItem(pou, library, targetNode);
            }
            else
            {
                ProjectTreeDoDropOnFolderPouItem(pou, library, targetNode);
            }
        }

        /// <summary>
        /// ParentNode points at the library while, on confirm, the node is added under the folder
        /// and the DataType to the library's manager.
        /// </summary>
        private void ProjectTreeDoDropOnFolderDutDuplicatedItem(DataType newDut, ProgrammingUserDefinedLibraryProjectItem targetNode, VirtualFolderTreeNode folderNode)
        {
            var child = new ProgrammingUserDefinedLibraryDutItem(newDut)
            {
                DisplayContent = newDut.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                programmingProject = targetNode.ProgrammingProject,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            DoDropViewModel viewModel = new DoDropViewModel(targetNode, child, versionChild, Items);
            viewModel.Confirmed += (s, ex) =>
            {
                folderNode.AddChildItem(child);
                targetNode.ProgrammingProject.DutManager.AddDataType(newDut);
            };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Same node as the duplicate folder case, added under the folder and registered with the
        /// library's DutManager immediately.
        /// </summary>
        private void ProjectTreeDoDropOnFolderDutItem(DataType newDut, ProgrammingUserDefinedLibraryProjectItem targetNode, VirtualFolderTreeNode folderNode)
        {
            var child = new ProgrammingUserDefinedLibraryDutItem(newDut)
            {
                DisplayContent = newDut.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                programmingProject = targetNode.ProgrammingProject,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            folderNode.AddChildItem(child);
            targetNode.ProgrammingProject.DutManager.AddDataType(newDut);
        }

        /// <summary>
        /// Same steps as the folder DUT duplicate case, with the POU going to the library's
        /// PouManager only on confirm.
        /// </summary>
        private void ProjectTreeDoDropOnFolderPouDuplicatedItem(POU newPou, ProgrammingUserDefinedLibraryProjectItem targetNode, VirtualFolderTreeNode folderNode)
        {
            var child = new ProgrammingUserDefinedLibraryPouItem(newPou)
            {
                DisplayContent = newPou.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };

            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            DoDropViewModel viewModel = new DoDropViewModel(targetNode, child, versionChild, Items);
            viewModel.Confirmed += (s, ex) =>
            {
                folderNode.AddChildItem(child);
                targetNode.ProgrammingProject.PouManager.AddPou(newPou);
            };
            OnPopupPropertiesView(viewModel);
        }

        /// <summary>
        /// Adds the new POU node under the folder and the POU to the folder's library at once.
        /// </summary>
        private void ProjectTreeDoDropOnFolderPouItem(POU newPou, ProgrammingUserDefinedLibraryProjectItem targetNode, VirtualFolderTreeNode folderNode)
        {
            var child = new ProgrammingUserDefinedLibraryPouItem(newPou)
            {
                DisplayContent = newPou.Comment,
                AllowDrag = true,
                Version = "1.0.0",
                ParentNode = targetNode,
                FilePath = targetNode.FilePath,
                Series = targetNode.Series,
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
            };
            
            var versionChild = new PLCLibraryItem()
            {
                DisplayName = "1.0.0",
                IsEnableRename = true,
                Version = "1.0.0",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico")),
            };
            versionChild.ContextMenuViewModel = new VersionMenuViewModel(targetNode, child, versionChild, Items);
            child.AddChildItem(versionChild);

            child.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(targetNode, child, versionChild, Items);

            folderNode.AddChildItem(child);
            targetNode.ProgrammingProject.PouManager.AddPou(newPou);
        }

        /// <summary>
        /// Shows the AddTypeView dialog modally, centred on the main window and sized to its
        /// content. ShowDialog blocks until Confirmed or Cancel closes the window, so callers
        /// continue only after the user has decided.
        /// </summary>
        private void OnPopupPropertiesView(DoDropViewModel viewModel)
        {
            AddTypeView view = new AddTypeView();            
            PopupWindowView popup = new PopupWindowView();
            popup.Title = UIFrameworkManager.LanguageManager.GetString("PRG_W_PROPERTY");
            popup.CustomContent = view;
            popup.ResizeMode = ResizeMode.NoResize;
            popup.SizeToContent = SizeToContent.WidthAndHeight;
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popup.ShowIcon = false;

            view.DataContext = viewModel;
            // These close handlers are added after the caller's own Confirmed handler, so the move
            // runs before the window closes.
            viewModel.Confirmed += (s, e) => { popup.Close(); };
            viewModel.Cancel += (s, e) => { popup.Close(); };
            // Key presses on the window are passed to the view model.
            popup.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };            

            popup.ShowDialog();
        }

        private void OnPopupVirtualFolderView(DoDropVirtualFolderViewModel viewModel)
        {
            AddItemView view = new AddItemView();
            PopupWindowView popup = new PopupWindowView();
            popup.Title = UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder");
            popup.CustomContent = view;
            popup.ResizeMode = ResizeMode.NoResize;
            popup.SizeToContent = SizeToContent.WidthAndHeight;
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popup.ShowIcon = false;

            view.DataContext = viewModel;
            viewModel.Confirmed += (s, e) => { popup.Close(); };
            viewModel.Cancel += (s, e) => { popup.Close(); };
            popup.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };

            popup.ShowDialog();
        }

        /// <summary>
        /// Keeps double-click subscriptions in step with the node collection: added PLCLibraryItems
        /// are hooked and removed ones unhooked, so a removed node no longer calls back into this
        /// tab.
        /// </summary>
        protected override void OnNodeChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    if(newItem is PLCLibraryItem)
                    {                        
                        (newItem as PLCLibraryItem).DoubleClickEvent += LibraryItemDoubleClickHandler;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A standard Reset notification reports OldItems as null, which this guard covers.
                if (e.OldItems != null)
                {
                    foreach (var oldItem in e.OldItems)
                    {
                        if (oldItem is PLCLibraryItem)
                        {
                            (oldItem as PLCLibraryItem).DoubleClickEvent -= LibraryItemDoubleClickHandler;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Wraps the clicked node with the device context current at click time and passes it to
        /// whatever callback is set; with none set, the click has no effect.
        /// </summary>
        private void LibraryItemDoubleClickHandler(PLCLibraryItem obj)
        {
            var args = new LibraryItemEventArgs(obj, deviceInfoObject);
            OnLibraryItemDoubleClickEvent?.Invoke(obj, args);
        }

        /// <summary>
        /// Routes double-clicks to the active document when it is a library function; any other
        /// document clears the callback, so double-clicks are ignored until a library document
        /// becomes current again.
        /// </summary>
        public void CurrentDocumentChanged(IDocumentPanel document)
        {
            if (document is ILibraryFunction)
            {
                OnLibraryItemDoubleClickEvent = (document as ILibraryFunction).LibraryDoubleClickHandler;
                return;
            }
                        
            OnLibraryItemDoubleClickEvent = null;

        }
    }
}
