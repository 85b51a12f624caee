/*
 * Backs the library content panel. It builds four child views, each with its own view model, and
 * when a library item is selected it fills the documentation panel and points the web panel at an
 * HTML help page. The page comes from the library's Help folder, in the current language or a
 * fallback language. When no such page exists, one is generated from the item's content (POU, data
 * type, global variable sheet, folder or library) through MarkdownUtil and written into the
 * library's LibImages folder. That folder is cleared of HTML files before each write, so after a
 * write it holds only the newest generated page.
 */
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using DataType = PelreLin.DranoVel.Tag.DataType;
    using Library = PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library;

    /// <summary>
    /// LibraryContentView 的互動邏輯
    /// </summary>
    public class LibraryContentViewModel : DeviceDocumentPanelViewModel
    {
        /// <summary>
        /// Each view is paired with the view model set as its DataContext in the constructor. Only
        /// the documentation and web-control view models are used when an item is shown.
        /// </summary>
        private InputsOutputsView inputsOutputsView = null;   //InputsOutputsView
        private InputsOutputsViewModel inputsOutputsViewModel = null;
        private GraphicalView graphicalView = null;
        private GraphicalViewModel graphicalViewModel = null;
        private DocumentationView documentationView = null;
        private DocumentationViewModel documentationViewModel = null;
        private WebControlView webControlView = null;
        private WebControlViewModel webControlViewModel = null;

/// <summary>
/// Used to rebuild data types of programming libraries before their help page is generated.
/// </summary>
private DutBuilder dutBuilder;
        public LibraryContentViewModel(DutBuilder dutBuilder)
        {
            this.dutBuilder = dutBuilder;
            // Each view model is created inside the view initializer and read back from
            // DataContext, so the field and the view share one instance.
            inputsOutputsView = new InputsOutputsView()
            {
                DataContext = new InputsOutputsViewModel()
            };
            inputsOutputsViewModel = inputsOutputsView.DataContext as InputsOutputsViewModel;

            graphicalView = new GraphicalView()
            {
                DataContext = new GraphicalViewModel()
            };
            graphicalViewModel = graphicalView.DataContext as GraphicalViewModel;

            documentationView = new DocumentationView()
            {
                DataContext = new DocumentationViewModel()
            };
            documentationViewModel = documentationView.DataContext as DocumentationViewModel;

            webControlView = new WebControlView()
            {
                DataContext = new WebControlViewModel()
            };
            webControlViewModel = webControlView.DataContext as WebControlViewModel;
        }

#region 屬性/property
        /// <summary>
        /// 生成InputsOutputsView 對象
        /// </summary>
        public InputsOutputsView InputsOutputsView
        {
            get { return inputsOutputsView; }
            set { inputsOutputsView = value; }
        }

        /// <summary>
        /// 生成GraphicalView 對象
        /// </summary>
        public GraphicalView GraphicalView
        {
            get { return graphicalView; }
            set { graphicalView = value; }
        }

        /// <summary>
        /// 生成DocumentationView 對象
        /// </summary>
        public DocumentationView DocumentationView
        {
            get { return documentationView; }
            set { documentationView = value; }
        }

        /// <summary>
        /// 生成WebControlView 對象
        /// </summary>
        public WebControlView WebControlView
        {
            get { return webControlView; }
            set { webControlView = value; }
        }
#endregion

        /// <summary>
        /// Deletes every *.html file directly in the folder, not in subfolders, and ignores an
        /// empty path. GenerateLibItemHelp calls it only after getHelpPath has created the folder.
        /// </summary>
        private void deleteAllHtmlFile(string strFolder)
        {
            if (strFolder == "")
                return;

            string[] fileNames = System.IO.Directory.GetFiles(strFolder, "*.html");
            foreach(string file in fileNames)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Looks for an authored page at &lt;library folder&gt;\Help\&lt;culture&gt;\&lt;item
        /// name&gt;\index.html. It tries the current UI culture first, then en-US, zh-TW and zh-CN,
        /// and returns the first that exists or an empty string. For example, with culture ja-JP
        /// and an item named TON, it checks Help\ja-jp\TON\index.html before
        /// Help\en-US\TON\index.html.
        /// </summary>
        private string getLangHelpPath(Library obj, LibraryBase libraryItem)
        {
            if (libraryItem == null)
                return "";

            string strLibHelpPath = Path.GetDirectoryName(obj.FilePath) + "\\Help";
            // The culture name is lowercased, so the first candidate folder is, for example, zh-tw
            // rather than zh-TW.
            string strLang = UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.Name.ToLower();
            string strcn = strLibHelpPath + "\\zh-CN";      //simple chapiter
            string strcntw = strLibHelpPath + "\\" + strLang;
            string strZhtw = strLibHelpPath + "\\zh-TW";     //traditional chapiter
            string strFile;
            strFile = strcntw + "\\" + libraryItem.Name + "\\index.html";
            if (System.IO.Directory.Exists(strcntw) && System.IO.File.Exists(strFile))
            {
                return strFile;
            }
            string strUS = strLibHelpPath + "\\en-US";
            strFile = strUS + "\\" + libraryItem.Name + "\\index.html";
            if (System.IO.Directory.Exists(strUS) && System.IO.File.Exists(strFile))
            {
                return strFile;
            }
            strFile = strZhtw + "\\" + libraryItem.Name + "\\index.html";
            if (System.IO.Directory.Exists(strZhtw) && System.IO.File.Exists(strFile))
            {
                return strFile;
            }
            strFile = strcn + "\\" + libraryItem.Name + "\\index.html";
            if (System.IO.Directory.Exists(strcn) && System.IO.File.Exists(strFile))
            {
                return strFile;
            }
            return "";
        }

        /// <summary>
        /// Returns the path for a generated page, &lt;library folder&gt;\LibImages\&lt;item
        /// Id&gt;.html, creating the LibImages folder when it is missing. It does not write the
        /// file.
        /// </summary>
        private string getHelpPath(Library obj, LibraryBase libraryItem)
        {
            if (libraryItem == null)
                return "";

            string strLibHelpPath = Path.GetDirectoryName(obj.FilePath) + "\\LibImages";
            if (!IO.File.IsExist_Folder(strLibHelpPath))
            {
                IO.Directory.CreateDirectory(strLibHelpPath);
            }
            string strHelp = strLibHelpPath + "\\" + libraryItem.Id.ToString() + ".html";
            return strHelp;
        }


        private string GetPouTypeStr(LibraryBase libraryItem)
        {
            return "";
        }

        /// <summary>
        /// Builds the help page for a POU from its kind, name, return type, comment and interface
        /// variables. Only FUNCTION and METHOD carry a return type, shown as None when it is null.
        /// Any kind other than FUNCTION_BLOCK, FUNCTION, PROGRAM and METHOD throws.
        /// </summary>
        private string GenerateLibItemHelp_POU(POU pou)
        {
            MarkdownUtil.PouType strPouType = 0;
            string rtrnType = "";
            switch (pou.PouType)
            {
                case PouType.FUNCTION_BLOCK:
                    strPouType = MarkdownUtil.PouType.FUNCTION_BLOCK;
                    break;

                case PouType.FUNCTION:
                    strPouType = MarkdownUtil.PouType.FUNCTION;
                    rtrnType = (pou.ReturnType == null ? "None" : pou.ReturnType.ToString());
                    break;

                case PouType.PROGRAM:
                    strPouType = MarkdownUtil.PouType.PROGRAM;
                    break;

                case PouType.METHOD:
                    strPouType = MarkdownUtil.PouType.METHOD;
                    rtrnType = (pou.ReturnType == null ? "None" : pou.ReturnType.ToString());
                    break;

                default:
                    throw new Exception("NotSupportPouType");
            }

            ObservableCollection<Variable> varWrkSheet;
                varWrkSheet = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

            ObservableCollection<MarkdownUtil.MarkdownVarItem> VariableWorkSheet = new ObservableCollection<MarkdownUtil.MarkdownVarItem>();

            // Each interface variable becomes one row holding name, class, data type, address,
            // initial value and comment. An empty sheet gives an empty row list.
            if (varWrkSheet.Count() >0)
            { 
                for (int i = 0; i < varWrkSheet.Count;i++)
                {
                    MarkdownUtil.MarkdownVarItem varItem = new MarkdownUtil.MarkdownVarItem()
                    {
                        strName = varWrkSheet[i].Name,
                        strClass = varWrkSheet[i].ShowVarClassString,
                        strDataType = varWrkSheet[i].DataType.ToString(),
                        strAddr = varWrkSheet[i].Address,
                        strInit = varWrkSheet[i].InitialValue.ToString(),
                        strComment = varWrkSheet[i].Comment
                    };
                    VariableWorkSheet.Add(varItem);
                }
            }

            // A comment equal to the fixed text below is left off the page, and an empty comment
            // is passed instead.
            string strComment = "";
            if (pou.Comment != "Instance could be re-used")
            {
                strComment = pou.Comment;
            }
            return MarkdownUtil.MarkdownGetLibItem(strPouType, pou.Name, rtrnType, strComment, VariableWorkSheet);
        }

        /// <summary>
        /// Library overview page built from the library's display name, version and descriptive
        /// properties such as company, title, namespace, placeholder, author and comment.
        /// </summary>
        private string GenerateLibItemHelp_Library(Library library)
        {
            MarkdownUtil.MarkdownPrjInfo prjInfo = new MarkdownUtil.MarkdownPrjInfo();
            prjInfo.strCompany = library.Company;
            prjInfo.strTitle = library.Title;
            prjInfo.strNameSpace = library.NameSpace;
            prjInfo.strplaceHolder = library.PlaceHolder;
            prjInfo.strPrjAuthor = library.Author;
            prjInfo.strComment = library.Comment;
            return MarkdownUtil.MarkdownGetLib(library.DisplayName, library.Version, prjInfo);
        }

        private string GenerateLibItemHelp_Folder(FolderLayout theFolder)
        {
            return MarkdownUtil.MarkdownGetLibFolder(theFolder.Comment);
        }

        /// <summary>
        /// Applies the same variable-to-row mapping as for POU interfaces to a global variable
        /// sheet, then adds the sheet's name and comment.
        /// </summary>
        private string GenerateLibItemHelp_GlobalVarWorkSheet(Library library, Project.VariableWorkSheet.GlobalVarWorkSheet varWorkSheet)
        {
            ObservableCollection<Variable> varWrkSheet = varWorkSheet.VariableWorkSheet;
            ObservableCollection<MarkdownUtil.MarkdownVarItem> VariableWorkSheet = new ObservableCollection<MarkdownUtil.MarkdownVarItem>();
            if (varWrkSheet.Count() > 0)
            {
                for (int i = 0; i < varWrkSheet.Count; i++)
                {
                    MarkdownUtil.MarkdownVarItem varItem = new MarkdownUtil.MarkdownVarItem()
                    {
                        strName = varWrkSheet[i].Name,
                        strClass = varWrkSheet[i].ShowVarClassString,
                        strDataType = varWrkSheet[i].DataType.ToString(),
                        strAddr = varWrkSheet[i].Address,
                        strInit = varWrkSheet[i].InitialValue.ToString(),
                        strComment = varWrkSheet[i].Comment
                    };
                    VariableWorkSheet.Add(varItem);
                }
            }
            return MarkdownUtil.MarkdownGetGlobalVarWorksheetItem(varWorkSheet.Name, varWorkSheet.Comment, VariableWorkSheet);
        }

        /// <summary>
        /// For a ProgrammingLibrary, the data type is marked invalid and rebuilt against the
        /// library's project first, so its BaseType is current before it is read. Struct and union
        /// members become rows of name, type and comment, and enum values become rows of name and
        /// value. Any other base type yields an empty page.
        /// </summary>
        private string GenerateLibItemHelp_DataType(Library library, DataType dataType)
        {
            ProgrammingLibrary lib = library as ProgrammingLibrary;
            if(lib != null)
            {
                 dataType.IsValid = false;
                 dutBuilder.BuildDut(lib.Project, dataType);
            }

            string strTemp = String.Format(
            "<H1>{0}({1})</H1><br>" +
            "Type {0} : {1}<br>" +
            "Description for the {0} datatype<br>" +
            "",
            dataType.Name, dataType.BaseType
            );

            if (dataType.BaseType is StructType)
            {
                ObservableCollection<MarkdownUtil.markdownStruct> strVarList = new ObservableCollection<MarkdownUtil.markdownStruct>();
                foreach (Variable var in (dataType.BaseType as StructType).StructBody)
                {
                    MarkdownUtil.markdownStruct item = new MarkdownUtil.markdownStruct()
                    {
                        strName = var.Name,
                        strDataType = var.DataType.ToString(),
                        strComment = var.Comment
                    };
                    strVarList.Add(item);
                }
                return MarkdownUtil.MarkdownGetStructType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, strVarList);
            }
            else if (dataType.BaseType is EnumType)
            {
                ObservableCollection<MarkdownUtil.markdownEnum> strVarList = new ObservableCollection<MarkdownUtil.markdownEnum>();
                foreach (EnumValue var in (dataType.BaseType as EnumType).EnumBody)
                {
                    MarkdownUtil.markdownEnum item = new MarkdownUtil.markdownEnum()
                    {
                        strName = var.Name,
                        strItemVal = var.ItemValue.ToString()
                    };
                    strVarList.Add(item);
                }
                return MarkdownUtil.MarkdownGetEnumType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, strVarList);
            }
            else if (dataType.BaseType is UnionType)
            {
                ObservableCollection<MarkdownUtil.markdownUnion> strVarList = new ObservableCollection<MarkdownUtil.markdownUnion>();
                foreach (Variable var in (dataType.BaseType as UnionType).UnionBody)
                {
                    MarkdownUtil.markdownUnion item = new MarkdownUtil.markdownUnion()
                    {
                        strName = var.Name,
                        strDataType = var.DataType.ToString(),
                        strComment = var.Comment
                    };
                    strVarList.Add(item);
                }
                return MarkdownUtil.MarkdownGetUnionType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, strVarList);
            }
            return "";
        }

        /// <summary>
        /// Chooses the page generator by item type: folders, library items reached directly or
        /// through a layout node, template tree nodes, and libraries. Anything else, including
        /// content that matches no branch, produces an empty page. A global variable sheet is
        /// handled only when it is reached through a LibraryItemLayout.
        /// </summary>
        private void GenerateLibItemHelp(Library library, LibraryBase libraryItem)
        {
            string strcontent = "";
            if (libraryItem == null)
                return;

            if (libraryItem is FolderLayout)
            {
                strcontent = GenerateLibItemHelp_Folder(libraryItem as FolderLayout);
            }
            else if (libraryItem is LibraryItem)
            {
                if ((libraryItem as LibraryItem).Content is POU)
                {
                    strcontent = GenerateLibItemHelp_POU((libraryItem as LibraryItem).Content as POU);
                }
                else if ((libraryItem as LibraryItem).Content is DataType)
                {
                    strcontent = GenerateLibItemHelp_DataType(library, (libraryItem as LibraryItem).Content as DataType);
                }
            }
            else if (libraryItem is LibraryItemLayout && (libraryItem as LibraryItemLayout).LibraryItem is LibraryItem)
            {
                LibraryItem _item = (libraryItem as LibraryItemLayout).LibraryItem as LibraryItem;
                if (_item.Content is POU)
                {
                    strcontent = GenerateLibItemHelp_POU(_item.Content as POU);
                }
                else if (_item.Content is DataType)
                {
                    strcontent = GenerateLibItemHelp_DataType(library, _item.Content as DataType);
                }
                else if (_item.Content is Project.VariableWorkSheet.GlobalVarWorkSheet)
                {
                    strcontent = GenerateLibItemHelp_GlobalVarWorkSheet(library, _item.Content as Project.VariableWorkSheet.GlobalVarWorkSheet);
                }
            }
            else if (libraryItem is LibraryTemplateTreeNode)
            {
                strcontent = GenerateLibItemHelp_Library((libraryItem as LibraryTemplateTreeNode).library);
            }
            else if (libraryItem is Library)
            {
                strcontent = GenerateLibItemHelp_Library(libraryItem as Library);
            }
            else
            {
                strcontent = "";
            }
            // The path is resolved first because getHelpPath creates LibImages, which must exist
            // before old pages are deleted. The new page is written last, so the folder ends up
            // holding just this item's page.
            string strHelpPath = getHelpPath(library, libraryItem);
            deleteAllHtmlFile(Path.GetDirectoryName(library.FilePath) +  "\\LibImages");
            IO.File.WriteFile(strHelpPath, strcontent, IO.File.Encode.UTF8);
        }

        /// <summary>
        /// Runs when an item is selected; a null item changes nothing. The documentation panel
        /// always receives the item. The web panel shows the authored language page when one
        /// exists, and otherwise a page generated on the spot.
        /// </summary>
        public void ShowLibraryItemContent(Library library,LibraryBase libraryItem)
        {
            if (libraryItem == null)
                return;

            // set DocumentationView
            documentationViewModel.SetLibraryItemContent(libraryItem);

            // set webControlView
            if (System.IO.File.Exists(getLangHelpPath(library, libraryItem)))
                webControlViewModel.UpdaePage(getLangHelpPath(library, libraryItem));
            else
            {  //make temp doc to display
                // This branch is also taken when getLangHelpPath returns an empty path, since
                // File.Exists fails for it.
                GenerateLibItemHelp(library, libraryItem);
                // getHelpPath gives the same path GenerateLibItemHelp just wrote, since both
                // derive it from the library file location and the item Id.
                webControlViewModel.UpdaePage(getHelpPath(library, libraryItem));
            }
        }
    }
}
