/*
 * Converts an XML block of SFC data into SFC graph objects on an SFCWorkSheet. ParsingSFCData
 * parses each child element into nodes and builds one node list plus a list of tail blocks. It
 * then runs the list through position, link, weight and format passes before adding the objects to
 * the sheet. ConvergenceList is shared state that is cleared at the start of each parse; only
 * convergences with two or more incoming links are added, and FixConnectInBug redirects links that
 * point at the others.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(SFCParser))]
    public partial class SFCParser
    {
        private LocalIdManager localIdManager;

        /// <summary>
        /// Convergence objects keyed by Guid; ParsingSFCData and FixConnectInBug both read it, so
        /// it must be filled before either of them uses it.
        /// </summary>
        private Dictionary<Guid, ISFCObject> ConvergenceList = new Dictionary<Guid, ISFCObject>();

        /// <summary>
        /// The class is exported through MEF, which supplies the LocalIdManager through this
        /// constructor.
        /// </summary>
        [ImportingConstructor]
        public SFCParser(LocalIdManager localIdManager)
        {
            this.localIdManager = localIdManager;
        }

        public void ParsingSFCData(XElement sfcDataElement, ICodeWorkSheet codeWorkSheet)
        {
            // Clearing here, and resetting the id count on the next line, keeps convergences and
            // ids from an earlier sheet out of this one.
            ConvergenceList.Clear();
            localIdManager.ResetIdCount();
            //轉換SFC圖物件
            var targetWorkSheet = codeWorkSheet as SFCWorkSheet;
            var sfcNodesList = new List<ISFCObject>();
            var tailNodeList = new List<ISFCObject>();

            foreach (var node in sfcDataElement.Elements())
            {
                var nodes = ParsingSFCNode(node);

                // If an element yields more than one SFC object, then for objects A, B and C, A
                // goes to the list front, and B and C are cast to ActionBlock, linked to A's
                // GlobalId and kept in tailNodeList.
                if (nodes.OfType<ISFCObject>().Count() > 1)
                {
                    int index = 0;
                    Guid? last = null;
                    foreach (var item in nodes)
                    {
                        if (index == 0)
                        {
                            sfcNodesList.Insert(index, item);
                            last = ((IBaseGraphObject)item).GlobalId;
                        }
                        else
                        {
                            (item as ActionBlock).ConnectionIn = new ConnectionPointIn() { GlobalId = (Guid)last };
                            tailNodeList.Add(item);
                        }
                        index++;
                    }
                    continue;
                }

                foreach (var item in nodes)
                {
                    if (item is SimultaneousDivergence || item is SimultaneousConvergence || item is SelectionDivergence || item is SelectionConvergence)
                    {
                        // A branch object is not inserted itself; CopySFCObject builds a copy from
                        // the newest node, which sits at index 0.
                        ISFCObject copy = CopySFCObject(sfcNodesList.First(), item);

                        sfcNodesList.Insert(0, copy);
                    }
                    else
                    {
                        // Inserting at 0 leaves the list in reverse element order: elements X then
                        // Y give Y, X.
                        sfcNodesList.Insert(0, item);
                    }
                }
            }
            //調整位置
            AdjustmentPosition(ref sfcNodesList);
            //設定圖物件連結狀態
            SetParentLinkState(ref sfcNodesList);
            // 計算節點位置權
            CalculatePositionWeight(sfcNodesList, 0, 0, 200);
            // 轉換Isp分歧邏輯到Dia分歧邏輯
            ConvertDivergenceIspFormatToDiaFormat(sfcNodesList);
            // 轉換橫式表示法到直式表示法
            ConvertIspFormatToDiaFormat();

            foreach (var item in sfcNodesList)
            {
                AddSfcObject(targetWorkSheet, item);
            }

            // Convergences with fewer than two incoming links are left off the sheet.
            foreach (var item in ConvergenceList)
            {
                if ((item.Value as IConnectionPointIns).ConnectionInList.Count > 1)
                {
                    targetWorkSheet.AddSfcObject(item.Value);
                }
            }

            // Tail blocks are added last, after the nodes their ConnectionIn points to.
            foreach (var item in tailNodeList)
            {
                targetWorkSheet.AddSfcObject(item);
            }

            sfcNodesList.Clear();
            tailNodeList.Clear();
        }

        private void FixConnectInBug(ISFCObject item)
        {
            // VerticalLine and EmptyObject are returned unchanged.
            if (item is VerticalLine || item is EmptyObject)
            {
                Console.WriteLine();
                return;
            }
            // With dynamic, ConnectionIn is resolved at runtime; if it is not a ConnectionPointIn,
            // nothing changes.
            if ((item as dynamic).ConnectionIn is ConnectionPointIn connectionPointIn)
            {
                foreach (var macroItem in ConvergenceList)
                {
                    // Example: if the item links to convergence G and G's only incoming link
                    // points to S, the item is relinked to S and takes that link's Expression, so
                    // G is bypassed.
                    if (((IBaseGraphObject)macroItem.Value).GlobalId == connectionPointIn.GlobalId && (macroItem.Value as IConnectionPointIns).ConnectionInList.Count < 2)
                    {
                        ((item as dynamic).ConnectionIn as ConnectionPointIn).GlobalId = (macroItem.Value as IConnectionPointIns).ConnectionInList.First().GlobalId;
                        ((item as dynamic).ConnectionIn as ConnectionPointIn).Expression = (macroItem.Value as IConnectionPointIns).ConnectionInList.First().Expression;
                    }
                }
            }
        }

        /// <summary>
        /// Each divergence starts a SearchMacroBlock walk from a connection carrying its own
        /// GlobalId, and all other objects are skipped.
        /// </summary>
        private void ConvertDivergenceIspFormatToDiaFormat(List<ISFCObject> sfcNodesList)
        {
            foreach (var item in sfcNodesList)
            {
                if (item is SimultaneousDivergence || item is SelectionDivergence)
                {
                    SearchMacroBlock(item, new ConnectionPointIn() { GlobalId = ((IBaseGraphObject)item).GlobalId });
                    continue;
                }
            }
        }
    }
}
