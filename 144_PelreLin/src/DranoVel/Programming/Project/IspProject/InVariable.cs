/*
 * Represents a function-block-diagram input variable whose text is kept in Expression, which
 * starts as '???'. It converts to the FBD InVariable graph object with that expression and GUID.
 * Renaming and usage listing work on Expression rather than Variable, and Negated, Edge and
 * Storage are stored without being used by the members shown.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class InVariable : IspConvertData
    {
        private double x;
        private double y;
        private bool negated;
        private string edge;
        private string storage;
        private string expression = "???";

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
        public bool Negated
        {
            get
            {
                return negated;
            }
            set
            {
                negated = value;
            }
        }
        public string Edge
        {
            get
            {
                return edge;
            }
            set
            {
                edge = value;
            }
        }

        public string Storage
        {
            get
            {
                return storage;
            }
            set
            {
                storage = value;
            }
        }

        public string Expression
        {
            get
            {
                return expression;
            }
            set
            {
                expression = value;
            }
        }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "InVariable";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // longId is incremented before the graph object is built, so the object takes the new
            // value.
            longId++;
            PelreLin.DranoVel.Programming.Project.GraphObject.FBD.InVariable aIlCode = new GraphObject.FBD.InVariable(longId);
            // Only an empty string is replaced by '???'. A null expression is not equal to "" and
            // therefore passes through as null.
            if (this.Expression != "")
            {
                aIlCode.Expression = this.Expression;
            }
            else
            {
                aIlCode.Expression = "???";
            }

            Guid id;
            if (Guid.TryParse(this.GlobalID, out id))
            {
                aIlCode.GlobalId = id;
            }

            Output = new ILDObject[] { aIlCode };
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
            string NewText = string.Empty;
            // Expression, not Variable, goes through the rename rule. For a non-array type,
            // renaming 'a' to 'b' also turns 'a.x' into 'b.x'.
            if (CheckVariable(dataType, Expression, OldVar, NewVar, out NewText))
            {
                Expression = NewText;
            }
        }

        public override List<string> GetUsageVariables()
        {
            // The expression text is reported as is, so a dotted or indexed expression appears
            // whole rather than as its base name.
            return new List<string>() { Expression };
        }
    }
}
