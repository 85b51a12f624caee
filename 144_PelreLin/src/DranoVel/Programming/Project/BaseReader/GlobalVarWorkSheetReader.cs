/*
 * Reads one global variable worksheet element into the GlobalVarManager. The type attribute
 * selects the sheet kind, and the name is normalised for legacy names and for clashes with system
 * sheets. The code then finds the target sheet, and for Default sheets creates it if needed.
 * Non-Default kinds only refresh and rename a sheet the manager already holds, so if none is found
 * nothing from the node is read. Once a sheet is bound, the method reads its comment and
 * variables, and for C sheets it recomputes data-exchange addresses.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Programming.Utility;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [Export(typeof(GlobalVarWorkSheetReader)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class GlobalVarWorkSheetReader
    {
        /// <summary>
        /// Maps type attribute text to a sheet kind. On a miss TryGetValue writes
        /// default(GlobalVarSheetType), the enum's zero value, over the Global preset below.
        /// </summary>
        static readonly Dictionary<string, GlobalVarSheetType> typeMapping =
            new Dictionary<string, GlobalVarSheetType>
            {
                { PLCopenXMLTag.Default, GlobalVarSheetType.Default },
                { PLCopenXMLTag.EipConsumed, GlobalVarSheetType.EipConsumed },
                { PLCopenXMLTag.EipProduced, GlobalVarSheetType.EipProduced },
                { PLCopenXMLTag.CanOpen, GlobalVarSheetType.CanOpen },
                { PLCopenXMLTag.Motion, GlobalVarSheetType.Motion },
                { PLCopenXMLTag.Ecam, GlobalVarSheetType.Ecam },
                { PLCopenXMLTag.HardwareConfiguration, GlobalVarSheetType.HwConfig },
                { PLCopenXMLTag.CLanguageTag, GlobalVarSheetType.C },
                { PLCopenXMLTag.EtherCAT,GlobalVarSheetType.EtherCAT },
                { PLCopenXMLTag.Opcua, GlobalVarSheetType.Opcua },
            };

        private VariableReader variableReader;

        [ImportingConstructor]
        public GlobalVarWorkSheetReader(VariableReader variableReader)
        {
            this.variableReader = variableReader;
        }

        public void ReadGlobalVarWorkSheet(ProgrammingProject project, GlobalVarManager globalVarManager, 
            XElement workSheetNode, bool isErrorHandle = true)
        {
            // With no name attribute, name stays empty and type stays Global, so the code below
            // falls to the lookup by type.
            string name = string.Empty;
            GlobalVarSheetType type = GlobalVarSheetType.Global;
            GlobalVarWorkSheet gVarWorkSheet = null;

            // Only the HwConfig branch uses this flag.
            bool isContainVariable = workSheetNode.Elements(PLCopenXMLTag.Variable).Count() != 0 ? true : false;

            //获取名称
            if (workSheetNode.Attribute(PLCopenXMLTag.Name) != null)
            {
                if (workSheetNode.Attribute(PLCopenXMLTag.Type) != null)
                {
                    string typeValue = workSheetNode.Attribute(PLCopenXMLTag.Type).Value;
                    typeMapping.TryGetValue(typeValue, out type);
                }

                name = workSheetNode.Attribute(PLCopenXMLTag.Name).Value;

                // The legacy rename runs first so that the system-sheet clash check sees the
                // current name, for example "C_Variable_WorkSheet" checked as "C_Tag_Table".
                name = ChangeNameForOldFile(name);
                name = ChangeUDFNameForDulWithSysName(project, globalVarManager, type, name);
            }

            //批量导入解释
            //导入已存在的全局变量(使用原名称 别名 注释刷新原WorkSheet)
            if (type != GlobalVarSheetType.Default)
            {
                if (type == GlobalVarSheetType.HwConfig)
                {
                    // A hardware-config sheet is initialised only when the node holds variables,
                    // while an EtherCAT sheet is initialised every time.
                    if (isContainVariable)
                    {
                        globalVarManager.InitialGlobalVariableWorkSheet(name, type);
                    }
                }
                else if (type == GlobalVarSheetType.EtherCAT)
                {
                    globalVarManager.InitialGlobalVariableWorkSheet(name, type);
                }

                //4.31 graph二次导入模块时 造成原位子变量表名称被提前修改 导致找不到原变量表
                if (type == GlobalVarSheetType.Motion)
                {
                    globalVarManager.TryGetVarWorkSheetByName(name, out gVarWorkSheet);
                }
                else
                {
                    // The first sheet of the same kind is taken, so among several sheets of one
                    // kind only the first is refreshed.
                    gVarWorkSheet = globalVarManager.GlobalVarWorkSheetList.Where(s =>
                                                    s.Type == type).FirstOrDefault();
                }

                if (gVarWorkSheet != null)
                {
                    // The existing sheet takes the imported name, and the later steps fill this
                    // same object.
                    gVarWorkSheet.Name = name;
                }
            }
            else
            {
                if(name== "Default_Tag_Table")
                {
                    //xml文件错误 里面有多个Default变量表 取第一个
                    gVarWorkSheet = globalVarManager.GlobalVarWorkSheetList.Where(s =>
                                                    s.Type == GlobalVarSheetType.Default).FirstOrDefault();
                    //如果指向的Default表为null
                    if (gVarWorkSheet == null)
                    {
                        // No Default-kind sheet exists yet, so one is created under the fixed name
                        // and registered.
                        gVarWorkSheet = new GlobalVarWorkSheet();
                        gVarWorkSheet.Name = name;
                        globalVarManager.AddVarWorkSheet(gVarWorkSheet);
                    }
                    else
                    {
                        gVarWorkSheet.Name = name;
                    }
                }
                else if (!globalVarManager.TryGetVarWorkSheetByName(name, out gVarWorkSheet))
                {
                    gVarWorkSheet = new GlobalVarWorkSheet();
                    gVarWorkSheet.Name = name;
                    globalVarManager.AddVarWorkSheet(gVarWorkSheet);
                }
            }

            if (gVarWorkSheet != null)
            {
                //获取注释
                this.ReadComment(workSheetNode, gVarWorkSheet);

                // The manager's setting is copied onto the sheet before any variable is added.
                gVarWorkSheet.CheckNameDuplicated = globalVarManager.CheckNameDuplicated;

                //Motion类型的变量表不需要添加任何内置变量(不用读取变量)
                if (type != GlobalVarSheetType.Motion)
                {
                    //添加变量
                    IEnumerable<XElement> varElements = workSheetNode.Elements(PLCopenXMLTag.Variable);
                    foreach (XElement varElement in varElements)
                    {
                        Variable variable = this.variableReader.ReadVariable(varElement);
                        // Variables placed in an EIP sheet lose the CONSTANT qualifier, and their
                        // other qualifiers are kept.
                        if (gVarWorkSheet is EipGlobalVarWorkSheet && variable.VariableQualifiers.Contains(VarQualifier.CONSTANT))
                        {
                            variable.VariableQualifiers.Remove(VarQualifier.CONSTANT);
                        }
                        gVarWorkSheet.AddVariable(variable);
                    }
                }

                // The code runs only when both checks hold: the bound sheet object is a C sheet
                // and the node's type attribute said C.
                if (gVarWorkSheet is CGlobalVarWorkSheet && type == GlobalVarSheetType.C)
                {
                    // Without the attribute, addresses start at 0. Convert.ToInt32 throws
                    // FormatException on non-numeric text.
                    string cDataExchangeStartNumber = "0";
                    if(workSheetNode.Attribute(PLCopenXMLTag.CDataExchangeStartNumber)!=null)
                    {
                        cDataExchangeStartNumber = workSheetNode.Attribute(PLCopenXMLTag.CDataExchangeStartNumber).Value;
                    }

                    //变量导入后更新一次C点
                    (gVarWorkSheet as CGlobalVarWorkSheet).UpdateCDataExchangeAddressInfo(
                       Convert.ToInt32(cDataExchangeStartNumber));
                }
            }
        }

        //名称替换
        string ChangeNameForOldFile(string checkName)
        {
            // Maps older sheet names to current ones; for example,
            // "EtherNet_IP_Produced_Tag_Table" becomes "EIP_Produced_Tag_Table". Any other name
            // comes back unchanged.
            if (checkName == "Default_Variable_WorkSheet")
            {
                return "Default_Tag_Table";
            }
            else if (checkName == "CANopen_Variable_WorkSheet")
            {
                return "CANopen_Tag_Table";
            }
            else if (checkName == "EIP_Variable_WorkSheet_Produced_Tag" ||
                     checkName == "EtherNet_IP_Produced_Tag_Table")
            {
                return "EIP_Produced_Tag_Table";
            }
            else if (checkName == "EIP_Variable_WorkSheet_Consumed_Tag" ||
                     checkName == "EtherNet_IP_Consumed_Tag_Table")
            {
                return "EIP_Consumed_Tag_Table";
            }
            else if (checkName == "C_Variable_WorkSheet")
            {
                return "C_Tag_Table";
            }
            else
            {
                return checkName;
            }
        }

        /// <summary>
        /// A rename happens only when all three hold: the kind is Default, a system sheet with this
        /// name exists, and the project reports the name as already used. In every other case the
        /// input name is returned.
        /// </summary>
        string ChangeUDFNameForDulWithSysName(ProgrammingProject project, GlobalVarManager globalVarManager,GlobalVarSheetType type, string checkName)
        {
            if (type == GlobalVarSheetType.Default && globalVarManager.IsSysVarWorkSheetExist(checkName))
            {
                //系统变量表模块在工程中存在 且模块名称出现重复
                if (project.CheckIsObjectNameDuplicated(checkName))
                {
                    //修改导入的模块名称 不允许与其它位置的对象重名
                    string vaildName = project.GetVaildNameWithoutDuplicate(checkName);
                    return vaildName;
                }
            }
            return checkName;
        }

        private void ReadComment(XElement workSheetNode, GlobalVarWorkSheet gVarWorkSheet)
        {
            // With no documentation element the sheet's comment is left as it was.
            XElement commentElement = workSheetNode.Element(PLCopenXMLTag.Documentation);
            if (commentElement != null)
            {
                gVarWorkSheet.Comment = commentElement.Value;
            }
        }
    }
}
