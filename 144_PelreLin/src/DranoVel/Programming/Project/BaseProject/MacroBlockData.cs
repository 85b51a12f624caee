/*
 * Represents a grouped block of SFC columns that, when written to XML, stands in for one branch
 * element chosen from its first column's contents. The first column is scanned for its first and
 * last objects that are not vertical lines, with nested blocks resolved to their innermost leading
 * object. Whether each of those ends is a Step picks a simultaneous or selection divergence or
 * convergence. The chosen element carries this block's ids and a macro sized by Column and Row,
 * and its own AppendXml produces the output.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseProject
{
    public class MacroBlockData : BaseGraphObject, ISFCObject
    {
        private string Type = string.Empty;
        public List<int> RowList = new List<int>();
        public List<ISFCObject[]> DataContent = new List<ISFCObject[]>();
        public List<ColumnData> ColumnContent = new List<ColumnData>();

        public Guid GlobalId { get; set; }
        public int LocalId { get; set; }

        private ConnectionPointIn connectionIn;

        private List<ConnectionPointIn> connectionInList = new List<ConnectionPointIn>();

        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return this.connectionIn;
            }
            set
            {
                this.SetProperty<ConnectionPointIn>(ref this.connectionIn, value, "ConnectionIn");
            }
        }

        public int Row { get; set; }
        public int Column { get; set; }

        public Position GraphPosition { get; set; }


        public List<ConnectionPointIn> ConnectionInList
        {
            get => connectionInList; set => connectionInList = value;
        }


        /// <summary>
        /// Only ColumnContent.First() is read, and it sits outside the try, so a block with no
        /// columns throws here. An object whose resolution throws is skipped and leaves firstObj
        /// and lastObj as they were.
        /// </summary>
        private ISFCObject GetObjType()
        {
            ISFCObject lastObj = null;
            ISFCObject firstObj = null;
            foreach (ISFCObject obj in ColumnContent.First().GetColumnData())
            {
                try
                {
                    if (!(obj is VerticalLine))
                    {
                        if (firstObj == null)
                        {
                            firstObj = GetMarcoType(obj);
                            lastObj = firstObj;
                        }
                        else
                        {
                            lastObj = GetMarcoType(obj);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }


            try
            {
                // First Step and last Step gives SimultaneousDivergence. First not Step and last
                // Step gives SelectionConvergence. First Step and last not gives
                // SimultaneousConvergence. Neither gives SelectionDivergence, which is also the
                // result when the column holds only vertical lines and both stay null.
                if (lastObj is Step)
                {
                    if (firstObj is Step)
                        return new SimultaneousDivergence(LocalId)
                        {
                            GlobalId = GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = Column, RowCount = Row }
                        };
                    else
                        return new SelectionConvergence(LocalId)
                        {
                            GlobalId = GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = Column, RowCount = Row }
                        };
                }
                else
                {
                    if (firstObj is Step)
                        return new SimultaneousConvergence(LocalId)
                        {
                            GlobalId = GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = Column, RowCount = Row }
                        };
                    else
                        return new SelectionDivergence(LocalId)
                        {
                            GlobalId = GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = Column, RowCount = Row }
                        };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Follows first-column, first-object links through nested blocks, so a block wrapping a
        /// block whose first column starts with a Step yields that Step. An empty column at any
        /// level makes First throw, which the caller's try catches.
        /// </summary>
        private ISFCObject GetMarcoType(ISFCObject Data)
        {
            ISFCObject Temp = Data;
            while (Temp is MacroBlockData)
            {
                Temp = (Temp as MacroBlockData).ColumnContent.First().GetColumnData().First();
            }
            return Temp;
        }

        /// <summary>
        /// Writes nothing of its own; the XML is whatever the chosen branch element appends to
        /// source.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            ISFCObject xmlObj = GetObjType();
            xmlObj.AppendXml(source);
        }
    }
}
