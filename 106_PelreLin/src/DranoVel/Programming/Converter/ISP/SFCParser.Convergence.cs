/*
 * Folds convergences that feed other convergences into one node, creates the convergence that
 * matches a divergence, and copies a group's action objects onto an SFC worksheet. The folding
 * pass reads and rewrites the shared ConvergenceList. Each convergence's inputs are read from its
 * ConnectionInList through dynamic access.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// ISP格式轉DIA格式
    /// </summary>
    // The fields and the MEF export of SFCParser stand in SFCParser.cs; this file adds the convergence methods.
    public partial class SFCParser
    {
        /// <summary>
        /// ISP格式轉DIA格式
        /// </summary>
        private void ConvertIspFormatToDiaFormat()
        {
            List<Guid> remove = new List<Guid>();
            // The outer convergence is looked for as an input of every convergence in the list,
            // including itself.
            foreach (KeyValuePair<Guid, ISFCObject> Convergence in ConvergenceList)
            {

                foreach (KeyValuePair<Guid, ISFCObject> convergenceObject in ConvergenceList)
                {
                    var TempObject = ((dynamic)convergenceObject.Value).ConnectionInList;
                    List<ConnectionPointIn> cpinlist = new List<ConnectionPointIn>();
                    // Count is read again on each pass, so entries appended below are also
                    // compared in this scan.
                    for (int i = 0; i < TempObject.Count; i++)
                    {
                        // A match means the inner convergence feeds this one, so its inputs are
                        // moved up and it is marked for deletion.
                        if (TempObject[i].GlobalId == Convergence.Value.GlobalId)
                        {
                            cpinlist.Add(TempObject[i]);
                            remove.Add(Convergence.Key);
                            foreach (var cp in ((dynamic)Convergence.Value).ConnectionInList)
                            {
                                TempObject.Add(cp);
                            }


                        }
                    }
                    // Matched entries are removed only after the index loop, since removing inside
                    // it would shift indexes and skip entries.
                    foreach (var item in cpinlist)
                    {
                        TempObject.Remove(item);
                    }
                    cpinlist.Clear();
                }


            }

            // Keys are deleted after both loops because removing from a dictionary while it is
            // enumerated throws, and a key can be marked more than once.
            foreach (Guid guid in remove)
            {
                if (ConvergenceList.ContainsKey(guid))
                {
                    ConvergenceList.Remove(guid);
                }
            }

        }

        /// <summary>
        /// 建立Convergence
        /// </summary>
        /// <param name="Divergence">Divergence</param>
        /// <param name="GlobalId">GlobalId</param>
        private void CreateConvergence(ISFCObject Divergence , Guid GlobalId)
        {
            // Dictionary.Add throws if GlobalId is already present, and a divergence of any other
            // type adds nothing.
            if (Divergence is SimultaneousDivergence)
            {
                //同時性匯流
                ConvergenceList.Add(GlobalId, new SimultaneousConvergence(localIdManager.GetLocalId()));
            }
            else if (Divergence is SelectionDivergence)
            {
                //選擇性匯流
                ConvergenceList.Add(GlobalId, new SelectionConvergence(localIdManager.GetLocalId()));
            }
        }

        /// <summary>
        /// 為ProcessGroup內元素添加ActionBlock
        /// </summary>
        /// <param name="ActionList"></param>
        /// <param name="sfcWorkSheet"></param>
        /// <param name="guid"></param>
        private void AddActionFunction(Dictionary<Guid, List<ISFCObject>> ActionList, SFCWorkSheet sfcWorkSheet, Guid guid)
        {
            //為ProcessGroup內元素添加ActionBlock
            if (ActionList.ContainsKey(guid))
            {
                // Objects are added in list order, and a guid with no entry adds nothing.
                foreach (ISFCObject sfcTemp in ActionList[guid])
                {
                    sfcWorkSheet.AddSfcObject(sfcTemp);
                }
            }
        }
    }
}
