using System.Collections.ObjectModel;
using System.Collections.Generic;
using PelreLin.DranoVel.Motion.AxesTag.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Definition;

namespace PelreLin.DranoVel.Motion.Project.BaseProject
{
    public class MotionFactory : IMotionFactory
    {
        /// <summary>
        /// Call to Control Axis Manager in Programming
        /// </summary>
        /// <param name="axisVarName">AxisVarName</param>
        /// <param name="axisUserID">Logic Axis ID (Axis ID)</param>
        /// <param name="axesType">Control Axis Type</param>
        /// <returns></returns>
        public AxesVarWorkSheet GetLogicAxis(string axisVarName, uint axisUserID, AxesType axesType)
        {
            return new AxesVarWorkSheet(axisVarName, axisUserID, axesType);
        }
        /// <summary>
        /// Call to Drive Axis Manager in Programming
        /// </summary>
        /// <param name="axisDisplayName">Axis Name (Axis Display Name)</param>
        /// <param name="axisUserID">Logic Axis ID (Axis ID)</param>
        /// <param name="axesType">Drive Axis Type</param>
        /// <returns></returns>
        public AxesVarWorkSheet GetDriveAxis(string axisDisplayName, uint axisUserID, AxesType axesType, string hwNodeID)
        {
            return new AxesVarWorkSheet(axisDisplayName, axisUserID, axesType, hwNodeID);
        }

        public AxesVarWorkSheet GetEtherCATAxis(string axisDisplayName, AxesType axesType, string node)
        {
            // EtherCAT axes start with ID 0, which the free-ID search never hands out because it
            // counts from 1.
            return new AxesVarWorkSheet(axisDisplayName, 0, axesType, node);
        }

        /// <summary>
        /// Returns the lowest axis ID from 1 upward that no entry in the list uses, unless
        /// orgAxisID is non-negative and still free, in which case that ID is kept. An empty or
        /// null list gives 1.
        /// </summary>
        public static uint GetLogicAsixID(ObservableCollection<AxesVarWorkSheet> AxesVarWorkSheetList, int orgAxisID = -1)
        {
            uint uiAxisID = 1;
            if (null != AxesVarWorkSheetList && AxesVarWorkSheetList.Count > 0)
            {
                SortedList<uint, IAxisVar> sortedIDs = GetSortedID(AxesVarWorkSheetList);

                // A negative orgAxisID means the caller has no preferred ID. An existing one
                // counts as a clash, and either way the lowest free ID is searched for.
                if (orgAxisID < 0 || IsLogicAsixIDExisted(sortedIDs, orgAxisID))
                {
                    if (sortedIDs.Count > 0)
                    {
                        uint temp = 1;
                        // The keys come out in ascending order, so the first key above the
                        // counter marks a gap. For example, IDs {1, 2, 4} give 3 and IDs {1,
                        // 2, 3} give 4.
                        foreach (KeyValuePair<uint, IAxisVar> tmp in sortedIDs)
                        {
                            if (tmp.Key == temp)
                            {
                                temp++;
                            }
                            else if (tmp.Key > temp)
                            {
                                uiAxisID = temp; // This is an available id
                                break;
                            }
                        }

                        // Both the break and the full pass leave temp holding the free ID, so this
                        // assignment covers both paths.
                        uiAxisID = temp;
                    }
                }
                else
                {
                    uiAxisID = (uint)orgAxisID;
                }
            }

            return uiAxisID;
        }

        public static bool IsLogicAsixIDExisted(SortedList<uint, IAxisVar> sortedIDs, int axisID)
        {
            bool bIDExist = false;
            // A negative axisID wraps around on the uint cast, so it is looked up as a large
            // unsigned key.
            if (sortedIDs.ContainsKey((uint)axisID))
            {
                bIDExist = true;
            }

            return bIDExist;
        }

        /// <summary>
        /// Duplicate AxesID values keep only the first axis in list order, so each ID appears once
        /// as a key.
        /// </summary>
        public static SortedList<uint, IAxisVar> GetSortedID(ObservableCollection<AxesVarWorkSheet> AxesVarWorkSheetList)
        {
            SortedList<uint, IAxisVar> sortedIDs = new SortedList<uint, IAxisVar>();

            foreach (AxesVarWorkSheet axisVar in AxesVarWorkSheetList)
            {
                if (!sortedIDs.ContainsKey(axisVar.AxesID))
                {
                    sortedIDs.Add(axisVar.AxesID, axisVar);
                }
            }

            return sortedIDs;
        }
    }
}
