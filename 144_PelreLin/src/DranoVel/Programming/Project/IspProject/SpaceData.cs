/*
 * Represents an empty cell in a ladder grid. It has no variable, serializes as 'emptyObject', and
 * converts only through its own overload, which yields a vertical line or an empty object.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class SpaceData : IspConvertData
    {
        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Space";
        }

        public override string DataToString()
        {
            return "emptyObject";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // The inherited overload is unsupported; callers use OutPutXml(bool) instead.
            throw new NotSupportedException();
        }

        public ILDObject OutPutXml(bool IsOutput)
        {
            // false yields a VerticalLine and true an EmptyObject; neither gets an id or GUID
            // here.
            if (IsOutput == false)
                return new VerticalLine();

            return new EmptyObject();
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(PelreLin.DranoVel.Tag.Type.BaseType dataType, string OldVar, string NewVar) { }

        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
    }
}
