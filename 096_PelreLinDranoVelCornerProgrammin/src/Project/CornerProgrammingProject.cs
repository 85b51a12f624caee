/*
 * Extends the programming project with function block lookup that understands namespace-qualified
 * names. A name of the form Namespace.Fb is resolved either in this project's own POU manager or
 * in an enabled referenced library with that namespace. An unqualified name is searched locally
 * first, then by node name across all libraries.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerProgrammingProject : ProgrammingProject
    {
        public CornerProgrammingProject(PouManager pouManager, DutManager dutManager, GlobalVarManager globalVarManager, TaskManager taskManager, FbInstanceManager fbInstanceManager, InterfaceManager interfaceManager, IProgrammingFactory programmingFactory, ProgrammingLibraryManager libraryManager)
            : base(pouManager, dutManager, globalVarManager, taskManager, fbInstanceManager, interfaceManager, programmingFactory, libraryManager)
        {

        }

        /// <summary>
        /// Null or empty names return false with fbPou left null. Example: "Lib.Timer", where Lib
        /// is not this project's NameSpace, is looked up in the library whose namespace matches
        /// "Lib" ignoring case.
        /// </summary>
        public override bool TryGetFbPouByName(string name, out POU fbPou)
        {
            fbPou = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.Contains('.'))
            {
                string[] nameSpanceStrs = name.Split('.');
                // Only names with exactly one dot are resolved; "A.B.C" splits into three parts
                // and falls through to return false, as does a qualified name whose library is
                // missing or not enabled.
                if (nameSpanceStrs.Length == 2)
                {
                   

                    // The project's own namespace is compared case-sensitively, unlike the library
                    // namespace match below.
                    if (NameSpace == nameSpanceStrs[0])
                    {
                        return pouManager.TryGetFbPouByName(nameSpanceStrs[1], out fbPou);
                    }
                    else
                    {
                        var library = LibraryManager.ProgrammingLibraryList.Where(x => x.NameSpace.EqualsIgnoreCase(nameSpanceStrs[0])).FirstOrDefault();
                        //判断当前引用的库是否启用，隐式禁用的库不计算启用状态
                        if ((library != null) && (library.IsEnabled==true))
                        {
                            return library.Project.PouManager.TryGetFbPouByName(nameSpanceStrs[1], out fbPou);
                        }
                    }
                }
                return false;

            }
    
            if (pouManager.TryGetFbPouByName(name, out fbPou))
                return true;

            // 如果名字前面没有命名空间，可以直接搜到库里的POU，这不符合规范，但是为了兼容，保留此搜索方式  不建议这样
            foreach (var library in LibraryManager.ProgrammingLibraryList)
            {
                // Library nodes are matched by exact, case-sensitive name; the first match ends
                // the search with that library's lookup result, even when that lookup finds no FB.
                foreach (var item in library.Nodes)
                {
                    if (item.Name.Equals(name))
                        return library.Project.PouManager.TryGetFbPouByName(name, out fbPou);
                }
            }

            return false;
        }
    }
}
