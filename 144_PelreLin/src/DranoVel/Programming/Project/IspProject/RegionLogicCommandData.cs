/*
 * Represents a region logic (trigger) command whose kind is one of 'np', 'pn', 'fb_np' or 'fb_pn';
 * any other value is treated as the inv kind. The same kind string is mapped three ways: to a
 * display code in ToString, to a data type with a numeric suffix in GetDataType, and to the graph
 * RegionLogicCommandType in OutPutXml. The string form starts with 'Trigger' followed by the raw
 * kind, and renaming works on Variable.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class RegionLogicCommandData : IspConvertData
    {
        private double x;
        private double y;
        private string regionLogiCcommandType;

        public override string DataToString()
        {
            // Writes the raw kind string rather than the ToString or GetDataType code, so an np
            // command on X1 begins 'Trigger♋np♋X1♋' and ends with the GlobalID.
            return string.Join("♋", "Trigger", RegionLogicCommandType, Variable, GlobalID);
        }

        public string RegionLogicCommandType
        {
            get
            {
                return regionLogiCcommandType;
            }
            set
            {
                regionLogiCcommandType = value;
            }
        }

        public double X
        {
            get
            {
                return x;
            }
            set { x = value; }
        }
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string ToString()
        {
            // Any unrecognized or null kind falls through to OnINV.
            if (regionLogiCcommandType == "np")
            {
                return "OnNP";
            }
            else if (regionLogiCcommandType == "pn")
            {
                return "OnPN";
            }
            else if (regionLogiCcommandType == "fb_np")
            {
                return "OnFBNP";
            }
            else if (regionLogiCcommandType == "fb_pn")
            {
                return "OnFBPN";
            }
            else
            {
                return "OnINV";
            }
        }

        public override string GetDataType()
        {
            // np gives suffix 1 and pn gives suffix 2 under both the Trigger and TriggerFB
            // prefixes, and an unrecognized kind gives 'Trigger, 0'.
            if (regionLogiCcommandType == "np")
            {
                return "Trigger, 1";
            }
            else if (regionLogiCcommandType == "pn")
            {
                return "Trigger, 2";
            }
            else if (regionLogiCcommandType == "fb_np")
            {
                return "TriggerFB, 1";
            }
            else if (regionLogiCcommandType == "fb_pn")
            {
                return "TriggerFB, 2";
            }
            else
            {
                return "Trigger, 0";
            }
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // The value starts at inv, so unmatched kinds keep it, in line with the fallbacks in
            // ToString and GetDataType.
            GraphObject.LD.RegionLogicCommandType aType = GraphObject.LD.RegionLogicCommandType.inv;
            if (regionLogiCcommandType == "np")
            {
                aType = GraphObject.LD.RegionLogicCommandType.np;
            }
            else if (regionLogiCcommandType == "pn")
            {
                aType = GraphObject.LD.RegionLogicCommandType.pn;
            }
            else if (regionLogiCcommandType == "fb_np")
            {
                aType = GraphObject.LD.RegionLogicCommandType.fb_np;
            }
            else if (regionLogiCcommandType == "fb_pn")
            {
                aType = GraphObject.LD.RegionLogicCommandType.fb_pn;
            }

            // The counter is advanced only after the kind is resolved, and the command takes the
            // new value.
            longId++;
            RegionLogicCommand aIlCode = new RegionLogicCommand(longId, aType);

            Guid id;
            if (Guid.TryParse(this.GlobalID, out id))
            {
                aIlCode.GlobalId = id;
            }

            // The variable is set after the GUID, and both are copied unchanged from this element.
            aIlCode.Variable = this.Variable;

            Output = new ILDObject[] { aIlCode };
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
            string NewText = string.Empty;
            if (CheckVariable(dataType, Variable, OldVar, NewVar, out NewText))
            {
                Variable = NewText;
            }
        }

        public override List<string> GetUsageVariables()
        {
            return new List<string>() { Variable };
        }
    }
}
