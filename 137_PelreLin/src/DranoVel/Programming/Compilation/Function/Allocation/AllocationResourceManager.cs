/*
 * Keeps a list of allocation units and moves their bounds to and from the Resource element of
 * project XML. ParseXml only updates units already in the list, matched by Location, and AppendXml
 * writes each listed unit back under a new Resource element, so a load only has effect after the
 * list is filled.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Allocation
{
    #region AllocationResourceManager
    /// <summary>
    /// 用來管理AllocationUnitList
    /// </summary>
    public class AllocationResourceManager
    {
        #region 1.1 Constructor

        public AllocationResourceManager()
        {
        }

        #endregion

        #region 3.1 Public Interface

        #endregion

        #region 5.1 Public Method

        #region List<AllocationUnit> AllocationUnitList
        public List<AllocationUnit> AllocationUnitList
        {
            get
            {
                return this.allocationUnitList;
            }
        }
        #endregion

        public void ParseXml(XElement source)
        {
            XElement resourceXElement = source.Element(PLCopenXMLTag.Resource);

            // A missing Resource element leaves every unit unchanged.
            if (resourceXElement!= null)
            {
                foreach (XElement element in resourceXElement.Elements(PLCopenXMLTag.Usage))
                {
                    // A Usage element without a Location, Lower or Upper attribute throws a
                    // NullReferenceException at .Value, and non-numeric bounds make
                    // Convert.ToInt32 throw; neither is caught here.
                    string location = element.Attribute(PLCopenXMLTag.Location).Value;
                    AllocationUnit currentAllocationUnit;
                    // Usage entries whose location matches no listed unit are skipped silently.
                    if (this.TryGetAllocationUnitByLocation(location, out currentAllocationUnit))
                    {
                        currentAllocationUnit.CurrentLowerBound = Convert.ToInt32(element.Attribute(PLCopenXMLTag.Lower).Value);
                        currentAllocationUnit.CurrentUpperBound = Convert.ToInt32(element.Attribute(PLCopenXMLTag.Upper).Value);
                    }
                }
            }
        }


        public bool TryGetAllocationUnitByLocation(string location , out AllocationUnit allocationUnit)
        {
            allocationUnit = null;
            // Linear search by exact, case-sensitive string match; with duplicate locations the
            // first unit in list order wins.
            foreach (AllocationUnit item in this.allocationUnitList)
            {
                if (location == item.Location)
                {
                    allocationUnit = item;
                    return true;
                }
            }

            return false;
        }

        public void AppendXml(XElement source)
        {
            // The Resource element is added even when the list is empty, so each call adds exactly
            // one Resource element to source.
            XElement resourceXElement = new XElement(PLCopenXMLTag.Resource);

            foreach (AllocationUnit item in this.allocationUnitList)
            {
                item.AppendXml(resourceXElement);
            }

            source.Add(resourceXElement);
        }

        #endregion

        #region 6.1 Private Method

        #endregion

        #region 7.1 Private Data Member
        /// <summary>
        /// allocationUnitList是在load位址對應以後產生的
        /// </summary>
        private List<AllocationUnit> allocationUnitList = new List<AllocationUnit>();
        #endregion
    }
    #endregion
}
