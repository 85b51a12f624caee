/*
 * Carries the context for validating one variable row of a variable worksheet: the variable, its
 * worksheet, the row number, the project and the base and array type collections. Checks read
 * these through get-only properties and report problems through AddErrorMessage. The error list is
 * held by reference, so every message lands in the caller's own list.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    public class VarCheckInfo
    {
        private ObservableCollection<BaseType> baseTypeList;
        private ObservableCollection<BaseType> arraytypeList;
        private string sourceName;
        private Variable variable;
        /// <summary>
        /// Validation row number
        /// </summary>
        private int line;
        /// <summary>
        /// Owned by the caller and only appended to here.
        /// </summary>
        private List<ErrorMessage> errorMessageList;
        private ProgrammingProject project;
        private VarWorkSheet varWorkSheet;

        public VarCheckInfo(Variable variable, VarWorkSheet varWorkSheet, int line, ObservableCollection<BaseType> baseTypeList, ObservableCollection<BaseType> arraytypeList, ProgrammingProject project, List<ErrorMessage> errorMessageList)
        {
            this.variable = variable;
            this.varWorkSheet = varWorkSheet;
            // Read once, so a later rename of the worksheet does not change the Source of messages
            // added afterward.
            this.sourceName = varWorkSheet.Name;
            this.line = line;
            this.baseTypeList = baseTypeList;
            this.arraytypeList = arraytypeList;
            this.project = project;
            this.errorMessageList = errorMessageList;
        }

        public string SourceName { get { return sourceName; } }

        public Variable Variable { get { return variable; } }

        public VarWorkSheet VarWorkSheet { get { return varWorkSheet; } }

        public int Line { get { return line; } }

        public ProgrammingProject Project { get { return project; } }

        public ObservableCollection<BaseType> BaseTypeList { get { return baseTypeList; } }

        public ObservableCollection<BaseType> ArraytypeList { get { return arraytypeList; } }

        /// <summary>
        /// Only the description, code and severity vary per call; Line, ErrorItem and Source come
        /// from this instance, so all messages from it point at the same row. The severity defaults
        /// to Error.
        /// </summary>
        public void AddErrorMessage(string desciption, string errorCode, ErrorListItemType itemType = ErrorListItemType.Error)
        {
            this.errorMessageList.Add(new ErrorMessage { 
                Description = desciption, 
                ErrorCode = errorCode, 
                Line = this.line, 
                ErrorItem = this.variable.Name, 
                Source = this.sourceName, 
                ItemType = itemType
            });
        }
    }
}
