/*
 * Bundles what a check of one variable needs: the variable, its worksheet and row, the project,
 * two lists of types and an error list supplied by the caller. AddErrorMessage appends to that
 * caller-owned list, so messages from many VarCheckInfo objects collect in one place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.CornerProgramming.Checker.Tag
{
    public class VarCheckInfo
    {
        private ObservableCollection<BaseType> baseTypeList;
        private ObservableCollection<BaseType> arraytypeList;
        #region Variable
        private string sourceName;
        private Variable variable;
        private int line;
        private List<ErrorMessage> errorMessageList;
        #endregion

        #region Constructor
        /// <summary>
        /// varWorkSheet must not be null, since its name is read here; the name is stored once, so
        /// SourceName keeps the value it had at construction.
        /// </summary>
        public VarCheckInfo(Variable variable, VarWorkSheet varWorkSheet, int line, ObservableCollection<BaseType> baseTypeList, ObservableCollection<BaseType> arraytypeList,
            ProgrammingProject project, List<ErrorMessage> errorMessageList)
        {
            this.variable = variable;
            this.varWorkSheet = varWorkSheet;
            this.sourceName = varWorkSheet.Name;
            this.line = line;
            this.baseTypeList = baseTypeList;
            this.arraytypeList = arraytypeList;
            this.project = project;
            this.errorMessageList = errorMessageList;
        }
        #endregion

        public string SourceName { get { return this.sourceName; } }
        public Variable Variable { get { return this.variable; } }
        public VarWorkSheet VarWorkSheet { get { return this.varWorkSheet; } }
        public int Line { get { return this.line; } }
        public ProgrammingProject Project { get { return this.project; } }
        public ObservableCollection<BaseType> BaseTypeList { get { return this.baseTypeList; } }
        public ObservableCollection<BaseType> ArraytypeList { get { return this.arraytypeList; } }
        /// <summary>
        /// The message takes the stored row, the variable's name and the stored worksheet name;
        /// ItemType and SourceType are not set here.
        /// </summary>
        public void AddErrorMessage(string desciption, string errorCode)
        {
            errorMessageList.Add(new ErrorMessage()
            {
                Description = desciption,
                ErrorCode = errorCode,
                Line = line,
                ErrorItem = variable.Name,
                Source = this.sourceName                
            });
        }

        private ProgrammingProject project;
        private VarWorkSheet varWorkSheet;
    }
}
