/*
 * Represents a ladder coil with a variable, a storage kind and a position. It gives a numeric
 * storage code for the string form and converts to a graph Coil that carries the variable, the
 * set/reset modifier and the GUID.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class CoilData : IspConvertData
    {

        private double x;
        private double y;
        private string storage;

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

        public override string ToString()
        {
            // Storage maps to a one-digit code: none 0, set 1, reset 2, jmp 3, placer 4. Any other
            // value, null included, maps to 5. The base DataToString places this code right after
            // the data type.
            if (Storage == "none")
            {
                return "0";
            }
            else if (Storage == "set")
            {
                return "1";
            }
            else if (Storage == "reset")
            {
                return "2";
            }
            else if (Storage == "jmp")
            {
                return "3";
            }
            else if (Storage == "placer")
            {
                return "4";
            }
            else
            {
                return "5";
            }
        }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Coil";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // longId is advanced before use, so the coil takes the next id and the caller sees the
            // incremented counter. For example, 10 on entry gives a Coil with id 11 and leaves 11.
            longId++;
            Coil aIlCode = new Coil(longId);
            aIlCode.Variable = this.Variable;

            // Only set and reset reach the modifier; every other storage value, including jmp and
            // placer, leaves the Coil's default in place.
            if (this.Storage == "set")
            {
                aIlCode.StorageModifier = StorageModifierType.set;
            }
            else if (this.Storage == "reset")
            {
                aIlCode.StorageModifier = StorageModifierType.reset;
            }

            Guid id;
            // A null or unparseable GlobalID leaves the GUID as the Coil constructor set it.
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
            // Variable is replaced only when CheckVariable reports a match. The matching rules for
            // whole names, array bases and dotted members live in the base class.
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
