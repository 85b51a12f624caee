/*
 * Represents a ladder contact with a variable, a negation flag and an edge kind held as one of the
 * EDGE_* strings. The element turns either into a one-digit code for its string form or into a
 * graph Contact with the matching edge modifier and GUID. Renaming and variable listing both work
 * on the single Variable.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class ContactData : IspConvertData
    {
        private double x;
        private double y;
        private bool negated;
        private string edge;

        /// <summary>
        /// These are instance readonly fields rather than constants, and the edge checks below
        /// compare against them by string equality.
        /// </summary>
        public readonly string EDGE_NONE = "none";
        public readonly string EDGE_RISING = "rising";
        public readonly string EDGE_FALLING = "falling";
        public readonly string EDGE_INVERSE_RISING = "inverse_rising";
        public readonly string EDGE_INVERSE_FALLING = "inverse_falling";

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

        public override string ToString()
        {
            // Negation takes priority in the code: a negated contact yields 1 whatever its edge.
            // Otherwise none gives 0, rising 2, falling 3, inverse rising 4 and inverse falling 5,
            // and an unknown or null edge falls back to 0 like none.
            if (Negated)
            {
                return "1";
            }
            else
            {
                if (Edge == EDGE_NONE)
                {
                    return "0";
                }
                else if (Edge == EDGE_RISING)
                {
                    return "2";
                }
                else if (Edge == EDGE_FALLING)
                {
                    return "3";
                }
                else if (Edge == EDGE_INVERSE_RISING)
                {
                    return "4";
                }
                else if (Edge == EDGE_INVERSE_FALLING)
                {
                    return "5";
                }
                else
                {
                    return "0";
                }
            }
        }

        public override Object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Contact";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // The counter is advanced first, so the contact takes the next free id and the
            // caller's counter moves with it.
            longId++;
            Contact aIlCode = new Contact(longId);
            aIlCode.Variable = this.Variable;

            // Negation and edge are written independently here, so unlike ToString a negated
            // rising contact keeps its rising modifier in the output.
            if (this.Negated)
            {
                aIlCode.Negated = true;
            }

            if (this.Edge == EDGE_RISING)
            {
                aIlCode.EdgeModifier = EdgeModifierType.rising;
            }
            else if (this.Edge == EDGE_FALLING)
            {
                aIlCode.EdgeModifier = EdgeModifierType.falling;
            }
            else if (this.Edge == EDGE_INVERSE_RISING)
            {
                aIlCode.EdgeModifier = EdgeModifierType.inverse_rising;
            }
            else if (this.Edge == EDGE_INVERSE_FALLING)
            {
                aIlCode.EdgeModifier = EdgeModifierType.inverse_falling;
            }
            else if (this.Edge == EDGE_NONE)
            {
                // Unknown or null edge strings are written explicitly as none.
                aIlCode.EdgeModifier = EdgeModifierType.none;
            }
            else
            {
                aIlCode.EdgeModifier = EdgeModifierType.none;
            }

            Guid id;
            // The GUID is copied only when GlobalID parses; otherwise the constructor's value
            // stays.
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
            if (CheckVariable(dataType, Variable, OldVar, NewVar, out NewText))
            {
                Variable = NewText;
            }
        }

        public override List<string> GetUsageVariables()
        {
            // The variable is listed even when it is null or empty.
            return new List<string>() { Variable };
        }
    }
}
