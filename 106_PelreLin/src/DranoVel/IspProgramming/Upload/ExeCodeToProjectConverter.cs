/*
 * Rebuilds a programming project from an executable image uploaded from a device. A native wrapper
 * turns the bytes into lines of XML text. Those lines are joined, preprocessed, joined again and
 * parsed, and each POU element is handed to a POU parser built for the ISP factory. The project is
 * then patched: a program instance is added to the first task, one global instance variable is
 * added per function-block POU, and an optional password is applied to every function block.
 */
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.IspProgramming.Upload
{
    /// <summary>
    /// 可執行碼轉換回Programming Project
    /// </summary>
    public class ExeCodeToProjectConverter
    {
        private string resourceFilePath;
        private string tempFilePath;
        private string decimalSeprator;
        private string device;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resourceFilePath"></param>
        /// <param name="tempFilePath"></param>
        public ExeCodeToProjectConverter(string device, string resourceFilePath,
            string tempFilePath)
        {
            this.resourceFilePath = resourceFilePath;
            this.tempFilePath = tempFilePath;
            this.device = device;
            // The decimal separator is read once here, so a later language change does not affect
            // conversions made by this object.
            this.decimalSeprator = UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
        }

        /// <summary>
        /// Each item is followed by a line break. For example, ["&lt;a&gt;", "&lt;/a&gt;"] becomes
        /// "&lt;a&gt;\r\n&lt;/a&gt;\r\n" on Windows, and an empty list gives an empty string.
        /// </summary>
        private string CovertStringListToString(List<string> list)
        {
            StringBuilder stb = new StringBuilder();
            foreach (var item in list)
            {
                stb.AppendLine(item);
            }
            return stb.ToString();
        }

        /// <summary>
        /// 取得POU Parser
        /// </summary>
        private POUParser GetPouParser(ProgrammingProject progProject)
        {
            // One LocalIdManager is shared by the LD and SFC parsers, so the ids they assign come
            // from the same source.
            LocalIdManager localIdManager = new LocalIdManager();

            CodeBodyParser codeBodyParser = new CodeBodyParser(
                                                new TextCodeParser(),
                                                new LDNetworkParser(localIdManager),
                                                new SFCParser(localIdManager));

            // The `as` cast yields null when the project's factory is not an
            // IspProgrammingFactory. That null is then passed to the POU, action and transition
            // parsers.
            var ispFactory = progProject.ProgrammingFactory as IspProgrammingFactory;

            return new POUParser(
                new LocalVarParser(progProject.ProgrammingFactory.VarTypeParser),
                codeBodyParser,
                ispFactory,
                new ActionListParser(codeBodyParser, ispFactory),
                new TransitionListParser(codeBodyParser, ispFactory));
        }

        /// <summary>
        /// 可執行碼轉回Programing Code
        /// </summary>
        public bool RestoreProjectFormExeCode(byte[] uploadExeCode, string subPassword, ProgrammingProject progProject)
        {
            // Any exception during conversion or parsing makes the method return false. Changes
            // already made to progProject before the failure stay in place.
            try
            {
                List<string> plcXmlStringList = null;
                if (this.ConvertExeCodeToProject(uploadExeCode, out plcXmlStringList))
                {
                    FilePreprocessor filePreprocessor = new FilePreprocessor();
                    // The wrapper's lines are joined into one text, preprocessed back into a list
                    // of lines, and joined again before XML parsing.
                    var plcXmlStringList2 = filePreprocessor.GetPreProcessedStringListFromString(CovertStringListToString(plcXmlStringList));
                   
                    //解析POU
                    var pouListElement = XDocument.Parse(CovertStringListToString(plcXmlStringList2)).Root;
                    POUParser pouParser = GetPouParser(progProject);

                    // Only child elements named POU are parsed. Any other element under the root
                    // is ignored.
                    foreach (XElement element in pouListElement.Elements())
                    {
                        if (element.Name.LocalName == "POU")
                        {
                            pouParser.ParsingPOU(element, progProject.PouManager);
                        }
                    }

                    //暫時解法,轉回的Exe Code沒有IEC Task ,但lib compile會compile不成功,需增加一個IEC Task.
                    IecTask iecTask = progProject.TaskManager.TaskList.First();
                    // First() throws when the project has no task or no program POU. The catch
                    // block turns that into a false result.
                    iecTask.AddPOUInstance(new PouInstance(progProject.PouManager.GetProgramPouList().First(), iecTask));

                    //暫時解法,轉回的Exe Code 必須存在一個Instance.

                    var globalVarWorkSheet = progProject.GlobalVarManager.GlobalVarWorkSheetList.First();
                    foreach (var localPou in progProject.PouManager.GetFbPouList())
                    {
                        // For a function block named Motor, this adds a variable MotorInst of
                        // derived type Motor, with scope VAR, to the first global variable sheet.
                        Variable variable = new Variable(localPou.Name + "Inst", new DerivedType(localPou.Name), VarScope.VAR);
                        globalVarWorkSheet.AddVariable(variable);
                    }

                    //Setting Password.
                    if (!string.IsNullOrEmpty(subPassword))
                    {
                        // The password and the HasPassword flag are set only on function-block
                        // POUs, and only when subPassword is non-empty.
                        foreach (var localPou in progProject.PouManager.GetFbPouList())
                        {

                            localPou.SecurityInfo.Password = subPassword;
                            localPou.SecurityInfo.HasPassword = true;
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 可執行碼轉換回XML String
        /// </summary>
        public bool ConvertExeCodeToProject(byte[] mem, out List<string> result)
        {
            // A null image gives false with a null result, without creating the wrapper.
            if (mem != null)
            {
                var codeToProjectWrapper = new BriroNex.CodeToProjectWrapper(
                    resourceFilePath,
                    tempFilePath,
                    this.decimalSeprator,
                    this.device);

                // The full array length is passed as an unsigned 32-bit count.
                if (codeToProjectWrapper.TranslateDVPFromPLC(mem, Convert.ToUInt32(mem.Count()), 0))
                {
                    // On success the result is the wrapper's ProjectResult list of XML lines.
                    result = codeToProjectWrapper.ProjectResult;

                    return true;
                }
            }
            result = null;
            return false;
        }

    }
}
