/*
 * Groups several output variables under one OutVariablesMarco XML element and gathers their
 * register usages into one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    public class OutVaribalesMarco : BaseGraphObject, IGraphicLangAddressUsages, ILDObject
    {
        private List<OutVariable> outVarList = new List<OutVariable>();

        /// <summary>
        /// Builds a new list on each read by concatenating every output variable's usages in the
        /// order the variables were added. An empty macro gives an empty list.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                List<IGraphicLangAddressUsageInfo> resultList = new List<IGraphicLangAddressUsageInfo>();
                foreach (var @var in outVarList)
                {                
                    resultList.AddRange(((IGraphicLangAddressUsages)@var).AllRegisterUsageList);
                }
                return resultList;
            }
        }

        public OutVaribalesMarco() : base()
        {

        }

        /// <summary>
        /// There is no duplicate check, so a variable added twice appears twice in both the XML and
        /// the usage list.
        /// </summary>
        public void AddOutVariable(OutVariable var)
        { 
            outVarList.Add(var);
        }

        /// <summary>
        /// Always adds the macro element to source, even when it is empty. It holds one child per
        /// variable, in add order.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement OutVariablesMarcoElement = new XElement(PLCopenXMLTag.OutVariablesMarco);
            if (outVarList.Any())
            {
                foreach (OutVariable @var in outVarList)
                {
                    @var.AppendXml(OutVariablesMarcoElement);
                }
            }
            source.Add(OutVariablesMarcoElement);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
