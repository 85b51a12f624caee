/*
 * Base type for readers that fill a ladder worksheet from project XML. ActionReader holds a
 * LadderCodeReader in a field of this type and calls ReadLadderWorkSheet through it. Both
 * worksheet methods here are empty virtual hooks that take the XML as dynamic. The ISP converter
 * is created on first access and then kept.
 */
using System;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class CodeReaderBase
    {
        private ISPConvertManager ispParser;
        public CodeReaderBase() { }

        public ISPConvertManager IspParser
        {
            get
            {
                // Lazy creation means the first caller creates the converter, and later gets
                // return that same object.
                if (ispParser == null)
                {
                    ispParser = new ISPConvertManager();
                }
                return ispParser;
            }
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it, so calling it on a plain CodeReaderBase
        /// leaves the worksheet unchanged.
        /// </summary>
        public virtual void ReadLadderWorkSheet(dynamic ProgrammingXML, LDWorkSheet ladderWorkSheet)
        {
        }
        /// <summary>
        /// Returns null when the file is missing or the named type is absent. The out parameters
        /// still report how far the lookup got: a null assembly if no file was found, and a null
        /// type if it was not found.
        /// </summary>
        private dynamic CreateInstanceObj(string dllpath, string nameSpace, out System.Reflection.Assembly assembly, out System.Type type)
        {
            dynamic obj = null;
            System.Type newType=null;
            System.Reflection.Assembly newAss = null;
            if (System.IO.File.Exists(dllpath))//如果Dll文件存在
            {
                //根据dll路径和dll里某类名，得到的反射对象
                newAss= System.Reflection.Assembly.LoadFile(dllpath);
                if (newAss != null)
                {
                    //获得命名空间
                    newType = newAss.GetType(nameSpace);
                    if (newType != null)
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // type.
                        obj = System.Activator.CreateInstance(newType);
                    }
                }
            }
            assembly = newAss;
            type = newType;
            return obj;
        }

        public virtual void ReplaceLadderWorkSheet(dynamic ProgrammingXML, LDWorkSheet ladderWorkSheet)
        {
        }
    }
}
