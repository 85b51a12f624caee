/*
 * Builds the tree of variable worksheets that the oscilloscope offers for selection. A root node
 * is built either from the global variable worksheets or from the program POUs. Each child node
 * wraps one VarWorkSheet and sorts its variables into plain, function-block and other derived
 * groups. Every function-block variable becomes a further child built from that block's POU
 * worksheet, so the constructors recurse down through nested instances. Path joins node names with
 * dots starting from the first worksheet, and each VariableItem takes its node's Path as
 * SourcePath.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Extension;

using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class WorkSheetTreeNodeItem: ViewModelBase
    {
        /// <summary>
        /// Type text for the two root kinds. Worksheet nodes built by the third constructor never
        /// assign Type.
        /// </summary>
        public const string GLOBAL_NAME = "Global";
        public const string PROGRAM_NAME = "Program";

        #region Properties
        public MainWorkSheetType MainWorkSheetType
        {
            get => GetProperty(() => MainWorkSheetType);
            set
            {
                if (MainWorkSheetType != value)
                {
                    SetProperty(() => MainWorkSheetType, value);
                }
            }
        }

        public string Name
        {
            get => GetProperty(() => Name);
            set
            {
                if (Name != value)
                {
                    SetProperty(() => Name, value);
                }
            }
        }

        public string Type
        {
            get => GetProperty(() => Type);
            set
            {
                if (Type != value)
                {
                    SetProperty(() => Type, value);
                }
            }
        }

        public string Path
        {
            get => GetProperty(() => Path);
            set
            {
                if (Path != value)
                {
                    SetProperty(() => Path, value);
                }
            }
        }

        public bool IsFunctionBlock
        {
            get => GetProperty(() => IsFunctionBlock);
            set
            {
                if (IsFunctionBlock != value)
                {
                    SetProperty(() => IsFunctionBlock, value);
                }
            }
        }

        public IEnumerable<WorkSheetTreeNodeItem> SubWorkSheets
        {
            get => subWorkSheets;
        }

        public IEnumerable<VariableItem> Variables
        {
            get => variables;
        }

        public IEnumerable<VariableItem> CommonVariables
        {
            get => commonVariables;
        }

        public IEnumerable<VariableItem> DutVariables
        {
            get => dutVariables;
        }
        #endregion
        
        #region Fields
        private List<WorkSheetTreeNodeItem> subWorkSheets;

        private List<VariableItem> variables;

        private List<VariableItem> commonVariables;

        private List<VariableItem> functionBlockVariables;

        private List<VariableItem> dutVariables;

        private Dictionary<string, POU> functionBlockPous;

        private IEnumerable<POU> fbPous;
        #endregion

        #region Constructor
        /// <summary>
        /// Global root: Path stays empty, so the Path of each worksheet child is just that
        /// worksheet's name.
        /// </summary>
        public WorkSheetTreeNodeItem(string name, GlobalVarManager globalVarManager, IEnumerable<POU> fbPous)
        {
            Initialize();
            
            Name = name;
            Type = GLOBAL_NAME;
            this.fbPous = fbPous;
            Path = "";
            foreach (var workSheet in globalVarManager.GlobalVarWorkSheetList)
            {
                subWorkSheets.Add(new WorkSheetTreeNodeItem(workSheet.Name, workSheet, fbPous, MainWorkSheetType.Variable, Path));
            }
        }

        /// <summary>
        /// Program root: adds one child per program POU, built from that POU's variable worksheet.
        /// </summary>
        public WorkSheetTreeNodeItem(string name, IEnumerable<POU> programPous, IEnumerable<POU> fbPous)
        {
            Initialize();

            Name = name;
            Type = PROGRAM_NAME;
            this.fbPous = fbPous;

            Path = "";
            foreach (var pou in programPous)
            {
                subWorkSheets.Add(new WorkSheetTreeNodeItem(pou.Name, pou.GetVarWorkSheet(), fbPous, MainWorkSheetType.Variable, 
                    Path));
            }
        }

        /// <summary>
        /// Path must be set before ClassifyVariables, because each VariableItem takes it as
        /// SourcePath. For example, sourcePath "Main" with name "Timer1" gives "Main.Timer1". The
        /// mainWorkSheetType argument is only passed on to children; this node's own
        /// MainWorkSheetType is not assigned here.
        /// </summary>
        public WorkSheetTreeNodeItem(string name, VarWorkSheet varWorkSheet, IEnumerable<POU> fbPous, MainWorkSheetType mainWorkSheetType, string sourcePath)
        {
            Initialize();

            Name = name;
            this.fbPous = fbPous;
            Path = sourcePath == "" ? name : sourcePath + "." + name;

            ClassifyVariables(varWorkSheet);

            foreach (var variable in functionBlockVariables)
            {
                // The lookup by name always finds an entry, because ClassifyVariables adds each
                // function-block variable to the list and to the dictionary together. Recursion
                // stops at a worksheet that holds no function-block variables.
                subWorkSheets.Add(new WorkSheetTreeNodeItem(variable.Name, functionBlockPous[variable.Name].GetVarWorkSheet(),
                    fbPous, mainWorkSheetType, Path));
            }
        }
        #endregion

        #region Method
        private void Initialize()
        {
            // Runs first in every constructor, because ClassifyVariables and the constructor loops
            // add to these collections.
            subWorkSheets = new List<WorkSheetTreeNodeItem>();
            variables = new List<VariableItem>();
            commonVariables = new List<VariableItem>();
            functionBlockVariables = new List<VariableItem>();
            functionBlockPous = new Dictionary<string, POU>();
            dutVariables = new List<VariableItem>();
        }

        private void ClassifyVariables(VarWorkSheet varWorkSheet)
        {
            foreach (var variable in varWorkSheet.VariableWorkSheet)
            {
                // Each variable goes into variables and into one other group. Items start
                // unselected with MainWorkSheetType.Variable.
                VariableItem item = new VariableItem(variable, false, MainWorkSheetType.Variable, Path);
                variables.Add(item);
                if (variable.DataType is DerivedType)
                {
                    POU pou;
                    // A DerivedType counts as a function block only when its type name matches a
                    // POU in fbPous. Any other derived type goes to dutVariables.
                    if(CheckIsFbPou((variable.DataType as DerivedType).Name, out pou))
                    {
                        // Dictionary.Add throws ArgumentException if two function-block variables
                        // on one worksheet share a name.
                        functionBlockPous.Add(item.Name, pou);
                        functionBlockVariables.Add(item);
                    }
                    else
                    {
                        dutVariables.Add(item);
                    }
                }
                else
                {
                    commonVariables.Add(item);
                }
            }
        }

        private bool CheckIsFbPou(string name, out POU pou)
        {
            // Searches fbPous in order by exact, case-sensitive name, and the first match wins.
            // This needs fbPous to be assigned before ClassifyVariables runs.
            foreach(var item in fbPous)
            {
                if(item.Name == name)
                {
                    pou = item;
                    return true;
                }
            }
            pou = null;
            return false;
        }
        #endregion
    }
}
