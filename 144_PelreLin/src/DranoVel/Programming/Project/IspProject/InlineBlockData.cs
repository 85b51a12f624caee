/*
 * Represents an inline block that carries a type name and a body of structured text. It is
 * serialized as a '♋'-joined record and converted to a graph InlineBlock. Its CheckVariable
 * override always reports no change, so callers using the virtual method never rename the block;
 * VarChange reaches the base rule directly and applies it to the code text.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class InlineBlockData : IspConvertData
    {
        private double x;
        private double y;
        private string typeName = string.Empty;
        private string stCode = string.Empty;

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

        public String TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }

        public string STCode
        {
            get
            {
                return stCode;
            }
            set
            {
                stCode = value;
            }
        }

        public override string ToString()
        {
            // Returns an empty string, so the base DataToString layout would carry no code; the
            // override below writes the type name and the code instead.
            return "";
        }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "InlineBlock";
        }

        public override string DataToString()
        {
            return string.Join("♋", GetDataType(), TypeName, STCode, GlobalID);
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // The counter is advanced before the block is created, so the block takes the new id.
            longId++;
            InlineBlock aIlCode = new InlineBlock(longId);
            aIlCode.STCode = this.Variable;
            aIlCode.TypeName = this.TypeName;
            aIlCode.STCode = this.STCode;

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
            // The base version is called on purpose, because the override below never renames. The
            // result goes into STCode, which is what reaches the output.
            if (base.CheckVariable(dataType, STCode, OldVar, NewVar, out NewText))
            {
                STCode = NewText;
            }
        }
        public override bool CheckVariable(BaseType dataType, string Text, string oldName, string newName, out string NewText)
        {
            // Hands the text back untouched and returns false for any input.
            NewText = Text;
            return false;
        }

        public override List<string> GetUsageVariables()
        {
            // Reports Variable rather than anything read from STCode, so names used inside the
            // code body are not listed here.
            return new List<string>() { Variable };
        }
    }
}
