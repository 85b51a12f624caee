/*
 * Holds a ladder branch or macro as a two-dimensional grid of child elements and walks that grid
 * to clear flags, rename variables, collect used variables and mark objects that sit inside an
 * 'mps' macro. Setting RowCount and ColumnCount reallocates the grid and the per-row arrays, so
 * both counts must be set before any cell is filled. OutPutXml emits a single Macro object and
 * does not visit the cells. Nested BranchData cells are recursed into, and branches whose Type is
 * 'fb' are handled differently from the others.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class BranchData : IspConvertData
    {
        private int columnCount;
        public bool isSpacialCase;

        public int ColumnCount
        {
            get
            {
                return this.columnCount;
            }
            set
            {
                // The grid is rebuilt only once both counts are positive, so it stays null until
                // both are set, and setting either count again discards every existing cell. For
                // example, RowCount = 3 followed by ColumnCount = 2 allocates a 3x2 grid on the
                // second assignment.
                this.columnCount = value;
                if (this.rowCount > 0 && value > 0)
                {
                    this.DataArray = new IspConvertData[this.rowCount, value];
                }
            }
        }

        private int rowCount;
        public int RowCount
        {
            get
            {
                return this.rowCount;
            }
            set
            {
                this.rowCount = value;

                // Each RowCount assignment replaces all three per-row arrays with fresh ones of
                // the new length, even when the value is unchanged; a negative value throws here.
                this.RowDataCount = new int[value];
                this.RowParentBlock = new object[value];
                this.RowCurrentBlock = new object[value];

                if (this.columnCount > 0 && value > 0)
                {
                    this.DataArray = new IspConvertData[value, this.columnCount];
                }
            }
        }

        /// <summary>
        /// Indexed [row, column]. Every cell must be non-null before ResetClearFlag, VarChange,
        /// GetUsageVariables or MarkMpsObjList run, because each of them calls into every cell.
        /// </summary>
        public IspConvertData[,] DataArray { get; set; }

        public int[] RowDataCount { get; set; }

        public object[] RowParentBlock { get; set; }
        public object[] RowCurrentBlock { get; set; }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Branch";
        }

        /// <summary>
        /// A grid written as a macro: column and row counts, the macro kind (Type) and its side
        /// (Variable: "in" opens it, "out" closes it), then the GUID.
        /// </summary>
        public override string DataToString()
        {
            return string.Join("♋", "Macro", ColumnCount, RowCount, Type, Variable, GlobalID);
        }

        public override int GetCloumnCount(ProgrammingStructureLoader loader)
        {
            return ColumnCount;
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // Type 'fb' and 'mps' map to their own macro kinds; any other value, null included,
            // stays normal.
            MacroType aType = MacroType.normal;
            if (Type == "fb")
            {
                aType = MacroType.fb;
            }
            else if (Type == "mps")
            {
                aType = MacroType.mps;
            }

            Macro aMacro = new Macro(aType);
            // For non-fb macros the dimensions are crossed over: a grid with 3 rows and 2 columns
            // yields a Macro with ColumnCount 3 and RowCount 2. For fb macros the dimensions stay
            // as the Macro constructor left them.
            if (Type != "fb")
            {
                aMacro.ColumnCount = this.RowCount;
                aMacro.RowCount = this.ColumnCount;
            }

            // Unlike the element classes, this method does not advance longId.
            Output = new ILDObject[] { aMacro };
        }

        public override void ResetClearFlag()
        {
            // Clears the flag on the branch itself and then calls ResetClearFlag on every cell, so
            // nested branches are cleared recursively.
            this.IsCreate = false;
            //尋找DataArray資料
            for (int i = 0; i < DataArray.GetLength(0); i++)
            {
                for (int j = 0; j < DataArray.GetLength(1); j++)
                {
                    DataArray[i, j].ResetClearFlag();
                }
            }
        }

        public override void VarChange(PelreLin.DranoVel.Tag.Type.BaseType dataType, string OldVar, string NewVar)
        {
            for (int i = 0; i < DataArray.GetLength(0); i++)
            {
                for (int j = 0; j < DataArray.GetLength(1); j++)
                {
                    // A nested 'fb' branch is not renamed as a whole. Only its cells [0,0] and
                    // [2,0] are visited, so its grid must have at least three rows. Any other
                    // nested branch recurses through its full grid.
                    if (DataArray[i, j] is BranchData)
                    {
                        if ((DataArray[i, j] as BranchData).Type == "fb")
                        {
                            (DataArray[i, j] as BranchData).DataArray[0, 0].VarChange(dataType, OldVar, NewVar);
                            (DataArray[i, j] as BranchData).DataArray[2, 0].VarChange(dataType, OldVar, NewVar);
                        }
                        else
                        {
                            (DataArray[i, j] as BranchData).VarChange(dataType, OldVar, NewVar);
                        }
                    }
                    else
                    {
                        DataArray[i, j].VarChange(dataType, OldVar, NewVar);
                    }
                }
            }
        }

        public override List<string> GetUsageVariables()
        {
            List<string> list = new List<string>();

            //尋找DataArray資料
            for (int i = 0; i < DataArray.GetLength(0); i++)
            {
                for (int j = 0; j < DataArray.GetLength(1); j++)
                {
                    // Duplicates are kept, so a variable used in two cells appears twice in the
                    // list.
                    list.AddRange(DataArray[i, j].GetUsageVariables());
                }
            }

            return list;
        }

        /// <summary>
        /// 標記Mps Object List，可以讓Reset 知道哪些有使用游標
        /// </summary>
        public void MarkMpsObjList(string macroType)
        {
            // macroType carries the Type of the nearest enclosing non-fb branch. An fb child
            // inherits the caller's macroType, while any other nested branch passes its own Type
            // down. Contacts, coils, trigger commands and blocks get IsMpsObj set only when that
            // context is 'mps'. This method never clears the flag.
            for (int i = 0; i < DataArray.GetLength(0); i++)
            {
                for (int j = 0; j < DataArray.GetLength(1); j++)
                {
                    if (DataArray[i, j] is BranchData)
                    {
                        if ((DataArray[i, j] as BranchData).Type == "fb")
                        {
                            (DataArray[i, j] as BranchData).MarkMpsObjList(macroType);
                        }
                        else
                        {
                            (DataArray[i, j] as BranchData).MarkMpsObjList((DataArray[i, j] as BranchData).Type);
                        }
                    }
                    else if (IsMpsObj(DataArray[i, j]) && macroType == "mps")
                    {
                        DataArray[i, j].IsMpsObj = true;
                    }
                }
            }
        }

        /// <summary>
        /// 在mps裡面有做標記的obj(例如:Contact、Coil、Function、FunctionBlock、Set、Reset)
        /// </summary>
        private bool IsMpsObj(IspConvertData data)
        {
            if (data is ContactData)
                return true;
            if (data is CoilData)
                return true;
            if (data is RegionLogicCommandData)
                return true;
            if (data is Block)
                return true;

            return false;
        }
    }
}
