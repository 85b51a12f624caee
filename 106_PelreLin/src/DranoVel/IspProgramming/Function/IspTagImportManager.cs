using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    /// <summary>
    /// Imports the variables of an ISP tag CSV file (header row: Class, Identifiers, Address, Type, InitialValue,
    /// Comment) into a global sheet or a POU. Each row is checked by the project's ImportVariableChecker, which reports
    /// the rejected rows in the error list; a checked variable replaces one of the same name.
    /// </summary>
    public class IspTagImportManager : ICsvImportManager
    {
        private readonly ProgrammingProject project;
        private readonly KeyWordManager keyWordManager;
        private readonly IVariableOption variableOption;
        private readonly ImportVariableChecker importVariableChecker;

        public IspTagImportManager(ProgrammingProject project, KeyWordManager keyWordManager, IVariableOption variableOption, ImportVariableChecker importVariableChecker)
        {
            this.project = project;
            this.keyWordManager = keyWordManager;
            this.variableOption = variableOption;
            this.importVariableChecker = importVariableChecker;
        }

        /// <summary>Set by callers that start the import from the project tree (not from an open variable table).</summary>
        public bool ClickProjtree { get; set; }

        public void ReadCsvFileToGlobalVariableTable(string filePath, GlobalVarWorkSheet global)
        {
            List<Variable> valid = new List<Variable>();
            importVariableChecker.CheckGlobalVarWorkSheet(ReadTagCsvFile(filePath), global, project, valid);
            foreach (Variable variable in valid)
            {
                if (project.GlobalVarManager.TryGetVariableByName(variable.Name, out Variable existing))
                {
                    project.GlobalVarManager.GlobalVarWorkSheetList.First(sheet => sheet.Name == existing.VarWorkSheetName).VariableWorkSheet.Remove(existing);
                }
                // A global sheet holds plain variables whatever the Class column said.
                variable.VariableClass = VarScope.VAR;
                global.AddVariable(variable);
            }
        }

        public void ReadCsvFileToPouVariableTable(string filePath, POU pou)
        {
            List<Variable> valid = new List<Variable>();
            importVariableChecker.CheckLocalVarWorkSheet(ReadTagCsvFile(filePath), pou, project, valid);
            foreach (Variable variable in valid)
            {
                if (pou.TryGetVariableByName(variable.Name, out Variable existing))
                {
                    pou.GetVarWorkSheet().RemoveVariable(existing);
                }
                if (pou.PouType == PouType.PROGRAM)
                {
                    variable.VariableClass = VarScope.VAR;
                }
                else if (pou.PouType == PouType.FUNCTION_BLOCK)
                {
                    variable.Address = string.Empty;
                }
                pou.GetVarWorkSheet().AddVariable(variable);
            }
        }

        /// <summary>
        /// Reads the rows under the header; the checker gets the header as its column list and each variable keeps
        /// its raw row in Record, which the checker reads the Class and Address columns from.
        /// </summary>
        private List<Variable> ReadTagCsvFile(string filePath)
        {
            List<Variable> list = new List<Variable>();
            string[] lines = File.ReadAllLines(filePath, System.Text.Encoding.Default);
            if (lines.Length == 0)
            {
                return list;
            }
            List<string> columns = lines[0].Split(',').Select(c => c.Trim()).ToList();
            importVariableChecker.Columns = columns;
            VarTypeParser varTypeParser = project.ProgrammingFactory.VarTypeParser;
            foreach (string line in lines.Skip(1))
            {
                string[] fields = line.Split(',');
                string Field(string name)
                {
                    int index = columns.IndexOf(name);
                    return index >= 0 && index < fields.Length ? fields[index] : string.Empty;
                }
                string identifier = Field("Identifiers");
                if (string.IsNullOrEmpty(identifier))
                {
                    continue;
                }
                string typeText = Field("Type");
                BaseType varType = string.IsNullOrEmpty(typeText) ? new ElementaryType(ElementaryDataType.INT) : varTypeParser.GetVarType(typeText);
                string varClass = Field("Class");
                VarScope scope = varClass == "VAR_INPUT" ? VarScope.VAR_INPUT
                    : varClass == "VAR_OUTPUT" ? VarScope.VAR_OUTPUT
                    : varClass == "VAR_IN_OUT" ? VarScope.VAR_IN_OUT : VarScope.VAR;
                Variable variable = new Variable(identifier, varType, scope);
                if (varClass == "VAR_RETAIN")
                {
                    variable.VariableQualifiers.Add(VarQualifier.RETAIN);
                }
                if (!(variable.DataType is DerivedType))
                {
                    variable.Address = Field("Address");
                    string initialValue = Field("InitialValue");
                    if (!string.IsNullOrEmpty(initialValue) && initialValue != "N/A")
                    {
                        variable.InitialValue = InitialValueParser.SetInitialValue(initialValue);
                    }
                }
                variable.Comment = Field("Comment");
                variable.Record = line;
                list.Add(variable);
            }
            return list;
        }
    }
}
