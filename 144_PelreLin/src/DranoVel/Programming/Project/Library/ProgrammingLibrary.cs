/*
 * Builds a library tree from a programming project. Global variable worksheets, user data types,
 * function blocks with their methods, and functions each become a LibraryItem node with a name,
 * icon, comment and the project object as content. The constructor and Update run the three
 * Initial methods in the same order, so worksheets come first, then data types, then function
 * blocks, then functions. Data types, POUs and methods are tagged with this library's Name as they
 * are added, and POUs are also marked read-only. The lookup methods then search Nodes by kind and
 * compare names without regard to case.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Project.Library
{
    public class ProgrammingLibrary:PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library
    {
        /// <summary>
        /// Each instance loads its own icon images from pack URIs in the application's resource
        /// assembly. Field initializers run before the constructor body, so the icons already exist
        /// when the Initial methods read them.
        /// </summary>
        private readonly System.Windows.Media.Imaging.BitmapImage libIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Manual.png"));
        private readonly System.Windows.Media.Imaging.BitmapImage globalVarIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_GlobalVar.ico"));
        private readonly System.Windows.Media.Imaging.BitmapImage structIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_DUT.ico"));
        private readonly System.Windows.Media.Imaging.BitmapImage enumIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Enumeration.ico"));
        private readonly System.Windows.Media.Imaging.BitmapImage unionIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Union.ico"));
        private readonly System.Windows.Media.Imaging.BitmapImage fbIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico"));
        private readonly System.Windows.Media.Imaging.BitmapImage funcIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/Icons.16x16.SharpReport.Function.png"));
        /// <summary>
        /// The project must be stored before the Initial methods run, because each of them adds
        /// nothing when project is null. With a null project the library holds no items.
        /// </summary>
        public ProgrammingLibrary(ILibraryInformation information,  ProgrammingProject project, ProgrammingLibraryManager dependentLibraries = null, XElement TemplateLayout = null)
            : base(information, dependentLibraries)
        {
            this.project = project;
            this.Comment = information.Comment;
            //Library icon 显示icon 2016/5/12
            this.Glyph = libIcon;
            this.templateLayout = TemplateLayout;
            InitialGlobalVarWorkSheetItem();
            InitialDutItem();
            InitialPouItem();
        }



        /// <summary>
        /// The _isDisposed flag makes repeated calls do nothing. The base class is disposed only on
        /// the disposing path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._isDisposed)
                return;
            if (disposing)
                base.Dispose(disposing);
            this._isDisposed = true;
        }

        public ProgrammingProject Project
        {
            get
            {
                return this.project;
            }
        }
        private XElement templateLayout;

        private ProgrammingProject project;

        /// <summary>
        /// Rebuilds the tree for a new project. base.Clear drops the old nodes first; without it
        /// the Initial methods would append a second set beside them. The layout is stored last,
        /// and none of the Initial methods read it.
        /// </summary>
        public void Update(ProgrammingProject project, XElement TemplateLayout)
        {
            this.project = project;
            base.Clear();
            InitialGlobalVarWorkSheetItem();
            InitialDutItem();
            InitialPouItem();
            this.templateLayout = TemplateLayout;
        }

        private void InitialGlobalVarWorkSheetItem()
        {
            if (this.project != null)
            {
                foreach (GlobalVarWorkSheet gv in this.project.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    var item = new LibraryItem();
                    item.Name = gv.Name;
                    item.Glyph = globalVarIcon;
                    item.Content = gv;
                    item.Comment = gv.Comment;
                    this.AddNode(item);
                }
            }
        }

        public XElement TemplateLayout
        {
            get
            {
                return this.templateLayout;
            }
        }
        /// <summary>
        /// Picks the icon from the data type's base type. Any base type other than enum or union,
        /// including struct, gets the struct icon.
        /// </summary>
        private BitmapImage GetDutIcon(DataType dut)
        {
            if (dut.BaseType is StructType)
                return structIcon;
            else if (dut.BaseType is EnumType)
                return enumIcon;
            else if (dut.BaseType is UnionType)
                return unionIcon;
            else
                return structIcon;
        }
        private void InitialDutItem()
        {
            if (this.project != null)
            {
                foreach (DataType dt in this.project.DutManager.DataTypeList)
                {
                    // System default types are skipped, so only user-defined data types are
                    // listed.
                    if (dt.IsSystemDefault == false)
                    {
                        var item = new LibraryItem();
                        item.Name = dt.Name;
                        item.Glyph = GetDutIcon(dt);
                        // The data type object itself is tagged with this library's Name before it
                        // becomes the item content.
                        dt.LibraryVersionInfo = this.Name;
                        item.Content = dt;
                        item.Comment = dt.Comment;
                        this.AddNode(item);
                    }
                }
            }
        }

        private void InitialPouItem()
        {
            if (this.project != null)
            {
                foreach (POU fb_pou in this.project.PouManager.GetFbPouList())
                {
                    var item = new LibraryItem();
                    item.Name = fb_pou.Name;
                    item.Glyph = fbIcon;
                    // The project's POU is marked read-only and tagged with the library Name
                    // before it is listed.
                    fb_pou.IsReadOnly = true;
                    fb_pou.LibraryVersionInfo = this.Name;
                    item.Content = fb_pou;
                    item.Comment = fb_pou.Comment;
                    this.AddNode(item);
                    // When MethodManager is null, the null-conditional gives null > 0, which is
                    // false, so that function block gets no child nodes. Otherwise each method
                    // becomes a child of the function block item, shown with the function icon.
                    if (fb_pou.MethodManager?.MethodList.Count() > 0)
                    {
                        foreach (Method method in fb_pou.MethodManager.MethodList)
                        {
                            var method_item = new LibraryItem();
                            method_item.Name = method.Name;
                            method_item.Glyph = funcIcon;
                            method.LibraryVersionInfo = this.Name;
                            method_item.Content = method;
                            method_item.Comment = method.Comment;
                            item.AddNode(method_item);
                        }
                    }
                }
                // Functions are added after every function block, as top-level items with no
                // children.
                foreach (POU func_pou in this.project.PouManager.GetFunctionPouList())
                {
                    var item = new LibraryItem();
                    item.Name = func_pou.Name;
                    item.Glyph = funcIcon;
                    func_pou.IsReadOnly = true;
                    func_pou.LibraryVersionInfo = this.Name;
                    item.Content = func_pou;
                    item.Comment = func_pou.Comment;
                    this.AddNode(item);
                }
            }
        }

        public bool IsPouExist(string name)
        {
            return IsFbPouExist(name) || IsFuncPouExist(name);
        }

        /// <summary>
        /// Function blocks are searched before functions, so when both share a name the function
        /// block is returned. pou ends as null when neither matches.
        /// </summary>
        public bool TryGetPouByName(string name, out POU pou)
        {
            pou = null;
            if (TryGetFbPouByName(name, out pou))
            {
                return true;
            }
            else if (TryGetFuncPouByName(name, out pou))
            {
                return true;
            }
            return false;
        }

        public bool IsFbPouExist(string name)
        {
            return this.TryGetFbPouByName(name, out var temp);
        }

        /// <summary>
        /// Scans Nodes for POU entries of kind FUNCTION_BLOCK and returns the first whose FullName
        /// equals name ignoring case. For example, a search for "myfb" finds a block whose FullName
        /// is "MyFb".
        /// </summary>
        public bool TryGetFbPouByName(string name, out POU fbPou)
        {
            foreach (POU pou in Nodes?.OfType<POU>().Where(x => x.PouType == PouType.FUNCTION_BLOCK))
            {
                if (pou.FullName.EqualsIgnoreCase(name))
                {
                    fbPou = pou;
                    return true;
                }
            }
            fbPou = null;
            return false;
        }

        public bool IsFuncPouExist(string name)
        {
            return TryGetFuncPouByName(name, out var temp);
        }

        /// <summary>
        /// Uses the same scan as the function block lookup, restricted to FUNCTION POUs.
        /// </summary>
        public bool TryGetFuncPouByName(string name, out POU fcPou)
        {
            foreach (POU pou in Nodes?.OfType<POU>().Where(x => x.PouType == PouType.FUNCTION))
            {
                if (pou.FullName.EqualsIgnoreCase(name))
                {
                    fcPou = pou;
                    return true;
                }
            }
            fcPou = null;
            return false;
        }

        public bool IsDutExist(string name)
        {
            return TryGetDut(name, out var temp);
        }

        /// <summary>
        /// Matches on FullName over every data type node, whatever its base type, and returns the
        /// first hit.
        /// </summary>
        public bool TryGetDut(string name, out DataType dataType)
        {
            foreach (DataType dt in Nodes?.OfType<DataType>())
            {
                if (dt.FullName.EqualsIgnoreCase(name))
                {
                    dataType = dt;
                    return true;
                }
            }
            dataType = null;
            return false;
        }

        /// <summary>
        /// Unlike TryGetDut, this compares the plain Name rather than FullName, and only among data
        /// types whose base type is an enumeration.
        /// </summary>
        public bool IsEnumDefined(string enumType)
        {
            foreach(var x in Nodes?.OfType<DataType>().Where(x =>x.BaseType is EnumType))
            {
                if (x.Name.EqualsIgnoreCase(enumType))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStructDefined(string structType)
        {
            // Follows the same pattern as IsEnumDefined for struct base types, comparing Name
            // ignoring case.
            foreach (var x in Nodes?.OfType<DataType>().Where(x => x.BaseType is StructType))
            {
                if (x.Name.EqualsIgnoreCase(structType))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsUnionDefined(string unionType)
        {
            // Follows the same pattern as IsStructDefined for union base types.
            foreach (var x in Nodes?.OfType<DataType>().Where(x => x.BaseType is UnionType))
            {
                if (x.Name.EqualsIgnoreCase(unionType))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
