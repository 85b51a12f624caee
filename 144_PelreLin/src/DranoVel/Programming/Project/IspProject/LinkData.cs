/*
 * Represents a link between rungs. It has no variable or parameters and serializes to a fixed
 * token. It produces no graph output of its own, so GetParameters and OutPutXml throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class LinkData : IspConvertData
    {
        public override string GetDataType()
        {
            return "LinkData";
        }

        /// <summary>
        /// A link on its own is the vertical line that joins rungs.
        /// </summary>
        public override string DataToString()
        {
            return "verticalLine";
        }
        public override object[] GetParameters()
        {
            throw new NotSupportedException();
        }
        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            throw new NotSupportedException();
        }
        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        /// <summary>
        /// Renaming does nothing here, because a link holds no variable text.
        /// </summary>
        public override void VarChange(PelreLin.DranoVel.Tag.Type.BaseType dataType, string OldVar, string NewVar)
        {
        }
    }
}
